/*
 * A single-instance Unity component that keeps a map from key codes to parameterless callbacks,
 * created empty at construction, alongside private handler methods for function keys F2 through
 * F8.
 */
using UnityEngine;

namespace PMod.Debug
{
    internal class DebugGlobalHotkeys : SingletonMonoBehaviour<DebugGlobalHotkeys>
    {
        /// <summary>
        /// Each key holds at most one callback, and assigning to an existing key replaces it.
        /// </summary>
        public System.Collections.Generic.Dictionary<KeyCode, System.Action> hotkeyHandlers;

        public DebugGlobalHotkeys()
        {
            hotkeyHandlers = new System.Collections.Generic.Dictionary<KeyCode, System.Action>();
        }

        private void DebugOnF2()
        {
        }

        private void DebugOnF3()
        {
        }

        private void DebugOnF4()
        {
        }
        
        private void DebugOnF5()
        {
        }

        private void DebugOnF6()
        {
        }

        private void DebugOnF7()
        {
        }

        private void DebugOnF8()
        {
        }
    }
}
