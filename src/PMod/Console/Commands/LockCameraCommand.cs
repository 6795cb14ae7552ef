/*
 * Console command that toggles a lock holding the noclip camera at a fixed offset from the
 * katamari. It works only in an Endless category.
 */
using PMod.Gameplay;
using UnityEngine;

namespace PMod.Console.Commands
{
    class LockCameraCommand : ConsoleCommand
    {
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public string GetName()
        {
            return "lockcamera";
        }

        public string GetHelp()
        {
            var helpLines = new string[] {
                C.Hi("lockcamera") + ": Lock the noclip camera relative to the katamari.",
            };
            return string.Join("\n", helpLines);
        }

        public void Run(ConsoleOutput output, string argument)
        {
            if (!gameplay.IsEndlessCategoryActive())
            {
                output.WriteError($"The {C.Hi("lockcamera")} command is only usable from the Endless category.");
                return;
            }

            bool locked = gameplay.IsCameraLockActive();
            if (locked)
            {
                // Both branches toggle noclip once, so locking and unlocking switch it back and
                // forth in pairs.
                gameplay.ToggleNoclipMode();
                gameplay.EndCameraLock();
                output.WriteLine("Unlocking camera.");
            }
            else
            {
                // Noclip is toggled before the camera position is read, and the offset is captured
                // at this moment.
                gameplay.ToggleNoclipMode();
                var camPos = gameplay.GetPlayerCamera().transform.position;
                var katPos = gameplay.CurrentKatamariPosition();
                // The offset points from the katamari to the camera: a camera at (0, 10, -5) and a
                // katamari at (0, 2, 0) give (0, 8, -5).
                Vector3 offset = camPos - katPos;
                gameplay.StartCameraLock(offset);
                output.WriteLine("Locking camera.");
            }
        }
    }
}
