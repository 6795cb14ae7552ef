/*
 * Moves a UI cursor with the left stick of one chosen pad and keeps it inside a rectangular area.
 * Each frame, Update reads the stick and clears auto mode on any stick input. It then shifts the
 * cursor and calls Clamp to pull it back within bounds. Start must have fetched the input
 * controller before the first Update runs.
 */
using MyGame;
using UnityEngine;

//カーソル動作用のスクリプト
public class UIKinokoCursor : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rect_cursor = null;
    [SerializeField]
    private RectTransform _rect_cursorArea = null;

    [SerializeField]
    private float _cursorSpeed = 100.0f;

    [SerializeField]
    private int controllerIndex = 0;
    private InputController _input = null;

    private Coroutine _coroutine;

    //	入力を受け付けるか
    private bool _waitInput = false;

    //	自動入力モードか
    private bool _autoMode = false;
    public bool autoMode { get { return _autoMode; } set { _autoMode = value; } }

    private void Start()
    {
        _input = SingletonMonoBehaviour<InputController>.Instance;
    }

    private void Update()
    {
        var v = _input.Pad(controllerIndex).GetAxis(InputStatus.StickMap.StickLeft);

        //	入力が行われた場合は自動入力を解除
        if (v.x != 0.0f || v.y != 0.0f)
            _autoMode = false;

        if (v.x != 0.0f)
        {
            var v3 = _rect_cursor.transform.position;
            // Displacement scales with frame time, so at speed 100 a full stick tilt moves the
            // cursor 100 world units per second whatever the frame rate.
            v3.x += v.x * Time.deltaTime * _cursorSpeed;
            _rect_cursor.transform.position = v3;
        }

        if (v.y != 0.0f)
        {
            var v3 = _rect_cursor.transform.position;
            v3.y += v.y * Time.deltaTime * _cursorSpeed;
            _rect_cursor.transform.position = v3;
        }

        Clamp();
    }

    /// <summary>
    /// Limits the cursor's local position to plus or minus half the area's sizeDelta on each axis;
    /// for an 800 by 600 area, x stays in -400..400 and y in -300..300.
    /// </summary>
    private void Clamp()
    {
        Vector2 clamp = _rect_cursor.localPosition;
        var v = _rect_cursorArea.sizeDelta;
        var min = v.x / 2 * -1;
        var max = _rect_cursorArea.sizeDelta.x / 2;

        clamp.x = Mathf.Clamp(clamp.x, min, max);

        v = _rect_cursorArea.sizeDelta;
        min = v.y / 2 * -1;
        max = _rect_cursorArea.sizeDelta.y / 2;

        clamp.y = Mathf.Clamp(clamp.y, min, max);

        _rect_cursor.localPosition = clamp;
    }
}
