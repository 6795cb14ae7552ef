/*
 * Shows either the gamepad or the keyboard set of objects, following the input icon type reported
 * for one player's pad. The type is checked at Start and on every frame. Activation is only
 * changed when the type differs from the last one seen.
 */
using MyGame;
using UnityEngine;

public class TutorialPadKeyboardCheck : MonoBehaviour {

    [SerializeField]
    private GameObject[] objGamePad		= null;

    [SerializeField]
    private GameObject[] objKeyboard	= null;

    [SerializeField]
    private int playerIndex = 0;

    /// <summary>
    /// Starts at End, so the first Set applies a layout unless the pad itself reports End.
    /// </summary>
    private InputStatus.IconType iconType = InputStatus.IconType.End;

    private void Start() {
        Set();

    }

    private void Set() {
        // Skips all work while the icon type is unchanged since the last call.
        if (SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).IconType == iconType) {
            return;
        }
        iconType = SingletonMonoBehaviour<InputController>.Instance.Pad(playerIndex).IconType;
        // Only Keybord shows the keyboard objects; every other icon type shows the gamepad ones.
        if (iconType == InputStatus.IconType.Keybord) {
            for (int i = 0; i < objGamePad.Length; i++) {
                if (objGamePad[i].activeSelf) {
                    objGamePad[i].SetActive(false);
                }
            }
            for (int i = 0; i < objKeyboard.Length; i++) {
                if (!objKeyboard[i].activeSelf) {
                    objKeyboard[i].SetActive(true);
                }
            }
        }
        else {
            for (int i = 0; i < objGamePad.Length; i++) {
                if (!objGamePad[i].activeSelf) {
                    objGamePad[i].SetActive(true);
                }
            }
            for (int i = 0; i < objKeyboard.Length; i++) {
                if (objKeyboard[i].activeSelf) {
                    objKeyboard[i].SetActive(false);
                }
            }
        }
    }

    private void Update() {
        Set();
    }
}
