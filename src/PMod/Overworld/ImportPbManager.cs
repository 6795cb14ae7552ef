/*
 * Lets the player type a personal best for the active run and records it as an imported score. On
 * overworld start, two existing hint texts (moon and dialog mode) and their left-stick icons are
 * repurposed to show a start/cancel prompt with the Back key icon. Mission hover shows the
 * moon-mode prompt and leaving the Earth object hides it. A caller feeds input to UpdatePbImport:
 * Back starts or cancels, X confirms when the text parses for the run's score tag, and other
 * frames append typed keys. Planet changes cancel an active import, and start, value change,
 * confirm and cancel are each emitted on the event bus.
 */
using PMod.Debug;
using PMod.Save;
using PMod.Score;
using PMod.Stats;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace PMod.Overworld
{
	class ImportPbManager : SingletonMonoBehaviour<ImportPbManager>
	{
		private const string START_IMPORT_STRINGID = "PMOD_043";
		private const string CANCEL_IMPORT_STRINGID = "PMOD_046";

		private const MyGame.InputStatus.KeyMap START_IMPORT_KEY = MyGame.InputStatus.KeyMap.Back;
		private const MyGame.InputStatus.KeyMap CANCEL_IMPORT_KEY = MyGame.InputStatus.KeyMap.Back;
		private const MyGame.InputStatus.KeyMap CONFIRM_IMPORT_KEY = MyGame.InputStatus.KeyMap.X;

		/// <summary>
		/// Keys accepted while typing and the text each appends. Backspace maps to an empty string,
		/// so on an empty value it falls to the append branch and leaves the value unchanged.
		/// </summary>
		private static Dictionary<KeyCode, string> listenableKeyStrings = new Dictionary<KeyCode, string>() {
			{KeyCode.Alpha0, "0"},
			{KeyCode.Alpha1, "1"},
			{KeyCode.Alpha2, "2"},
			{KeyCode.Alpha3, "3"},
			{KeyCode.Alpha4, "4"},
			{KeyCode.Alpha5, "5"},
			{KeyCode.Alpha6, "6"},
			{KeyCode.Alpha7, "7"},
			{KeyCode.Alpha8, "8"},
			{KeyCode.Alpha9, "9"},
			{KeyCode.C, "c"},
			{KeyCode.M, "m"},
			{KeyCode.Semicolon, ":"},
			{KeyCode.Period, "."},
			{KeyCode.Backspace, ""}
		};
		/// <summary>
		/// Key list cached once so HandlePbImportInput can poll every listed key each frame without
		/// rebuilding it.
		/// </summary>
		private static List<KeyCode> listenableKeyCodes = listenableKeyStrings.Keys.ToList();

		private GameObject importUiText;
		private GameObject importUiButton;
		private GameObject dialogImportUiText;
		private GameObject dialogImportUiButton;

		/// <summary>
		/// Text typed so far; StartPbImport resets it to empty, and only the listed keys change it.
		/// </summary>
		public string importedValue;

		EventBus eventBus = EventBus.Instance;
		PModOverworld overworld = PModOverworld.Instance;
		ScoreRecorder scoreRecorder = ScoreRecorder.Instance;

		public bool importingPb = false;

		public ImportPbManager()
		{
			string id = this.GetType().ToString();
			eventBus.On(STARTS_MOVER_EVENT.OVERWORLD_START, id, 0, OnOverworldStart);
			eventBus.On(PLANET_CHANGE_EVENT.OVERWORLD_PLANET_CHANGE, id, 0, OnPlanetChange);
			eventBus.On(RUN_ID_EVENT.OVERWORLD_MISSION_HOVER, id, 0, OnMissionHover);
			eventBus.On(EARCH_OBJECT_EVENT.OVERWORLD_EARCH_OBJ_EXIT, id, 0, OnEarchObjectExit);
		}

		// return true to cancel out other input handling
		public bool UpdatePbImport(MyGame.InputController input)
		{
			// Back is both start and cancel key; the start branch wins only when not importing, so
			// a Back press during import reaches the cancel branch. Every frame spent inside the
			// import branch returns true, including the frame that confirms or cancels, and the
			// start frame returns true because importingPb was just set.
			RunID runId = overworld.ActiveRunID();
			MyGame.InputPadBase pad = input.Pad(0);

			if (pad.IsDown(START_IMPORT_KEY) && CanStartPbImport())
			{
				StartPbImport(runId);
			}

			else if (importingPb)
			{
				if (pad.IsDown(CANCEL_IMPORT_KEY))
				{
					PModAudio.PlaySFX(SOUND.COMMON_ACK_NEGATIVE);
					CancelPbImport(runId);
				}
				else if (pad.IsDown(CONFIRM_IMPORT_KEY))
				{
					// Parsing happens before the length check, and an empty value is rejected
					// whatever the parser returns.
					var parsed = AbstractScore.ParseImport(runId.GetScoreTag(), importedValue);
					if (importedValue.Length > 0 && parsed != null)
					{
						PModAudio.PlaySFX(SOUND.COMMON_ACK_NEUTRAL);
						ConfirmPbImport(runId, parsed);
					}
					else
					{
						// A rejected confirm only plays a sound; the import stays open for more
						// typing.
						PModAudio.PlaySFX(SOUND.GAME_BRAKE);
					}
				}
				else
				{
					HandlePbImportInput(runId);
				}

				return true;
			}

			return importingPb;
		}

		private bool CanStartPbImport()
		{
			// The prompt is active only between a mission hover and leaving the Earth object, so
			// import can start only then. Requires OnOverworldStart to have run, since
			// importUiText is null before it.
			return importUiText.activeSelf && !importingPb;
		}

		private void StartPbImport(RunID runId)
		{
			importingPb = true;
			// Each import starts from empty text rather than what was typed last time.
			importedValue = "";
			PModAudio.PlaySFX(SOUND.COMMON_ACK_NEUTRAL);
			SetImportUiTextValue(PModStrings.GetLocalString(CANCEL_IMPORT_STRINGID));
			eventBus.Emit(RUN_ID_EVENT.OVERWORLD_PB_IMPORT_START, runId);
		}

		private void HandlePbImportInput(RunID runId)
		{
			bool valueChanged = false;
			listenableKeyCodes.ForEach(keyCode =>
			{
				// Every listed key pressed this frame is applied in turn, so two keys down in one
				// frame both change the value.
				if (Input.GetKeyDown(keyCode))
				{
					if (keyCode == KeyCode.Backspace && importedValue.Length >= 1)
					{
						importedValue = importedValue.Substring(0, importedValue.Length - 1);
					}
					else
					{
						importedValue += listenableKeyStrings[keyCode];
					}

					// Set even when backspace on empty text changed nothing, so listeners still
					// get an event.
					valueChanged = true;
				}
			});

			if (valueChanged)
			{
				// valid tells listeners whether the current text would be accepted by confirm,
				// e.g. for coloring the shown value.
				var data = new StringEventData{
					value = importedValue,
					valid = AbstractScore.ParseImport(runId.GetScoreTag(), importedValue) != null
				};
				eventBus.Emit(STRING_EVENT.OVERWORLD_PB_IMPORT_VALUE_CHANGE, data);
			}
		}

		private void ConfirmPbImport(RunID runId, AbstractScore score)
		{
			importingPb = false;
			SetImportUiTextValue(PModStrings.GetLocalString(START_IMPORT_STRINGID));
			// The flag is cleared and the prompt restored before recording, so the UI leaves
			// import mode even if recording throws.
			scoreRecorder.RecordImportedRun(runId, score);
			eventBus.Emit(RUN_ID_EVENT.OVERWORLD_PB_IMPORT_CONFIRM, runId);
		}

		private void CancelPbImport(RunID runId)
		{
			importingPb = false;
			SetImportUiTextValue(PModStrings.GetLocalString(START_IMPORT_STRINGID));
			eventBus.Emit(RUN_ID_EVENT.OVERWORLD_PB_IMPORT_CANCEL, runId);
		}

		// UI handling

		private void OnPlanetChange(PlanetChangeEventData starKind)
		{
			if (importingPb)
			{
				// Uses the run active at the moment of the change, which may differ from the run
				// the import started on.
				CancelPbImport(overworld.ActiveRunID());
			}
		}

		private void OnMissionHover(RunID runId)
		{
			ShowUi();
		}

		private void OnEarchObjectExit(EarchObject earchObject)
		{
			HideUi();
		}

		private void OnOverworldStart(StartsMover startsMover)
		{
			// All prompt objects are found by path under the parent of the title text; each path
			// must exist, or .gameObject on a missing Find result throws.
			Transform parent = startsMover._uiCommon._text_title.transform.parent;

			importUiText = parent.Find("go_earchUI/GO_moonMode/Text_sentaku").gameObject;
			importUiButton = parent.Find("go_earchUI/GO_moonMode/Text_sentaku/Image_leftStick").gameObject;
			// Both modes get the same treatment: localizer disabled, line spacing 0.5, and the
			// icon switched to the Back key and shown for all visible types.
			HijackLeftStickUi(importUiText, importUiButton);

			dialogImportUiText = parent.Find("go_earchUI/GO_dialogMode/Text_sentaku").gameObject;
			dialogImportUiButton = parent.Find("go_earchUI/GO_dialogMode/Text_sentaku/Image_leftStick").gameObject;
			HijackLeftStickUi(dialogImportUiText, dialogImportUiButton);

			SetImportUiTextValue(PModStrings.GetLocalString(START_IMPORT_STRINGID));

			// The four direction icons beside each prompt are turned off in both modes.
			DisableWasdImages(parent);

			// The prompt starts hidden until the first mission hover.
			HideUi();
		}

		private void ShowUi()
		{
			// Only the moon-mode prompt is toggled here; the dialog-mode copy keeps its own active
			// state but still gets text from SetImportUiTextValue.
			importUiText.SetActive(true);
			importUiButton.SetActive(true);
		}

		private void HideUi()
		{
			importUiText.SetActive(false);
			importUiButton.SetActive(false);
		}

		private void HijackLeftStickUi(GameObject text, GameObject image)
		{
			text.GetComponent<UITextLocalizer>().SetEnabled(false);
			text.GetComponent<Text>().lineSpacing = 0.5f;
			KeyImageCheck ki = image.GetComponent<KeyImageCheck>();
			ki.iconKeyType = START_IMPORT_KEY;
			ki.visibleType = KeyImageCheck.eVisibleType.All;
		}

		private void SetImportUiTextValue(string value)
		{
			DebugUtil.ExceptionLog(() => {
				importUiText.GetComponent<Text>().text = value;
				dialogImportUiText.GetComponent<Text>().text = value;
			});
		}

		// Developer, please, please, PLEASE stop using Axis2D in your UI!!!
		private void DisableWasdImages(Transform canvas)
		{
			// Four directions across two modes, so eight icon objects are disabled.
			new List<string> {"up", "down", "left", "right"}
			.ForEach(dir =>
			{
				canvas.Find($"go_earchUI/GO_moonMode/Text_sentaku/Image_icon_{dir}").gameObject.SetActive(false);
				canvas.Find($"go_earchUI/GO_dialogMode/Text_sentaku/Image_icon_{dir}").gameObject.SetActive(false);
			});
		}
	}
}
