// Stand-in for UnityEngine.JsonUtility (the Unity engine is not here): hands on to System.Text.Json
// over public and [SerializeField] fields, calling ISerializationCallbackReceiver as Unity does.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// ToJson walks public and SerializeField instance fields, base class first, into JsonNode
    /// trees. FromJson reads them back, creating objects or filling the one given to
    /// FromJsonOverwrite.
    /// </summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), true) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new System.Collections.Generic.List<Type>();
            for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
            foreach (var ct in chain)
                foreach (var f in ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        static JsonNode Write(object value, Type type)
        {
            if (value == null) return type == typeof(string) ? JsonValue.Create("") : null;
            if (value is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)) return JsonSerializer.SerializeToNode(value, type);
            if (value is IList list)
            {
                var arr = new JsonArray();
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                foreach (var e in list) arr.Add(Write(e, et));
                return arr;
            }
            // Nested objects are written whatever their type, whereas Unity leaves out fields
            // whose class is not marked Serializable.
            var obj = new JsonObject();
            foreach (var f in Fields(value.GetType())) obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            return obj;
        }

        static object Read(JsonNode node, Type type, object into)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)) return node.Deserialize(type);
            if (type.IsArray || (type.IsGenericType && typeof(IList).IsAssignableFrom(type)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = node as JsonArray ?? new JsonArray();
                IList list = type.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object v = Read(items[i], et, null);
                    if (type.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            object target = into ?? Activator.CreateInstance(type, true);
            if (node is JsonObject obj)
                foreach (var f in Fields(target.GetType()))
                    if (obj.TryGetPropertyValue(f.Name, out var child)) f.SetValue(target, Read(child, f.FieldType, null));
            if (target is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return target;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        /// <summary>Like Unity's parser, the text ends at a NUL character.</summary>
        static JsonNode Parse(string json)
        {
            int end = json.IndexOf('\0');
            return JsonNode.Parse(end < 0 ? json : json.Substring(0, end));
        }

        /// <summary>
        /// MonoBehaviour and ScriptableObject subclasses are not turned away here, whereas Unity's
        /// FromJson throws an ArgumentException for them.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return Read(Parse(json), type, null);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Read(Parse(json), objectToOverwrite.GetType(), objectToOverwrite);
        }
    }
}
