using System.Linq;
using PMod.Console.Commands;
using PMod.Save;
using UnityEngine;

namespace PMod.Console
{
    /// <summary>
    /// The mod's keys outside the console: BackQuote opens the console (on release, since its key
    /// press goes to the console's OnGUI, where it closes it), and while the console is closed a
    /// hotkey runs the macro bound to it.
    /// </summary>
    public class PModGlobalHotkeys : SingletonMonoBehaviour<PModGlobalHotkeys>
    {
        private static ConsoleSave consoleSave = SingletonMonoBehaviour<ConsoleSave>.Instance;
        private bool openRequested;

        void Update()
        {
            PModConsole console = SingletonMonoBehaviour<PModConsole>.Instance;
            if (console.IsActive())
            {
                openRequested = false;
                return;
            }
            if (Input.GetKeyDown(PModConsole.TOGGLE_CONSOLE_KEY))
            {
                openRequested = true;
            }
            if (openRequested && Input.GetKeyUp(PModConsole.TOGGLE_CONSOLE_KEY))
            {
                openRequested = false;
                console.ToggleActive();
                return;
            }
            foreach (var key in MacroCommand.VALID_HOTKEYS.Where(KeyCodeExtension.GetKeyDown))
            {
                var macro = consoleSave.GetActiveMacro(key);
                if (macro != null)
                {
                    console.ExecuteString(macro);
                }
            }
        }
    }
}
