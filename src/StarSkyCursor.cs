/*
 * Moves a UI cursor inside a rectangular area using the first pad's left stick or the mouse, and
 * each frame writes a scroll signal to inputAxis. Start must run before Update, because it caches
 * the area's half-extents and the input singleton. With no input, the cursor eases back to the
 * centre and inputAxis weakens with it. With stick input, the cursor moves, and inputAxis grows
 * toward its maximum as the cursor pushes further toward an edge.
 */
using UnityEngine;

public class StarSkyCursor : MonoBehaviour
{
    [SerializeField] private GameObject _cursor;
    [SerializeField] private float _cursorSpeed = 100.0f;
    [SerializeField] private RectTransform _cursorArea;
    [SerializeField] private RectTransform _cursorRectTsm;
    /// <summary>
    /// Cleared at the top of every Update, so it only holds this frame's result, and stays zero
    /// when disabled or at rest in the centre.
    /// </summary>
    [HideInInspector] public Vector2 inputAxis = new Vector2(0.0f, 0.0f);
    private MyGame.InputController _input = null;
    private bool _moving = false;
    private bool _canAutoMoving = true;
    private bool _leaveAndSelect;
    public bool Enable { get; set; }
    /// <summary>
    /// Half of the area size; the cursor is clamped to plus or minus this, and it is the divisor
    /// for the 0..1 edge ratios.
    /// </summary>
    private float _len_x;
    private float _len_y;
    /// <summary>
    /// Set to 70% of the full area size, not half, as the bound for the scaled mouse position.
    /// </summary>
    private float _len_mouse_x;
    private float _len_mouse_y;
    private bool isMouseMode;
    public bool IsMouseMode => isMouseMode;
    /// <summary>
    /// Scroll magnitude reached at the clamp edge; scrollInputInitSpeed is the magnitude just off
    /// centre.
    /// </summary>
    [SerializeField] private Vector2 scrollInputSpeed = new Vector2(0.5f,0.8f);
    [SerializeField] private Vector2 scrollInputInitSpeed = new Vector2(0.3f, 0.2f);

    void Start ()
    {
        _len_x = _cursorArea.sizeDelta.x * 0.5f;
        _len_y = _cursorArea.sizeDelta.y * 0.5f;
        _len_mouse_x = _cursorArea.sizeDelta.x * 0.7f;
        _len_mouse_y = _cursorArea.sizeDelta.y * 0.7f;

        _input = MyGame.InputController.Instance;

        _cursorRectTsm.anchoredPosition = Vector2.zero;
        Enable = true;
    }

