/*
 * Runs the size selection screen. Start counts, for each size point, the catalogue entries
 * belonging to it and how many are caught, fills in the point's texts, and restores the cursor and
 * scroll state saved on the last visit. Update moves the cursor, scrolls and wraps the tree layer
 * and background at the edges, and either returns to the collection top on cancel or saves state
 * and runs StartSceneChange on select. SizePoint calls SetSizePoint and SetNotSelectSizePoint to
 * drive the status window. The static fields outlive scene loads and carry state between visits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyGame;


/// <summary>
/// サイズを選択するシーンクラス
/// </summary>
public class SizeScene : MonoBehaviour {
	/// <summary>
	/// Written when a point is confirmed in Update and read in Start; -1 means there is nothing to
	/// restore.
	/// </summary>
	public static int _returnSelectedSpotPointIndex = -1;  // 戻ってきたときに選択しているサイズが分かるようにするためのIndex
	public static string selectSizePointName = string.Empty;  // 戻ってきたときに選択しているサイズが分かるようにするための名前

	[SerializeField] private RectTransform _cursorArea;
	[SerializeField] private RectTransform _cursor;  // カーソル
	[SerializeField] private Text _text_unitSize;  // グループ名
	[SerializeField] private Text _text_count;  // 見つけた数
	[SerializeField] private Text _text_rate;  // 確率
	[SerializeField] private GameObject objCrawn;
	[SerializeField] GameObject _go_statusWindow;  // ステータスウィンドウ
	[SerializeField] GameObject _go_trees;  // 盆栽
	[SerializeField] private Color _colorNotSelect;  // サイズポイントの選択不可状態の色
	[SerializeField] private float _scrollSpeed;  // カーソルがエリアの端にいるときの盆栽のスクロールスピード
	[SerializeField] private RawImage _rawImage_uvScroll;  // 背景盆栽
	[SerializeField] private SizePoint[] _sizePoints;  // サイズポイント

	[SerializeField] private Text _text_title;  // タイトル
	[SerializeField] private Cursor _cursorClass;  // カーソルアニメ再生用
	public static Vector3 decidePos;  // 決定したときのカーソルの座標
    /// <summary>
    /// Saved on confirm (uvRect also on every scroll step) and put back in Start together with
    /// decidePos.
    /// </summary>
    private static Rect uvRect;
    private static Vector3 savePosTrees;
	private Vector2 _minCursorArea;  // カーソルが動く最小エリア
	private Vector2 _maxCursorArea;  // カーソルが動く最大エリア

	private SizePoint _sizePointSelect;  // 選択しているサイズポイント
	bool _startedSceneChange;  // 決定して次のシーンに移動したかどうか
	bool isDecide;  //決定したか
	GlobalWork _gWork;
	InputController _input;  // インプットコントローラー
	UIInputController _uiInput;  // インプットコントローラー
	IEnumerator _closingStatusWindow;  // ステータスウィンドウを閉じるのを遅延させるコルーチン

	/// <summary>
	/// 初期化
	/// </summary>
	void Start() {
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		_input = SingletonMonoBehaviour<InputController>.Instance;
		_uiInput = new UIInputController(_input);
		isDecide = false;
		_text_title.text = "<size=36>" + _gWork.localKingText.GetLocaliseText("UI_NIC_007", (int)_gWork.language) + "</size>・<size=46>" + _gWork.localKingText.GetLocaliseText("UI_NIC_001", (int)_gWork.language) + "</size>";
		// Limits are half the area minus half the cursor, so the cursor stays fully inside; for an
		// area 1600 wide and a cursor 100 wide, x runs from -750 to 750.
		_minCursorArea.x = _cursorArea.sizeDelta.x / 2f * -1 + _cursor.sizeDelta.x / 2f;
		_minCursorArea.y = _cursorArea.sizeDelta.y / 2f * -1 + _cursor.sizeDelta.y / 2f;
		_maxCursorArea.x = _cursorArea.sizeDelta.x / 2f  - _cursor.sizeDelta.x / 2f;
		_maxCursorArea.y = _cursorArea.sizeDelta.y / 2f  - _cursor.sizeDelta.y / 2f;

		// Point j matches names whose SIZE_ID starts with data[j], so point 0 takes 'A' entries;
		// more than 13 points would index past this array.
		char[] data = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M' };

		// 各サイズポイントの設定
		for (int j = 0; j < _sizePoints.Length; j++) {
			int nowCount = 0;  // 現在見つけた数
			int countSpecies = 0;  // 全体の種数
			// List index i is also the index into u8SwMonoCatch, so catch flags must follow the
			// list's order; entries with an empty SIZE_ID count for no point.
			for (int i = 0; i < _gWork.monoName.list.Count; i++) {
				if (_gWork.monoName.list[i].SIZE_ID.Length > 0) {
					if (_gWork.monoName.list[i].SIZE_ID[0] == data[j]) {
						countSpecies++;
						if (_gWork.siGame.u8SwMonoCatch[i] == 1) {
							nowCount++;
						}
					}
				}
			}
			SizePoint sp = _sizePoints[j];
			sp.nowCount = nowCount;
			sp.monoCount = nowCount.ToString("0000") + _gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)_gWork.language);
			sp.sizeName = _gWork.localKingText.GetLocaliseText(sp.sizeID, (int)_gWork.language);
			// For example, 3 caught out of 8 gives 0.375, which is truncated to 37 and shown as
			// "037".
			float sizeParcent = ((float)nowCount / (float)countSpecies);
			sp.rateParcent = (int)(sizeParcent * 100);  // 達成度のパーセント
			sp.monoRate = sp.rateParcent.ToString("000") + _gWork.localKingText.GetLocaliseText("UI_SYS_074", (int)_gWork.language);
			// NotSelect also calls SetNotSelectSizePoint, which starts the close timer; points
			// with nothing caught are then switched to the locked look.
			sp.NotSelect();
			if (nowCount <= 0) {
				sp.CanNotSelect();
			}
		}
		if(_returnSelectedSpotPointIndex != -1){
			SetSizePoint(_sizePoints[_returnSelectedSpotPointIndex]);
            _cursor.localPosition = decidePos;
            _rawImage_uvScroll.uvRect = uvRect;
            _go_trees.transform.position = savePosTrees;
        }
			
	}

	void Update() {
		// Once decided, the cursor is pinned to decidePos and input is no longer read.
		if(isDecide){
			_cursor.localPosition = decidePos;
        }else{			
			if(_input.Touch(0).IsMouseMove)
				_cursorClass.SetAnchoredPosition(_input.Touch(0).GetMousePositionScal(1920f, 1080f));

			Vector2 cursorPos = _cursor.localPosition;
			// カーソルが右端にいるとき
			if (cursorPos.x > _maxCursorArea.x) {
				// 盆栽を左にずらす
				Vector3 trees = _go_trees.transform.position;
				trees.x -= _scrollSpeed * Time.deltaTime;
				_go_trees.transform.position = trees;
				// UVを左にずらす
				UVScroll(true);
			}
			// カーソルが左端にいるとき
			if ((int)cursorPos.x < (int)_minCursorArea.x) {
				// 盆栽を右にずらす
				Vector3 trees = _go_trees.transform.position;
				trees.x += _scrollSpeed * Time.deltaTime;
				_go_trees.transform.position = trees;
				// UVを右にずらす
				UVScroll(false);
			}

			// カーソルを移動範囲に収める
			cursorPos.x = Mathf.Clamp(cursorPos.x, _minCursorArea.x+1f, _maxCursorArea.x-1f);
			cursorPos.y = Mathf.Clamp(cursorPos.y, _minCursorArea.y, _maxCursorArea.y);
			_cursor.localPosition = cursorPos;

			// 盆栽の座標を計算して
			Vector3 treesPos = _go_trees.transform.localPosition;
			var area = _go_trees.GetComponent<RectTransform>().sizeDelta;
			// With a 500-unit margin, once the tree layer's left edge passes the right side of the
			// screen it jumps to -3500, and the next test does the mirror case, so the layer
			// loops.
			if (treesPos.x - area.x / 2 - 500 > Screen.width / 2) {
				// 向こう側の端にあったら左側に戻す
				treesPos.x = -3500f;
				_go_trees.transform.localPosition = treesPos;
			}
			area = _go_trees.GetComponent<RectTransform>().sizeDelta;
			if (treesPos.x + area.x / 2 + 500 < Screen.width / 2 * -1) {
				// 向こう側の端にあったら右側に戻す
				treesPos.x = 3500f;
				_go_trees.transform.localPosition = treesPos;
			}

			// Must run before IsCancel and IsSelect so they see this frame's input.
			_uiInput.Update();
			// Cancel leaves at once without saving the selection index or positions.
			if (_input.Pad(0).IsDown(InputStatus.KeyMap.Start) || _uiInput.IsCancel()) {
				isDecide = true;
				// シーンチェンジ
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0);
				SceneManager.LoadScene("UI_Collection_Top");
			} else {
				if (!_uiInput.IsSelect()) {
					return;
				}
				// サイズポイントを選択していたら
				if (_sizePointSelect != null) {
					isDecide = true;
					// Finds the saved index by reference, so Start can reselect the same array
					// element later.
					for (int i = 0; i < _sizePoints.Length; i++) {
						if (_sizePointSelect == _sizePoints[i]) {
							_returnSelectedSpotPointIndex = i;
							break;
						}
					}
					// カーソルの座標と、盆栽の座標を保存しておく
					decidePos = _cursor.localPosition;
					savePosTrees = _go_trees.transform.position;
					uvRect = _rawImage_uvScroll.uvRect;
					StartCoroutine(StartSceneChange());
                }else{
                    // A select with no point under the cursor only clears pending input.
                    _uiInput.Clear(this);
                }
			}
		}
	}

	/// <summary>
	/// UV座標のスクロール
	/// </summary>
	/// <param name="right">UV座標を右にスクロールさせるかどうか</param>
	private void UVScroll(bool right) {
		// Moves the UV x by 0.1 per second, plus when scrolling right and minus when scrolling
		// left.
		float rate = -1;
		if (right) {
			rate = 1;
		}
		Rect r = _rawImage_uvScroll.uvRect;
		r.x += (0.1f * Time.deltaTime) * rate;
        _rawImage_uvScroll.uvRect = r;
        // Mirrored into the static so a return visit restores the same background offset.
        uvRect = r;
	}

	/// <summary>
	/// サイズポイントの選択不可状態の色を返す
	/// </summary>
	/// <returns>サイズポイントの選択不可状態の色</returns>
	public Color getColorNotSelect() {
		return _colorNotSelect;
	}

	/// <summary>
	/// サイズポイントを選択した際に呼ばれるメソッド
	/// </summary>
	/// <param name="sizePoint">選択したサイズポイント</param>
	public void SetSizePoint(SizePoint sizePoint) {
		// Ignored once the scene change has begun, so the chosen point cannot be replaced during
		// the animation.
		if (!_startedSceneChange) {
			_sizePointSelect = sizePoint;
			// 選択対象が異なっていたら
			if (!sizePoint.sizeName.Equals(selectSizePointName)) {
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);  // クリスタルの音を鳴らす
			}
			// 名前を覚えておく
			selectSizePointName = sizePoint.sizeName;

			_text_unitSize.text = sizePoint.sizeName;
			_text_count.text = sizePoint.monoCount;
			_text_rate.text = sizePoint.monoRate;
			objCrawn.SetActive(sizePoint.rateParcent == 100);
			// ステータスウィンドウを閉じるのを遅延させるコルーチンが動いていたら
			if (_closingStatusWindow != null) {
				StopCoroutine(_closingStatusWindow);
				_closingStatusWindow = null;
			}
			// ステータスウィンドウ表示する
			_go_statusWindow.SetActive(true);
			_uiInput.Clear(this);  // 入力情報を初期化する
		}
	}

	/// <summary>
	/// サイズポイントの選択カーソルが外れた時に呼ばれるメソッド
	/// </summary>
	public void SetNotSelectSizePoint(SizePoint sizePoint) {
		if (!_startedSceneChange) {
			// サイズポイントの選択なしで
			_sizePointSelect = null;
			// 名前を空にしておく
			selectSizePointName = string.Empty;
			// The reference stays set after the coroutine ends, so only one close is pending until
			// the next SetSizePoint clears it.
			if (_closingStatusWindow == null) {
				// ステータスウィンドウを閉じるのを遅延させるコルーチンを設定して起動する
				_closingStatusWindow = ClosingStatuWindow();
				StartCoroutine(_closingStatusWindow);
			}
		}
	}

	/// <summary>
	/// ステータスウィンドウを閉じるのを遅延させるコルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator ClosingStatuWindow() {
		// The 0.1-second delay gives SetSizePoint time to cancel the close when the cursor moves
		// straight onto another point.
		yield return new WaitForSeconds(0.1f);
		// ステータスウィンドウを非表示にする
		_go_statusWindow.SetActive(false);
	}

	/// <summary>
	/// シーンチェンジさせるコルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartSceneChange() {
		// The cursor is turned off for the animation and turned back on on both early exits.
		_cursorClass.enabled = false;
		if (_startedSceneChange) {
			_cursorClass.enabled = true;
			yield break;
		}
		_startedSceneChange = true;
		// シーンチェンジのときのSE
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
		// Grows the chosen point for ten frames and stops early if the selection becomes null.
		for (int i = 0; i < 10; i++) {
			if (_sizePointSelect == null) {
				_cursorClass.enabled = true;
				yield break;
			}
			_sizePointSelect.ScaleAnime();
			yield return null;
		}
		// Passes the size type, ID and caught count through MonoScene's static fields before
		// loading the next scene.
		MonoScene.type = MonoScene.Type.SIZE;
		MonoScene.targetID = _sizePointSelect.sizeID;
		MonoScene.monoCount = _sizePointSelect.nowCount;
		SceneManager.LoadScene("UI_Collection_Mono");
	}
}
