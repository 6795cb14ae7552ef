/*
 * A memory slot showing a photo and its date. Selection callbacks report the slot to MemoryScene:
 * Selecting registers it and NotSelect clears it. SetPhotoImage fills the slot and marks it empty
 * when the sprite or date is missing. SetPhotoPause and SetPhotoResume hide or show the slot and
 * set the empty flag to match. The deleter, new and index settings come from the Inspector; only
 * the empty flag changes at run time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MemoryPoint : IPoint {
	[SerializeField]
	private	bool				empty;

	[SerializeField]
	private	bool				deleter;

	[SerializeField]
	private	bool				newMemory;

	[SerializeField]
	private Image						image_photo;
	[SerializeField]
	private Text						text_date;
	[SerializeField]
	private MemoryScene					_memoryScene;

	[SerializeField]
	private int							index;

	void Start()
	{
	}

	// Update is called once per frame
	void Update() {

	}

	public override void CanNotSelect(){}

	public override void Select()
	{
	}

	public override void Selecting()
	{
		_memoryScene.SetMemoryPoint(this);
	}

	public override void NotSelect()
	{
		_memoryScene.NotSelectingMemoryPoint();
	}

	public Sprite GetSpitePhoto()
	{
		Sprite image;
		image	= image_photo.sprite;
		return image;
	}

	public string getDate()
	{
		string date;
		date	= text_date.text;
		return date;
	}

	public void SetPhotoPause()
	{
		image_photo.enabled	= false;
		text_date.enabled	= false;
		empty				= true;
	}

	public void SetPhotoResume()
	{
		image_photo.enabled	= true;
		text_date.enabled	= true;
		empty				= false;
	}

	public void SetPhotoImage(Sprite sprite, string date)
	{
		image_photo.sprite	= sprite;
		text_date.text		= date;
		empty				= false;

		image_photo.enabled	= true;
		text_date.enabled	= true;

		// 写真なかったり日付なかったりしたら空つまるぞ☆
		if(image_photo.sprite == null || date.Equals(string.Empty))
		{
			empty				= true;
			image_photo.enabled	= false;
			text_date.enabled	= false;
		}

		// 写真がから、new
		if (image_photo.sprite == null && newMemory)
		{
			transform.Find("frame").gameObject.SetActive(false);
		}
		// 写真があり、new
		if (image_photo.sprite != null && newMemory)
		{
			transform.Find("frame").gameObject.SetActive(true);
		}
	}

	public bool	 IsEmpty()
	{
		bool flag;
		flag	= empty;
		return flag;
	}

	public bool	 IsDeleter()
	{
		bool flag;
		flag	= deleter;
		return flag;
	}

	public bool IsNew()
	{
		bool flag;
		flag	= newMemory;
		return flag;
	}

	public int GetIndex()
	{
		int i;
		i		= index;
		return i;
	}
}
