/*
 * Runs the collection top menu: it counts caught monos, shows the totals and unlocked percentage,
 * and routes a free-moving cursor to sub-screens. Start is a coroutine: it fades in, may play a
 * one-time message once every mono is caught, restores the cursor position and only then lets
 * Update take input. Selection points report themselves through SetSelectPoint and
 * ReSetSelectPoint. Once a choice is made, isDecide freezes the cursor until the next scene loads.
 * A static cursor position carries the cursor's place across visits to this scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyGame;
using PMod.Overworld;

public class NiceCollection : MonoBehaviour
{
	[SerializeField]
	private IPoint[] _iPoints = null;

	[SerializeField]
	private RectTransform _rectCursor = null;

	[SerializeField]
	private Text _text_content = null;

	[SerializeField]
	private Fade2D _fade2D = null;

	[SerializeField]
	private GameObject _go_normalSize = null;

	[SerializeField]
	private GameObject _go_bigSize = null;

	private GlobalWork _gWork;

	private SelectPoint _selectedPoint;

	private InputController _input;

	private UIInputController _uiInput;

	/// <summary>
	/// True only before the first visit; Start clears it so later visits restore posCursor instead
	/// of posCursorBase.
	/// </summary>
	public static bool isInitCursorPos = true;

	private Cursor _cursorClass;

	[SerializeField]
	public Vector3 posCursorBase;

	/// <summary>
	/// Saved when a point is chosen and read back on the next visit to this scene.
	/// </summary>
	private static Vector3 posCursor;

	/// <summary>
	/// Stays false until Start has finished its setup and any message, so selection and cancel are
	/// ignored before then.
	/// </summary>
	private bool _canUpdate;

	private bool isDecide;

	/// <summary>
	/// Read once when this component is constructed, not in Start.
	/// </summary>
	private PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;

	private void Awake()
	{
		// Resets the state other collection screens use to return to their last selection.
		for (int i = 0; i < SpotDetail.saveSelectable.Length; i++)
		{
			SpotDetail.saveSelectable[i] = 0;
		}
		SpotScene._returnSelectedSpotPointIndex = -1;
		SizeScene._returnSelectedSpotPointIndex = -1;
		SizeScene.selectSizePointName = string.Empty;
		this._cursorClass = this._rectCursor.GetComponent<Cursor>();
		this.isDecide = false;
		this._canUpdate = false;
	}

	private IEnumerator Start()
	{
		this._gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		this._input = SingletonMonoBehaviour<InputController>.Instance;
		this._uiInput = new UIInputController(this._input);
		if (this._gWork.assetNiceCollection == null)
		{
			this._gWork.assetNiceCollection = AssetBundleSimulator.Instance.GetAssetBundle("nicecollection");
		}
		this._canUpdate = false;
		// Fades from opaque black to fully clear.
		this._fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1f);
		this._fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
		this._fade2D.Reset();
		this._fade2D.gameObject.SetActive(true);
		this._gWork.selectedCategoryID = string.Empty;
		int allCount = 0;
		int allUnlockedCount = 0;
		bool everyIsUnlocked = true;
		for (int j = 0; j < this._gWork.monoName.list.Count; j++)
		{
			// Only monos with a category count toward the totals.
			if (!this._gWork.monoName.list[j].CATEGORY_ID.Equals(string.Empty))
			{
				allCount++;
				if (this._gWork.siGame.u8SwMonoCatch[j] == 1)
				{
					allUnlockedCount++;
				}
				if (this._gWork.siGame.u8SwMonoCatch[j] != 1)
				{
					everyIsUnlocked = false;
				}
			}
		}
		// Every categorised mono caught switches the screen to the large panel and hides the
		// cursor for now.
		if (everyIsUnlocked)
		{
			this._rectCursor.gameObject.SetActive(false);
			this._go_normalSize.SetActive(false);
			this._go_bigSize.SetActive(true);
		}
		float unlockedRate = (float)allUnlockedCount / (float)allCount;
		// With 150 of 200 caught, the rate is 0.75 and the percent is 75, shown as "075" next to
		// the count "0150".
		int unlockedPercent = (int)(unlockedRate * 100f);
		this._text_content.text = string.Concat(new string[]
		{
			this._gWork.localKingText.GetLocaliseText("UI_NIC_002", (int)this._gWork.language),
			" ",
			allUnlockedCount.ToString("0000"),
			this._gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)this._gWork.language),
			"・",
			this._gWork.localKingText.GetLocaliseText("UI_NIC_003", (int)this._gWork.language),
			" ",
			unlockedPercent.ToString("000"),
			this._gWork.localKingText.GetLocaliseText("UI_SYS_074", (int)this._gWork.language),
			"・"
		});
		GlobalManager gman = SingletonMonoBehaviour<GlobalManager>.Instance;
		this._gWork.InitObjMessage();
		MsgSys msgSys = this._gWork.objMessage.GetComponent<MsgSys>();
		// The message plays only the first time everything is caught; setting u8GetAllItem to 1
		// afterwards keeps it from repeating.
		if (this._gWork.siGame.u8GetAllItem == 0 & everyIsUnlocked)
		{
			King king = this._gWork.objMessage.GetComponent<King>();
			gman.gYm_FadeSetColor(0, 0, 0);
			king.gYm_KingBackSetScale(1f);
			king.gYm_KingBackSetIntensity(1f);
			msgSys.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
			msgSys.gYm_MessageForceEnd();
			msgSys.gYm_MessageRequest("@SEL_MONOALL");
			msgSys.u8DelMsg = Define.ON;
			king.gYm_KingSetPosiMouth(1);
			king.gYm_KingBackSetPosiMouth(1);
			msgSys.sSetWndPosi(msgSys._BASE_X, msgSys._BASE_Y);
			// Holds the rest of Start until the message has finished.
			while (msgSys.gYm_MessageCheckJob() == Define.ON)
			{
				yield return null;
			}
			msgSys.objFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			this._gWork.siGame.u8GetAllItem = 1;
			king = null;
		}
		if (gman.objFade != null)
		{
			gman.objFade.SetActive(false);
		}
		// The cursor is shown here even if the all-caught branch hid it earlier.
		this._rectCursor.gameObject.SetActive(true);
		if (this._gWork.u8Sw1stPhoto != 1)
		{
			// Point 4 cannot be chosen until the first photo flag is set to 1.
			this._iPoints[4].CanNotSelect();
		}
		Time.timeScale = 1f;
		this._rectCursor.gameObject.transform.localPosition = ((!NiceCollection.isInitCursorPos) ? NiceCollection.posCursor : this.posCursorBase);
		NiceCollection.isInitCursorPos = false;
		this._canUpdate = true;
		this._fade2D.enabled = true;
		while (!this._fade2D.IsEnd())
		{
			yield return null;
		}
		yield break;
	}

	private void Update()
	{
		if (this.isDecide)
		{
			// After a choice, the cursor is held at the saved spot and input is ignored.
			this._rectCursor.gameObject.transform.localPosition = NiceCollection.posCursor;
			return;
		}
		if (this._input.Touch(0).IsMouseMove)
		{
			// Mouse position is scaled to a 1920x1080 space before it moves the cursor.
			this._cursorClass.SetAnchoredPosition(this._input.Touch(0).GetMousePositionScal(1920f, 1080f, true));
		}
		// Clamping runs every frame, even before Start allows input.
		this.Clamp();
		if (!this._canUpdate)
		{
			return;
		}
		if (this._selectedPoint != null && this._input.IsSelectDown(0, true))
		{
			this.isDecide = true;
			NiceCollection.posCursor = this._rectCursor.gameObject.transform.localPosition;
			// Stops the cursor animation and the Cursor component so it stays still while the next
			// scene loads.
			this._rectCursor.transform.GetChild(0).gameObject.GetComponent<Animator>().speed = 0f;
			this._rectCursor.gameObject.GetComponent<Cursor>().enabled = false;
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2f, 0f, 1f, 0uL);
			if (this._selectedPoint.type == SelectPoint.Type.MONO)
			{
				SceneManager.LoadScene("UI_Collection_Category");
			}
			if (this._selectedPoint.type == SelectPoint.Type.NAME)
			{
				SceneManager.LoadScene("UI_Collection_Name");
			}
			if (this._selectedPoint.type == SelectPoint.Type.MEMORY)
			{
				SceneManager.LoadScene("UI_Collection_Memory");
			}
			if (this._selectedPoint.type == SelectPoint.Type.SIZE)
			{
				SceneManager.LoadScene("UI_Collection_Size");
			}
			if (this._selectedPoint.type == SelectPoint.Type.SPOT)
			{
				SceneManager.LoadScene("UI_Collection_Spot");
			}
			return;
		}
		else
		{
			if (this._input.IsChancelDown(0, true))
			{
				// Leaving to the main menu also sets the overworld's starting planet.
				this.overworld.startingPlanet = StartsMover.STAR_KIND.OUJI_STAR;
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false, 1f, 0f, 1f, 0uL);
				SceneManager.LoadScene("UI_MainMenu");
			}
			return;
		}
	}

	private void Clamp()
	{
		Vector3 localPosition = this._rectCursor.gameObject.transform.localPosition;
		// The cursor stays fully on a 1920-wide screen; with a width of 100 its x is kept within
		// -910 and 910.
		localPosition.x = Mathf.Clamp(localPosition.x, -960f + this._rectCursor.sizeDelta.x / 2f, 960f - this._rectCursor.sizeDelta.x / 2f);
		// The bottom limit allows for half the cursor height, but the top limit of 512 does not.
		localPosition.y = Mathf.Clamp(localPosition.y, -512f + this._rectCursor.sizeDelta.y / 2f, 512f);
		localPosition.z = 0f;
		this._rectCursor.gameObject.transform.localPosition = localPosition;
	}

	public void ReSetSelectPoint(SelectPoint selectPoint)
	{
		// Clears only if this point is still the current one, so leaving an old point after
		// entering a new one keeps the new selection.
		if (selectPoint == this._selectedPoint)
		{
			this._selectedPoint = null;
		}
	}

	public void SetSelectPoint(SelectPoint selectPoint)
	{
		this._selectedPoint = selectPoint;
		SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0uL);
	}
}
