// Stand-in for UnityEngine.GameObject (the Unity engine is not here): a named holder of components
// in a transform hierarchy, with activation that sends OnEnable/OnDisable as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each object registers with UnityStandIn.Engine when it is made and keeps its Transform at
    /// index 0 of components. AddComponent builds a component without running its constructor, adds
    /// any RequireComponent types, then runs the parameterless constructor, and wakes the component
    /// if the object is active in the hierarchy. CloneTree copies a tree, then repoints every
    /// component field whose value is in the map to that value's copy.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        /// <summary>A prefab or loaded asset: not in any scene, never woken; its copies are.</summary>
        internal bool isAsset;
        /// <summary>A blank placeholder for missing content: asked for a component it lacks, it gets one.</summary>
        internal bool isPlaceholder;
        /// <summary>A blank part made for a component that code added to a blank placeholder.</summary>
        internal bool isAddedPart;
        /// <summary>Made by a component's constructor (a singleton in a field initializer), not by the scene file: woken at once, also while a scene is built.</summary>
        internal readonly bool byCode = constructing > 0;
        internal static int constructing;
        internal static string loadingScene;
        internal string sceneName = loadingScene ?? SceneManager.GetActiveScene().name;
        bool active = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            UnityStandIn.Engine.Register(this);
            AddComponent(typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        GameObject(bool bare) { }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active || isAsset) return false;
                var p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public Scene scene { get { return new Scene(dontDestroy ? "DontDestroyOnLoad" : sceneName); } }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) UnityStandIn.Engine.ActivationChanged(this, now);
        }

        /// <summary>Sends Awake/OnEnable to the components of the tree that are alive but not yet awake.</summary>
        internal void Awaken()
        {
            if (activeInHierarchy) UnityStandIn.Engine.ActivationChanged(this, true);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && components.Count > 0) return ToRectTransform();
            if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0) return transform;
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.go = this;
            c.name = name;
            components.Add(c);
            UnityStandIn.Engine.Register(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            constructing++;
            try { ctor?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            finally { constructing--; }
            // Added to a blank placeholder, a component is filled as in a scene; the parts this
            // makes fill nothing when code adds to them (look-ups over them would go on without end).
            if (isPlaceholder && !isAddedPart && UnityStandIn.Placeholders.filling == 0)
            {
                UnityStandIn.Placeholders.fillingAdded = true;
                try { UnityStandIn.Placeholders.Fill(c); }
                finally { UnityStandIn.Placeholders.fillingAdded = false; }
            }
            if (activeInHierarchy) UnityStandIn.Engine.Wake(c);
            return c;
        }

        /// <summary>A UI object's Transform becomes a RectTransform, keeping its place in the hierarchy.</summary>
        RectTransform ToRectTransform()
        {
            if (transform is RectTransform rt) return rt;
            Transform old = transform;
            var rect = (RectTransform)RuntimeHelpers.GetUninitializedObject(typeof(RectTransform));
            rect.go = this;
            typeof(RectTransform).GetConstructor(Type.EmptyTypes).Invoke(rect, null);
            rect.children = old.children;
            foreach (var c in rect.children) c.ReplaceParent(rect);
            rect.ReplaceParent(old.parent);
            if (old.parent != null) old.parent.children[old.parent.children.IndexOf(old)] = rect;
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            old.destroyed = true;
            components[0] = rect;
            return rect;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            var found = components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
            if (found == null && isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                found = AddComponent(type);
            return found;
        }

        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }


        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// Parents are searched whether or not they are active, whereas Unity's parameterless
        /// GetComponentInParent returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// includeInactive is ignored and inactive parents are always searched, whereas Unity
        /// leaves them out unless it is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }


        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray()) UnityStandIn.Engine.Send(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                // The path may start at any object, roots first.
                foreach (var root in UnityStandIn.Engine.GameObjects().OrderBy(g => g.transform.parent != null).Where(g => g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return UnityStandIn.Engine.GameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        /// <summary>Copies this tree for Instantiate; references between its own objects point at the copies.</summary>
        internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
        {
            var copy = CloneInto(parent, map);
            foreach (var pair in map.ToArray())
                if (pair.Value is Component comp)
                    for (Type t = comp.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object v = f.GetValue(comp);
                            if (v != null && map.TryGetValue(v, out object mapped)) f.SetValue(comp, mapped);
                        }
            return copy;
        }

        GameObject CloneInto(Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(true) { name = name, tag = tag, layer = layer, active = active, isStatic = isStatic, isPlaceholder = isPlaceholder, isAddedPart = isAddedPart };
            map[this] = copy;
            UnityStandIn.Engine.Register(copy);
            foreach (var c in components.Where(c => !c.destroyed))
            {
                var cc = (Component)CloneFields(c, map);
                cc.go = copy;
                if (cc is Behaviour b) b.ResetLifecycle();
                if (cc is Transform tr) tr.ResetHierarchy(parent);
                copy.components.Add(cc);
                UnityStandIn.Engine.Register(cc);
            }
            foreach (var child in transform.children.ToArray()) child.gameObject.CloneInto(copy.transform, map);
            return copy;
        }
    }
}
