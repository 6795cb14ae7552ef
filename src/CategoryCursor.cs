/*
 * Spins a UI image by -90 degrees per second around the world z axis. It restores the image's
 * starting scale on each enable, and EnlargeHanaWindowAnime recolours the image and grows it a
 * little on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CategoryCursor : MonoBehaviour
{
    [SerializeField]
    public Image _image_hanaWindow;

    [SerializeField]
    private Color _color;

    private Vector2 _size;
    
    private bool _canUpdateRotate = true;

    private void Awake()
    {
        this._size = this._image_hanaWindow.rectTransform.localScale;
    }

    private void OnEnable()
    {
        // Awake runs before the first OnEnable, so _size already holds the starting scale, which
        // undoes any growth from an earlier showing.
        this._image_hanaWindow.rectTransform.localScale = this._size;
    }

    void Start()
    {
    }

    void Update()
    {
        if(_canUpdateRotate)
        {
            this._image_hanaWindow.transform.Rotate(new Vector3(0f, 0f, -90f) * Time.deltaTime, Space.World);
        }
    }
    
    public void EnlargeHanaWindowAnime()
    {
        this._image_hanaWindow.color = this._color;

        var size = this._image_hanaWindow.rectTransform.localScale;
        // The image grows by 4 per second only while this is called every frame; stopping the
        // calls stops the growth.
        size.x += 4 * Time.deltaTime;
        size.y += 4 * Time.deltaTime;
        this._image_hanaWindow.rectTransform.localScale = size;
    }
}
