/*
 * Holds one item's data for MoonMusicSelector: fileName, parsed as a BGM index, the label and icon
 * images, and a clear flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoonSelectable : ISelectable
{
    public string fileName;
    public Text text;
    public Image image_icon;
    public Image image_cursor;
    public bool isClear;

	void Start ()
    {
		
	}

	
	void Update ()
    {
		
	}
	
}
