//============================================================================
// チュートリアルＵＩ関連
//============================================================================

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MyGame;

/// <summary>
/// Runs the tutorial overlay: it shows the title and two instruction pages, lights each step as the
/// player completes it, and shows a controller picture that matches the current input device. On
/// the first Update it checks that the game is in tutorial mode and deactivates itself otherwise.
/// It then resets the shared tutorial state in gWork.siTutorial, sets all step backgrounds to
/// inactiveColor, picks the language-specific look object and title logo, starts the IUpdate
/// coroutine and caches the TutorialJoypad components. Every frame afterwards it swaps the look and
/// jump hints, counts down lightWait, and calls JoypadUpdate and then PanelSetup so the controller
/// picture and the per-move-type page objects follow device changes. IUpdate reads the step value
/// and bit flags in gWork.siTutorial, which other code advances, and only displays that progress.
/// </summary>
public class TutorialUI : MonoBehaviour {
	/// <summary>
	/// Index 0 is page 1 and index 1 is page 2. Index 2 fades in with page 1 and fades out with
	/// page 2, and indices 3 and 4 become visible once page 1 has faded out.
	/// </summary>
	[SerializeField]
	private CanvasGroup[] pageCanvasGroup;
	[SerializeField]
	private GameObject activeEffect;
	[SerializeField]
	private GameObject antennaEffect;
	[SerializeField]
	private GameObject nextObject;

	/// <summary>
	/// Page 1 step backgrounds: entry i lights when bit i of u8Page1Flag is newly set, so each
	/// array needs at least 8 entries.
	/// </summary>
	[SerializeField]
	private Image[] page1StepBackImage1;
	[SerializeField]
	private Image[] page1StepBackImage2;
	[SerializeField]
	private Image[] page1StepBackImage3;
	[SerializeField]
	private Image[] page1StepBackImage4;
	/// <summary>
	/// Page 2 step backgrounds: entry i follows bit i of u8Page2Flag, and bits 0 to 3 are used.
	/// </summary>
	[SerializeField]
	private Image[] page2StepBackImage1;
	[SerializeField]
	private Image[] page2StepBackImage2;
	[SerializeField]
	private Image[] page2StepBackImage3;

	[SerializeField]
	private Color inactiveColor = new Color(0, 0.5f, 0, 0.5f);
	[SerializeField]
	private Color activeColor = new Color(0, 1.0f, 0, 0.5f);

	/// <summary>
	/// One object per move type, plus index 3 for the keyboard layout. PanelSetup also indexes
	/// objPage2 up to objPage1.Length, so objPage2 must be at least as long, and its null entries
	/// are skipped.
	/// </summary>
	[SerializeField]
	private GameObject[] objPage1;
	/// <summary>
	/// Last move type applied by PanelSetup. Starting at -1 makes the first call see a change.
	/// </summary>
	private int moveType = -1;

	[SerializeField]
	private GameObject[] objPage2;

	[SerializeField]
	private GameObject lookObject;
	[SerializeField]
	private GameObject lookObject_JP;
	/// <summary>
	/// Either lookObject or lookObject_JP, chosen once from gWork.language during setup.
	/// </summary>
	private GameObject lookObj;
	private GlobalWork gWork;

	[SerializeField]
	private Text[] lookTextObject;
	[SerializeField]
	private Text[] jumpTextObject;

	[SerializeField]
	private RawImage fadeImage;

	[SerializeField]
	private CanvasGroup titleCanvasGroup;
	[SerializeField]
	private Text pressStartButtonText;
	[SerializeField]
	private Sprite[] titleLogo;
	[SerializeField]
	private Image titleImage;

	public Transform playerTransform;

	/// <summary>
	/// Six controller pictures chosen by JoypadUpdate: 0 PC, 1 PS4, 2 Switch without Pro
	/// Controller, 3 the same when moveType[0] is 2, 4 Switch Pro Controller, 5 keyboard.
	/// </summary>
	[SerializeField]
	private GameObject[] objJoystick;
	private TutorialJoypad[] sptJoystick;
	private TutorialJoypad sptJoystickActive;

	[SerializeField]
	private Image[] lookImage;
	[SerializeField]
	private Image[] jumpImage;

