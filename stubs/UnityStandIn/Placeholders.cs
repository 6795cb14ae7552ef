// Part of the Unity engine stand-in: blank placeholders for the content (scenes, art, data) that is
// not here. Loading returns a blank asset of the asked type; a scene's null serialized references of
// Unity's own types get blank objects, as the scene file would have set them; arrays stay empty.
using System;
using System.Collections;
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
            if (type == typeof(GameObject)) return new GameObject(name);
            if (typeof(Component).IsAssignableFrom(type))
                return type.IsAbstract ? null : new GameObject(name).AddComponent(type == typeof(Transform) ? typeof(Transform) : type);
            if (type.IsAbstract) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var o = (Object)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type));
            o.name = name;
            return o;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true);
        }

        /// <summary>Fills the null serialized references of a scene component: blank objects of Unity's types, empty arrays.</summary>
        public static void Fill(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && typeof(IList).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (typeof(Object).IsAssignableFrom(ft) && ft.Assembly == typeof(Object).Assembly)
                    {
                        Object blank = Blank(ft, f.Name);
                        if (blank is GameObject g) g.transform.SetParent(c.transform, false);
                        else if (blank is Component bc) bc.transform.SetParent(c.transform, false);
                        f.SetValue(c, blank);
                    }
                }
        }
    }
}
