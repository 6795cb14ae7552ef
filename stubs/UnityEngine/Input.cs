// Stand-in for UnityEngine.Input (the Unity engine is not here): keys, axes and the mouse read the
// state that the host sets through UnityStandIn.Engine's input calls; no controllers are attached.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Queries read the sets and values that Press, Release, SetAxis and EndFrame keep.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string typed = "";

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return Parse(name) is KeyCode k && GetKey(k); }
        public static bool GetKeyDown(string name) { return Parse(name) is KeyCode k && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { return Parse(name) is KeyCode k && GetKeyUp(k); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Always false here, whereas Unity reads the virtual buttons of its Input Manager.
        /// </summary>
        public static bool GetButton(string name) { return false; }
        /// <summary>
        /// An axis never set gives 0 here, whereas Unity throws an ArgumentException for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static string[] GetJoystickNames() { return new string[0]; }

        static KeyCode? Parse(string name)
        {
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
                if (string.Equals(k.ToString(), name.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)) return k;
            return null;
        }

        internal static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        internal static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void Type(string text) { typed += text; }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            typed = "";
            mouseScrollDelta = Vector2.zero;
        }
    }

}