	/// <summary>
	/// Both start at End, so the first JoypadUpdate always counts as a device change and selects a
	/// picture.
	/// </summary>
	private InputStatus.IconType iconType = InputStatus.IconType.End;
	private InputStatus.PadType padType = InputStatus.PadType.End;

	/// <summary>
	/// Seconds left before another antenna effect may spawn. It is set to 0.3 and counted down in
	/// Update, and the clamp lets it reach exactly 0, which is the value the spawn checks test for.
	/// </summary>
	private float lightWait;

	/// <summary>
	/// Passes stick values to the controller picture currently shown. Calls are ignored until
	/// JoypadUpdate has picked one.
	/// </summary>
	public void SetMotionAxis(float lx, float ly, float rx, float ry)
	{
		if (sptJoystickActive != null) {
			sptJoystickActive.inputLX = lx;
			sptJoystickActive.inputLY = ly;
			sptJoystickActive.inputRX = rx;
			sptJoystickActive.inputRY = ry;
		}
	}

	private MyGame.InputController ic;
	private bool isInit;
	/// <summary>
	/// Only sets a flag, so all setup runs in the first Update instead.
	/// </summary>
	void Awake () {
		isInit = true;
	}

	private void Update () {
		if (isInit) {
			isInit = false;

			// The gWork and ic references are used by every later method and by the coroutine, so
			// they must be fetched before anything else runs.
			ic = SingletonMonoBehaviour<InputController>.Instance;
			gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

			// ゲームモード確認
			if (gWork.u8GameMode != DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL) {
				// Once inactive, the object receives no more Update calls, so the tutorial UI
				// stays off for the rest of this mode.
				gameObject.SetActive(false);
				return;
			}

			moveType = -1;
			PanelSetup();

			gWork.siTutorial.Clear();
			for (int i = 0;i < pageCanvasGroup.Length;i++) {
				pageCanvasGroup[i].alpha = 0;
			}

			// The three arrays of each page share one index, so they must have equal lengths.
			// page1StepBackImage4 is not reset here.
			for (int i = 0;i < page1StepBackImage1.Length;i++) {
				page1StepBackImage1[i].color = inactiveColor;
				page1StepBackImage2[i].color = inactiveColor;
				page1StepBackImage3[i].color = inactiveColor;
			}
			for (int i = 0;i < page2StepBackImage1.Length;i++) {
				page2StepBackImage1[i].color = inactiveColor;
				page2StepBackImage2[i].color = inactiveColor;
				page2StepBackImage3[i].color = inactiveColor;
			}

			lookObject.SetActive(false);
			lookObject_JP.SetActive(false);

			nextObject.SetActive(false);

			if (gWork.language == DefineEnum.LANGUAGE.JAPANESE) {
				lookObj = lookObject_JP;
				titleImage.sprite = titleLogo[0];
			} else {
				lookObj = lookObject;
				titleImage.sprite = titleLogo[1];
			}

			// Element 1 of each is the keyboard variant of the icon, hidden until a keyboard is
			// detected.
			if (lookImage != null) {
				lookImage[1].gameObject.SetActive(false);
			}
			if (jumpImage != null) {
				jumpImage[1].gameObject.SetActive(false);
			}

			StartCoroutine(IUpdate());

			sptJoystick = new TutorialJoypad[objJoystick.Length];
			for (int i = 0;i < objJoystick.Length;i++) {
				sptJoystick[i] = objJoystick[i].GetComponent<TutorialJoypad>();
				sptJoystick[i].IsPushL1R1 = false;
			}

			// The PanelSetup call above ran while iconType was still End, so a keyboard player
			// would have been given page index moveType instead of 3. Forcing a refresh once the
			// device is known corrects that.
			JoypadUpdate();
			PanelSetup(true);
		}

		// View mode 2 switches to the alternate look text and shows lookObj, with the keyboard or
		// pad icon chosen by iconType. Any other mode restores the default text, hides lookObj and
		// shows the pad icon. Every SetActive call is guarded by an activeSelf check, so nothing
		// changes on frames where the state already matches.
		if (gWork.oujiViewMode[0] == 2) {
			if (lookTextObject[0].gameObject.activeSelf) {
				lookTextObject[0].gameObject.SetActive(false);
			}
			if (!lookTextObject[1].gameObject.activeSelf) {
				lookTextObject[1].gameObject.SetActive(true);
			}

			if (!lookObj.activeSelf) {
				lookObj.SetActive(true);
			}

			if (lookImage != null) {
				if (iconType == InputStatus.IconType.Keybord) {
					if (lookImage[0].gameObject.activeSelf) {
						lookImage[0].gameObject.SetActive(false);
					}
					if (!lookImage[1].gameObject.activeSelf) {
						lookImage[1].gameObject.SetActive(true);
					}
				} else {
					if (!lookImage[0].gameObject.activeSelf) {
						lookImage[0].gameObject.SetActive(true);
					}
					if (lookImage[1].gameObject.activeSelf) {
						lookImage[1].gameObject.SetActive(false);
					}
				}
			}
		} else {
			if (lookTextObject[1].gameObject.activeSelf) {
				lookTextObject[1].gameObject.SetActive(false);
			}
			if (!lookTextObject[0].gameObject.activeSelf) {
				lookTextObject[0].gameObject.SetActive(true);
			}

			if (lookObj.activeSelf) {
				lookObj.SetActive(false);
			}

			if (!lookImage[0].gameObject.activeSelf) {
				lookImage[0].gameObject.SetActive(true);
			}
			if (lookImage[1].gameObject.activeSelf) {
				lookImage[1].gameObject.SetActive(false);
			}
		}

		// The jump hint follows the same pattern, but its alternate form is used in view mode 1.
		if (gWork.oujiViewMode[0] == 1) {
			if (jumpTextObject[0].gameObject.activeSelf) {
				jumpTextObject[0].gameObject.SetActive(false);
			}
			if (!jumpTextObject[1].gameObject.activeSelf) {
				jumpTextObject[1].gameObject.SetActive(true);
			}

			if (iconType == InputStatus.IconType.Keybord) {
				if (jumpImage[0].gameObject.activeSelf) {
					jumpImage[0].gameObject.SetActive(false);
				}
				if (!jumpImage[1].gameObject.activeSelf) {
					jumpImage[1].gameObject.SetActive(true);
				}
			} else {
				if (!jumpImage[0].gameObject.activeSelf) {
					jumpImage[0].gameObject.SetActive(true);
				}
				if (jumpImage[1].gameObject.activeSelf) {
					jumpImage[1].gameObject.SetActive(false);
				}
			}
		} else {
			if (jumpTextObject[1].gameObject.activeSelf) {
				jumpTextObject[1].gameObject.SetActive(false);
			}
			if (!jumpTextObject[0].gameObject.activeSelf) {
				jumpTextObject[0].gameObject.SetActive(true);
			}

			if (!jumpImage[0].gameObject.activeSelf) {
				jumpImage[0].gameObject.SetActive(true);
			}
			if (jumpImage[1].gameObject.activeSelf) {
				jumpImage[1].gameObject.SetActive(false);
			}
		}

		// At 60 fps, a lightWait of 0.3 reaches 0 after about 18 frames.
		if (lightWait > 0.0f) {
			lightWait = Mathf.Clamp(lightWait - Time.deltaTime, 0.0f, 1.0f);
		}

		// ジョイパッドの状態が変わったかどうか
		bool changeDevice = JoypadUpdate();

		// The page objects are rebuilt only when the move type or the input device has changed.
		PanelSetup(changeDevice);
	}

