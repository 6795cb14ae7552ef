/*
 * Runs the name collection screen, which lays out one page of person names at a time and spins a
 * 3D model of the selected entry, drawn into a render texture. Start fills the slot list, and a
 * coroutine then shows page 1 and selects the first slot. OnPageChanged fills every slot from the
 * sorted name list and hides names whose mono has not been caught. SetSelectable moves the cursor
 * and replaces the viewed model. The isFirst flag mutes the selection sound until that first
 * selection has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyGame;

public class NameSelector : Selector
{
	[SerializeField]
	private Image _image_cursor = null;

	[SerializeField]
	private GameObject _go_parentSelectable = null;

	[SerializeField]
	private LRPageEffecter _lrPageEffector = null;

	[SerializeField]
	private RawImage _rImage_viewer = null;

	[SerializeField]
	private MonoOnlyCamera _monoOnlyCamera = null;

	[SerializeField]
	private Text _text_title = null;

	private GlobalWork _gWork;

	private GlobalManager _gMan;

	private InputController _input;

	private UIInputController _uiInput;

	/// <summary>
	/// Filled from the children of _go_parentSelectable in hierarchy order; its count is the number
	/// of names shown per page.
	/// </summary>
	private List<NameSelectable> _list_selectables = new List<NameSelectable>();

	private List<Entity_king_text.CommonContent> _list_commonContent = new List<Entity_king_text.CommonContent>();

	private Dictionary<string, Material> dicMaterial = new Dictionary<string, Material>();

	private GameObject _viewerModel = null;

	private bool _selectedFirstPage;

	private bool _selectedFirstCursor;

	private bool isFirst;

	/// <summary>
	/// A 256x256 target with a 24-bit depth buffer, created once in Start and shared by the camera
	/// and the viewer image.
	/// </summary>
	private RenderTexture rt;

	private void Awake()
	{
		this.isFirst = true;
	}

	private void Start()
	{
		this._gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		base.Start();
		this._gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
		this._input = SingletonMonoBehaviour<InputController>.Instance;
		this._uiInput = new UIInputController(this._input);
		this._text_title.text = "<size=36>" + this._gWork.localKingText.GetLocaliseText("UI_NIC_006", (int)this._gWork.language) + "</size>・<size=46>" + this._gWork.localKingText.GetLocaliseText("UI_NIC_001", (int)this._gWork.language) + "</size>";
		this.rt = new RenderTexture(256, 256, 24);
		this.rt.Create();
		this._monoOnlyCamera.SetTargetTexture(this.rt);
		this._rImage_viewer.texture = this.rt;
		this._list_commonContent = this._gWork.localKingText.GetSortedPersonName(this._gWork);
		// Every direct child must carry a NameSelectable; the order of the children sets the slot
		// order on each page.
		foreach (object obj in this._go_parentSelectable.transform)
		{
			Transform transform = (Transform)obj;
			NameSelectable component = transform.GetComponent<NameSelectable>();
			this._list_selectables.Add(component);
		}
		// Kept hidden until SetFirstSelectable has placed it on the first slot.
		this._image_cursor.gameObject.SetActive(false);
		base.StartCoroutine(this.SetFirstSelectable());
	}

	private void Update()
	{
		this._uiInput.Update();
		if (this._uiInput.IsCancel() || this._input.Pad(0).IsDown(InputStatus.KeyMap.Start))
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false, 2f, 0f, 1f, 0uL);
			SceneManager.LoadScene("UI_Collection_Top");
		}
		if (this._viewerModel != null)
		{
			// Turns the model 50 degrees per second about the Y axis, whatever the frame rate.
			this._viewerModel.transform.rotation *= Quaternion.Euler(0f, Time.deltaTime * 50f, 0f);
		}
		base.Update();
	}

	public void OnPageChanged(int nowPage)
	{
		if (!this._selectedFirstPage)
		{
			this._selectedFirstPage = true;
		}
		// Pages start at 1, so with 10 slots page 3 starts at name index 20 and fills indexes 20
		// to 29.
		int listIndex = (nowPage - 1) * this._list_selectables.Count;
		using (List<NameSelectable>.Enumerator enumerator = this._list_selectables.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NameSelectable nameSelectable = enumerator.Current;
				string personID = this._list_commonContent[listIndex].textID;
				// Goes from the name entry to its person, then from the person to the mono,
				// matching each by ID prefix.
				Entity_person.Param param = this._gWork.personName.list.Find((Entity_person.Param person) => person.PERSON_ID.StartsWith(personID));
				int index = this._gWork.monoName.list.FindIndex((Entity_mononame.Param one) => one.MONO_ID.StartsWith(param.MONO_ID));
				// Each slot is reset to the hidden state first, so a slot from an earlier page
				// never keeps a name it should not show.
				nameSelectable.monoID = "SECRET";
				nameSelectable.SetName(string.Empty, false);
				int trueIndex = this._gMan.gYm_MonoGetTrueNameIndex(index);
				// The caught flags are read at the index returned by gYm_MonoGetTrueNameIndex, not
				// at the raw list index.
				if (this._gWork.siGame.u8SwMonoCatch[trueIndex] == 1)
				{
					nameSelectable.monoID = param.MONO_ID;
					nameSelectable.SetName(this._list_commonContent[listIndex].content, true);
				}
				listIndex++;
			}
		}
		// After every page change, the first slot of the page becomes the selection.
		this.SetSelectable(this._list_selectables[0]);
	}

	private IEnumerator SetFirstSelectable()
	{
		this.OnPageChanged(1);
		// Sets the page effect to start on page 1 of 5.
		this._lrPageEffector.SetPageCount(1, 5);
		// Waits one frame before selecting the first slot again and showing the cursor.
		yield return null;
		this.SetSelectable(this._list_selectables[0]);
		if (!this._image_cursor.gameObject.activeSelf)
		{
			this._image_cursor.gameObject.SetActive(true);
		}
		// From here on, selections play the selection sound.
		this.isFirst = false;
		yield break;
	}

	public void ClickName(int index)
	{
		this.SetSelectable(this._list_selectables[index]);
	}

	public void SetSelectable(ISelectable iSelectable)
	{
		// Any selectable passed in must be a NameSelectable, or this cast throws.
		NameSelectable nameSelectable = (NameSelectable)iSelectable;
		this.SetISelectable(iSelectable);
		this._image_cursor.transform.position = iSelectable.transform.position;
		if (this._viewerModel != null)
		{
			// The previous model is destroyed before any early return, so an unloadable ID leaves
			// the viewer empty.
			UnityEngine.Object.Destroy(this._viewerModel);
		}
		if (nameSelectable.monoID.Equals(string.Empty))
		{
			return;
		}
		// The asset name is the mono ID in lower case, for example "SECRET" loads "secret".
		GameObject gameObject = AssetBundleSimulator.Instance.LoadAsset<GameObject>("nicecollection", nameSelectable.monoID.ToLower());
		if (gameObject == null)
		{
			return;
		}
		Transform transform = gameObject.transform;
		if (transform == null)
		{
			return;
		}
		if (gameObject.transform.childCount == 2)
		{
			// The second child is switched off on the loaded asset itself, so the copy made below
			// starts with it inactive.
			gameObject.transform.GetChild(1).gameObject.SetActive(false);
		}
		int index = this._gWork.monoName.list.FindIndex((Entity_mononame.Param one) => one.MONO_ID.StartsWith(nameSelectable.monoID));
		this._viewerModel = UnityEngine.Object.Instantiate<GameObject>(transform.gameObject, Vector3.zero, Quaternion.identity);
		this._viewerModel.SetActive(true);
		NiceMonoController niceMonoController = this._viewerModel.AddComponent<NiceMonoController>();
		// The control index is fixed at 22 for this viewer, and the name index comes from the same
		// prefix search OnPageChanged uses.
		niceMonoController.monoControlIndex = 22;
		niceMonoController.u16MonoNameIdx = index;
		bool forceOrange = false;
		if (nameSelectable.monoID.Equals("SECRET"))
		{
			forceOrange = true;
			// For the hidden entry, the first child is pulled back to the origin so the model
			// stays centred in the viewer.
			this._viewerModel.transform.GetChild(0).position = Vector3.zero;
		}
		this._viewerModel.transform.localScale = new Vector3(5f, 5f, 5f);
		if (this._viewerModel.transform.childCount >= 1)
		{
			Transform child = this._viewerModel.transform.GetChild(0);
			string[] array = new string[]
			{
				"Walk",
				"Escape",
				"Rampage",
				"Idle"
			};
			Animator component = child.GetComponent<Animator>();
			if (component != null)
			{
				// Picks one of the four animation states at random, so the same entry can start
				// with a different animation each time.
				int clip = UnityEngine.Random.Range(0, array.Length);
				component.Play(array[clip]);
			}
		}
		this._monoOnlyCamera.SetMono(this._gWork, SingletonMonoBehaviour<GlobalManager>.Instance, this._viewerModel, nameSelectable.monoID, 0, forceOrange, null, null);
		if (!this.isFirst)
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0uL);
		}
	}
}
