using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// アセットバンドルの読み込みと保持
/// Bundles are loaded by name from StreamingAssets on first use and kept until UnloadAllAssetBundle.
/// </summary>
public class AssetBundleSimulator
{
	private static AssetBundleSimulator instance;

	public static AssetBundleSimulator Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AssetBundleSimulator();
			}
			return instance;
		}
	}

	private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	private string rootPath;

	/// <summary>
	/// Sets the folder the bundles are read from. Safe to call more than once.
	/// </summary>
	public void Init()
	{
		rootPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles");
	}

	public AssetBundle GetAssetBundle(string bundleName)
	{
		if (rootPath == null)
		{
			Init();
		}
		string key = bundleName.ToLower();
		AssetBundle bundle;
		if (!bundles.TryGetValue(key, out bundle) || bundle == null)
		{
			bundle = AssetBundle.LoadFromFile(Path.Combine(rootPath, key));
			bundles[key] = bundle;
		}
		return bundle;
	}

	/// <summary>
	/// Returns null when the bundle or the asset is missing.
	/// </summary>
	public T LoadAsset<T>(string bundleName, string assetName) where T : Object
	{
		AssetBundle bundle = GetAssetBundle(bundleName);
		if (bundle == null)
		{
			return null;
		}
		return bundle.LoadAsset<T>(assetName);
	}

	public void UnloadAllAssetBundle()
	{
		foreach (AssetBundle bundle in bundles.Values)
		{
			if (bundle != null)
			{
				bundle.Unload(false);
			}
		}
		bundles.Clear();
	}
}
