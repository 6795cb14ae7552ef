/*
 * Maps a few controller buttons that have no KeyCode of their own onto spare Joystick8 KeyCodes,
 * so the rest of the mod can store, display and poll them like ordinary keys. Each lookup goes
 * through keycodeToKeymap or its reverse table. Key presses for mapped codes are read through the
 * game's InputController, and all other codes go to Unity's Input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyGame;
using Rewired;
using UnityEngine;

namespace PMod
{
    public static class KeyCodeExtension
    {
        /// <summary>
        /// Resolved once, when the class is first initialized, so the InputController singleton
        /// must exist before any member here is used.
        /// </summary>
        private static readonly InputController input = SingletonMonoBehaviour<InputController>.Instance;

        // よく使われるキーをKeyMapとしてRewiredのマッピングを使うためにやっている (詳しくは InputStatus.cs の KeyMap 確認)
        // 例えば、L2 ボタンは KeyCode には存在していないので代わりに KeyCode.Joystick8Button0 を使います
        private static readonly Dictionary<KeyCode, InputStatus.KeyMap> keycodeToKeymap = new Dictionary<KeyCode, InputStatus.KeyMap>
        {
            { KeyCode.Joystick8Button0, InputStatus.KeyMap.L2 },
            { KeyCode.Joystick8Button1, InputStatus.KeyMap.R2 },
            { KeyCode.Joystick8Button2, InputStatus.KeyMap.Back },
        };
        /// <summary>
        /// ToDictionary throws on duplicate keys, so each KeyMap value in keycodeToKeymap must be
        /// unique.
        /// </summary>
        private static Dictionary<InputStatus.KeyMap, KeyCode> keymapToKeycode = keycodeToKeymap.ToDictionary(p => p.Value, p => p.Key);

        /// <summary>
        /// KeymapからKeycodeを求める
        /// </summary>
        public static KeyCode? GetKeyCode(this InputStatus.KeyMap km)
        {
            return keymapToKeycode.ContainsKey(km) ? keymapToKeycode[km] : (KeyCode?)null;
        }
        
        /// <summary>
        /// KeyCodeが拡張対応かを調べる
        /// </summary>
        public static bool IsExtendedKeyCode(KeyCode kc)
        {
            return keycodeToKeymap.ContainsKey(kc);
        }

        /// <summary>
        /// 拡張KeyCodeのKeyMapを求める
        /// </summary>
        public static InputStatus.KeyMap? GetKeyMap(KeyCode kc)
        {
            return keycodeToKeymap.ContainsKey(kc) ? keycodeToKeymap[kc] : (InputStatus.KeyMap?)null;
        }
        
        /// <summary>
        /// 拡張KeyCodeを含むKeyCodeの押下を検出する
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            // Mapped codes are read from pad 0 only, e.g. Joystick8Button0 asks pad 0 whether L2
            // was pressed.
            return keycodeToKeymap.ContainsKey(key) ? input.Pad(0).IsDown(keycodeToKeymap[key]) : Input.GetKeyDown(key);
        }
        
        /// <summary>
        /// 拡張KeyCodeを含むKeyCodeを文字列に変換する
        /// </summary>
        public static string KeyCodeToString(KeyCode key)
        {
            return keycodeToKeymap.ContainsKey(key) ? PModStrings.KeyMapToString(keycodeToKeymap[key]) : key.ToString();
        }

        /// <summary>
        /// 文字列から拡張KeyCodeに変換する
        /// </summary>
        public static KeyCode? ParseKeyCode(string str)
        {
            try
            {
                // Tries a KeyMap name first, ignoring case, e.g. "l2" gives L2 and then
                // Joystick8Button0; an unknown name throws and is swallowed.
                var keyMap = (InputStatus.KeyMap)Enum.Parse(typeof(InputStatus.KeyMap), str, true);
                if (keymapToKeycode.ContainsKey(keyMap))
                {
                    return keymapToKeycode[keyMap];
                }
            }
            catch {}
            // Reached when the text is not a KeyMap name or names an unmapped KeyMap; a plain
            // KeyCode name such as "space" is parsed here.
            try
            {
                return (KeyCode)Enum.Parse(typeof(KeyCode), str, true);
            }
            catch
            {
                // Text that is neither name yields null rather than an exception.
                return (KeyCode?)null;
            }
        }
    }
}
