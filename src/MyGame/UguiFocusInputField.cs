/*
 * Adapts a uGUI InputField to UguiFocus: Awake caches the required field, SetFocus only selects
 * it, and FocusEnter activates it so that typing begins, which selecting alone does not do.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyGame
{
    /// <summary>
    /// テキスト入力欄選択機能
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.InputField))]
    [DisallowMultipleComponent]
    public class UguiFocusInputField : UguiFocus
    {
        InputField uiInputField;

        void Awake()
        {
            uiInputField = GetComponent<UnityEngine.UI.InputField>();
        }

        public override void SetFocus()
        {
            uiInputField.Select();
        }

        public override eType ItemType()
        {
            return eType.InputField;
        }

        public override void FocusEnter()
        {
            uiInputField.ActivateInputField();
        }
    }
}
