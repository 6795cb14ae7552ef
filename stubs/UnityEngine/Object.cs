// Stand-in for UnityEngine.Object (the Unity engine is not here): names, instantiation,
// destruction at the end of the frame, and Unity's "destroyed equals null" comparison.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's object base: it gives instance ids, names, Unity-style null comparison
    /// and Instantiate, and hands destruction and object search to a shared engine. A GameObject is
    /// copied with its whole tree, while any other object gets a shallow field copy with a new id.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId = 1;
        internal bool destroyed;
        int id = nextId++;
        string objectName;

        public virtual string name
        {
            get { return objectName ?? ""; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            UnityStandIn.Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) UnityStandIn.Engine.DestroyNow(obj); }

        /// <summary>
        /// This overload ignores allowDestroyingAssets and always destroys. Unity refuses to
        /// destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        /// <summary>
        /// This marks the root of whatever hierarchy holds the target. Unity applies
        /// DontDestroyOnLoad only to root objects and warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return UnityStandIn.Engine.FindObjects(type, false).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return UnityStandIn.Engine.FindObjects(typeof(T), false).Cast<T>().ToArray(); }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return UnityStandIn.Engine.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type) { return UnityStandIn.Engine.FindObjects(type, false).ToArray(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            t?.SetParent(parent, worldPositionStays);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent, false);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component c)
            {
                GameObject go = (GameObject)Instantiate(c.gameObject);
                return go.GetComponent(c.GetType());
            }
            if (original is GameObject g)
            {
                GameObject copy = g.CloneTree(null, new Dictionary<object, object>());
                copy.name = g.name + "(Clone)";
                copy.Awaken();
                return copy;
            }
            Object o = (Object)CloneFields(original, new Dictionary<object, object>());
            o.name = original.name + "(Clone)";
            return o;
        }

        /// <summary>A shallow copy with a fresh identity, used for assets and components.</summary>
        internal static object CloneFields(object original, Dictionary<object, object> map)
        {
            var copy = RuntimeHelpers.GetUninitializedObject(original.GetType());
            for (Type t = original.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, f.GetValue(original));
            ((Object)copy).id = nextId++;
            ((Object)copy).destroyed = false;
            map[original] = copy;
            return copy;
        }
    }
}
