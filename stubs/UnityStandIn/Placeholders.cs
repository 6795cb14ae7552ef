// Part of the Unity engine stand-in: blank placeholders for the content (scenes, art, data) that is
// not here. Loading returns a blank asset of the asked type; a scene's null serialized references of
// Unity's own types get blank objects, as the scene file would have set them; arrays stay empty.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Placeholders
    {
        /// <summary>A blank asset of the asked type, or null for a type that can't be made blank.</summary>
        public static Object Blank(Type type, string name)
        {
            if (type == typeof(Object)) type = typeof(ScriptableObject);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var asset = new GameObject(name) { isAsset = true, isPlaceholder = true };
                Engine.AssetBuilder?.Invoke(name, asset);
                var main = type == typeof(GameObject) ? (Object)asset : (asset.GetComponent(type) ?? asset.AddComponent(type));
                foreach (var c in asset.components.ToArray()) Fill(c, false);
                return main;
            }
            if (type.IsAbstract) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var o = (Object)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type));
            o.name = name;
            Engine.AssetBuilder?.Invoke(name, o);
            return o;
        }

        /// <summary>Gives a mixer the groups its content would hold.</summary>
        public static void AddMixerGroups(UnityEngine.Audio.AudioMixer mixer, params string[] names)
        {
            foreach (var n in names) mixer.groups.Add(new UnityEngine.Audio.AudioMixerGroup { name = n, audioMixer = mixer });
        }

        /// <summary>The serialized references ("Type.field") that the scene files leave empty; set by the host.</summary>
        public static readonly System.Collections.Generic.HashSet<string> LeftNull = new System.Collections.Generic.HashSet<string>();

        /// <summary>Above zero while Fill runs: the components it adds to blank objects are filled by its caller's pass, not at once.</summary>
        internal static int filling;

        /// <summary>True while a component that code added to a blank placeholder is filled: the parts it gets fill nothing more.</summary>
        internal static bool fillingAdded;

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true);
        }

        /// <summary>A component of the type in the scene being built: what a scene file's reference would point at.</summary>
        static Component FindInScene(Type type, Component from)
        {
            foreach (var g in Engine.GameObjects())
                if (g.sceneName == from.gameObject.sceneName && !g.destroyed)
                    foreach (var comp in g.components)
                        if (type.IsInstanceOfType(comp) && !comp.destroyed) return comp;
            return null;
        }

        /// <summary>Fills the null serialized references of a scene component: the scene's own component of a game type, else a blank object; empty arrays and strings.</summary>
        public static void Fill(Component c, bool inScene = true)
        {
            filling++;
            try
            {
                // A scene's renderer has its material.
                if (c is Renderer renderer && renderer.sharedMaterial == null) renderer.sharedMaterial = new Material((Shader)null) { name = "material" };
                // An image that code asks of a blank object shows a blank sprite, as its art would.
                if (c is UnityEngine.UI.Image image && image.sprite == null && fillingAdded) image.sprite = Sprite.Create(null, new Rect(), Vector2.zero);
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f) || f.GetValue(c) != null || LeftNull.Contains(t.Name + "." + f.Name)) continue;
                        Type ft = f.FieldType;
                        if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsGenericType && typeof(IList).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                        else if (ft == typeof(string)) f.SetValue(c, ""); // a scene's strings are empty, never null
                        else if (inScene && typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly && FindInScene(ft, c) is Component existing)
                            f.SetValue(c, existing);
                        else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, BlankEntry(c, ft, f.Name));
                    }
            }
            finally { filling--; }
        }

        /// <summary>A blank object of a serialized field's type: a child object under the component for a GameObject or a component, else a blank asset.</summary>
        public static object BlankEntry(Component c, Type ft, string name)
        {
            if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
            {
                var child = new GameObject(name) { isPlaceholder = true, isAddedPart = fillingAdded };
                child.transform.SetParent(c.transform, false);
                // The game's own component types get an inactive object: their code is not
                // started for content that is not here.
                if (typeof(MonoBehaviour).IsAssignableFrom(ft)) child.SetActive(false);
                return ft == typeof(GameObject) ? (object)child : child.AddComponent(ft);
            }
            return typeof(Object).IsAssignableFrom(ft) ? Blank(ft, name) : null;
        }
    }
}
