/*
 * Shows on a RawImage the pad icon texture for one fixed key, chosen by the current pad type of
 * one pad from the InputController singleton. The texture is set on Start and on OnEnable. Update
 * polls the pad type each frame and reassigns the texture only when that type has changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class KeyImageCheckPadType : MonoBehaviour
{
    [SerializeField]
    private int padIndex = 0;
    [SerializeField]
    private MyGame.InputStatus.KeyMap keyMap;

    private MyGame.InputStatus.PadType padType = MyGame.InputStatus.PadType.End;

    private RawImage image;

    private void Set()
    {
        if (image == null)
        {
            image = GetComponent<RawImage>();
        }
        // The texture comes from the cached padType, so callers must refresh that field before
        // calling Set.
        image.texture = SingletonMonoBehaviour<MyGame.InputController>.Instance.GetIconPadTexture(padType, keyMap);
    }

    // Use this for initialization
    void Start()
    {
        padType = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).PadType;
        Set();
    }

    private void OnEnable()
    {
        padType = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).PadType;
        Set();
    }

    // Update is called once per frame
    void Update()
    {
        if (padType != SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).PadType)
        {
            padType = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).PadType;
            Set();
        }
    }
}
