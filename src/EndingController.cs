/*
 * Runs the ending sequence. Init waits for the game manager, sets up any jungle figures and hides
 * cousins not yet collected. Start then fades in from black and plays the earth animator track and
 * the mushroom animator track one after the other. Each track polls its animator's normalized time
 * every frame and starts alpha fades on the shared text and logo renderers as set fractions of the
 * clip pass; the earth track also raises the manager's isEndingKinoko flag. Afterwards ending2
 * gets StartGame(false), the far star and mushroom appear through delayed Invoke calls, and Update
 * pulls the mushroom camera backwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エンディングの制御
/// </summary>
public class EndingController : MonoBehaviour
{
	/// <summary>
	/// 再生するシネマティック
	/// </summary>
	[SerializeField] private UIMoviePlayer _uiMoviePlayer;
	/// <summary>
	/// 「塊魂」ロゴイメージ
	/// </summary>
	[SerializeField] private Image _image_katamari;
	/// <summary>
	/// シネマティック上に表示するテキスト
	/// </summary>
	[SerializeField] private Text _text_content;
	
	/// <summary>
	/// 王子星アニメーター
	/// </summary>
	[SerializeField] private Animator _animator_oujiStar; 
	/// <summary>
	/// キノコアニメーター
	/// </summary>
	[SerializeField] private Animator _animator_kinoko;
	/// <summary>
	/// 本来のゲーム用カメラ
	/// </summary>
	[SerializeField] private Camera _camera;
	/// <summary>
	/// テクスチャ疑似フェードイン・アウトに利用する黒写真用カメラ
	/// </summary>
	[SerializeField] private Camera _cameraBack; 
	/// <summary>
	/// 遠景でキノコを映すカメラ
	/// </summary>
	[SerializeField] private Camera _cameraKinoko;
	/// <summary>
	/// 王子星アニメーション用、全巻き込みモノ表示タイミング
	/// </summary>
	[SerializeField,Header("「全巻き込みモノ」が表示されるタイミング　王子星アニメーションに影響します")]
	private float _monoCountAppearTime;
	/// <summary>
	/// キノコアニメーション用、最大塊表示タイミング
	/// </summary>
	[SerializeField,Header("「最大塊」が表示されるタイミング　王子星アニメーションに影響します")]
	private float _katamariAppearTime;
	/// <summary>
	/// ゲーム開始タイミング
	/// </summary>
	[SerializeField, Header("エンディングゲームシーンが開始するまでのウェイト")]
	private float _endingGameStartTime = 5.0f;

	/// <summary>
	/// 王子星アニメーション用、全巻き込みモノ消去タイミング
	/// </summary>
	[SerializeField, Header("「全巻き込みモノ」が消えるタイミング　王子星アニメーションに影響します")]
	private float _monoCountDisappearTime = 0.8f;
	/// <summary>
	/// キノコアニメーション用、最大塊消去タイミング
	/// </summary>
	[SerializeField,Header("「最大塊」が消えるタイミング　キノコアニメーションに影響します")]
	private float _katamariDisappearTime = 0.5f;
	/// <summary>
	/// キノコアニメーション用、「塊魂」の文字が現れるタイミング
	/// </summary>
	[SerializeField,Header("「塊魂」の文字が現れるタイミング")]
	private float _mojiAppearTime = 0.6f;
	/// <summary>
	/// キノコアニメーション用、「塊魂」の文字が消えるタイミング
	/// </summary>
	[SerializeField,Header("「塊魂」の文字が消えるタイミング")]
	private float _mojiDisapperTime = 0.5f;

	/// <summary>
	/// 遠景の王子星が出る前のウェイト
	/// </summary>
	[SerializeField,Header("遠景の王子星が出る前のウェイト秒数")]
	private float _farOujiStarWait = 1f;

	/// <summary>
	/// 遠景のキノコが出る前のウェイト
	/// </summary>
	[SerializeField,Header("遠景のキノコが出る前のウェイト秒数")]
	private float _farKinokoWait = 1f;

	/// <summary>
	/// 遠景のキノコが遠ざかり始めるまでのウェイト
	/// </summary>
	[SerializeField, Header("遠景のキノコが遠ざかりだすウェイト秒数")]
	private float waitSymcGameCamera;
	/// <summary>
	/// 遠景のキノコが遠ざかる速度
	/// </summary>
	[SerializeField,Header("遠景のキノコが遠ざかる速度")]
	private float speedKinokoCamera = 100f;

	/// <summary>
	/// 星座状態のジャングル
	/// </summary>
	[SerializeField]
	private GameObject[] objJungle;

	/// <summary>
	/// ジャングル用ビルボード
	/// </summary>
	[SerializeField]
	private GameObject[] objBillboard;

	[SerializeField]
	private Camera cameraEnding;

	[SerializeField]
	private GameObject jungleBoard;

	[SerializeField]
	public Material matJungle;

	[SerializeField]
	private GameObject[] objEnding;
	[SerializeField]
	private Transform _tran_itokoParent;
	[SerializeField]
	private Transform _tran_itokoParent2;
	public GameObject go_oujiStar;
	public GameObject go_kinoko;
	public StarBillBoard starBillBoard;
	

	/// <summary>
	/// Shared game state fetched in Init; later steps read manGame, siGame, siMission and the text
	/// tables through it, so none of them may run before Init assigns it.
	/// </summary>
	private GlobalWork _gWork;
	/// <summary>ムービー再生終了</summary>
	private bool _isEndMovie;
	/// <summary>遠景のキノコカメラを動かすか</summary>
	private bool isSyncGameCamera = false;
	/// <summary>
	/// Static, so the value set in Start can be read through GetEndingType without a reference to
	/// this component.
	/// </summary>
	private static ENDING_TYPE _endingType;
	/// <summary>
	/// Resolved once by the static initializer, the first time the class is used.
	/// </summary>
	private static PMod.Gameplay.PModGameplay gameplay = SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance;
	public static bool skipMovieMode = true;
	/// <summary>
	/// 現在のエンディング表示タイプを取得する
	/// </summary>
	public static ENDING_TYPE GetEndingType()
	{
		return _endingType;
	}

	/// <summary>
	/// ジャングルの初期化処理
	/// </summary>
	private void InitJungle()
	{
		// Pairs each jungle figure with a new billboard instance in the same slot of objBillboard,
		// and moves the billboard's first child to the Default layer.
		for (int i = 0; i < objJungle.Length; i++)
		{
			objBillboard[i] = Instantiate(jungleBoard);
			objBillboard[i].transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Default");
			// Passing true also collects renderers on inactive children, so hidden parts are
			// covered too.
			MeshRenderer[] renderers = objJungle[i].GetComponentsInChildren<MeshRenderer>(true);
			foreach (MeshRenderer mr in renderers)
			{
				if (mr != null)
				{
					// 特定パーツにジャングル用マテリアルを適用
					if (mr.gameObject.name.IndexOf("head_tawara_m") != -1 ||
						mr.gameObject.name.IndexOf("body01_m") != -1 ||
						mr.gameObject.name.IndexOf("hand_m") != -1)
					{
						// A fresh copy per renderer gives each matching part its own material
						// instance rather than sharing matJungle itself.
						mr.material = new Material(matJungle);
					}

					// ビルボードを取り付ける
					if (mr.gameObject.name.Equals("OUJI23_m"))
						objBillboard[i].transform.SetParent(mr.gameObject.transform, false);
				}
			}
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private IEnumerator Init()
	{   
		// シングルトン取得
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;


		// ムービー再生状態
		_isEndMovie = false;
		isSyncGameCamera = false;

		// Jungle setup is skipped entirely when no figure array is assigned.
		if (objJungle != null)InitJungle();
		
		go_oujiStar.SetActive(false);
		go_kinoko.SetActive(false);

		// 不透明度を一時非表示
		_image_katamari.canvasRenderer.SetAlpha(0);
		// Both UI elements start fully transparent; PlusAlpha later brings them in from zero.
		_text_content.canvasRenderer.SetAlpha(0);

		// アニメーターを非表示
		_animator_oujiStar.gameObject.SetActive(false);
		_animator_kinoko.gameObject.SetActive(false);

		// 背景カメラを無効に
		if (_cameraBack != null)
		{
			_cameraBack.enabled = false;
		}
		

		// ゲームマネージャーの準備を待つ
		while (_gWork.manGame == null)
		{
			// Polls once per frame; everything below reads manGame or siGame, so it must wait
			// until the manager is registered.
			yield return null;
		}

		// エンディング用オブジェクトを表示する
		for (int i = 0; i < objEnding.Length; i++)
		{
			objEnding[i].SetActive(true);
		}

		// 未収集のおうじといとこを表示しない
		HideUnearnedCousins();
	}

	/// <summary>
	/// 未収集のおうじといとこを隠す処理
	/// </summary>
	private void HideUnearnedCousins()
	{
		// Starts at index 1, so the figure for the first entry (OUJI01) is never hidden. Index i
		// maps to the child OUJI plus i+1 as two digits, e.g. i = 1 finds OUJI02 and i = 10 finds
		// OUJI11. Any entry not equal to 1 counts as not collected.
		for (int i = 1; i < _gWork.siGame.oujiArray.Length; i++)
		{
			Transform tran = _tran_itokoParent.Find("OUJI" + (i + 1).ToString("00"));
			if (tran != null && _gWork.siGame.oujiArray[i] != 1)
			{
				tran.gameObject.SetActive(false);
			}
		}
		// Repeats the same test under the second parent transform.
		for (int i = 1; i < _gWork.siGame.oujiArray.Length; i++)
		{
			Transform tran = _tran_itokoParent2.Find("OUJI" + (i + 1).ToString("00"));
			if (tran != null && _gWork.siGame.oujiArray[i] != 1)
			{
				tran.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 開始フェードインアニメーションのコルーチン
	/// </summary>
	private IEnumerator IntroFadeIn(float speed = 1f)
	{
		// Uses the global fade overlay: forced to opaque black, held for 0.5/speed seconds, then
		// faded out by speed alpha units per second. With speed 0.7 the hold lasts about 0.71 s
		// and the fade about 1.43 s.
		Image fade = SingletonMonoBehaviour<GlobalManager>.Instance.objFade.GetComponent<Image>();
		fade.color = Color.black;
		fade.canvasRenderer.SetAlpha(1f);
		SingletonMonoBehaviour<GlobalManager>.Instance.objFade.SetActive(true);
		yield return new WaitForSeconds(0.5f/speed);
		float a = fade.canvasRenderer.GetAlpha();
		
		while (a > 0f)
		{
			a -= 1f * Time.deltaTime * speed;
			if (a > 1f)
				a = 1f;
			fade.canvasRenderer.SetAlpha(a);
			yield return null;
		}
	}

	/// <summary>
	/// 巻き込んだモノの数のテキスト初期化処理
	/// </summary>
	private void InitObjectsText()
	{
		// テキストを更新
		_text_content.text = _gWork.localKingText.GetLocaliseText("UI_END_005", (int)_gWork.language);

		// 集めた数を数えて表示
		int monoCount = 0;
		// Counts entries with a non-empty category whose catch flag at the same index is 1; the
		// list and u8SwMonoCatch are read as parallel arrays, so the flag array must be at least
		// as long as the list.
		for (int i = 0; i < _gWork.monoName.list.Count; i++)
		{
			if (!_gWork.monoName.list[i].CATEGORY_ID.Equals(string.Empty) &&
				_gWork.siGame.u8SwMonoCatch[i] == 1)
			{
				monoCount++;
			}
		}
		// The result reads as the first localized phrase, the count padded with spaces, then the
		// second phrase, e.g. phrase + " 312 " + phrase.
		_text_content.text += " " + monoCount + " ";

		// 文字の左右が切れないようにサイズを広げる
		var sDelta = _text_content.rectTransform.sizeDelta;
		// Doubles the current width, so each call widens the box again.
		sDelta.x *= 2;
		_text_content.rectTransform.sizeDelta = sDelta;

        _text_content.text += _gWork.localKingText.GetLocaliseText("UI_END_006", (int)_gWork.language);
	}

	/// <summary>
	/// 大きさ文字を初期化する処理
	/// </summary>
	private void InitDiameterText()
	{
		_text_content.text = _gWork.localKingText.GetLocaliseText("UI_END_007", (int)_gWork.language);

		// 最大のクリアサイズを調べて表記
		int ClearSize = _gWork.siMission[0].u32ClearSize;
		// Starts from the first mission's size, so siMission must be non-empty; the loop then
		// keeps the largest u32ClearSize.
		foreach (SI_MISSION siMission in _gWork.siMission)
		{
			if (ClearSize < siMission.u32ClearSize)
			{
				ClearSize = siMission.u32ClearSize;
			}
		}

		// 単位ごとに表記する
        Dictionary<string, int> dic = StringHelper.GetDiplayKatariSizeUnit(ClearSize);	
		// Expects m, cm and mm keys from the helper; a size split into 1, 23 and 4 prints as
		// 1m23cm4mm.
		_text_content.text += " " + dic["m"] + "m" + dic["cm"] + "cm" + dic["mm"] + "mm";
	}

	/// <summary>
	/// 地球儀カメラのアニメーショントラックについて実行するコルーチン
	/// </summary>
	/// <param name="speed">速度</param>
	/// <param name="showText">テキストを表示するか</param>
	/// <returns>ウェイト</returns>
	private IEnumerator RunEarthCameraTrack(float speed, bool showText)
	{ 	
		// The coroutine handles also act as once-only flags: each threshold branch fires on the
		// first frame its condition holds and never again.
		Coroutine textCoroutine = null;
		Coroutine disTextCorutine = null;
		Coroutine logoCourutine = null;

		// 王子星アニメーターを活性
		_animator_oujiStar.gameObject.SetActive(true);
		var current = _animator_oujiStar.GetCurrentAnimatorStateInfo(0);
		// Speed scales clip playback, so 100 runs the clip 100 times faster while the normalized
		// thresholds stay at the same fractions of it.
		_animator_oujiStar.speed = speed;

		// normalizedTime is the fraction of the clip played, so the loop ends when the first pass
		// completes; a threshold such as _monoCountDisappearTime 0.8 fires at 80 percent.
		while (current.normalizedTime < 1f)
		{
			// The kinoko game flag is raised here even when showText is false.
			if (current.normalizedTime >= _monoCountAppearTime && textCoroutine == null)
			{
				// 初期化処理
				if (showText)
				{
					InitObjectsText();

					// 文字出現アニメーション
					textCoroutine = StartCoroutine(PlusAlpha(_text_content.canvasRenderer, speed));
				}
				
				// ！キノコゲーム開始！
				_gWork.manGame.isEndingKinoko = true;
			}
			// Second route to the same flag, taken when normalized time reaches
			// _endingGameStartTime and the flag is still down.
			if (current.normalizedTime >= _endingGameStartTime && !_gWork.manGame.isEndingKinoko)
			{
				// ！キノコゲーム開始！
				_gWork.manGame.isEndingKinoko = true;
			}
			if (current.normalizedTime >= _monoCountDisappearTime && disTextCorutine == null && showText)
			{
				// 文字非出現アニメーション
				disTextCorutine = StartCoroutine(MinusAlpha(_text_content.canvasRenderer, speed));
			}
			// Replaces the object-count text with the diameter text on the same renderer;
			// PlusAlpha resets its alpha to zero before fading in.
			if (current.normalizedTime >= _katamariAppearTime && logoCourutine == null && showText)
			{
				// 初期化処理
				InitDiameterText();

				// 文字出現アニメーション
				logoCourutine = StartCoroutine(PlusAlpha(_text_content.canvasRenderer, speed));
			}

			yield return null;

			// State info is a snapshot, so it is fetched again after each frame yield.
			current = _animator_oujiStar.GetCurrentAnimatorStateInfo(0);
		}

		// アニメーターを非活性
		_animator_oujiStar.gameObject.SetActive(false);
	}

	/// <summary>
	/// キノコカメラのアニメーショントラックについて実行するコルーチン
	/// </summary>
	/// <param name="speed">速度</param>
	/// <param name="showText">テキストを表示するか</param>
	/// <returns>ウェイト</returns>
	private IEnumerator RunMushroomCameraTrack(float speed, bool showText)
	{
		Coroutine disTextCorutine = null;
		Coroutine logoCourutine = null;

		// Same polling scheme as the earth track, driven by the kinoko animator.
		_animator_kinoko.gameObject.SetActive(true);
		_animator_kinoko.speed = speed;
		var current = _animator_kinoko.GetCurrentAnimatorStateInfo(0);
		while (current.normalizedTime < 1f)
		{
			if (current.normalizedTime >= _katamariDisappearTime && disTextCorutine == null && showText)
			{
				// 文字非出現アニメーション
				disTextCorutine = StartCoroutine(MinusAlpha(_text_content.canvasRenderer, speed));
			}
			// Only the logo image fades in here; the diameter text left by the earth track fades
			// out at _katamariDisappearTime.
			if (current.normalizedTime >= _mojiAppearTime && logoCourutine == null && showText)
			{
				// 塊魂文字出現アニメーション
				logoCourutine = StartCoroutine(PlusAlpha(_image_katamari.canvasRenderer, speed));
			}

			yield return null;

			current = _animator_kinoko.GetCurrentAnimatorStateInfo(0);
		}

		// 文字非出現アニメーション
		if(showText)
			StartCoroutine(MinusAlpha(_image_katamari.canvasRenderer, speed));

		// アニメーターを非活性
		_animator_kinoko.gameObject.SetActive(false);
	}


	/// <summary>
	/// 実行処理
	/// </summary>
	private IEnumerator Start()
	{
		// 初期化処理を待つ
		yield return Init();

		// 複製用のカメラ初期化
		Camera captureCam = _gWork.manGame.gameObject.GetComponent<Camera>();
		// Takes over the manager camera's render target so the back, kinoko and main cameras all
		// draw into the same texture. The manager camera stays disabled through the tracks and is
		// enabled again after the mushroom track.
		if (captureCam != null)
		{
			if (captureCam.targetTexture != null)
			{
				_cameraBack.targetTexture = captureCam.targetTexture;
				_cameraKinoko.targetTexture = captureCam.targetTexture;
				_camera.targetTexture = captureCam.targetTexture;
			}
            captureCam.enabled = false;
		}

		// 王子星のエンディング状態としてセットする
		_endingType = ENDING_TYPE.FOR_EARCH;

		// 背景カメラを有効に
		if (_cameraBack != null)
		{
        	_cameraBack.enabled = true;
		}
		
		/* ! STARTING GAME ! */
		_isEndMovie = true;
        SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.BGM, SoundData.eClipGroup.BGM, 7, false, 1f, 0f, 1f, 0L);
		_gWork.manGame.enabled = true;

		if (gameplay.enableEndingSpeedrun)
			StartCoroutine(IntroFadeIn(0.7f)); // フェードインはゲームモード開始と共に解除
		else
			yield return IntroFadeIn(1); // フェードインの完了を待つ

        if (gameplay.enableEndingSpeedrun)
		{
			// The speedrun path blocks until ending2 is assigned, then plays both tracks at 100
			// times speed with no text.
			while (ending2 == null)
				yield return null;
			ending2.StartGame(true);
			yield return RunEarthCameraTrack(100f, false);
			yield return RunMushroomCameraTrack(100f, false);
			if(captureCam)
				captureCam.enabled = true;
			ending2.StartGame(false);
			// Invoke finds methods by name, so these strings must match the method names below.
			Invoke("ActiveOujiStar", _farOujiStarWait);
			Invoke("ActiveKinoko", _farKinokoWait);
			// Lowers the flag raised during the earth track.
			_gWork.manGame.isEndingKinoko = false;
		}
		else
		{

			// エンディング一回目の地球儀を再生
			yield return RunEarthCameraTrack(1f, true);

			// エンディング２回目のキノコ星を再生
			
			if (ending2) ending2.StartGame(true);
			// In the normal path ending2 is optional; without it the track still plays, but the
			// camera hand-off and far objects are skipped.
			yield return RunMushroomCameraTrack(1f, true);
			if (ending2)
			{
				if(captureCam) 
					captureCam.enabled = true;
				ending2.StartGame(false);
				Invoke("ActiveOujiStar", _farOujiStarWait);
				Invoke("ActiveKinoko", _farKinokoWait);
			}
				// Runs whether or not ending2 exists.
				_gWork.manGame.isEndingKinoko = false;
		}

	}
	/// <summary>
	/// Public and assigned from outside; the speedrun path waits for it to be set.
	/// </summary>
	public Ending2 ending2;

	/// <summary>
	/// 遠景王子星表示
	/// </summary>
	private void ActiveOujiStar()
	{
		go_oujiStar.SetActive(true);
		// Enables the camera pull-back in Update.
		isSyncGameCamera = true;

		// Records the kinoko camera position at the moment the pull-back is enabled.
		posCameraBase = _cameraKinoko.transform.position;
	}
	private Vector3 posGameCamera;
	private Vector3 posCameraBase;
	private float distBase;

	/// <summary>
	/// 遠景キノコ表示
	/// </summary>
	private void ActiveKinoko()
	{
		go_kinoko.SetActive(true);		
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		if (isSyncGameCamera)
		{
			// The delay is used up from the serialized field itself, so it elapses only once per
			// component instance.
			if (waitSymcGameCamera >0)
			{
				waitSymcGameCamera -= Time.deltaTime;
				return;
			}

			// Moves opposite the camera's view direction at speedKinokoCamera units per second,
			// e.g. 100 units after one second.
			_cameraKinoko.transform.position += -_cameraKinoko.transform.forward * Time.deltaTime * speedKinokoCamera;
		}
	}

	#region アニメーション

	/// <summary>
	/// プラスのアニメーション
	/// </summary>
	/// <param name="cr">CanvasRendererカラー</param>
	/// <param name="speed">１秒あたりのアニメーション速度</param>
	private IEnumerator PlusAlpha(CanvasRenderer cr, float speed = 1f)
	{
		// Always restarts from zero, so an already visible element drops to invisible before
		// fading in; at speed 1 the fade takes about one second and its last step can land
		// slightly above 1.
		cr.SetAlpha(0f);
		float a = cr.GetAlpha();

		while (a < 1f)
		{
			a += speed * Time.deltaTime;
			cr.SetAlpha(a);
			yield return null;
		}
	}


	/// <summary>
	/// マイナスのアニメーション
	/// </summary>
	/// <param name="cr">CanvasRendererカラー</param>
	/// <param name="speed">１秒あたりのアニメーション速度</param>
	private IEnumerator MinusAlpha(CanvasRenderer cr, float speed = 1f)
	{
		// Starts from the current alpha, so it also works after a partial fade-in; the last step
		// can land slightly below 0.
		float a = cr.GetAlpha();

		while (a > 0f)
		{
			a -= speed * Time.deltaTime;
			cr.SetAlpha(a);
			yield return null;
		}
	}

	#endregion

	/// <summary>
	/// ムービーは終了したか
	/// </summary>
	public bool IsEndMovie()
	{
		return _isEndMovie;
	}

	/// <summary>
	/// 終了エンディングの種類
	/// </summary>
	public enum ENDING_TYPE
	{
		UNFINISHED_CONSTELLATION,
		FINISHED_CONSTELLATION,
		/// <summary>
		/// The only value this component assigns, set in Start before the tracks play.
		/// </summary>
		FOR_EARCH,
	}
}
