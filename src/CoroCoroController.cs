/*
 * Runs the title-screen rolling scene. Forward moves the parent along its forward axis and spins
 * the katamari. Left and Right start a coroutine that slides the parent between adjacent
 * _tran_position markers and then selects the save slot matching the new index. Each action
 * restarts a 30-second idle coroutine, held in _coroutine, that plays a rest animation.
 * ShowArrowImage polls _canDrawArrow every frame and shows or hides the arrow images when the flag
 * changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CoroCoroController : MonoBehaviour
{
    [SerializeField] private GameObject _go_parent;
    [SerializeField] private GameObject _go_katamari;//コロコロ前
    [SerializeField] private GameObject _go_katamariLeft;
    [SerializeField] private GameObject _go_katamariRight;

    [SerializeField] private Animator _animator_ouji;
    [SerializeField] private Transform[] _tran_position;
    [SerializeField] private Title2Manager _title2Manager;

    [SerializeField] private Image _image_arrowLeft;
    [SerializeField] private Image _image_arrowRight;
    [SerializeField] private Camera _camera;
    [SerializeField] private RectTransform _rect_canvas;

    private float _speed = 1f;
    /// <summary>
    /// Index of the current marker in _tran_position; it starts at 1 and doubles as the selected
    /// save slot.
    /// </summary>
    private int _rlIndex = 1;
    private bool _movingSideway;
    private bool _moving;
    private bool _canPlayForwardSE = true;

    private bool _canDrawArrow;

    private Coroutine _coroutine;//本編移行カウンター

    private GlobalWork _gWork;


    void Start()
    {
        _image_arrowLeft.gameObject.SetActive(false);
        _image_arrowRight.gameObject.SetActive(false);

        foreach (Transform _tran in _tran_position)
        {
            // The markers are hidden because only their positions are used.
            _tran.gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
        // Started here because Forward and the sideways coroutine call StopCoroutine on _coroutine
        // before restarting it.
        _coroutine = StartCoroutine(StartGameBreak());
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        StartCoroutine( ShowArrowImage() );
    }

    void Update()
    {

    }

    private IEnumerator StartGameBreak()
    {
        yield return new WaitForSeconds(30f);
        // Plays rest_start only if no movement is in progress when 30 s pass without a restart.
        if (!_moving)
        {
            _animator_ouji.Play ("rest_start");
        }
    }

    public void Forward( bool fastSpeed )
    {
        _canDrawArrow = false;
        _moving = true;
        // The step scales with Time.deltaTime, giving _speed units per second of calls.
        _go_parent.transform.position += _go_parent.transform.forward * Time.deltaTime * _speed;
		float spd = 5f;
		if (fastSpeed) {
			spd = 10f;
		}
		// Rolls the katamari about the x axis at 5 degrees per second, or 10 when fastSpeed is
		// set.
		_go_katamari.transform.RotateAround(new Vector3(1, 0, 0), spd * Time.deltaTime);
        _animator_ouji.Play("walk_f");
        _animator_ouji.speed = 1f;
        // ForwardSE clears this flag for 0.55 s, so repeated calls play the sound at most once in
        // that window.
        if (_canPlayForwardSE)
        {
            StartCoroutine(ForwardSE());
        }

        // _moving is true only inside this call; the idle timer then restarts for a full 30 s.
        _moving = false;
        StopCoroutine(_coroutine);
        _coroutine = StartCoroutine(StartGameBreak());
    }

    //前進パターン2
    public void ForwardRollOnly()
    {
        // Same as Forward, but the parent stays in place and the roll speed is fixed at 5.
        _canDrawArrow = false;
        _moving = true;
		float spd = 5f;
        _go_katamari.transform.RotateAround(new Vector3(1, 0, 0), spd * Time.deltaTime);
        _animator_ouji.Play("walk_f");
        _animator_ouji.speed = 1f;
        if (_canPlayForwardSE)
        {
            StartCoroutine(ForwardSE());
        }

        _moving = false;
        StopCoroutine(_coroutine);
        _coroutine = StartCoroutine(StartGameBreak());
    }

    private IEnumerator ForwardSE()
    {
        _canPlayForwardSE = false;
        SoundController.eChannel _channel = SoundController.eChannel.VOICE1;
        SoundData.eClipGroup _cGroup = SoundData.eClipGroup.EtcBank;
        int _cIndex = 4;
        bool _isLoop = false;
        float _volume = 1;
        float _pitch = 0;
        float _pan = 1;
        ulong _delay = 0; //初期値は-1
        SingletonMonoBehaviour<SoundController>.Instance.Play(_channel, _cGroup, _cIndex, _isLoop, _volume, _pitch, _pan, _delay);
        

        yield return new WaitForSeconds(0.55f);
        _canPlayForwardSE = true;
    }

    public void Left()
    {
        // At index 0 there is no lower marker, so the call does nothing.
        int num_new_index = _rlIndex - 1;
        if (num_new_index >= 0)
        {
            StartCoroutine(StartSideways(_rlIndex, num_new_index, 1f));
            _animator_ouji.Play("walk_l_side");
            _animator_ouji.speed = 1f;
        }
    }
    public void Right()
    {
        int num_new_index = _rlIndex + 1;
        // At the last marker there is none higher, so the call does nothing.
        if (num_new_index < _tran_position.Length)
        {
            StartCoroutine(StartSideways(_rlIndex, num_new_index, -1f));
            _animator_ouji.Play("walk_r_side");
            _animator_ouji.speed = 1f;
        }
    }

    public void Stop() {
        _animator_ouji.Play("stop1");
        _animator_ouji.speed = 1f;

        _canDrawArrow = true;
    }

    private IEnumerator StartSideways(int nowIndex, int nextIndex, float zRotation)
    {
        _moving = true;
        _movingSideway = true;
        _canDrawArrow = false;//

        SoundController.eChannel _channel = SoundController.eChannel.SE;
        SoundData.eClipGroup _cGroup = SoundData.eClipGroup.EtcBank;
        int _cIndex = 4;
        bool _isLoop = false;
        float _volume = 1;
        float _pitch = 0;
        float _pan = 1;
        ulong _delay = 0; //初期値は-1
        SingletonMonoBehaviour<SoundController>.Instance.Play(_channel, _cGroup, _cIndex, _isLoop, _volume, _pitch, _pan, _delay);

        float _count = 0;
        while( _count < 1f )
        {
            // With _speed at 1, _count grows by 0.2 per second, so the slide takes about 5 s.
            _count += _speed * Time.deltaTime * 0.2f;
            _go_parent.transform.position = Vector3.Lerp(_tran_position[nowIndex].position, _tran_position[nextIndex].position, _count);
            // Left passes 1 and Right passes -1, so the katamari spins in opposite directions
            // about z.
            _go_katamari.transform.RotateAround( new Vector3(0f, 0f, zRotation), 10f * Time.deltaTime );
            yield return null;
        }
        _rlIndex = nextIndex;

        //セーブデータの選択処理判定コード
		if (0<=_rlIndex && _rlIndex <= 3) {
			_title2Manager.SetupSelectedSlot ((SaveManager2.Slot)_rlIndex);
		}

        Stop();
        _movingSideway = false;
        _moving = false;
        // Restarts the 30-second idle timer once the slide ends.
        StopCoroutine(_coroutine);
        _coroutine = StartCoroutine(StartGameBreak());//本編への移行コード

        _canDrawArrow =true;//
    }

    public bool MovingSideway() {
        return _movingSideway;
    }

    public SaveManager2.Slot getSelectedSaveDataSlot()
    {
        SaveManager2.Slot _slot = (SaveManager2.Slot)_rlIndex;
        return _slot;
    }

    private IEnumerator ShowArrowImage()
    {
        // _checkFlg holds the last state acted on, so the arrows change only when _canDrawArrow
        // flips.
        bool _checkFlg = _canDrawArrow;
        while (true)
        {
            if( !_checkFlg && _canDrawArrow ){
                //矢印画像の表示を行う
            float _xOfsset = 0f;
            // Index 0 shows only the right arrow, 1 or 2 shows both, and 3 shows only the left.
            // Each arrow is placed at its marker object's projected screen position.
            if( _rlIndex == 0 ){
                // 　コロ位置=右
                   Vector3 _posR = _camera.WorldToScreenPoint(_go_katamariRight.transform.position);
                   _image_arrowRight.rectTransform.position = new Vector2(_posR.x + _xOfsset, _posR.y);
                   _image_arrowRight.gameObject.SetActive(true);

            }else if ( _rlIndex == 1 || _rlIndex == 2 ){
              // 　コロ位置=中央
                   Vector3 _posR = _camera.WorldToScreenPoint(_go_katamariRight.transform.position);
                   _image_arrowRight.rectTransform.position = new Vector2(_posR.x + _xOfsset, _posR.y);
                   _image_arrowRight.gameObject.SetActive(true);

                Vector3 _posL = _camera.WorldToScreenPoint(_go_katamariLeft.transform.position);
                   _image_arrowLeft.rectTransform.position = new Vector2(_posL.x - _xOfsset, _posL.y);
                  _image_arrowLeft.gameObject.SetActive(true);

            }else if (_rlIndex == 3){
                 // 　コロ位置=左
                  Vector3 _posL = _camera.WorldToScreenPoint(_go_katamariLeft.transform.position);
                   _image_arrowLeft.rectTransform.position = new Vector2(_posL.x - _xOfsset, _posL.y);
                   _image_arrowLeft.gameObject.SetActive(true);
            }
                _checkFlg = _canDrawArrow;
            }

            if( _checkFlg && !_canDrawArrow  ){
                //矢印画像の非表示を行う
                _image_arrowLeft.gameObject.SetActive(false);
                _image_arrowRight.gameObject.SetActive(false);
                _checkFlg = _canDrawArrow;
            }
            yield return null;
        }
    }
}
