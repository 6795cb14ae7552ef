/*
 * Parses "[save] key command", turns the key text into a KeyCode and checks it against
 * VALID_HOTKEYS, then hands the binding to ConsoleSave, whose save flag decides whether the
 * binding persists. PModGlobalHotkeys later runs the bound line when the key is pressed with the
 * console closed. Each failed check writes an error and returns without binding anything.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PMod.Save;
using UnityEngine;

namespace PMod.Console.Commands
{
    /// <summary>
    /// Binds a command line to a hotkey: for this session, or saved with "save".
    /// </summary>
    class MacroCommand : ConsoleCommand
    {
        private static ConsoleSave hotkeyMacrosSave = SingletonMonoBehaviour<ConsoleSave>.Instance;
        /// <summary>
        /// Group 1 is an optional leading "save", group 2 the key (no spaces), and group 3 the rest
        /// of the line. "save F8 freeze" gives save, F8 and freeze; "F8 freeze" leaves group 1
        /// unmatched. "save F8" alone is read with "save" as the key and "F8" as the command.
        /// </summary>
        private const string ARG_PARSE_REGEX = @"^(?:(save)\s+)?([^\s]+)\s+(.+)$";

        /// <summary>
        /// The keys that can hold macros: F1 to F12 and the pad buttons that KeyCodeExtension maps.
        /// </summary>
        public static readonly KeyCode[] VALID_HOTKEYS = new[] {
            KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5, KeyCode.F6,
            KeyCode.F7, KeyCode.F8, KeyCode.F9, KeyCode.F10, KeyCode.F11, KeyCode.F12,
            KeyCode.Joystick8Button0, KeyCode.Joystick8Button1, KeyCode.Joystick8Button2,
        };

        public static string SaveVerb(bool saved)
        {
            return saved ? "saved" : "temporarily bound";
        }

        public string GetName()
        {
            return "macro";
        }

        public string GetHelp()
        {
            return string.Join("\n", new string[] {
                $"{C.Hi("macro [key] [command]")}: Binds [command] to the hotkey [key] until the game closes.",
                $"{C.Hi("macro save [key] [command]")}: Binds [command] to the hotkey [key] and saves it.",
            });
        }

        public void Run(ConsoleOutput output, string argument)
        {
            var match = Regex.Match(argument.Trim(), ARG_PARSE_REGEX, RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                output.WriteError($"expected a key and a command, as in {C.Hi("macro F8 freeze")}.");
                return;
            }
            bool save = match.Groups[1].Success;
            // The key text is uppercased first, so "f8" and "F8" are parsed the same way.
            string keyText = match.Groups[2].Value.ToUpper();
            var maybeKeyCode = KeyCodeExtension.ParseKeyCode(keyText);
            if (!maybeKeyCode.HasValue)
            {
                output.WriteError($"unrecognized key name '{C.Hi(keyText)}'.");
                return;
            }
            KeyCode key = maybeKeyCode.Value;
            var keyName = C.Hi(KeyCodeExtension.KeyCodeToString(key));
            // A key that ParseKeyCode recognizes can still be refused here if it is not in the
            // hotkey list.
            if (!VALID_HOTKEYS.Contains(key))
            {
                output.WriteError($"the key {keyName} can't be used as a hotkey.");
                return;
            }
            // The command part is trimmed before it is stored, so the saved macro has no outer
            // spaces.
            string macro = match.Groups[3].Value.Trim();
            hotkeyMacrosSave.SetMacro(key, macro, save);
            output.WriteLine($"Macro {SaveVerb(save)} to {keyName}: {C.Hi(macro)}.");
        }
    }
}
