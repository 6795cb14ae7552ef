/*
 * Shows a controller button icon on a UI Image that follows the chosen pad's current pad type and
 * icon type. Awake keeps the original sprite's rect and pivot and builds a sprite from the
 * controller's icon texture. Update compares the cached pad type, icon type and key with current
 * values, and on any change Set rebuilds the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using MyGame;

public class KeyImageCheckSwitch : MonoBehaviour {
    [SerializeField]
    private int padIndex;
    [SerializeField]
    private InputStatus.KeyMap iconKeyType; //アイコンのキータイプ
    /// <summary>
    /// Key used for the last build; a mismatch tells Update that the KeyMap setter changed the key.
    /// </summary>
    private InputStatus.KeyMap iconKeyTypeWork;
    private InputStatus.IconType iconType = InputStatus.IconType.End;
    private InputStatus.PadType padType;
    private Image image;
    private Sprite sprite;
    /// <summary>
    /// Rect and pivot come from the Image's original sprite and are reused for every new sprite, so
    /// size and anchoring stay the same.
    /// </summary>
    private Rect rect;
    private Vector2 pivot;

    public InputStatus.KeyMap KeyMap { set { iconKeyType = value; } }

    private void OnEnable() {

    }


    // Use this for initialization
    void Awake()
    {
        padType = InputController.Instance.Pad(padIndex).PadType;
        iconKeyTypeWork = iconKeyType;
        iconType = InputController.Instance.Pad(padIndex).IconType;
        image = GetComponent<Image>();
        if( image == null ){
            // With no Image there is nothing to draw on, so the object is deactivated.
            gameObject.SetActive(false);
            return;
        }
        rect = image.sprite.rect;
        pivot = image.sprite.pivot;

        sprite = Sprite.Create( 
            InputController.Instance.GetIconTexture(padIndex, iconKeyType, false, true, InputController.eKeyboradInputType.Default),
            rect, pivot);
        image.sprite = sprite;
    }
    // Update is called once per frame
    void Update()
    {
        if( padType != InputController.Instance.Pad(padIndex).PadType ||
            iconKeyTypeWork != iconKeyType ||
            iconType != InputController.Instance.Pad(padIndex).IconType ){
            Set();
        }
    }

    private void Set(){
        // The old sprite is destroyed first, because each sprite made by Sprite.Create stays alive
        // until destroyed.
        ReleaseSprite();
        iconType = InputController.Instance.Pad(padIndex).IconType;
        padType = InputController.Instance.Pad(padIndex).PadType;
        iconKeyTypeWork = iconKeyType;
        sprite = Sprite.Create( 
            InputController.Instance.GetIconTexture(padIndex, iconKeyType, false, true, InputController.eKeyboradInputType.Default),
            rect, pivot);
        image.sprite = sprite;
    }

    void OnDestroy()
    {
        ReleaseSprite();
    }

    void ReleaseSprite(){
        if( sprite != null ){
            Destroy( sprite );
            sprite = null;
        }
    }
}
