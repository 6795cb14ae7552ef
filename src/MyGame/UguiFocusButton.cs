/*
 * Adapts a uGUI Button to UguiFocus: Awake caches the required Button, SetFocus selects it, and
 * FocusEnter acts as a press.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyGame
{
    /// <summary>
    /// ボタン選択機能
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    [DisallowMultipleComponent]
    public class UguiFocusButton : UguiFocus
    {
        Button uiButton;

        void Awake()
        {
            uiButton = GetComponent<UnityEngine.UI.Button>();
        }

        public override void SetFocus()
        {
            uiButton.Select();
        }

        public override eType ItemType()
        {
            return eType.Button;
        }

        public override void FocusEnter()
        {
            // Calls the onClick listeners directly, bypassing the Button's own interactable check.
            uiButton.onClick.Invoke();
        }
    }
}
