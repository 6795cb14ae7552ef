/*
 * Controls one star point's visuals. Show and Hide switch the star objects on and off, and
 * Selected turns on the connecting line. While EffectPlay(true) is active, Update pulses the line
 * material between white and dark gray.
 */
using UnityEngine;

public class ConstellationStarPoint : IStarPoint {

    [SerializeField] private GameObject _go_starLine;
    public GameObject[] _go_star;
    public GameObject[] _go_flare;
    public bool[] flareArray;

    public Material _line_material;
    private Color _color_white = Color.white;
    private Color _color_gray = new Color(0.1f, 0.1f, 0.1f);
    private float _time;
    private bool _effect_play;

    void Start()
    {
        _line_material.SetColor("_Color", _color_white);
        _go_starLine.SetActive(false);

        for (int i = 0; i < _go_flare.Length; i++)
        {
            // flareArray is read by the same index, so it must be at least as long as _go_flare.
            _go_flare[i].SetActive(flareArray[i]);
        }
    }

    void Update()
    {
        if (_effect_play)
        {
            // PingPong(_time*2, 1) goes 0→1→0 each time _time rises by 1. At 1.4 per second, one
            // white-gray-white cycle takes about 0.71 s.
            _line_material.SetColor("_Color", Color.Lerp(_color_white, _color_gray, Mathf.PingPong(_time * 2, 1.0f)));
            _time += Time.deltaTime * 1.4f;
        }
    }

    public void EffectPlay(bool flag)
    {
        _effect_play = flag;
        // Stopping resets the timer and the color, so the next play starts from white.
        if (!_effect_play)
        {
            _time = 0f;
            _line_material.SetColor("_Color", _color_white);
        }
    }

    public override void Selected() { _go_starLine.SetActive(true); }
    public override void NotSelected()
    {
        _go_starLine.SetActive(false);
        EffectPlay(false);
    }

    public override void Show()
    {
        foreach(GameObject _go in _go_star)
        {
            _go.SetActive(true);
        }
    }
    public override void Hide()
    {
        foreach (GameObject _go in _go_star)
        {
            _go.SetActive(false);
        }
        _go_starLine.SetActive(false);
    }
}
