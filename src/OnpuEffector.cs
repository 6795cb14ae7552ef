/*
 * Animates one spawned note. It slides toward a target and grows from 30% to full scale as _now
 * rises by 0.2 per second. It fades out once _now reaches 0.6 and is destroyed when the fade ends
 * or _now reaches 1. Each frame it also turns emission on or off from the character's selected
 * object type, and the character's disable-all state overrides both. ResetSacale must run before
 * the first Update, as OnpuMaker does right after Instantiate.
 */
using UnityEngine;
using System.Collections;

public class OnpuEffector : MonoBehaviour
{
    [SerializeField]
    private Transform _tran_onpu = null;

    [SerializeField]
    private Transform _tran_target = null;

    [SerializeField]
    private MeshRenderer _meshRenderer = null;

    [SerializeField]
    private OujiStarCharacter _oujiStarCharacter = null;

    [SerializeField]
    private bool _isHome = false;

    [SerializeField]
    private Color _color_disableAll;


    private float _now = 0;
    private float _alpha;
    private Vector3 _initPos = Vector3.zero;
    private Vector3 _initSize = Vector3.zero;
    private Vector3 _targetSize = Vector3.zero;

    private Coroutine _coroutine = null;
    private Color _color;

    void Start()
    {
        _initPos = _tran_onpu.localPosition;
        _color = _meshRenderer.material.GetColor("_Color");

        if (_oujiStarCharacter.IsColorDisableAll())
        {
            _meshRenderer.material.DisableKeyword("_EMISSION");
            _meshRenderer.material.SetColor("_Color", _color_disableAll);
        }
    }

    public void ResetSacale()
    {
        // The current scale becomes the goal, so a second call would shrink the goal to 30% of the
        // full size.
        _initSize = _tran_onpu.localScale * 0.3f;
        _targetSize = _tran_onpu.localScale;
        _tran_onpu.localScale = _initSize;
    }

    void Update()
    {
        // At 0.2 per second the trip takes 5 s, and the fade begins at 3 s.
        _now += 0.2f * Time.deltaTime;
        _tran_onpu.localPosition = Vector3.Lerp(_initPos, _tran_target.localPosition, _now);
        _tran_onpu.localScale = Vector3.Lerp(_initSize, _targetSize, _now);
        

        if (_now >= 0.6f && _coroutine == null)
        {
            // StartCoroutine runs ChangeAlpha up to its first yield, so _alpha is already set
            // before the check below.
            _coroutine = StartCoroutine(ChangeAlpha());
        }

        // From alpha 1, falling 1.5 per second, the fade ends about 0.67 s after it starts, near
        // _now 0.73.
        if (_now >= 1f || (_alpha <= 0f && _coroutine != null))
        {
            Destroy(_tran_onpu.gameObject);
        }


        OujiStarRotator.OBJECT_TYPE? objectType = _oujiStarCharacter.GetSelectedObjectType();

        // Emission is off while an object type other than HOME is selected, and on when nothing or
        // HOME is selected, whatever _isHome is.
        if (objectType.HasValue && objectType.GetValueOrDefault() != OujiStarRotator.OBJECT_TYPE.HOME && _isHome)
        {
            _meshRenderer.material.DisableKeyword("_EMISSION");
            _meshRenderer.material.SetColor("_Color", _color);
        }
        else if (_isHome)
        {
            _meshRenderer.material.EnableKeyword("_EMISSION");
            _meshRenderer.material.SetColor("_Color", _color);
        }


        if (objectType.HasValue && objectType.GetValueOrDefault() != OujiStarRotator.OBJECT_TYPE.HOME && !_isHome)
        {
            _meshRenderer.material.DisableKeyword("_EMISSION");
            _meshRenderer.material.SetColor("_Color", _color);
        }
        else if(!_isHome)
        {
            _meshRenderer.material.EnableKeyword("_EMISSION");
            _meshRenderer.material.SetColor("_Color", _color);
        }


        // Checked last, so the disable-all colour wins over the choice above every frame.
        if (_oujiStarCharacter.IsColorDisableAll())
        {
            _meshRenderer.material.DisableKeyword("_EMISSION");
            _meshRenderer.material.SetColor("_Color", _color_disableAll);
        }
    }

    IEnumerator ChangeAlpha()
    {
        // Keeps the RGB from the start of the fade and lowers only alpha.
        Color tmp = _meshRenderer.material.color;
        _alpha = tmp.a;

        while (_alpha > 0)
        {
            yield return null;
            _alpha -= 1.5f * Time.deltaTime;
            _meshRenderer.material.color = new Color(tmp.r, tmp.g, tmp.b, _alpha);
        }
    }
}
