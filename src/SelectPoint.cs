/*
 * A menu entry made of an image, a label and an Animator, switched between three looks by its
 * overrides. Select freezes the animation and registers the entry with the NiceCollection.
 * NotSelect restarts the animation and deregisters it. CanNotSelect greys the entry out and turns
 * off its Collider2D. getNextScene returns the scene name stored for the entry.
 */
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.SceneManagement;


public class SelectPoint : IPoint
{
    public enum Type
    {
        MONO,
        NAME,
        MEMORY,
        SIZE,
        SPOT,
    }


    // エディタに表示したいのでGetComponentしない
    [SerializeField]
    private Image _image;

    [SerializeField]
    private Text _text;

    [SerializeField]
    private Color _colorSelecting;

    [SerializeField]
    private Color _colorCanNotSelect;

    [SerializeField]
    private Color _colorNotSelect;

    [SerializeField]
    private Color _colorFont;

    [SerializeField]
    private string _nextScene;
    [SerializeField]
    float _animeNormalizedTime;
    [SerializeField]
    Animator _animator;
    [SerializeField]
    NiceCollection _niceCollection;

    public Type type;

    void Start()
    {
        // Replays the state that layer 0 is in from _animeNormalizedTime at double speed; for
        // example, 0.5 starts it halfway through.
        var currentAnimeInfo = _animator.GetCurrentAnimatorStateInfo(0);
        _animator.speed = 2f;
        _animator.Play(currentAnimeInfo.shortNameHash, 0, _animeNormalizedTime);
    }

    void Update()
    {

    }

    #region
    public override void CanNotSelect()
    {
        _image.color = _colorCanNotSelect;
        _text.color = _colorFont;
        _animator.enabled = false;
        GetComponent<Collider2D>().enabled = false;
    }

    public override void Select()
    {
        _image.color = _colorSelecting;
        _text.color = Color.white;

        _animator.enabled = false;

        // A disabled Animator keeps the last scale it wrote, so the image is reset to its rest
        // size.
        _image.transform.localScale = Vector3.one;

        _niceCollection.SetSelectPoint(this);
    }

    public override void NotSelect()
    {
        _image.color = _colorNotSelect;
        _text.color = _colorFont;
        _animator.enabled = true;
        _niceCollection.ReSetSelectPoint(this);
    }

    public string getNextScene()
    {
        return _nextScene;
    }
    #endregion
}
