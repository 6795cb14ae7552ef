/*
 * Adapts a uGUI Toggle to UguiFocus, caching the required Toggle in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyGame
{
    /// <summary>
    /// チェックボックス選択機能
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Toggle))]
    [DisallowMultipleComponent]
    public class UguiFocusToggle : UguiFocus
    {
        Toggle uiToggle;

        void Awake()
        {
            uiToggle = GetComponent<UnityEngine.UI.Toggle>();
        }

        public override eType ItemType()
        {
            return eType.Toggle;
        }

        public override void SetFocus()
        {
            uiToggle.Select();
        }

        public override void FocusEnter()
        {
            // Sets the value to true rather than flipping it, so entering an already checked box
            // leaves it checked and onValueChanged does not fire.
            uiToggle.isOn = true;
        }
    }
}
