/*
 * Runs the category grid of the collection screen. Start builds the category list from localized
 * text, counts caught and total items per category, restores the last chosen category's page and
 * slot, and shows the first page. Page turns refill the fixed slots from the list and, after the
 * first page, animate each slot's image swap. The cursor is hidden until every slot has finished.
 * Selecting or clicking a category with at least one catch runs a short cursor effect, publishes
 * the choice to MonoScene and loads the item scene. Cancel or Start returns to the collection top
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using MyGame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CategorySelector : Selector
{
	private void Start()
	{
		base.Start();
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.firstSelectedGameObject = null;
		this._input = SingletonMonoBehaviour<InputController>.Instance;
		this._gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		this.isDecide = false;
		base.SetEvent(new UnityAction<ISelectable>(this.SetMySelectable));
		this._categoryCursor.gameObject.SetActive(false);
		this._listCategory = this._gWork.localKingText.GetGroupTextIDs("OT_CTG_", this._gWork);
		// The first entry of the group is dropped, so list index 0 is the first real category.
		this._listCategory.RemoveAt(0);
		this._nowSelectedCategoryID = this._listCategory[0].textID;
		this._text_Name.text = this._listCategory[0].content;
		CategorySelector._selectedCategoryID = this._gWork.selectedCategoryID;
		int page = 1;
		int slot = 0;
		if (!CategorySelector._selectedCategoryID.Equals(string.Empty))
		{
			this._nowSelectedCategoryID = CategorySelector._selectedCategoryID;
			int slotCount = this._selectables.Length;
			// For example, with 6 slots a stored category at list index 10 gives slot 4 on page 2.
			int listIndex = this._listCategory.FindIndex((Entity_king_text.CommonContent s) => s.textID.Equals(this._nowSelectedCategoryID));
			slot = listIndex % slotCount;
			page = listIndex / slotCount + 1;
			this._text_Name.text = this._listCategory[listIndex].content;
		}
		this._text_title.text = "<size=36>" + this._gWork.localKingText.GetLocaliseText("UI_NIC_004", (int)this._gWork.language) + "</size>・<size=46>" + this._gWork.localKingText.GetLocaliseText("UI_NIC_001", (int)this._gWork.language) + "</size>";
		// monoName.list and u8SwMonoCatch share the same index. An entry counts toward its
		// category's total, and it counts as caught when its flag is 1.
		for (int i = 0; i < this._gWork.monoName.list.Count; i++)
		{
			string categoryId = this._gWork.monoName.list[i].CATEGORY_ID;
			if (!this._dic_data.ContainsKey(categoryId))
			{
				this._dic_data.Add(categoryId, new CategorySelector.Data());
			}
			CategorySelector.Data data = this._dic_data[categoryId];
			data.maxCount++;
			if (this._gWork.siGame.u8SwMonoCatch[i] == 1)
			{
				data.nowCount++;
			}
		}
		this._pageEffecter.SetPageCount(page, 4);
		this.PageChanged(page);
		// The slot is chosen one frame later, after the first page has been laid out.
		base.StartCoroutine(this.SetFirstPosition(slot));
	}

	private IEnumerator SetFirstPosition(int frameIndex)
	{
		yield return null;
		// Clearing this flag keeps SetMySelectable from playing the cursor sound for this
		// automatic selection.
		this._firstCursor = false;
		this.SetMySelectable(this._selectables[frameIndex]);
		if (!this._categoryCursor.gameObject.activeSelf)
		{
			this._categoryCursor.gameObject.SetActive(true);
		}
		yield break;
	}

	private void Update()
	{
		// Input is ignored while the scene transition runs or once a category has been decided.
		if (this._input == null || this._startedChangeEffect || this.isDecide)
		{
			return;
		}
		if (this._nowSelectable != null && this._input.IsSelectDown(0, false) && this._categoryCursor.gameObject.activeSelf)
		{
			CategorySelector.Data data = this._dic_data[this._nowSelectable.categoryId];
			// A category with no catches can't be entered, so the press falls through to the other
			// checks.
			if (data.nowCount > 0)
			{
				this.isDecide = true;
				base.StartCoroutine(this.ChangeEffect());
				return;
			}
		}
		if (this._input.IsChancelDown(0, true) || this._input.Pad(0).IsDown(InputStatus.KeyMap.Start))
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false, 2f, 0f, 1f, 0UL);
			SceneManager.LoadScene("UI_Collection_Top");
		}
		base.Update();
	}

	public void Click(int index)
	{
		// Presses from the select input are left to Update, so a click on the same frame does not
		// decide a second time.
		if (this._input.IsSelectDown(0, false))
		{
			return;
		}
		EventSystem.current.SetSelectedGameObject(null);
		// A click on a slot that isn't current only moves the cursor. A second click on the same
		// slot decides the category.
		if (this._nowSelectable == null || !this._nowSelectable.name.Equals(this._selectables[index].name))
		{
			this.SetSelectable(this._selectables[index]);
			return;
		}
		if (this._nowSelectable.name.Equals(this._selectables[index].name) && this._categoryCursor.gameObject.activeSelf)
		{
			CategorySelector.Data data = this._dic_data[this._nowSelectable.categoryId];
			if (data.nowCount > 0)
			{
				this.isDecide = true;
				base.StartCoroutine(this.ChangeEffect());
			}
		}
	}

	public void SetMySelectable(ISelectable iSelectable)
	{
		if (this._gWork == null || this.isDecide)
		{
			return;
		}
		// The first selection after a reset is silent and re-arms the sound for later moves.
		if (this._firstCursor)
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0UL);
		}
		else
		{
			this._firstCursor = true;
		}
		CategorySelectable categorySelectable = this._nowSelectable = (CategorySelectable)iSelectable;
		base.SetISelectable(iSelectable);
		// Storing the id in GlobalWork lets Start restore this category the next time the scene
		// opens.
		this._gWork.selectedCategoryID = (this._nowSelectedCategoryID = this._nowSelectable.categoryId);
		Vector3 position = categorySelectable.transform.position;
		this._categoryCursor.transform.position = new Vector3(position.x, position.y, position.z);
		CategorySelector.Data data = this._dic_data[this._nowSelectable.categoryId];
		// The crown shows only when every item in the category is caught.
		this._image_Crawn.gameObject.SetActive(data.nowCount == data.maxCount);
		this._text_Count.text = data.nowCount.ToString() + this._gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)this._gWork.language);
		this._text_Name.text = "----";
		if (data.nowCount > 0)
		{
			this._text_Name.text = categorySelectable.CategoryName;
		}
		// The percentage is truncated: 3 of 8 caught gives 0.375, which shows as 37.
		float rate = (float)data.nowCount / (float)data.maxCount;
		this._text_Rate.text = ((int)(rate * 100f)).ToString() + this._gWork.localKingText.GetLocaliseText("UI_SYS_074", (int)this._gWork.language);
	}

	public void PageChanged(int nowPage)
	{
		if (this.isDecide)
		{
			return;
		}
		// The first call from Start is silent. Later page turns play the sound once and clear
		// _firstCursor, so the SetMySelectable below doesn't play it again.
		if (this._firstPage)
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f, 0f, 1f, 0UL);
			this._firstCursor = false;
		}
		else
		{
			this._firstPage = true;
		}
		this._frameAnimeEndCount = 0;
		// Held false until every slot's swap coroutine has started, so all slots animate together.
		this._canStartAnimeSync = false;
		// Slot index is taken from the list index modulo the slot count.
		int listIndex = this._listCategory.FindIndex((Entity_king_text.CommonContent s) => s.textID.Equals(this._nowSelectedCategoryID));
		int slot = listIndex % this._selectables.Length;
		// Page 2 with 6 slots fills the slots from list indices 6 to 11. The sprite index below is
		// the same list position.
		int firstIndex = (nowPage - 1) * this._selectables.Length;
		for (int i = 0; i < this._selectables.Length; i++)
		{
			this._selectables[i].categoryId = this._listCategory[firstIndex + i].textID;
			this._selectables[i].CategoryName = this._listCategory[firstIndex + i].content;
			CategorySelector.Data data = this._dic_data[this._selectables[i].categoryId];
			Sprite sprite = this._sprite_hatena;
			// Categories with no catches show the placeholder sprite instead of their own.
			if (data.nowCount > 0)
			{
				int spriteIndex = this._selectables.Length * (nowPage - 1) + i;
				sprite = this._sprite_mono[spriteIndex];
			}
			// The first page is set directly without animation. Later pages animate each slot.
			if (this._canAnimation)
			{
				base.StartCoroutine(this.ChageImage(this._selectables[i], sprite));
			}
			else
			{
				this._selectables[i]._image_category.sprite = sprite;
			}
		}
		this.SetMySelectable(this._selectables[slot]);
		this._canStartAnimeSync = true;
		if (!this._canAnimation)
		{
			this._canAnimation = true;
			return;
		}
		base.StartCoroutine(this.EnableSelectFrame());
	}

	private IEnumerator EnableSelectFrame()
	{
		this._categoryCursor.gameObject.SetActive(false);
		// Each ChageImage raises _frameAnimeEndCount when it finishes, so the cursor returns only
		// after every slot is done.
		while (this._frameAnimeEndCount < this._selectables.Length)
		{
			yield return null;
		}
		this._categoryCursor.gameObject.SetActive(true);
		yield break;
	}

	private IEnumerator ChageImage(CategorySelectable selectable, Sprite sprite)
	{
		while (!this._canStartAnimeSync)
		{
			yield return null;
		}
		// The image is shrunk, then swapped, then grown back, so the sprite change is hidden
		// mid-animation.
		yield return base.StartCoroutine(selectable.StartSmallAnime());
		selectable._image_category.sprite = sprite;
		yield return base.StartCoroutine(selectable.StartBigAnime());
		this._frameAnimeEndCount++;
		yield break;
	}

	private IEnumerator ChangeEffect()
	{
		// The guard stops a second call from replaying the effect or loading the scene twice.
		if (!this._startedChangeEffect)
		{
			this._startedChangeEffect = true;
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2f, 0f, 1f, 0UL);
			CategorySelector._selectedCategoryID = this._nowSelectable.categoryId;
			// These static values tell the item scene which category was chosen and how many of
			// its items are caught.
			MonoScene.type = MonoScene.Type.CATEGORY;
			MonoScene.targetID = this._nowSelectable.categoryId;
			CategorySelector.Data data = this._dic_data[this._nowSelectable.categoryId];
			MonoScene.monoCount = data.nowCount;
			// The cursor enlarge step is called once per frame for four frames before the scene
			// loads.
			for (int i = 0; i < 4; i++)
			{
				this._categoryCursor.EnlargeHanaWindowAnime();
				yield return null;
			}
			this._startedChangeEffect = false;
			SceneManager.LoadScene("UI_Collection_Mono");
		}
		yield break;
	}

	[SerializeField]
	private Image _image_Crawn;

	[SerializeField]
	private Text _text_Name;

	[SerializeField]
	private Text _text_Rate;

	[SerializeField]
	private Text _text_Count;

	[SerializeField]
	private CategoryCursor _categoryCursor;

	[SerializeField]
	private CategorySelectable[] _selectables;

	[SerializeField]
	private LRPageEffecter _pageEffecter;

	[SerializeField]
	private Text _text_title;

	[SerializeField]
	private Sprite[] _sprite_mono;

	[SerializeField]
	private Sprite _sprite_hatena;

	private GlobalWork _gWork;

	private CategorySelectable _nowSelectable;

	private string _nowSelectedCategoryID;

	private List<Entity_king_text.CommonContent> _listCategory = new List<Entity_king_text.CommonContent>();

	private Dictionary<string, CategorySelector.Data> _dic_data = new Dictionary<string, CategorySelector.Data>();

	[SerializeField]
	private Button[] _buttons;

	private bool isDecide;

	private int _frameAnimeEndCount;

	private bool _canStartAnimeSync;

	private bool _startedChangeEffect;

	private bool _firstCursor;

	private bool _firstPage;

	private bool _canAnimation;

	private InputController _input;

	private static string _selectedCategoryID;

	/// <summary>
	/// Holds per-category counts built in Start: nowCount is the caught items and maxCount is the
	/// total listed.
	/// </summary>
	private class Data
	{
		public int nowCount;

		public int maxCount;
	}
}
