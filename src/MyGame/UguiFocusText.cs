/*
 * Adapts a uGUI Text to UguiFocus as an item that takes no focus: ItemType reports eType.None, and
 * SetFocus and FocusEnter both do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyGame
{
    /// <summary>
    /// テキスト選択機能
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    [DisallowMultipleComponent]
    public class UguiFocusText : UguiFocus
    {
        Text uiText;

        void Awake()
        {
            uiText = GetComponent<UnityEngine.UI.Text>();
        }

        public override eType ItemType()
        {
            return eType.None;
        }

        public override void SetFocus()
        {
            
        }

        public override void FocusEnter()
        {
            
        }
    }
}
