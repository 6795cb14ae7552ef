/*
 * Console command that removes the macro bound to one hotkey. It upper-cases and parses the key
 * name, rejects keys outside the macro hotkey set, then asks the console save to delete the entry.
 * The save's result gives the removed macro text and whether it was saved or temporary, and that
 * choice picks the verb in the confirmation.
 */
using System.Linq;
using PMod.Save;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PMod.Console.Commands
{
    class DeleteMacroCommand : ConsoleCommand
    {
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private static PModGlobalHotkeys globalHotkeys = SingletonMonoBehaviour<PModGlobalHotkeys>.Instance;
        private static ConsoleSave hotkeyMacrosSave = SingletonMonoBehaviour<ConsoleSave>.Instance;
        private static PModConsole console = null;
        private const string ARG_PARSE_REGEX = @"([^\s]+)(?:\s+(.*))?";


        private static readonly string HELP =
            string.Join("\n", new string[] {
                $"{C.Hi("deletemacro [key]")}: Deletes the macro temporarily bound to the hotkey [key] if one exists. If not, deletes the macro saved to [key] if one exists."
            });

        public string GetName()
        {
            return "deletemacro";
        }

        public string GetHelp()
        {
            return HELP;
        }

        public void Run(ConsoleOutput output, string argument)
        {
            // Upper-casing happens before parsing, so "f1" and "F1" name the same key, and the
            // error echoes the upper-cased text.
            argument = argument.Trim().ToUpper();
            var maybeKeyCode = KeyCodeExtension.ParseKeyCode(argument);
            if (!maybeKeyCode.HasValue)
            {
                output.WriteError($"unrecognized key name '{C.Hi(argument)}'.");
                return;
            }

            KeyCode key = maybeKeyCode.Value;
            var keyName = C.Hi(KeyCodeExtension.KeyCodeToString(key));
            // This is the same list the console's key handling loops over, so only keys that can
            // trigger a macro are accepted.
            if (!MacroCommand.VALID_HOTKEYS.Contains(key))
            {
                output.WriteError($"the key {keyName} can't be used as a hotkey.");
                return;
            }

            // Delete the entry and get a result of what was overwritten and whether it was temporary or a save.
            var maybeResult = hotkeyMacrosSave.DeleteMacro(key);
            // No value means nothing, temporary or saved, was bound to the key.
            if (!maybeResult.HasValue)
            {
                output.WriteError($"no macro found for key {keyName}.");
                return;
            }
            string verb = MacroCommand.SaveVerb(maybeResult.Value.saved);
            output.WriteLine($"Deleted the macro {verb} to {keyName}: {C.Hi(maybeResult.Value.macro)}.");
        }
    }
}
