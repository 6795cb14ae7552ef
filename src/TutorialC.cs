/*
 * Drives a tutorial screen with a small state kept in pross: -1 while the intro message plays, 0
 * while the picture is shown, 1 while a two-choice dialog is open. IUpdate runs the intro once and
 * then hands over to Update, which reads the pad, while OnClick takes the same choices from
 * pointer input. Choice 0 shows the picture again with its music, and choice 1 unloads the
 * TutorialC scene and deactivates this object. Start leaves one object of each languageText array
 * active, chosen by the current language.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialC : MonoBehaviour
{
	[SerializeField]
	private GameObject image = null;

	[SerializeField]
	private GameObject dialog = null;

	[SerializeField]
	private Text[] dialogText = null;

	[SerializeField]
	private GameObject image1 = null;

	// go : type 03
	[SerializeField]
	private GameObject[] languageText03 = null;

	// go : type 06
	[SerializeField]
	private GameObject[] languageText06 = null;

	// go : type 02
	[SerializeField]
	private GameObject[] languageText02 = null;

	// go : type 04
	[SerializeField]
	private GameObject[] languageText04 = null;

	// go : type 07
	[SerializeField]
	private GameObject[] languageText07;

	// go : type 09
	[SerializeField]
	private GameObject[] languageText09;

	/// <summary>
	/// Either 0 or 1, the index of the highlighted dialog entry; the dialog opens with 1 selected.
	/// </summary>
	private int cursor = 0;

	private GlobalWork	gWork;

	private Image			uiImage;
	private MsgSys          sMsgSys;
	private King          sKing;
	/// <summary>
	/// Starts at -1 so that neither Update nor OnClick reacts until IUpdate has finished the intro
	/// and set it to 0.
	/// </summary>
	int pross = -1;
	Color activeColor = Color.white;
	Color inActiveColor = Color.gray;

	bool init = false;
	
    void Awake()
    {
		gWork = GlobalWork.Instance;

		uiImage = image.GetComponent<Image>();
		dialog.SetActive(false);
		image.SetActive(false);
		sMsgSys = gWork.objMessage.GetComponent<MsgSys>();
		sKing = gWork.objMessage.GetComponent<King>();

		// Clears any message still running, so the intro message started in IUpdate is the one
		// whose end is awaited.
		sMsgSys.gYm_MessageForceEnd();
	}

	void Start()
	{
		// Parks the King at (-10000, -10000) while this screen is shown.
		sKing.gYm_KingSetPosi(-10000.0f, -10000.0f);

        // The language value is used directly as an index into every languageText array, so each
        // array needs an entry for each language value; for language 1, only element 1 of each
        // array ends up active.
        int language = (int)GlobalWork.Instance.language;

		for (int i = 0; i < languageText03.Length; i++)
			languageText03[i].SetActive(false);
		for (int i = 0; i < languageText06.Length; i++)
			languageText06[i].SetActive(false);
		for (int i = 0; i < languageText02.Length; i++)
			languageText02[i].SetActive(false);
		for (int i = 0; i < languageText04.Length; i++)
			languageText04[i].SetActive(false);

		for (int i = 0; i < languageText07.Length; i++)
			languageText07[i].SetActive(false);

		for (int i = 0; i < languageText09.Length; i++)
			languageText09[i].SetActive(false);

		languageText03[language].SetActive(true);
		languageText06[language].SetActive(true);
		languageText02[language].SetActive(true);
		languageText04[language].SetActive(true);
		languageText07[language].SetActive(true);
		languageText09[language].SetActive(true);

		// Matches the highlight to cursor 1, the entry Update selects when the dialog first opens.
		dialogText[0].color = inActiveColor;
		dialogText[1].color = activeColor;

		StartCoroutine("IUpdate");
	}

	public void AnimationEnd()
	{

	}

	IEnumerator IUpdate()
	{
		yield return null;

		sMsgSys.gYm_GameMsg_TutorialC();

		yield return null;

        // Polls once per frame until the message system returns 0, that is, until the intro
        // message has ended.
        while (sMsgSys.gYm_MessageCheckJob() != 0)
			yield return null;

		yield return new WaitForSeconds(0.6f);

		SingletonMonoBehaviour<SoundController>.Instance.Play(
			SoundController.eChannel.BGM,
			SoundData.eClipGroup.BGM,
			2,
			true, 1.0f, 0.0f, 1.0f, 0);
		image.SetActive(true);

		yield return new WaitForSeconds(1.0f);

		// Only after the picture has been up for one second does Update start listening for
		// select.
		pross = 0;
	}

	public void OnClick(int type)
	{
		// Clicks count only while the dialog is open.
		if (pross != 1) return;

		// A click on the unhighlighted entry only moves the highlight; a click on the highlighted
		// one confirms it, as select does in Update.
		if(cursor != type)
		{
			cursor = type;
			SingletonMonoBehaviour<SoundController>.Instance.Play(
				SoundController.eChannel.SE,
				SoundData.eClipGroup.CommonBank,
				2,
				false, 1.2f, 0.0f, 1.0f, 0);
			if (cursor == 0)
			{
				dialogText[0].color = activeColor;
				dialogText[1].color = inActiveColor;
			}
			else
			{
				dialogText[0].color = inActiveColor;
				dialogText[1].color = activeColor;
			}
		}
		else
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(
				SoundController.eChannel.SE,
				SoundData.eClipGroup.CommonBank,
				1,
				false, 1.0f, 0.0f, 1.0f, 0);
			if (cursor == 0)
			{
				// TutorialB 02
				pross = 0;
				image1.SetActive(true);
				image.SetActive(true);
				dialog.SetActive(false);

				SingletonMonoBehaviour<SoundController>.Instance.Play(
					SoundController.eChannel.BGM,
					SoundData.eClipGroup.BGM,
					2,
					true, 1.0f, 0.0f, 1.0f, 0);
            }
			else
			{
				SceneManager.UnloadSceneAsync("TutorialC");
				this.gameObject.SetActive(false);
				pross = 2;
			}
		}
	}

	void Update()
	{
        if (pross == 0)
        {
			// Moves on to the dialog either on a select press or once image1 has been deactivated.
			if(SingletonMonoBehaviour<MyGame.InputController>.Instance.IsSelectDown(0, true)
				|| !image1.activeSelf) 
			{
				pross = 1;
				image.SetActive(false);
				dialog.SetActive(true);
				cursor = 1;
				// The picture's music stops when the dialog opens and restarts if choice 0 is
				// taken.
				SingletonMonoBehaviour<SoundController>.Instance.Stop(
					SoundController.eChannel.BGM,
					0.0f,
					false);
			}
		}
        else if (pross == 1)
        {
            // pad
            if (SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Left) 
                || SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Right))
            {
				// XOR with 1 flips between the two entries, so both left and right toggle: 1
				// becomes 0 and 0 becomes 1.
				cursor ^= 1;
				SingletonMonoBehaviour<SoundController>.Instance.Play(
					SoundController.eChannel.SE,
					SoundData.eClipGroup.CommonBank,
					2,
					false, 1.2f, 0.0f, 1.0f, 0);
			}
            else if (SingletonMonoBehaviour<MyGame.InputController>.Instance.IsSelectDown(0, false))
			{
				SingletonMonoBehaviour<SoundController>.Instance.Play(
					SoundController.eChannel.SE,
					SoundData.eClipGroup.CommonBank,
					1,
					false, 1.0f, 0.0f, 1.0f, 0);
				if (cursor == 0)
				{
					// TutorialB 02
					pross = 0;
					image1.SetActive(true);
					image.SetActive(true);
					dialog.SetActive(false);

					SingletonMonoBehaviour<SoundController>.Instance.Play(
						SoundController.eChannel.BGM,
						SoundData.eClipGroup.BGM,
						2,
						true, 1.0f, 0.0f, 1.0f, 0);
				}
				else
				{
					SceneManager.UnloadSceneAsync("TutorialC");
					this.gameObject.SetActive(false);
				}
			}
			// The highlight is repainted every frame from cursor while in state 1, including the
			// frame in which a choice was confirmed.
			if (cursor == 0)
			{
				dialogText[0].color = activeColor;
				dialogText[1].color = inActiveColor;
			}
			else
			{
				dialogText[0].color = inActiveColor;
				dialogText[1].color = activeColor;
			}
		}
    }
}
