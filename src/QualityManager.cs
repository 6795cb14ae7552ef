/*
 * Runs the settings menu in two modes, chosen by the static useModOptions: quality items from
 * QualitySetting, or mod options from ModOptionsUI. Pad input and item buttons change the focused
 * line through the ISetup coroutine, which sets isChange so that further input is ignored until it
 * ends. Changes set shouldRedraw, and Update redraws the texts at most once per frame. Cancel or
 * the icon button saves the quality settings and unloads the Quality scene.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using MyGame;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using PMod.Save;
using PMod.UI;

public class QualityManager : MonoBehaviour {
	[SerializeField]
	private UguiUtility mainUguiUtility;
	
	[SerializeField]
	private RawImage rimgBlack;

	[SerializeField]
	private GameObject objLoading;

	/// <summary>
	/// Focused line, set by focus changes and item buttons and used for left, right and A input.
	/// </summary>
	private int cursorLine;
	
	/// <summary>
	/// Set by input handlers and ISetup; Update performs the redraw and clears it.
	/// </summary>
	private bool shouldRedraw = false;

	/// <summary>
	/// Static, so the chosen mode is shared by all instances and outlasts a single opening of the
	/// menu.
	/// </summary>
	[System.NonSerialized]
	public static bool useModOptions = false;
	
	private ModOptionsUI modOptionsUI = ModOptionsUI.Instance;
	private InputController input = InputController.Instance;

	private bool didFirstUpdate = false;

	/// <summary>
	/// 視野角が修正された時に呼び出される機能 カメラ実験場がカメラ視野を変更する場合に必要
	/// </summary>
	public UnityAction funcCameraFieldOfView = null;

	/// <summary>
	/// Set by Close and not cleared here, so Update ignores all input once unloading starts.
	/// </summary>
	private bool isSceneChange;

	/// <summary>
	/// True while ISetup runs; it blocks Update input, focus changes and item buttons.
	/// </summary>
	private bool isChange;

	private void Start () {
		objLoading.SetActive(false);
		mainUguiUtility.OnButtonClick = ButtonClick;
		mainUguiUtility.OnFocusChange = FocusChange;
		mainUguiUtility.OnChancel = Chancel;
		Redraw();
	}

	void Redraw() {
		// Quality mode rewrites only the value texts; mod mode rewrites names and values with a
		// colour per value, reading the three lists by the same index.
		if (!useModOptions) {
			for (int i = 0; i < QualitySetting.Instance.ItemMax; ++i) {
				mainUguiUtility.SetText("TextItemExp" + i, QualitySetting.Instance.GetItemName(i));
			}
		} else {
			ModOptionsSaveData current = modOptionsUI.CurrentOptionData();
			List<string> names = ModOptionsUI.ModOptionNames();
			List<string> values = ModOptionsUI.ModOptionValues(current);
			List<Color> colors = ModOptionsUI.ModOptionValueColors(current);
			
			for (int i = 0; i < names.Count; ++i) {
				mainUguiUtility.SetText("TextItem" + i, names[i]);

				mainUguiUtility.SetText("TextItemExp" + i, values[i], colors[i]);
			}
		}
	}

	void Update () {
		// On the first frame in mod mode, the name texts are repositioned and a redraw is queued.
		if (!didFirstUpdate && useModOptions) {
			mainUguiUtility.PositionModOptionNameTexts();
			shouldRedraw = true;
			didFirstUpdate = true;
		}

		if(isChange || isSceneChange) {
			return;
		}

		// Cancel is checked before left and right.
		if(input.IsChancelDown(0)) {
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)SoundDefineCommon.SE.DECIDE2, false, 1.0f, 0.0f, 1.0f);
			Close();
			return;
		}

		if (input.Pad(0).IsDown(InputStatus.KeyMap.Left)) {
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)SoundDefineCommon.SE.CURSOR, false, 1.0f, 0.0f, 1.0f);
			// StartCoroutine runs ISetup up to its first yield at once, so in the ordinary case
			// the value changes and shouldRedraw is set before the check below, in this same
			// frame.
			StartCoroutine(ISetup(cursorLine, -1));
		}
		else if (input.Pad(0).IsDown(InputStatus.KeyMap.Right)) {
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)SoundDefineCommon.SE.CURSOR, false, 1.0f, 0.0f, 1.0f);
			StartCoroutine(ISetup(cursorLine, 1));
		}
		else if (useModOptions && input.Pad(0).IsDown(InputStatus.KeyMap.A)) {
			// A cycles mod options values only while mod options are shown.
			modOptionsUI.AdvanceSelectedValue(cursorLine);
			shouldRedraw = true;
		}

		if (shouldRedraw) {
			Redraw();
			shouldRedraw = false;
		}
	}

	private void Close() {
		// Settings are saved before the scene unloads, and raycasts stay blocked so that no button
		// fires during unloading.
		QualitySetting.Instance.Save();

        mainUguiUtility.BlocksRaycast = false;

		isSceneChange = true;
        SceneManager.UnloadSceneAsync("Quality");
	}

	void Chancel(int menuID) {
	}
	
	void FocusChange(int menuID, int focusID, GameObject obj) {
		// Focus moves are ignored while a change runs, so cursorLine cannot shift under ISetup.
		if(!isChange) {
			SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)SoundDefineCommon.SE.CURSOR2, false, 1.0f, 0.0f, 1.0f);
			cursorLine = focusID;
		}
	}
	
	void ButtonClick(int menuID, GameObject obj, bool longPress) {
		int idx = -1;
		int add = 0;
		// The icon closes the menu even while a change is running.
		if(obj.name == "Image_icon") {
			Close();
		}else if(!isChange) {
			for (int i = 0; i < QualitySetting.Instance.ItemMax; ++i) {
				if (obj.name.StartsWith("Button" + i + "L")) {
					idx = i;
					add = -1;
					break;
				}
				if (obj.name.StartsWith("Button" + i + "R")) {
					idx = i;
					add = +1;
					break;
				}
			}

			// A name that matches no button leaves idx at -1 and does nothing.
			if (idx >= 0) {
				SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)SoundDefineCommon.SE.CURSOR, false, 1.0f, 0.0f, 1.0f);
				cursorLine = idx;
				mainUguiUtility.SetFocus(idx, true);

				StartCoroutine(ISetup(cursorLine, add));

				shouldRedraw = true;
			}

		}
	}

	/// <summary>
	/// 再設定用コルーチン
	/// </summary>
	/// <param name="lineNo">Line no.</param>
	/// <param name="add">Add.</param>
	IEnumerator ISetup(int lineNo, int add) {
		// isChange and the disabled raycasts keep input out until the coroutine ends.
		isChange = true;
		mainUguiUtility.BlocksRaycast = false;
		
		//画面モードの切替時のみ "読込中" を表示
		if(!useModOptions && lineNo == 1 && QualitySetting.Instance.IsWindowScreen && add < 0) {
			objLoading.SetActive(true);
			yield return null;

			rimgBlack.gameObject.SetActive(true);
			QualitySetting.Instance.ChangeIndex(lineNo, 1);
			yield return new WaitForSeconds(0.1f);

			QualitySetting.Instance.ChangeIndex(lineNo, 1);
			yield return new WaitForSeconds(0.2f);
		} else {
			if(!useModOptions) {
				QualitySetting.Instance.ChangeIndex(lineNo, add);
			} else {
				modOptionsUI.ChangeOptionValue(lineNo, add>0);
			}
		}
		
		shouldRedraw = true;
		
		// If the black image was shown, it stays for one more frame after the redraw is queued.
		if(rimgBlack.gameObject.activeSelf) {
			yield return null;
			rimgBlack.gameObject.SetActive(false);
		}
		
		if(objLoading.activeSelf) {
			objLoading.SetActive(false);
		}
		
		if(lineNo == 0 || lineNo == 1) {
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return null;

		// The callback runs after every change, in either mode.
		if(funcCameraFieldOfView != null) {
			funcCameraFieldOfView();
		}

        mainUguiUtility.BlocksRaycast = true;
        isChange = false;
    }
}
