/*
 * Shows the one button-prompt object that matches the icon type of pad 0 and hides the others.
 * Start applies this once. Update calls Set again whenever the pad's icon type or pad type differs
 * from the values Set last stored, so the prompts follow a change of controller. The half-Switch
 * object is optional; the other four must be assigned.
 */
using UnityEngine;

using MyGame;

/// <summary>
/// ptyファイルでページにはるやつ
/// 今使っているコントローラーの種類でオブジェクトを非表示にするやつ
/// </summary>
public class PlatformTypeEnable : MonoBehaviour
{
    //そのページにある使いたいボタンを貼っていって
    [SerializeField] GameObject objPC;
    [SerializeField] GameObject objPS;
    [SerializeField] GameObject objSwitch;
    [SerializeField] GameObject objSwitchHalf;
    [SerializeField] GameObject objKeyboard;

    InputStatus.IconType    iconType = InputStatus.IconType.End;
    InputStatus.PadType     padType = InputStatus.PadType.End;

    void Start()
    {
        Set();
    }

    void Set()
    {
        iconType = InputController.Instance.Pad(0).IconType;
        padType = InputController.Instance.Pad(0).PadType;

        // An icon type that matches none of these four cases leaves every object as it was.
        switch (iconType)
        {
            case InputStatus.IconType.PC:
                objPC.SetActive(true);
                objPS.SetActive(false);
                objSwitch.SetActive(false);
                objKeyboard.SetActive(false);
                // objSwitchHalf is the only optional field, so every branch checks it for null.
                if (objSwitchHalf != null)
                    objSwitchHalf.SetActive(false);

                break;
            case InputStatus.IconType.PS4:
                objPC.SetActive(false);
                objPS.SetActive(true);
                objSwitch.SetActive(false);
                objKeyboard.SetActive(false);
                if (objSwitchHalf != null)
                    objSwitchHalf.SetActive(false);

                break;
            case InputStatus.IconType.Switch:
                objPC.SetActive(false);
                objPS.SetActive(false);
                objKeyboard.SetActive(false);
                // A single left or right Joy-Con counts as half. If no half object is assigned,
                // the full Switch prompts are shown instead.
                bool isSwitchHalf = padType == InputStatus.PadType.SwitchJoyLeft || padType == InputStatus.PadType.SwitchJoyRight;
                if (isSwitchHalf && objSwitchHalf != null)
                {
                    objSwitchHalf.SetActive(true);
                    objSwitch.SetActive(false);
                }
                else
                {
                    if (objSwitchHalf != null)
                        objSwitchHalf.SetActive(false);
                    objSwitch.SetActive(true);
                }
                    
             

                break;
            case InputStatus.IconType.Keybord:
                objPC.SetActive(false);
                objPS.SetActive(false);
                objSwitch.SetActive(false);
                objKeyboard.SetActive(true);
                if (objSwitchHalf != null)
                    objSwitchHalf.SetActive(false);
                break;
        }

    }

    void Update()
    {
        // Reads pad 0 every frame. Set stores both values, so it runs again only after one of them
        // changes.
        if (iconType != InputController.Instance.Pad(0).IconType || padType != InputController.Instance.Pad(0).PadType )
        {
            Set();
        }
    }
}
