/*
 * Drives a UI Image that shows the icon for one logical key on one pad, as supplied by the
 * InputController singleton. Awake builds the first sprite, using the rect and pivot of the sprite
 * already on the Image. Update compares cached pad type, icon type, key and on/off state with the
 * current values and rebuilds on any difference. visibleType can limit the Image to keyboard or
 * gamepad input. With changeIconType off, the icon stays tied to the device kind (keyboard or not)
 * that was active at Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class KeyImageCheck : MonoBehaviour
{

    [SerializeField]
    private int padIndex = 0;

    [SerializeField]
    public MyGame.InputStatus.KeyMap iconKeyType = MyGame.InputStatus.KeyMap.A;
    public MyGame.InputStatus.KeyMap KeyMap
    {
        set { iconKeyType = value; }
    }
    private MyGame.InputStatus.KeyMap iconKeyTypeWork = MyGame.InputStatus.KeyMap.A;

    private MyGame.InputStatus.PadType padType;
    private MyGame.InputStatus.IconType iconType = MyGame.InputStatus.IconType.End;

    [SerializeField]
    private bool changeIconType = true;

    private Image image;
    private Sprite sprite;
    private Rect rect;
    private Vector2 pivot;

    [SerializeField]
    private bool defaultOn = true;
    /// <summary>
    /// Requested highlight state, settable from outside. The private onOff holds the state last
    /// drawn, so a change triggers a rebuild in Update.
    /// </summary>
    public bool OnOff { get; set; }

    [SerializeField]
    public eVisibleType visibleType = eVisibleType.All;
    public enum eVisibleType
    {
        All,
        GamePad,
        Keyboard,
    }
    private bool isKeyboard;

    private bool onOff;

    [SerializeField]
    private MyGame.InputController.eKeyboradInputType keyboradInputType;

    /// <summary>
    /// After the first Update, re-enabling a keyboard-mode icon rebuilds its sprite, unless the
    /// icon is gamepad-only.
    /// </summary>
    private void OnEnable()
    {
        if (iconType == MyGame.InputStatus.IconType.Keybord)
        {
            if (isInit)
            {
                if (visibleType != eVisibleType.GamePad)
                {
                    ReleaseSprite();
                    sprite = Sprite.Create(GetTexture(iconKeyType), rect, pivot);
                    image.sprite = sprite;
                }
            }
        }
    }

    /// <summary>
    /// Set by the first Update. OnEnable therefore skips rebuilding during the initial enable,
    /// since Awake has already made the sprite.
    /// </summary>
    private bool isInit = false;

    void Awake()
    {
        OnOff = defaultOn;
        onOff = defaultOn;
        padType = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).PadType;
        iconKeyTypeWork = iconKeyType;
        iconType = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).IconType;
        image = GetComponent<Image>();

        // The Image must already have a sprite assigned, because its rect and pivot are reused for
        // every sprite created here.
        rect = image.sprite.rect;
        pivot = image.sprite.pivot;
        isKeyboard = (iconType == MyGame.InputStatus.IconType.Keybord);

        if (changeIconType)
        {
            sprite = Sprite.Create(GetTexture(iconKeyType), rect, pivot);
            image.sprite = sprite;
            SetVisible();
        }
        else
        {
            //スプライト作成
            if (visibleType == eVisibleType.GamePad)
            {
                sprite = Sprite.Create(GetTexture(iconKeyType, true), rect, pivot);
            }
            else if (visibleType == eVisibleType.Keyboard)
            {
                sprite = Sprite.Create(SingletonMonoBehaviour<MyGame.InputController>.Instance.GetIconTextureKeyboard(iconKeyType, keyboradInputType), rect, pivot);
            }
            else
            {
                sprite = Sprite.Create(GetTexture(iconKeyType), rect, pivot);
            }
            image.sprite = sprite;
        }
    }

    private void SetVisible()
    {
        // The All setting leaves image.enabled as it is. The other two settings show the Image
        // only when the pad's icon type does, or does not, match Keybord.
        if (visibleType == eVisibleType.GamePad)
        {
            if (SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).IconType == MyGame.InputStatus.IconType.Keybord)
            {
                image.enabled = false;
            }
            else
            {
                image.enabled = true;
            }
        }
        else if (visibleType == eVisibleType.Keyboard)
        {
            if (SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).IconType == MyGame.InputStatus.IconType.Keybord)
            {
                image.enabled = true;
            }
            else
            {
                image.enabled = false;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Any difference from the cached values triggers a rebuild: pad type, icon type, the key
        // or the requested on/off state.
        if (padType != SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).PadType || iconKeyTypeWork != iconKeyType || iconType != SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).IconType || OnOff != onOff)
        {
            UpdateSetup();
        }
        isInit = true;
    }

    private void UpdateSetup()
    {
        if (!changeIconType)
        {
            MyGame.InputStatus.IconType t = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).IconType;
            // If the device kind has switched between keyboard and non-keyboard since Awake, the
            // icon is left unchanged.
            if ((isKeyboard && t != MyGame.InputStatus.IconType.Keybord) || (!isKeyboard && t == MyGame.InputStatus.IconType.Keybord))
            {
                return;
            }
        }
        Set();
    }

    private Texture2D GetTexture(MyGame.InputStatus.KeyMap _iconKeyType, bool padOnly = false)
    {
        Texture2D tex = SingletonMonoBehaviour<MyGame.InputController>.Instance.GetIconTexture(padIndex, _iconKeyType, padOnly, OnOff, keyboradInputType);
        return tex;
    }

    private void Set()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        //Visibleを切り替え	
        SetVisible();

        // The previous sprite is destroyed before the new one replaces it on the Image.
        ReleaseSprite();
        iconType = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).IconType;
        padType = SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(padIndex).PadType;
        if (!changeIconType && visibleType == eVisibleType.GamePad)
        {
            sprite = Sprite.Create(GetTexture(iconKeyType, true), rect, pivot);
        }
        else if (!changeIconType && visibleType == eVisibleType.Keyboard)
        {
            sprite = Sprite.Create(SingletonMonoBehaviour<MyGame.InputController>.Instance.GetIconTextureKeyboard(iconKeyType, keyboradInputType), rect, pivot);
        }
        else
        {
            sprite = Sprite.Create(GetTexture(iconKeyType), rect, pivot);
        }
        image.sprite = sprite;
        // Recording the drawn state here stops Update from rebuilding again until OnOff changes.
        onOff = OnOff;
    }

    private void OnDestroy()
    {
        ReleaseSprite();
    }

    /// <summary>
    /// Destroys only the sprite this component created, and nulls the field so a second call does
    /// nothing.
    /// </summary>
    private void ReleaseSprite()
    {
        if (sprite != null)
        {
            Sprite.Destroy(sprite);
            sprite = null;
        }
    }







}
