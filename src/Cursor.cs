/*
 * Moves a UI cursor with one pad's left stick, glides it toward a position given by
 * SetAnchoredPosition while the stick is idle, and drives IPoint highlighting through 2D trigger
 * callbacks. Stick input and gliding set _moving for the frame, which cancels the glide target and
 * blocks the optional auto-move that pulls an idle cursor toward the box it overlaps.
 */
using UnityEngine;
using DefineEnum;

public class Cursor : MonoBehaviour
{
    [SerializeField]
    private GameObject _cursor = null;

    // カーソルの進む速度
    [SerializeField]
    private float _cursorSpeed = 100;

    // 自動移動のスピード調整
    [SerializeField]
    private float autoSpeedMul = 0.1f;

    // 自動移動モード
    [SerializeField]
    private bool _autoMoveMode = true;

    // true の時に自動で動く
    private bool _canAutoMoving = true;

    private MyGame.InputController _input;
    private int _controllerNo;

    private bool _moving = false;      // どちらかに動いたか

    private bool _leaveAndSelect = false; // 離したか、選択したか

    private IPoint _iPoint;

    private RectTransform _rect;
    private Vector2 _targetPosition = Vector2.zero;
    private bool _goTarget; // 目標の位置に移動するよ

    void Start()
    {
        _input = MyGame.InputController.Instance;
        _rect = _cursor.GetComponent<RectTransform>();
        _targetPosition = _rect.anchoredPosition;
    }

    void Update()
    {
        Vector2 Stick = _input.Pad(_controllerNo).GetAxis(MyGame.InputStatus.StickMap.StickLeft);

        // _moving is cleared only on a neutral stick; the glide below sets it again for that
        // frame.
        if (Stick.x == 0.0f && Stick.y == 0.0f) _moving = false;

        if (Stick.x != 0.0f)
        {
            Vector3 pos = _cursor.transform.position;
            // Moves in world units: stick 1.0 at 60 fps with speed 100 shifts about 1.67 units per
            // frame.
            pos.x += Stick.x * Time.deltaTime * _cursorSpeed;
            _cursor.transform.position = pos;
            _moving = true;
        }

        if (Stick.y != 0.0f)
        {
            Vector3 pos = _cursor.transform.position;
            pos.y += Stick.y * Time.deltaTime * _cursorSpeed;
            _cursor.transform.position = pos;
            _moving = true;
        }

        if (_moving)
        {
            // Any stick input abandons a pending glide target.
            _goTarget = false;
        }
        else if (_goTarget && Stick == Vector2.zero)
        {
            float distance = Vector2.Distance(_targetPosition, _rect.anchoredPosition);

            if (distance > 20.0f)
            {
                // Covers 2.5 × deltaTime of the remaining gap per frame, about 4% at 60 fps, and
                // stops once within 20 units rather than landing exactly.
                _rect.anchoredPosition = Vector2.Lerp(_rect.anchoredPosition, _targetPosition, 2.5f * Time.deltaTime);
                _moving = true;
            }
            else
            {
                _goTarget = false;
            }
        }

        if (_moving && _iPoint != null && _leaveAndSelect)
        {
            _iPoint.NotSelect();
            _leaveAndSelect = false;
        }
    }

    /// <summary>
    /// カーソルの位置をセットする
    /// </summary>
    /// <param name="position"></param>
    public void SetAnchoredPosition(Vector2 position)
    {
        _targetPosition = position;
        _goTarget = true;
    }

    /// <summary>
    /// 当たり判定が抜けられてしまったときの救済処置
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerStay2D(Collider2D other)
    {
        IPoint getComponent = other.gameObject.GetComponent<IPoint>();
        if (getComponent != null)
        {
            // Calls Selecting on each physics step of the overlap.
            getComponent.Selecting();
        }


        // 自動移動
        if (!_moving && _canAutoMoving && _autoMoveMode)
        {
            var range = (other as BoxCollider2D).size;
            Vector2 myPos = other.transform.localPosition - (Vector3)other.offset;

            var moveVec = gameObject.transform.localPosition;

            // 対応する枠の4隅の位置
            var xMin = myPos.x - (range.x * 0.5f) + 1.0f;
            var xMax = myPos.y + (range.y * 0.5f) - 1.0f;

            // Moves 10% of the way per call, so the cursor approaches over repeated steps.
            Vector3 target = Vector2.Lerp(moveVec, new Vector2(xMin, xMax), 0.1f);

            // 移動させる
            gameObject.transform.localPosition = target;
        }
    }

    /// <summary>
    /// 線の範囲内に入っていたら
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Keeps only the most recently entered IPoint; exiting does not clear it.
        _iPoint = other.gameObject.GetComponent<IPoint>();
        if (_iPoint != null)
        {
            _iPoint.Select();
        }
    }

    /// <summary>
    /// 線の範囲から出て行っていたら
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit2D(Collider2D other)
    {
        IPoint getComponent = other.gameObject.GetComponent<IPoint>();
        if (getComponent != null)
        {
            getComponent.NotSelect();
        }
    }

    /// <summary>
    /// Lets callers suspend auto-move without changing _autoMoveMode.
    /// </summary>
    public void SetCanAutoMoving(bool fg)
    {
        _canAutoMoving = fg;
    }
}