	/// <summary>
	/// Shows one object on each page and hides the rest. Page 1 uses index 3 for a keyboard and the
	/// move type otherwise; page 2 always uses the move type. For example, with moveType[0] = 1 on
	/// a keyboard, objPage1[3] and objPage2[1] are shown.
	/// </summary>
	private void PanelSetup(bool refresh = false)
	{
		if (gWork.moveType[0] == moveType && !refresh) {
			return;
		}
		moveType = gWork.moveType[0];

		int pad1 = (iconType != InputStatus.IconType.Keybord) ? gWork.moveType[0] : 3;
		int pad2 = gWork.moveType[0];

		for (int i = 0;i < objPage1.Length;i++) {
			if (i == pad1) {
				if (!objPage1[i].activeSelf) {
					objPage1[i].SetActive(true);
				}
			} else {
				if (objPage1[i].activeSelf) {
					objPage1[i].SetActive(false);
				}
			}
			if (objPage2[i] == null) {
				continue;
			}
			if (i == pad2) {
				if (!objPage2[i].activeSelf) {
					objPage2[i].SetActive(true);
				}
			} else {
				if (objPage2[i].activeSelf) {
					objPage2[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Compares the cached icon type and pad type with player 0's pad. When either differs, it
	/// activates exactly one matching picture, points sptJoystickActive at it and returns true. It
	/// needs sptJoystick to be filled first. If the icon type matches none of the four branches,
	/// the pictures and sptJoystickActive stay as they were, but true is still returned.
	/// </summary>
	private bool JoypadUpdate ()
	{
		if (iconType != ic.Pad(0).IconType || padType != ic.Pad(0).PadType) {
			padType = ic.Pad(0).PadType;
			iconType = ic.Pad(0).IconType;

			if (ic.Pad(0).IconType == InputStatus.IconType.Keybord) {
				objJoystick[0].SetActive(false);
				objJoystick[1].SetActive(false);
				objJoystick[2].SetActive(false);
				objJoystick[3].SetActive(false);
				objJoystick[4].SetActive(false);
				objJoystick[5].SetActive(true);
				sptJoystickActive = sptJoystick[5];
			} else if (ic.Pad(0).IconType == InputStatus.IconType.PC) {
				objJoystick[0].SetActive(true);
				objJoystick[1].SetActive(false);
				objJoystick[2].SetActive(false);
				objJoystick[3].SetActive(false);
				objJoystick[4].SetActive(false);
				objJoystick[5].SetActive(false);
				sptJoystickActive = sptJoystick[0];
			} else if (ic.Pad(0).IconType == InputStatus.IconType.PS4) {
				objJoystick[0].SetActive(false);
				objJoystick[1].SetActive(true);
				objJoystick[2].SetActive(false);
				objJoystick[3].SetActive(false);
				objJoystick[4].SetActive(false);
				objJoystick[5].SetActive(false);
				sptJoystickActive = sptJoystick[1];
			} else if (ic.Pad(0).IconType == InputStatus.IconType.Switch) {
				if (ic.Pad(0).PadType == InputStatus.PadType.SwitchProcon) {
					objJoystick[0].SetActive(false);
					objJoystick[1].SetActive(false);
					objJoystick[2].SetActive(false);
					objJoystick[3].SetActive(false);
					objJoystick[4].SetActive(true);
					objJoystick[5].SetActive(false);
					sptJoystickActive = sptJoystick[4];
				} else {
					// This choice depends on moveType[0] at the moment the device changes. A later
					// change of move type alone does not run this branch again.
					if (gWork.moveType[0] == 2) {
						objJoystick[0].SetActive(false);
						objJoystick[1].SetActive(false);
						objJoystick[2].SetActive(false);
						objJoystick[3].SetActive(true);
						objJoystick[4].SetActive(false);
						objJoystick[5].SetActive(false);
						sptJoystickActive = sptJoystick[3];
					} else {
						objJoystick[0].SetActive(false);
						objJoystick[1].SetActive(false);
						objJoystick[2].SetActive(true);
						objJoystick[3].SetActive(false);
						objJoystick[4].SetActive(false);
						objJoystick[5].SetActive(false);
						sptJoystickActive = sptJoystick[2];
					}
				}
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// A sequence of stages that each wait while u8Step holds one value: -2 title, -1 fade from
	/// black, 0 title fade, 1 page 1, 2 gap, 3 page 2, 4 end. Each stage moves on only when other
	/// code changes u8Step. Pages fade at 3 alpha per second, about 0.33 s.
	/// </summary>
	private IEnumerator IUpdate() {
		float dispSpeed = 3;

		titleCanvasGroup.alpha = 1;
		Color fadeColor = new Color(0, 0, 0, 1);
		fadeImage.color = fadeColor;
		MsgSys msgSys = gWork.objMessage.GetComponent<MsgSys>();

		// タイトル表示
		while (gWork.siTutorial.u8Step == -2) {
			yield return null;
		}

		// Fades from black at 0.5 alpha per second, which takes about 2 seconds.
		while (fadeColor.a > 0) {
			fadeColor.a = Mathf.Clamp(fadeColor.a - Time.deltaTime * 0.5f, 0, 1);
			fadeImage.color = fadeColor;
			yield return null;
		}
		while (gWork.siTutorial.u8Step == -1) {
			yield return null;
		}
		while (titleCanvasGroup.alpha > 0) {
			titleCanvasGroup.alpha = Mathf.Clamp(titleCanvasGroup.alpha - Time.deltaTime, 0, 1);
			yield return null;
		}
		while (gWork.siTutorial.u8Step == 0) {
			yield return null;
		}

		// ページ１
		int oldPage1Flag = 0;
		while (gWork.siTutorial.u8Step == 1) {
			if (pageCanvasGroup[0].alpha < 1) {
				pageCanvasGroup[0].alpha = Mathf.Clamp(pageCanvasGroup[0].alpha + Time.deltaTime * dispSpeed, 0, 1);
				pageCanvasGroup[2].alpha = pageCanvasGroup[0].alpha;
			}
			// Only bits that are set now but were clear last frame light up and play sound 6. For
			// example, going from 0b0101 to 0b0111 lights step 1 only.
			if (oldPage1Flag != gWork.siTutorial.u8Page1Flag) {
				for (int i = 0;i < 8;i++) {
					if ((gWork.siTutorial.u8Page1Flag & (1 << i)) != 0 && (oldPage1Flag & (1 << i)) == 0) {
						page1StepBackImage1[i].color = activeColor;
						page1StepBackImage2[i].color = activeColor;
						page1StepBackImage3[i].color = activeColor;
						page1StepBackImage4[i].color = activeColor;
						SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.EtcBank, 6);
					}
				}

				// 0xff means all eight steps are done. Sound 7 plays once, on the frame the flag
				// changes to 0xff.
				if (gWork.siTutorial.u8Page1Flag == 0xff) {
					SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.EtcBank, 7);
					if (!nextObject.activeSelf) {
						nextObject.SetActive(true);
					}
				}
			}
			// Each set trigger bit spawns a step effect at that step's background every frame. The
			// antenna effect on the player, and the controller light, are limited by lightWait to
			// one spawn per 0.3 s.
			for (int i = 0;i < 8;i++) {
				if ((gWork.siTutorial.u8Trigger[0] & (1 << i)) != 0) {
					GameObject effect = Instantiate(activeEffect);
					effect.SetActive(true);
					effect.transform.SetParent(transform);
					effect.transform.position = page1StepBackImage1[i].gameObject.transform.position;
					if (lightWait == 0) {
						GameObject antenna = Instantiate(antennaEffect);
						antenna.SetActive(true);
						antenna.transform.SetParent(playerTransform);
						antenna.transform.localPosition = new Vector3(0, 0, 0);
						antenna.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
						antenna.AddComponent<ParticleLifetime>();
						lightWait = 0.3f;
						sptJoystickActive.LightOn(antennaEffect);
					}
				}
			}
			oldPage1Flag = gWork.siTutorial.u8Page1Flag;

			// While a message job is running, gYm_MessageCheckJob returns nonzero and the next
			// prompt is hidden. The prompt returns when it reports 0.
			if (gWork.siTutorial.u8Page1Flag == 0xff) {
				if (msgSys.gYm_MessageCheckJob() != 0) {
					if (nextObject.activeSelf) {
						nextObject.SetActive(false);
					}
				} else {
					if (!nextObject.activeSelf) {
						nextObject.SetActive(true);
					}
				}
			}
			yield return null;
		}
		nextObject.SetActive(false);
		while (pageCanvasGroup[0].alpha > 0) {
			pageCanvasGroup[0].alpha = Mathf.Clamp(pageCanvasGroup[0].alpha - Time.deltaTime * dispSpeed, 0, 1);
			yield return null;
		}
		// Page 1 has faded out here, so groups 3 and 4 appear at once for the page 2 layout.
		pageCanvasGroup[3].alpha = 1;
		pageCanvasGroup[4].alpha = 1;

		while (gWork.siTutorial.u8Step == 2) {
			yield return null;
		}

		// Sets IsPushL1R1 on every cached controller picture, not only the active one, so that
		// later device changes keep the setting.
		for (int i = 0;i < sptJoystick.Length;i++) {
			sptJoystick[i].IsPushL1R1 = true;
		}
		// ページ２
		int oldPage2Flag = 0;
		while (gWork.siTutorial.u8Step == 3) {
			if (pageCanvasGroup[1].alpha < 1) {
				pageCanvasGroup[1].alpha = Mathf.Clamp(pageCanvasGroup[1].alpha + Time.deltaTime * dispSpeed, 0, 1);
			}
			if (oldPage2Flag != gWork.siTutorial.u8Page2Flag) {
				// 0x0f means all four page 2 steps are done.
				if (gWork.siTutorial.u8Page2Flag == 0x0f) {
					SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.EtcBank, 7);
					if (!nextObject.activeSelf) {
						nextObject.SetActive(true);
					}
				}
				for (int i = 0;i < 4;i++) {
					if ((gWork.siTutorial.u8Page2Flag & (1 << i)) != 0 && (oldPage2Flag & (1 << i)) == 0) {
						page2StepBackImage1[i].color = activeColor;
						page2StepBackImage2[i].color = activeColor;
						page2StepBackImage3[i].color = activeColor;
						SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.EtcBank, 6);
					}
				}
			}
			for (int i = 0;i < 4;i++) {
				if ((gWork.siTutorial.u8Trigger[1] & (1 << i)) != 0) {
					GameObject effect = Instantiate(activeEffect);
					effect.SetActive(true);
					effect.transform.SetParent(transform);
					effect.transform.position = page2StepBackImage1[i].gameObject.transform.position;
					if (lightWait == 0) {
						GameObject antenna = Instantiate(antennaEffect);
						antenna.SetActive(true);
						antenna.transform.SetParent(playerTransform);
						antenna.transform.localPosition = new Vector3(0, 0, 0);
						antenna.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
						antenna.AddComponent<ParticleLifetime>();
						lightWait = 0.3f;
						sptJoystickActive.LightOn(antennaEffect);
					}
				}
			}

			// ページ１のアンテナ
			for (int i = 0;i < 8;i++) {
				// Page 1 triggers still light the antenna during page 2 but spawn no step effect.
				// They share the lightWait limit with page 2 triggers.
				if ((gWork.siTutorial.u8Trigger[0] & (1 << i)) != 0 && lightWait == 0) {
					GameObject antenna = Instantiate(antennaEffect);
					antenna.SetActive(true);
					antenna.transform.SetParent(playerTransform);
					antenna.transform.localPosition = new Vector3(0, 0, 0);
					antenna.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					antenna.AddComponent<ParticleLifetime>();
					lightWait = 0.3f;
					sptJoystickActive.LightOn(antennaEffect);
				}
			}

			if (gWork.siTutorial.u8Page2Flag== 0x0f) {
				if (msgSys.gYm_MessageCheckJob() != 0) {
					if (nextObject.activeSelf) {
						nextObject.SetActive(false);
					}
				} else {
					if (!nextObject.activeSelf) {
						nextObject.SetActive(true);
					}
				}
			}
			oldPage2Flag = gWork.siTutorial.u8Page2Flag;
			yield return null;
		}
		nextObject.SetActive(false);
		// Page 2 and groups 2 to 4 fade out together, using page 2's alpha.
		while (pageCanvasGroup[1].alpha > 0) {
			pageCanvasGroup[1].alpha = Mathf.Clamp(pageCanvasGroup[1].alpha - Time.deltaTime * dispSpeed, 0, 1);
			pageCanvasGroup[2].alpha = pageCanvasGroup[1].alpha;
			pageCanvasGroup[3].alpha = pageCanvasGroup[1].alpha;
			pageCanvasGroup[4].alpha = pageCanvasGroup[1].alpha;
			yield return null;
		}

		while (gWork.siTutorial.u8Step == 4) {
			yield return null;
		}
		// After step 4 ends, it waits 30 frames, however long they take, and then fades to black
		// at 3 alpha per second.
		for (int i = 0;i < 30;i++) {
			yield return null;
		}
		fadeColor = new Color(0, 0, 0, 0);
		while (fadeColor.a < 1) {
			fadeColor.a = Mathf.Clamp(fadeColor.a + Time.deltaTime * dispSpeed, 0, 1);
			fadeImage.color = fadeColor;
			yield return null;
		}
	}
}
