// Stand-in for UnityEngine.AssetBundle (the Unity engine is not here): the bundles' content is not
// here, so a bundle loads blank assets of the asked type.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = System.IO.Path.GetFileName(path) }; }
        public T LoadAsset<T>(string assetName) where T : Object { return (T)LoadAsset(assetName, typeof(T)); }
        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public Object LoadAsset(string assetName, Type type) { return UnityStandIn.Placeholders.Blank(type, assetName); }
        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object { return new AssetBundleRequest(LoadAsset<T>(assetName)); }
        public bool Contains(string assetName) { return true; }
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) : base(true) { this.asset = asset; }
        public Object asset { get; }
    }
}
