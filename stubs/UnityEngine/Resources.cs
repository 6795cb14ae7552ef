// Stand-in for UnityEngine.Resources, ScriptableObject and TextAsset (the Unity engine is not here):
// the game's content is not here, so loading gives a blank asset of the asked type.
using System;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>Untyped: the type the content table names for the asset (the code casts it), else a blank object.</summary>
        public static Object Load(string path) { return Load(path, UnityStandIn.Engine.AssetTypes.TryGetValue(path, out Type type) ? type : typeof(Object)); }
        /// <summary>A data asset (a ScriptableObject) whose content ships as Resources/PATH.json beside the program; else a blank asset.</summary>
        public static Object Load(string path, Type type)
        {
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(type) && System.IO.File.Exists(file))
                return ScriptableObject.CreateInstance(type, so => JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(file), so));
            return UnityStandIn.Placeholders.Blank(type, System.IO.Path.GetFileName(path));
        }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) : base(true) { this.asset = asset; }
        public Object asset { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }

        /// <summary>Creates the asset, lets its content be read in (as Unity deserializes it), then sends Awake and OnEnable.</summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> content)
        {
            var so = (ScriptableObject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(so, null);
            content?.Invoke(so);
            UnityStandIn.Engine.SendAssetMessage(so, "Awake");
            UnityStandIn.Engine.SendAssetMessage(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }
}
