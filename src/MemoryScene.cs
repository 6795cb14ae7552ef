/*
 * Drives a photo album screen in which a cursor hovers over album slots, a row of new photos and a
 * delete point. A select press either picks a photo up, drops it into an empty slot, swaps it with
 * a filled one, or sends it to deletion after a yes/no dialog. On start, the photo part of the
 * global save is copied into a working SI_GAME, and each stored image is decoded into a sprite for
 * its point. Picking up moves the photo's bytes into work buffers and clears its slot; placing and
 * swapping write those buffers back. The working copy is written to the global save only when the
 * player leaves for the collection top scene, which is blocked while a photo is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MemoryScene : MonoBehaviour
{
	/// <summary>
	/// Album slots; entry k is filled from memoryPhoto slot k, so this array must be at least as
	/// long as memoryPhoto.
	/// </summary>
	[SerializeField]
	private MemoryPoint[] _memoryPoints = null;
	/// <summary>
	/// Row of new photos, indexed like newPhoto; a slot with no data is hidden at start, and
	/// EditImage reads its first three entries.
	/// </summary>
	[SerializeField]
	private MemoryPoint[] _memoryPointNews = null;
	[SerializeField]
	private RectTransform _rectCursor = null;
	[SerializeField]
	private Image _image_viewer = null;
	/// <summary>
	/// Whether this image is enabled is the held-photo state: EditImage, SetMemoryPoint,
	/// NotSelectingMemoryPoint and the exit check in UpdateInput all read it that way.
	/// </summary>
	[SerializeField]
	private Image _image_attachPhoto = null;
	[SerializeField]
	private Image _image_attachFrame = null;
	[SerializeField]
	private Image _image_guideTop = null;
	[SerializeField]
	private Image _image_guideBack = null;
	/// <summary>
	/// Receives the deleted photo's sprite so its animation can play after the attach image is
	/// cleared.
	/// </summary>
	[SerializeField]
	private Image _image_photoDeleteTarget = null;
	[SerializeField]
	private Text _text_viewerDate = null;
	[SerializeField]
	private Text _text_attachDate = null;
	[SerializeField]
	private Text _text_guideSelect = null;
	[SerializeField]
	private Text _text_guideTop = null;
	[SerializeField]
	private Text _text_guideBack = null;
	[SerializeField]
	private GameObject _go_viewerParent = null;
	[SerializeField]
	private Cursor _cursor = null;
	[SerializeField]
	private MemorySceneDialog _memorySceneDialog = null;
	[SerializeField]
	private Sprite[] _sprites = null;
	[SerializeField]
	private Text _text_title = null;
	[SerializeField]
	private Color _color_disable;
	[SerializeField]
	private UIDialogYesNo2 _uiDialogYesNo = null;
	[SerializeField]
	private UIDialogYesNo2 _uiDialogYesNo_delete = null;
	[SerializeField]
	private UIDialogOne2 _uiDialogOne = null;
	[SerializeField]
	private GameObject objDeleteParticle = null;

	private GlobalWork _gWork;
	private MyGame.InputController _input;
	/// <summary>
	/// Handle of the running StartNotSelect coroutine, kept so a later hover or deselect can stop
	/// it before it hides the viewer.
	/// </summary>
	private IEnumerator _startedNotSelect = null;
	private bool _startedNotSelectFG = false;
	private bool _attachedNewPhoto = false;
	/// <summary>
	/// Point under the cursor, or null; set by SetMemoryPoint and cleared after each select action.
	/// </summary>
	public MemoryPoint _memoryPointSelect;
	/// <summary>
	/// Point the held photo was taken from; its display is blanked once the photo lands elsewhere
	/// or is deleted.
	/// </summary>
	public MemoryPoint _memoryPointOld;
	/// <summary>
	/// Bytes of the held photo, filled on pickup and exchanged with a slot's data by
	/// ExchangeImageSaveData.
	/// </summary>
	private byte[] workPhoto;
	private int workPhotoSize;
	private char[] workPhotoDate;
	/// <summary>
	/// True once the work buffers were filled from the new row or by a swap, which lets
	/// ExchangeImageSaveData run while _attachedPhotoIndex is -1.
	/// </summary>
	private bool _attachedWorkPhoto = false;
	bool _canUpdateInput = true;
	/// <summary>
	/// Album index the held photo came from, or -1 when it came from the new row or has been
	/// placed; DeleteImageSaveData acts only on 0 and above.
	/// </summary>
	int _attachedPhotoIndex = -1;
	/// <summary>
	/// Working copy of the photo save data; all edits go here until SetSIGame writes it back on
	/// exit.
	/// </summary>
	SI_GAME _siGame = null;
	/// <summary>
	/// Set when the cursor leaves every point while a photo is held, so hiding the viewer waits
	/// until the photo is placed.
	/// </summary>
	bool isNotSelectingMemoryPoint = false;

	private void Start()
	{
		_cursor.SetCanAutoMoving(false);
		isNotSelectingMemoryPoint = false;
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		_input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
		_text_title.text = "<size=36>" + _gWork.localKingText.GetLocaliseText("UI_NIC_008", (int)_gWork.language) + "</size>・" + "<size=46>" + _gWork.localKingText.GetLocaliseText("UI_NIC_001", (int)_gWork.language) + "</size>";
		// Copying first means pickups and swaps change only the working copy until the scene is
		// left.
		_siGame = CopyPhotoOnly(_gWork.siGame);

		// Assumes _memoryPointNews has at least as many entries as newPhoto.
		for (int k = 0; k < _siGame.newPhoto.Length; k++)
		{
			if (_siGame.newPhotoSize[k] <= 0)
			{
				_memoryPointNews[k].gameObject.SetActive(false);
				continue;
			}

			byte[] photoDataArray;
			// Only the first newPhotoSize[k] bytes are image data; the stored buffer may be
			// longer, so it is trimmed before decoding.
			photoDataArray = new byte[_siGame.newPhotoSize[k]];
			System.Array.Copy(_siGame.newPhoto[k], photoDataArray, _siGame.newPhotoSize[k]);

			Texture2D photoTex = new Texture2D(CameraShooter.WIDTH, CameraShooter.HEIGHT);
			// LoadImage resizes the texture to the decoded image, so the sprite rect below uses
			// the size read after loading.
			photoTex.LoadImage(photoDataArray);
			Sprite photoSprite = Sprite.Create(photoTex, new Rect(0, 0, photoTex.width, photoTex.height), Vector2.zero);
			string dateText = GetDate(_siGame.newPhotoDate[k]);
			_memoryPointNews[k].SetPhotoImage(photoSprite, dateText);
		}
		for (int k = 0; k < _siGame.memoryPhoto.Length; k++)
		{
			if (_siGame.memoryPhotoSize[k] <= 0)
			{
				// Empty album slots get a null sprite and empty date so they show as empty.
				_memoryPoints[k].SetPhotoImage(null, string.Empty);
				continue;
			}

			byte[] photoDataArray;
			photoDataArray = new byte[_siGame.memoryPhotoSize[k]];
			System.Array.Copy(_siGame.memoryPhoto[k], photoDataArray, _siGame.memoryPhotoSize[k]);

			Texture2D photoTex = new Texture2D(CameraShooter.WIDTH, CameraShooter.HEIGHT);
			photoTex.LoadImage(photoDataArray);
			Sprite photoSprite = Sprite.Create(photoTex, new Rect(0, 0, photoTex.width, photoTex.height), Vector2.zero);
			string dateText = GetDate(_siGame.memoryPhotoDate[k]);
			_memoryPoints[k].SetPhotoImage(photoSprite, dateText);
		}
		// Begin with nothing held and no viewer; -1 means no album slot is tied to a held photo.
		_image_attachPhoto.enabled = false;
		_image_attachFrame.enabled = false;
		_text_attachDate.enabled = false;
		_go_viewerParent.SetActive(false);
		_attachedPhotoIndex = -1;
		_attachedNewPhoto = false;
		_image_photoDeleteTarget.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (_input != null && _input.Touch(0).IsMouseMove)
		{
			// Mouse movement places the cursor directly, with the position scaled to a 1920 by
			// 1080 canvas.
			_cursor.SetAnchoredPosition(_input.Touch(0).GetMousePositionScal(1920, 1080));
		}
		Vector3 autoPlayPos = _rectCursor.gameObject.transform.localPosition;
		// Keeps the cursor on screen: for a size of 80 by 60, x stays in -920..920 and y in
		// -482..512, as the top limit is not reduced by half the height.
		autoPlayPos.x = Mathf.Clamp(autoPlayPos.x, -960 + _rectCursor.sizeDelta.x / 2, 960 - _rectCursor.sizeDelta.x / 2);
		autoPlayPos.y = Mathf.Clamp(autoPlayPos.y, -512 + _rectCursor.sizeDelta.y / 2, 512);
		autoPlayPos.z = 0;
		_rectCursor.gameObject.transform.localPosition = autoPlayPos;

		UpdateInput();
	}

	public void UpdateInput()
	{
		// ChangeControl(false) sets _input to null, which stops all input here while a dialog is
		// open or the scene is unloading.
		if (_input == null)
		{
			return;
		}

		if (_input.IsSelectDown(0))
		{
			EditImage();
		}

		bool isNew = false;
		foreach (var mm in _memoryPointNews)
		{
			if (mm.gameObject.activeSelf)
			{
				isNew = true;
				break;
			}
		}

		// Leaving needs no photo in hand; then Start on pad 0 or cancel triggers it. Control is
		// turned off first so this cannot fire again before the scene loads.
		if (_image_attachPhoto.enabled == false && (_input != null && _input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Start) || _input.IsChancelDown(0)))
		{
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false);
			ChangeControl(false);
			SetSIGame(_siGame, _gWork);
			SceneManager.LoadScene("UI_Collection_Top");
		}
	}

	public void SetMemoryPoint(MemoryPoint memoryPoint)
	{
		// A hover cancels any pending deselect, so the viewer is not hidden under the newly
		// hovered point.
		if (_startedNotSelect != null)
		{
			StopCoroutine(_startedNotSelect);
			_startedNotSelect = null;
			_startedNotSelectFG = false;
		}

		// The select sound plays only when moving from no selection onto a point that has a photo
		// and is not the delete point.
		if (_memoryPointSelect != memoryPoint && _memoryPointSelect == null)
		{
			if (!memoryPoint.IsEmpty() && !memoryPoint.IsDeleter())
			{
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 11, false);
			}
		}
		isNotSelectingMemoryPoint = false;
		_memoryPointSelect = memoryPoint;

		// While a photo is held the viewer is left alone, so it keeps showing what EditImage last
		// put there.
		if (!_memoryPointSelect.IsDeleter() && !_image_attachPhoto.enabled)
		{
			if (_memoryPointSelect.IsEmpty())
			{
				_go_viewerParent.SetActive(false);
			}

			if (!_memoryPointSelect.IsEmpty())
			{
				_go_viewerParent.SetActive(true);
				_image_viewer.sprite = memoryPoint.GetSpitePhoto();
				_text_viewerDate.text = memoryPoint.getDate();
			}
		}
	}

	public void NotSelectingMemoryPoint()
	{
		// With a photo held the selection is cleared at once and the hide is deferred through the
		// flag; EditImage starts the delayed hide after the drop.
		if (_image_attachPhoto.enabled)
		{
			isNotSelectingMemoryPoint = true;
			_memoryPointSelect = null;
		}
		else
		{
			// Otherwise any earlier delay is restarted, so the viewer hides 0.3 s after the last
			// deselect.
			if (_startedNotSelect != null)
			{
				StopCoroutine(_startedNotSelect);
			}

			_startedNotSelect = StartNotSelect();
			StartCoroutine(_startedNotSelect);
		}
	}

	private IEnumerator StartNotSelect()
	{
		_memoryPointSelect = null;
		yield return new WaitForSeconds(0.3f);
		// If SetMemoryPoint chose a point during the wait, the viewer stays; the test uses Unity's
		// null check on the component.
		if (!_memoryPointSelect)
		{
			_go_viewerParent.SetActive(false);
		}
		_startedNotSelect = null;
	}

	private void EditImage()
	{
		// Select on nothing does nothing, and the delete point reacts only while a photo is held.
		if (_memoryPointSelect == null || (_memoryPointSelect.IsDeleter() && !_image_attachPhoto.enabled))
		{
			return;
		}

		if (_memoryPointSelect.IsDeleter())
		{
			ChangeControl(false);
			_uiDialogYesNo_delete.gameObject.SetActive(true);
			// Listeners are cleared before adding so repeated openings do not stack handlers; Yes
			// runs OnDelete, No and Cancel only give control back.
			_uiDialogYesNo_delete.eventYes.RemoveAllListeners();
			_uiDialogYesNo_delete.eventYes.AddListener(OnDelete);
			_uiDialogYesNo_delete.eventNo.RemoveAllListeners();
			_uiDialogYesNo_delete.eventNo.AddListener(() =>
			{
				ChangeControl(true);
			});
			_uiDialogYesNo_delete.eventCancel.RemoveAllListeners();
			_uiDialogYesNo_delete.eventCancel.AddListener(() =>
			{
				ChangeControl(true);
			});
			_memoryPointSelect = null;
		}
		else if ((_memoryPointSelect == _memoryPointNews[0] || _memoryPointSelect == _memoryPointNews[1] || _memoryPointSelect == _memoryPointNews[2]) && _image_attachPhoto.enabled)
		{
			// A held photo cannot be dropped into the new row: on a new-row point that is not new,
			// the attach image is hidden and the selection reset with no save data written; on a
			// new point nothing happens.
			if (!_memoryPointSelect.IsNew())
			{
				_image_attachPhoto.enabled = false;
				_image_attachFrame.enabled = false;
				_text_attachDate.enabled = false;
				isNotSelectingMemoryPoint = false;
				if (_startedNotSelect != null)
				{
					StopCoroutine(_startedNotSelect);
				}

				_startedNotSelect = StartNotSelect();
				StartCoroutine(_startedNotSelect);
				_memoryPointSelect = null;
				_memoryPointOld = null;
			}
		}
		else if (_image_attachPhoto.enabled && _memoryPointSelect.IsEmpty())
		{
			// The source point is blanked only now, once the photo has somewhere to go.
			if (_memoryPointOld)
			{
				_memoryPointOld.SetPhotoImage(null, string.Empty);
				_memoryPointOld = null;
			}
			_image_attachPhoto.enabled = false;
			_image_attachFrame.enabled = false;
			_text_attachDate.enabled = false;

			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2);
			_text_guideSelect.text = _gWork.localKingText.GetLocaliseText("UI_NIC_024", (int)_gWork.language);
			SetColorGuide(Color.white);

			// The attach image was only disabled, so its sprite and date text still carry the held
			// photo into the empty slot.
			_memoryPointSelect.SetPhotoImage(_image_attachPhoto.sprite, _text_attachDate.text);
			// Writes the work buffers into this album slot and sets _attachedPhotoIndex to -1, so
			// a later delete cannot clear the slot just filled.
			SetImageSaveData(_memoryPointSelect.GetIndex());
			// Runs the hide that NotSelectingMemoryPoint put off while the photo was held.
			if (isNotSelectingMemoryPoint)
			{
				isNotSelectingMemoryPoint = false;
				if (_startedNotSelect != null)
				{
					StopCoroutine(_startedNotSelect);
				}

				_startedNotSelect = StartNotSelect();
				StartCoroutine(_startedNotSelect);
			}

			_memoryPointSelect = null;
		}
		else if (_image_attachPhoto.enabled && !_memoryPointSelect.IsEmpty())
		{
			// Swap: the held photo goes into this slot and the slot's photo becomes the held one,
			// so the attach image stays on.
			_image_attachPhoto.enabled = true;
			_image_attachFrame.enabled = true;
			_text_attachDate.enabled = true;

			Sprite workSprite = _image_attachPhoto.sprite;
			string workText = _text_attachDate.text;
			// The viewer first shows the photo being placed; ExchangeImageSaveData then shows the
			// newly held photo when its condition holds.
			_image_viewer.sprite = _image_attachPhoto.sprite;
			_text_viewerDate.text = _text_attachDate.text;
			_image_attachPhoto.sprite = _memoryPointSelect.GetSpitePhoto();
			_text_attachDate.text = _memoryPointSelect.getDate();

			_memoryPointSelect.SetPhotoImage(workSprite, workText);
			ExchangeImageSaveData(_memoryPointSelect.GetIndex());

			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2);
			_text_guideSelect.text = _gWork.localKingText.GetLocaliseText("UI_NIC_025", (int)_gWork.language);
			// The guides keep the disabled color because a photo is still held.
			SetColorGuide(_color_disable);
			if (_memoryPointOld)
			{
				_memoryPointOld.SetPhotoImage(null, string.Empty);
				_memoryPointOld = null;
			}

			_memoryPointSelect = null;
		}
		else if (!_image_attachPhoto.enabled && !_memoryPointSelect.IsEmpty())
		{
			// Pickup: the point's photo becomes the held photo and its save data moves into the
			// work buffers.
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2);

			_image_attachPhoto.enabled = true;
			_image_attachFrame.enabled = true;
			_text_attachDate.enabled = true;
			_image_attachPhoto.sprite = _memoryPointSelect.GetSpitePhoto();
			_text_attachDate.text = _memoryPointSelect.getDate();
			_memoryPointOld = _memoryPointSelect;
			// The source point is marked with SetPhotoPause; its photo is blanked only when the
			// held photo lands or is deleted.
			_memoryPointSelect.SetPhotoPause();
			_attachedPhotoIndex = _memoryPointSelect.GetIndex();
			_attachedNewPhoto = false;
			// A photo taken from the new row resets the index to -1. Because of that, a delete
			// leaves the album untouched.
			if (_memoryPointSelect.IsNew())
			{
				// The new-row point is hidden and its slot emptied, so the photo's data now exists
				// in the work buffers.
				_memoryPointSelect.gameObject.SetActive(false);
				workPhoto = GetCopy(_siGame.newPhoto[_attachedPhotoIndex]);
				workPhotoDate = GetCopy(_siGame.newPhotoDate[_attachedPhotoIndex]);
				workPhotoSize = _siGame.newPhotoSize[_attachedPhotoIndex];
				_attachedWorkPhoto = true;
				System.Array.Clear(_siGame.newPhoto[_attachedPhotoIndex], 0, _siGame.newPhoto[_attachedPhotoIndex].Length);
				System.Array.Clear(_siGame.newPhotoDate[_attachedPhotoIndex], 0, _siGame.newPhotoDate[_attachedPhotoIndex].Length);
				_siGame.newPhotoSize[_attachedPhotoIndex] = 0;
				_attachedPhotoIndex = -1;
			}
			else
			{
				// The album slot is emptied at once; its data stays in the work buffers until the
				// photo is placed.
				workPhoto = GetCopy(_siGame.memoryPhoto[_attachedPhotoIndex]);
				workPhotoDate = GetCopy(_siGame.memoryPhotoDate[_attachedPhotoIndex]);
				workPhotoSize = _siGame.memoryPhotoSize[_attachedPhotoIndex];
				System.Array.Clear(_siGame.memoryPhoto[_attachedPhotoIndex], 0, _siGame.memoryPhoto[_attachedPhotoIndex].Length);
				System.Array.Clear(_siGame.memoryPhotoDate[_attachedPhotoIndex], 0, _siGame.memoryPhotoDate[_attachedPhotoIndex].Length);
				_siGame.memoryPhotoSize[_attachedPhotoIndex] = 0;
			}

			_text_guideSelect.text = _gWork.localKingText.GetLocaliseText("UI_NIC_025", (int)_gWork.language);
			SetColorGuide(_color_disable);
		}
	}

	public void OnDelete()
	{
		// Turning the particle object off and on restarts it even when it is already active.
		objDeleteParticle.SetActive(false);
		objDeleteParticle.SetActive(true);

		// The sprite is handed to the delete target before the attach image is cleared.
		_image_photoDeleteTarget.sprite = _image_attachPhoto.sprite;
		_image_attachPhoto.enabled = false;
		_image_attachFrame.enabled = false;
		_text_attachDate.enabled = false;
		_image_attachPhoto.sprite = null;
		_text_attachDate.text = string.Empty;
		_go_viewerParent.SetActive(false);
		DeleteImageSaveData();
		// Gives back the control EditImage took away when it opened the delete dialog.
		ChangeControl(true);

		SetColorGuide(Color.white);
		if (_memoryPointOld)
		{
			_memoryPointOld.SetPhotoImage(null, string.Empty);
			_memoryPointOld = null;
		}

		StartCoroutine(StartDeleteAnimation());
	}

	private IEnumerator StartDeleteAnimation()
	{
		_image_photoDeleteTarget.gameObject.SetActive(true);

		var animator = _image_photoDeleteTarget.GetComponent<Animator>();
		var aniState = animator.GetCurrentAnimatorStateInfo(0);

		// Polls layer 0 each frame until the state's normalized time reaches 1, one full play,
		// then hides the target.
		while (aniState.normalizedTime < 1.0f)
		{
			yield return null;

			aniState = animator.GetCurrentAnimatorStateInfo(0);
		}

		_image_photoDeleteTarget.gameObject.SetActive(false);

	}

	/// <summary>
	/// Turns the cursor and all of UpdateInput on or off; the dialogs and the scene exit use it to
	/// block input.
	/// </summary>
	public void ChangeControl(bool canControl)
	{
		if (canControl)
		{
			_cursor.enabled = true;
			_input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
		}
		else
		{
			_cursor.enabled = false;
			_input = null;
		}
	}

	/// <summary>
	/// Tints the top and back guides: white with nothing held, _color_disable while a photo is held
	/// and leaving is blocked.
	/// </summary>
	private void SetColorGuide(Color color)
	{
		_image_guideTop.color = color;
		_image_guideBack.color = color;
		_text_guideTop.color = color;
		_text_guideBack.color = color;
	}

	private void DeleteImageSaveData()
	{
		// Acts only when the held photo came from an album slot; it empties that slot, sets the
		// index to -1 and clears the work flag.
		if (_attachedPhotoIndex >= 0)
		{
			System.Array.Clear(_siGame.memoryPhoto[_attachedPhotoIndex], 0, _siGame.memoryPhoto[_attachedPhotoIndex].Length);
			System.Array.Clear(_siGame.memoryPhotoDate[_attachedPhotoIndex], 0, _siGame.memoryPhotoDate[_attachedPhotoIndex].Length);
			_siGame.memoryPhotoSize[_attachedPhotoIndex] = 0;
			_attachedPhotoIndex = -1;
			_attachedWorkPhoto = false;
		}
	}

	private void ExchangeImageSaveData(int index)
	{
		// Runs when the held photo came from an album slot or the work buffers were filled from
		// the new row or a swap.
		if (_attachedPhotoIndex >= 0 || _attachedWorkPhoto)
		{
			//一旦入れ替えて
			byte[] photoCopy = GetCopy(_siGame.memoryPhoto[index]);
			char[] dateCopy = GetCopy(_siGame.memoryPhotoDate[index]);
			int photoSize = _siGame.memoryPhotoSize[index];

			// The slot receives copies, so the save arrays never share storage with the work
			// buffers.
			_siGame.memoryPhoto[index] = GetCopy(workPhoto);
			_siGame.memoryPhotoDate[index] = GetCopy(workPhotoDate);
			_siGame.memoryPhotoSize[index] = workPhotoSize;

			// The work buffers now hold the slot's former photo, matching the sprite EditImage put
			// on the attach image.
			workPhoto = photoCopy;
			workPhotoDate = dateCopy;
			workPhotoSize = photoSize;
			_attachedWorkPhoto = true;

			Debug.Log(workPhoto + "," + workPhotoDate + "," + workPhotoSize);
			//セットした写真をビューワーに出す。

			byte[] photoDataArray;
			// Only workPhotoSize bytes are decoded, as in Start.
			photoDataArray = new byte[workPhotoSize];
			System.Array.Copy(workPhoto, photoDataArray, workPhotoSize);

			Texture2D photoTex = new Texture2D(CameraShooter.WIDTH, CameraShooter.HEIGHT);
			photoTex.LoadImage(photoDataArray);
			_image_viewer.sprite = Sprite.Create(photoTex, new Rect(0, 0, photoTex.width, photoTex.height), Vector2.zero);
			_text_viewerDate.text = GetDate(workPhotoDate);
		}
	}

	/// <summary>
	/// Writes copies of the work buffers into album slot index; the buffers keep their content.
	/// </summary>
	private void SetImageSaveData(int index)
	{
		_siGame.memoryPhoto[index] = GetCopy(workPhoto);
		_siGame.memoryPhotoDate[index] = GetCopy(workPhotoDate);
		_siGame.memoryPhotoSize[index] = workPhotoSize;
		_attachedPhotoIndex = -1;
	}


	/// <summary>
	/// Needs at least six chars and reads only the first six, in pairs: "abcdef" gives "' ab cd
	/// ef".
	/// </summary>
	private string GetDate(char[] array)
	{
		string date = string.Empty;
		date += "' ";
		date += array[0].ToString();
		date += array[1].ToString();
		date += " ";
		date += array[2].ToString();
		date += array[3].ToString();
		date += " ";
		date += array[4].ToString();
		date += array[5].ToString();
		return date;
	}

	/// <summary>
	/// Returns a new array of the same length with every element copied.
	/// </summary>
	private static byte[] GetCopy(byte[] srcArray)
	{
		byte[] result = new byte[srcArray.Length];
		System.Array.Copy(srcArray, result, srcArray.Length);
		return result;
	}

	private static char[] GetCopy(char[] srcArray)
	{
		char[] result = new char[srcArray.Length];
		System.Array.Copy(srcArray, result, srcArray.Length);
		return result;
	}

	/// <summary>
	/// Copies only the photo fields into a fresh SI_GAME, writing into the arrays its constructor
	/// creates, so each must be at least as long as its source; other fields keep their defaults.
	/// </summary>
	private static SI_GAME CopyPhotoOnly(SI_GAME src)
	{
		SI_GAME dst = new SI_GAME();
		for (int k = 0; k < src.newPhoto.Length; k++)
		{
			System.Array.Copy(src.newPhoto[k], dst.newPhoto[k], src.newPhoto[k].Length);
			System.Array.Copy(src.newPhotoDate[k], dst.newPhotoDate[k], src.newPhotoDate[k].Length);
			dst.newPhotoSize[k] = src.newPhotoSize[k];
		}
		for (int k = 0; k < src.memoryPhoto.Length; k++)
		{
			System.Array.Copy(src.memoryPhoto[k], dst.memoryPhoto[k], src.memoryPhoto[k].Length);
			System.Array.Copy(src.memoryPhotoDate[k], dst.memoryPhotoDate[k], src.memoryPhotoDate[k].Length);
			dst.memoryPhotoSize[k] = src.memoryPhotoSize[k];
		}
		return dst;
	}

	/// <summary>
	/// Replaces each photo and date array of the global save with a fresh copy; the size arrays are
	/// assigned whole, so the global save then holds the working copy's size arrays themselves.
	/// </summary>
	private static void SetSIGame(SI_GAME src, GlobalWork gWork)
	{
		for (int k = 0; k < src.newPhoto.Length; k++)
		{
			gWork.siGame.newPhoto[k] = GetCopy(src.newPhoto[k]);
			gWork.siGame.newPhotoDate[k] = GetCopy(src.newPhotoDate[k]);
			gWork.siGame.newPhotoSize = src.newPhotoSize;
		}
		for (int k = 0; k < src.memoryPhoto.Length; k++)
		{
			gWork.siGame.memoryPhoto[k] = GetCopy(src.memoryPhoto[k]);
			gWork.siGame.memoryPhotoDate[k] = GetCopy(src.memoryPhotoDate[k]);
			gWork.siGame.memoryPhotoSize = src.memoryPhotoSize;
		}
	}
}
