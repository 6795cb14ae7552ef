/*
 * Creates one off-screen RenderTexture at the quality setting's resolution, or reuses the one kept
 * in GlobalWork so it survives scene changes. It then points the camera, the GameManager and a
 * RawImage at that texture. Awake builds or fetches the array, and the first Update assigns index
 * 0 to all three targets.
 */
using UnityEngine;

/// <summary>
/// 次世代カメラのセットアップ。
/// 引数に従って非表示で描画するカメラのターゲットにRenderTextureを設定する。
/// SetComponent.csのAwake以降に実行する。
/// </summary>
[RequireComponent(typeof(Camera))]
public class SetupRenderTexture : MonoBehaviour
{
	/// <summary>
	/// 非表示用カメラに指定するターゲット。
	/// </summary>
	public RenderTexture[] renderTexture;

	/// <summary>
	/// GameManagerからRenderTextureを指定するのに使う。
	/// </summary>
	[SerializeField] private GameManager gameManager;

	/// <summary>
	/// RenderTextureを指定するRawImage。
	/// </summary>
	[SerializeField] private UnityEngine.UI.RawImage outputImage;

	/// <summary>
	/// 目標の解像度。
	/// </summary>
	private Vector2[] size;

	/// <summary>
	/// 設定するレンダーテクスチャへの描画を行うカメラ。
	/// </summary>
	[SerializeField]
	private Camera mainCamera;

	/// <summary>
	/// プレイヤーキャラクター。
	/// 流れが分かりにくいので直接指定します。
	/// </summary>
	[SerializeField]
	private Player player;

	/// <summary>
	/// グローバルワーク。
	/// 値を参照するのはクラスでスクリプトが別の為、参照を作っておく。
	/// </summary>
	GlobalWork _gWork;

	void Awake() {
		// Without both references, no texture is created and _gWork stays unset.
		if (gameManager == null || outputImage == null) {
			return;
		}
		// 参照作成
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

		// RawImageを表示させる
		outputImage.gameObject.SetActive (true);

		// レジーム間を跨ぐ時はステージのRenderTextureを再利用する
		if (_gWork.renderTexture != null) {
			// On the reuse path, allowMSAA is not set on this camera, and the texture keeps the
			// settings it was first made with.
			renderTexture = _gWork.renderTexture;
		} else {
			// カメラのMSAAを有効にする。
			// 本体と外部のShaderでデフォルトが使用されるので、
			// カメラ側も使用させれる様にする。
			mainCamera.allowMSAA = true;

			// format
			const RenderTextureFormat format = RenderTextureFormat.ARGB32;

			// ステージを跨いで使用するので、ここで初期化を行う。
			_gWork.renderTexture = new RenderTexture[1];
			// 参照格納
			renderTexture = _gWork.renderTexture;
			// サイズ
			size = new Vector2[1];
			// 保存
			size[0] = QualitySetting.Instance.Resolution;

			// RenderTextureの作成loop
			for (int i = 0; i < renderTexture.Length; ++i) {
				renderTexture [i] = new RenderTexture ((int)size [i].x, (int)size [i].y, 24, format);
				renderTexture [i].name = "GameMainTexture" + i;
				// Samples are kept between 2 and 8, so a setting of 0 becomes 2 and a setting of
				// 16 becomes 8.
				renderTexture [i].antiAliasing = Mathf.Clamp
					(QualitySetting.Instance.AntialiasingNo, 2, 8);
				renderTexture [i].useMipMap = false;
				// Overrides the 24 passed to the constructor; because it is set before Create, 32
				// is the value used.
				renderTexture [i].depth = 32;
				// 画像を大きく表示した時の補填方法の指定。適切なものを選択。
				renderTexture [i].filterMode = FilterMode.Point;
				// テクスチャを複数回描画した時の処理。
				renderTexture [i].wrapMode = TextureWrapMode.Clamp;
				// 解像度を滑らかに下げれる機能です。
				// 効果が分からない。サイズ設定があるので下げる必要ない。
				renderTexture [i].useDynamicScale = false;
				// 現時点で指定する必要を感じない。
				renderTexture [i].anisoLevel = 1;

				// 描画先の領域作成
				if (!renderTexture [i].Create ()) {
					// On failure, the loop stops and Release leaves this component's renderTexture
					// null.
					Release ();
					break;
				}
			}
		}
	}

	int setIndex = -1;

	void SetTexture()
	{
		// setIndex starts at -1, so only the first call sees a change and assigns the targets;
		// later calls compare 0 with 0 and do nothing.
		int buff = setIndex;
		setIndex = 0;
		if (buff != setIndex) {
            // カメラに指定する
            mainCamera.targetTexture = renderTexture[setIndex];
            gameManager.GameRenderTexture = renderTexture[setIndex];
            outputImage.texture = renderTexture[setIndex];
        }
    }

    void Update()
    {
        SetTexture();
    }

    void Release() {
		if (_gWork.renderTexture == null) {
			for (int i = 0; i < _gWork.renderTexture.Length; ++i) {
				_gWork.renderTexture[i].Release ();
			}
			_gWork.renderTexture = null;
		}

		renderTexture = null;
	}

	void OnDestroy()
	{
		Release ();	
	}
}
