/*
 * Builds and serves icon images for keyboard keys and gamepad buttons. On Awake it fills a
 * KeyCode-to-texture table from the inspector array that matches the current keyboard layout, and
 * wraps each texture in a sprite. It also maps logical pad keys to icon indices and prebuilds
 * sprites for the Switch, Joy-Con, PS and XInput arrays. The getters only read these tables, so
 * they must be called after Awake. Sprites made for keyboard keys are destroyed on rebuild and on
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

/// <summary>
/// キー画像取得
/// </summary>
public class KeyImage : MonoBehaviour
{

    /// <summary>
    /// Keyboard key to icon texture, filled once per language change by Setup.
    /// </summary>
    private Dictionary<KeyCode, Texture2D> textureList = new Dictionary<KeyCode, Texture2D>();

    /// <summary>
    /// Sprites wrapping the textures in textureList. They are owned here and destroyed by Release.
    /// </summary>
    private Dictionary<KeyCode, Sprite> keySpriteList = new Dictionary<KeyCode, Sprite>();

    [SerializeField]
    private Texture2D[] JP;

    [SerializeField]
    private Texture2D[] EN;

    [SerializeField]
    private Texture2D[] DE;

    [SerializeField]
    private Texture2D[] PadSwitch;

    [SerializeField]
    private Texture2D[] PadSwitchOff;

    /// <summary>
    /// Prebuilt sprites, one per entry of the matching texture array. A slot stays null wherever
    /// the texture is null.
    /// </summary>
    private Sprite[] PadSwitchSprite;

    [SerializeField]
    private Texture2D[] PadPS;

    [SerializeField]
    private Texture2D[] PadPSOff;

    private Sprite[] PadPSSprite;

    [SerializeField]
    private Texture2D[] PadXinput;

    [SerializeField]
    private Texture2D[] PadXinputOff;

    private Sprite[] PadXinputSprite;

    [SerializeField]
    private Texture2D[] PadJoycon;

    [SerializeField]
    private Texture2D[] PadJoyconOff;

    private Sprite[] PadJoyconSprite;

    [SerializeField]
    private Texture2D[] PadJoyconSLSR;

    /// <summary>
    /// Language the keyboard table was last built for. MAX means nothing has been built yet, so the
    /// first Setup with a real language always builds.
    /// </summary>
    private DefineEnum.LANGUAGE loadLanguage = DefineEnum.LANGUAGE.MAX;

    /// <summary>
    /// Logical key to icon index. The index is used directly as a position in every pad texture and
    /// sprite array, so those arrays must be ordered by the IconKeyMap values.
    /// </summary>
    private Dictionary<MyGame.InputStatus.KeyMap, MyGame.InputStatus.IconKeyMap> texturePadList = new Dictionary<MyGame.InputStatus.KeyMap, MyGame.InputStatus.IconKeyMap>();

    private void Awake()
    {
        // Setup depends on the GlobalWork and InputController singletons already existing when
        // this Awake runs.
        Setup();
        texturePadList.Add(MyGame.InputStatus.KeyMap.A, MyGame.InputStatus.IconKeyMap.A);
        texturePadList.Add(MyGame.InputStatus.KeyMap.B, MyGame.InputStatus.IconKeyMap.B);
        texturePadList.Add(MyGame.InputStatus.KeyMap.X, MyGame.InputStatus.IconKeyMap.X);
        texturePadList.Add(MyGame.InputStatus.KeyMap.Y, MyGame.InputStatus.IconKeyMap.Y);
        texturePadList.Add(MyGame.InputStatus.KeyMap.L1, MyGame.InputStatus.IconKeyMap.L1);
        texturePadList.Add(MyGame.InputStatus.KeyMap.L2, MyGame.InputStatus.IconKeyMap.L2);
        texturePadList.Add(MyGame.InputStatus.KeyMap.L3, MyGame.InputStatus.IconKeyMap.L3);
        texturePadList.Add(MyGame.InputStatus.KeyMap.R1, MyGame.InputStatus.IconKeyMap.R1);
        texturePadList.Add(MyGame.InputStatus.KeyMap.R2, MyGame.InputStatus.IconKeyMap.R2);
        texturePadList.Add(MyGame.InputStatus.KeyMap.R3, MyGame.InputStatus.IconKeyMap.R3);
        // All four directions of a stick share one icon.
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickLeftUp, MyGame.InputStatus.IconKeyMap.StickL);
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickLeftDown, MyGame.InputStatus.IconKeyMap.StickL);
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickLeftLeft, MyGame.InputStatus.IconKeyMap.StickL);
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickLeftRight, MyGame.InputStatus.IconKeyMap.StickL);
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickRightUp, MyGame.InputStatus.IconKeyMap.StickR);
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickRightDown, MyGame.InputStatus.IconKeyMap.StickR);
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickRightLeft, MyGame.InputStatus.IconKeyMap.StickR);
        texturePadList.Add(MyGame.InputStatus.KeyMap.StickRightRight, MyGame.InputStatus.IconKeyMap.StickR);
        texturePadList.Add(MyGame.InputStatus.KeyMap.Back, MyGame.InputStatus.IconKeyMap.Back);
        texturePadList.Add(MyGame.InputStatus.KeyMap.Start, MyGame.InputStatus.IconKeyMap.Start);
        texturePadList.Add(MyGame.InputStatus.KeyMap.Left, MyGame.InputStatus.IconKeyMap.Left);
        texturePadList.Add(MyGame.InputStatus.KeyMap.Right, MyGame.InputStatus.IconKeyMap.Right);
        texturePadList.Add(MyGame.InputStatus.KeyMap.Up, MyGame.InputStatus.IconKeyMap.Up);
        texturePadList.Add(MyGame.InputStatus.KeyMap.Down, MyGame.InputStatus.IconKeyMap.Down);
        // Only the left SL and SR keys are mapped, so any key missing from this table makes the
        // pad getters return null.
        texturePadList.Add(MyGame.InputStatus.KeyMap.LeftSL, MyGame.InputStatus.IconKeyMap.SL);
        texturePadList.Add(MyGame.InputStatus.KeyMap.LeftSR, MyGame.InputStatus.IconKeyMap.SR);

        // Each sprite covers its whole texture, with the pivot at the bottom-left corner
        // (Vector2.zero).
        PadSwitchSprite = new Sprite[PadSwitch.Length];
        for (int i = 0; i < PadSwitch.Length; i++)
        {
            if (PadSwitch[i] != null)
            {
                PadSwitchSprite[i] = Sprite.Create(PadSwitch[i], new Rect(0f, 0f, PadSwitch[i].width, PadSwitch[i].height), Vector2.zero);
            }
        }

        PadJoyconSprite = new Sprite[PadJoycon.Length];
        for (int i = 0; i < PadJoycon.Length; i++)
        {
            if (PadJoycon[i] != null)
            {
                PadJoyconSprite[i] = Sprite.Create(PadJoycon[i], new Rect(0f, 0f, PadJoycon[i].width, PadJoycon[i].height), Vector2.zero);
            }
        }

        PadPSSprite = new Sprite[PadPS.Length];
        for (int i = 0; i < PadPS.Length; i++)
        {
            if (PadPS[i] != null)
            {
                PadPSSprite[i] = Sprite.Create(PadPS[i], new Rect(0f, 0f, PadPS[i].width, PadPS[i].height), Vector2.zero);
            }
        }

        PadXinputSprite = new Sprite[PadXinput.Length];
        for (int i = 0; i < PadXinput.Length; i++)
        {
            if (PadXinput[i] != null)
            {
                PadXinputSprite[i] = Sprite.Create(PadXinput[i], new Rect(0f, 0f, PadXinput[i].width, PadXinput[i].height), Vector2.zero);
            }
        }

    }

    /// <summary>
    /// Rebuilds the keyboard table when the GlobalWork language differs from loadLanguage and is
    /// not MAX. It then recreates the sprites from the new table.
    /// </summary>
    private void Setup()
    {
        //言語が変わったらテクスチャを再設定(日本語とその他もあるとか)
        if (loadLanguage != SingletonMonoBehaviour<GlobalWork>.Instance.language && SingletonMonoBehaviour<GlobalWork>.Instance.language != DefineEnum.LANGUAGE.MAX)
        {

            // Recorded first, so a later call with the same language does nothing.
            loadLanguage = SingletonMonoBehaviour<GlobalWork>.Instance.language;

            Texture2D[] setTexture = null;

            // The inspector arrays are picked by keyboard layout: QWERTY uses JP, AZERTY uses EN
            // and QWERTZ uses DE. Each chosen array must hold at least 100 entries, since indices
            // up to 99 are read below.
            if (SingletonMonoBehaviour<MyGame.InputController>.Instance.KeyboardLayout == MyGame.InputController.eKeyboardLayout.QWERTY)
            {
                setTexture = JP;
            }
            else if (SingletonMonoBehaviour<MyGame.InputController>.Instance.KeyboardLayout == MyGame.InputController.eKeyboardLayout.AZERTY)
            {
                setTexture = EN;
            }
            else if (SingletonMonoBehaviour<MyGame.InputController>.Instance.KeyboardLayout == MyGame.InputController.eKeyboardLayout.QWERTZ)
            {
                setTexture = DE;
            }

            int index;
            //数字キー
            index = 0;
            // KeyCode 48–57 are Unity's Alpha0–Alpha9, placed at texture slots 0–9.
            for (int i = 48; i <= 57; i++)
            {
                textureList.Add((KeyCode)i, setTexture[index]);
                index++;
            }
            //アルファベットキー
            index = 10;
            // KeyCode 97–122 are A–Z, placed at slots 10–35. For example, KeyCode.C (99) takes
            // slot 12.
            for (int i = 97; i <= 122; i++)
            {
                textureList.Add((KeyCode)i, setTexture[index]);
                index++;
            }

            textureList.Add(KeyCode.UpArrow, setTexture[36]);
            textureList.Add(KeyCode.RightArrow, setTexture[37]);
            textureList.Add(KeyCode.DownArrow, setTexture[38]);
            textureList.Add(KeyCode.LeftArrow, setTexture[39]);

            //テンキー
            index = 40;
            // KeyCode 256–265 are Keypad0–Keypad9, placed at slots 40–49.
            for (int i = 256; i <= 265; i++)
            {
                textureList.Add((KeyCode)i, setTexture[index]);
                index++;
            }

            textureList.Add(KeyCode.Numlock, setTexture[50]);
            textureList.Add(KeyCode.KeypadDivide, setTexture[51]);
            textureList.Add(KeyCode.KeypadMultiply, setTexture[52]);
            textureList.Add(KeyCode.KeypadMinus, setTexture[53]);
            textureList.Add(KeyCode.KeypadPlus, setTexture[54]);
            textureList.Add(KeyCode.KeypadEnter, setTexture[55]);

            textureList.Add(KeyCode.KeypadPeriod, setTexture[56]);
            //ファンクションキー
            index = 57;
            // KeyCode 282–293 are F1–F12, placed at slots 57–68.
            for (int i = 282; i <= 293; i++)
            {
                textureList.Add((KeyCode)i, setTexture[index]);
                index++;
            }

            //記号
            textureList.Add(KeyCode.Backslash, setTexture[69]);
            textureList.Add(KeyCode.Backspace, setTexture[70]);
            textureList.Add(KeyCode.LeftBracket, setTexture[71]);
            textureList.Add(KeyCode.RightBracket, setTexture[72]);
            textureList.Add(KeyCode.CapsLock, setTexture[73]);

            textureList.Add(KeyCode.Colon, setTexture[74]);
            textureList.Add(KeyCode.Comma, setTexture[75]);
            textureList.Add(KeyCode.Delete, setTexture[76]);
            textureList.Add(KeyCode.End, setTexture[77]);
            textureList.Add(KeyCode.Return, setTexture[79]);

            textureList.Add(KeyCode.Escape, setTexture[80]);
            textureList.Add(KeyCode.Quote, setTexture[81]);
            textureList.Add(KeyCode.Home, setTexture[82]);
            textureList.Add(KeyCode.Insert, setTexture[83]);
            textureList.Add(KeyCode.LeftAlt, setTexture[84]);

            textureList.Add(KeyCode.LeftControl, setTexture[85]);
            textureList.Add(KeyCode.LeftShift, setTexture[86]);
            textureList.Add(KeyCode.RightAlt, setTexture[87]);
            textureList.Add(KeyCode.RightControl, setTexture[88]);

            textureList.Add(KeyCode.RightShift, setTexture[89]);
            textureList.Add(KeyCode.PageDown, setTexture[90]);
            textureList.Add(KeyCode.PageUp, setTexture[91]);

            textureList.Add(KeyCode.Pause, setTexture[92]);
            textureList.Add(KeyCode.Period, setTexture[93]);
            textureList.Add(KeyCode.ScrollLock, setTexture[94]);
            textureList.Add(KeyCode.Semicolon, setTexture[95]);
            textureList.Add(KeyCode.Slash, setTexture[96]);
            textureList.Add(KeyCode.Space, setTexture[97]);
            textureList.Add(KeyCode.Tab, setTexture[98]);
            textureList.Add(KeyCode.Minus, setTexture[99]);

            // Old sprites are destroyed and cleared before new ones are added. Otherwise Add would
            // meet keys that already exist.
            Release();

            foreach (var t in textureList)
            {
                // Sprite.Create reads width from every texture here, so a null slot in the chosen
                // array throws at this point.
                keySpriteList.Add(t.Key, Sprite.Create(t.Value, new Rect(0f, 0f, t.Value.width, t.Value.height), Vector2.zero));
            }
        }
    }


    /// <summary>
    /// Destroys every keyboard sprite this component made and empties the table. The textures
    /// themselves stay untouched.
    /// </summary>
    private void Release()
    {
        //既に作成してる場合はDestoryしとく

        foreach (var sp in keySpriteList)
        {
            Sprite.Destroy(sp.Value);
        }
        keySpriteList.Clear();

    }

    /// <summary>
    /// Frees the sprites this object created, because Unity does not destroy runtime-created
    /// sprites along with the component.
    /// </summary>
    private void OnDestroy()
    {
        Release();
    }

    /// <summary>
    /// Returns null for keys that have no icon in the current layout's table.
    /// </summary>
    public Sprite GetKeySprite(KeyCode keyCode)
    {
        if (keySpriteList.ContainsKey(keyCode))
        {
            return keySpriteList[keyCode];
        }

        return null;
    }

    /// <summary>
    /// Returns null for keys that are not in the pad map. For Switch icons, SwitchProcon uses the
    /// PadSwitch sprites and every other pad type uses the PadJoycon sprites, as GetPadTexture does.
    /// Any icon type other than Switch or PS4 falls back to XInput.
    /// </summary>
    public Sprite GetPadSprite(MyGame.InputStatus.IconType type, MyGame.InputStatus.KeyMap key, MyGame.InputStatus.PadType padType = MyGame.InputStatus.PadType.End)
    {
        if (texturePadList.ContainsKey(key))
        {
            // The enum value of the icon key is the array position. For example, StickLeftUp and
            // StickLeftDown both resolve to the StickL slot.
            int index = (int)texturePadList[key];
            switch (type)
            {
                case MyGame.InputStatus.IconType.Switch:
                    // The default padType End is not SwitchProcon, so it also lands on the Joy-Con
                    // sprites.
                    if (padType == MyGame.InputStatus.PadType.SwitchProcon)
                    {
                        return PadSwitchSprite[index];
                    }
                    else
                    {
                        return PadJoyconSprite[index];
                    }
                case MyGame.InputStatus.IconType.PS4:
                    return PadPSSprite[index];
                default:
                    return PadXinputSprite[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for keys that have no icon in the current layout's table.
    /// </summary>
    public Texture2D GetKeyTexture(KeyCode keyCode)
    {
        if (textureList.ContainsKey(keyCode))
        {
            return textureList[keyCode];
        }

        return null;
    }

    /// <summary>
    /// onOff false asks for the "off" variant of an icon. Each branch falls back to the normal
    /// texture when that variant slot is null.
    /// </summary>
    public Texture2D GetPadTexture(MyGame.InputStatus.IconType type, MyGame.InputStatus.KeyMap key, MyGame.InputStatus.PadType padType = MyGame.InputStatus.PadType.End,bool onOff = true)
    {
        if (texturePadList.ContainsKey(key))
        {
            int index = (int)texturePadList[key];
            switch (type)
            {
                case MyGame.InputStatus.IconType.Switch:
                    switch(padType)
                    {
                        case MyGame.InputStatus.PadType.SwitchProcon:
                            // The Pro Controller uses the PadSwitch arrays, with the usual
                            // off-variant fallback.
                            if (!onOff && PadSwitchOff[index] != null)
                            {
                                return PadSwitchOff[index];
                            }
                            else
                            {
                                return PadSwitch[index];
                            }
                        // On a single Joy-Con, L1 and R1 are redirected to slots 16 and 17 in
                        // place of their mapped index.
                        case MyGame.InputStatus.PadType.SwitchJoyLeft:
                        case MyGame.InputStatus.PadType.SwitchJoyRight:
                            switch(key)
                            {
                                case MyGame.InputStatus.KeyMap.L1:index = 16 ;break;
                                case MyGame.InputStatus.KeyMap.R1:index = 17 ;break;
                            }
                            // For face buttons and left-stick directions on a single Joy-Con, the
                            // Off array is returned directly, whatever onOff is. This path does
                            // not check for null.
                            if (key == MyGame.InputStatus.KeyMap.A || key == MyGame.InputStatus.KeyMap.B || key == MyGame.InputStatus.KeyMap.X || key == MyGame.InputStatus.KeyMap.Y ||
                                key == MyGame.InputStatus.KeyMap.StickLeftLeft || key == MyGame.InputStatus.KeyMap.StickLeftRight || key == MyGame.InputStatus.KeyMap.StickLeftUp || key == MyGame.InputStatus.KeyMap.StickLeftDown)
                            {
                                return PadJoyconOff[index];
                            }
                        // Other keys leave this switch and reach the shared Joy-Con on/off choice
                        // below.
                        break;
                        default:
                        // Any other pad type, including the default End, is treated as dual
                        // Joy-Con. SL and SR come from their own four-slot array.
                        switch (key)
                        {
                            case MyGame.InputStatus.KeyMap.LeftSL:return PadJoyconSLSR[0];
                            case MyGame.InputStatus.KeyMap.LeftSR:return PadJoyconSLSR[1];
                            case MyGame.InputStatus.KeyMap.RightSL:return PadJoyconSLSR[2];
                            case MyGame.InputStatus.KeyMap.RightSR:return PadJoyconSLSR[3];
                            case MyGame.InputStatus.KeyMap.A:
                            case MyGame.InputStatus.KeyMap.B:
                            case MyGame.InputStatus.KeyMap.X:
                            case MyGame.InputStatus.KeyMap.Y:
                                // Face buttons on this path always show the normal texture.
                                onOff = true;
                                break;
                        }
                        break;
                    }
                    if (!onOff && PadJoyconOff[index] != null)
                    {
                        return PadJoyconOff[index];
                    }
                    else
                    {
                        return PadJoycon[index];
                    }
                // PS4 icons use the PadPS arrays, with the same off-variant fallback.
                case MyGame.InputStatus.IconType.PS4:
                    if (!onOff && PadPSOff[index] != null)
                    {
                        return PadPSOff[index];
                    }
                    else
                    {
                        return PadPS[index];
                    }
                // Any icon type other than Switch or PS4 uses the XInput textures.
                default:
                    if (!onOff && PadXinputOff[index] != null)
                    {
                        return PadXinputOff[index];
                    }
                    else
                    {
                        return PadXinput[index];
                    }
            }
        }
        return null;
    }
    //キー番号判断用
    private void CheckKeyCode()
    {
        // Logs the numeric KeyCode and name of the first pressed key, in enum order, on a frame
        // when any key went down. This is useful for finding the values used in Setup.
        if (Input.anyKeyDown)
        {
            foreach (KeyCode kc in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(kc))
                {
                    Debug.Log("[" + (int)kc + "]" + kc);
                    break;
                }
            }
        }
    }

    private void Update()
    {
    }





}
