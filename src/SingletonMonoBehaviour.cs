/*
 * Gives each MonoBehaviour subtype T one shared instance through Instance: it returns the cached
 * static, otherwise searches the scene, otherwise creates a new GameObject with the component and
 * keeps it across scene loads. The static fields belong to each closed generic type, so every T
 * has its own cache. After application quit starts, Instance returns null, and OnDestroy clears
 * the cache so the next access searches again.
 */
using UnityEngine;

/// <summary>
/// シーン内に一つだけ存在するMonoBehaviourの基底クラス
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	private static volatile T instance;
	private static object syncObj = new object();
	private static bool applicationIsQuitting = false;

	/// <summary>
	/// インスタンスの取得 ※無ければ生成する
	/// </summary>
	public static T Instance {
		get {
			// 終了処理中は返さない
			if (applicationIsQuitting) {
				return default(T);
			}
			if (instance == null) {
				instance = FindObjectOfType<T>();
				// 複数存在していたらそのまま返す
				if (FindObjectsOfType<T>().Length > 1) {
					return instance;
				}
				if (instance == null) {
					lock (syncObj) {
						GameObject go = new GameObject();
						go.name = typeof(T).ToString() + " (singleton)";
						instance = go.AddComponent<T>();
						DontDestroyOnLoad(go);
					}
				}
			}
			return instance;
		}
		private set {
			instance = value;
		}
	}

	protected SingletonMonoBehaviour() {
	}

	private void OnApplicationQuit() {
		applicationIsQuitting = true;
	}

	private void OnDestroy() {
		Instance = default(T);
	}

	public void Initialize() {
	}

	/// <summary>
	/// インスタンスが生成されているかどうか
	/// </summary>
	public static bool IsGenerated() {
		return instance != null;
	}
}