    void Update ()
    {
        _moving = false;
        inputAxis = Vector2.zero;

        if (!Enable)
        {
            return;
        }

        var playerGamePad = _input.Pad(0);
        var axis = playerGamePad.GetAxis(MyGame.InputStatus.StickMap.StickLeft);
       
        // Mouse mode only switches on while the stick is idle, and any stick movement switches it
        // off, so the stick wins.
        if(axis == Vector2.zero)
        {
            if (!isMouseMode)
            {
                isMouseMode = _input.Touch(0).IsMouseMove;
            }
        }
        else
        {
            isMouseMode = false;
        }

        if (isMouseMode)
        {
            Vector2 check = _input.Touch(0).GetMousePositionScal(1920, 1080, true);
            if (check.x < -_len_mouse_x ||
                check.x > _len_mouse_x ||
                check.y < -_len_mouse_y ||
                check.y > _len_mouse_y)
            {


                // The mouse only acts as a unit-direction stick once it is beyond the bound;
                // inside it the axis stays zero and the cursor recentres.
                check = check.normalized;
                axis.x = check.x;
                axis.y = check.y;
            }
        }

        if (axis == Vector2.zero)
        {
            if (_cursorRectTsm.anchoredPosition.x == 0 && _cursorRectTsm.anchoredPosition.y == 0)
                return;

            var beforePos = _cursorRectTsm.anchoredPosition;
            var pos = _cursorRectTsm.anchoredPosition;
            float size = 800.0f;

            // The ratio is 0..1 because the position is clamped to the half-extent. For example,
            // with a half-width of 500 and x at 250, the ratio is 0.5.
            float rate_x = Mathf.Abs(pos.x / _len_x);
            float rate_y = Mathf.Abs(pos.y / _len_y);

            // Snaps to zero below 1%, because speed scales with the ratio and would otherwise only
            // approach centre without reaching it.
            if (rate_x <= 0.01f) pos.x = 0.0f;
            if (rate_y <= 0.01f) pos.y = 0.0f;

            // Speed is ratio times 800 per second, for example 400 at ratio 0.5. The clamp stops a
            // large deltaTime from overshooting past zero.
            if (pos.x > 0) pos.x = Mathf.Clamp(pos.x - rate_x * Time.deltaTime * size, 0.0f, float.MaxValue);
            else if (pos.x < 0) pos.x = Mathf.Clamp(pos.x + rate_x * Time.deltaTime * size, float.MinValue, 0.0f);
            if (pos.y > 0) pos.y = Mathf.Clamp(pos.y - rate_y * Time.deltaTime * size, 0.0f, float.MaxValue);
            else if (pos.y < 0) pos.y = Mathf.Clamp(pos.y + rate_y * Time.deltaTime * size, float.MinValue, 0.0f);

            _cursorRectTsm.anchoredPosition = pos;

            // Lerp(0,1,r) equals r here. Halving gives the example 0.25 toward the side the cursor
            // came from.
            inputAxis.x = beforePos.x < 0 ? (0.0f - Mathf.Lerp(0.0f, 1.0f, rate_x)) : Mathf.Lerp(0.0f, 1.0f, rate_x);
            inputAxis.y = beforePos.y < 0 ? (0.0f - Mathf.Lerp(0.0f, 1.0f, rate_y)) : Mathf.Lerp(0.0f, 1.0f, rate_y);

            inputAxis *= 0.5f;
            _moving = true;
        }
        else
        {
            Vector2 axisNow = axis;
            Vector2 currentPos = _cursorRectTsm.anchoredPosition;
            float relate_x = Mathf.Abs(currentPos.x / _len_x);
            float relate_y = Mathf.Abs(currentPos.y / _len_y);

            // Scroll is produced only when the push points away from centre on that side, for
            // example Lerp(0.3, 0.5, 0.5) = 0.4.
            if (currentPos.x > 0.0f && axisNow.x > 0.0f)
            {
                inputAxis.x = Mathf.Lerp(scrollInputInitSpeed.x, scrollInputSpeed.x, relate_x);
            }
            else if (currentPos.x < 0.0f && axisNow.x < 0.0f)
            {
                inputAxis.x = 0.0f - Mathf.Lerp(scrollInputInitSpeed.x, scrollInputSpeed.x, relate_x);
            }

            if (currentPos.y > 0.0f && axisNow.y > 0.0f)
            {
                inputAxis.y = Mathf.Lerp(scrollInputInitSpeed.y, scrollInputSpeed.y, relate_y);
            }
            else if (currentPos.y < 0.0f && axisNow.y < 0.0f)
            {
                inputAxis.y = 0.0f - Mathf.Lerp(scrollInputInitSpeed.y, scrollInputSpeed.y, relate_y);
            }

            if (axisNow.x != 0)
            {
                // When the push is not scrolling, for example when heading back toward centre, the
                // cursor moves 2.5 times faster.
                if (inputAxis.x == 0)
                {
                    currentPos.x += axisNow.x * Time.deltaTime * _cursorSpeed * 2.5f;
                }
                else
                {
                    currentPos.x += axisNow.x * Time.deltaTime * _cursorSpeed;
                }
            }
            if (axisNow.y != 0)
            {
                if (inputAxis.y == 0)
                {
                    currentPos.y += axisNow.y * Time.deltaTime * _cursorSpeed * 2.5f;
                }
                else
                {
                    currentPos.y += axisNow.y * Time.deltaTime * _cursorSpeed;
                }
            }

            currentPos.x = Mathf.Clamp(currentPos.x, -_len_x, _len_x);
            currentPos.y = Mathf.Clamp(currentPos.y, -_len_y, _len_y);

            _cursorRectTsm.anchoredPosition = currentPos;
        }

    }
}
