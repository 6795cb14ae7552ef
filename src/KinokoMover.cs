/*
 * Walks a character along routes from a KinokoFoolNavigation, looping for as long as the component
 * stays enabled. OnEnable places the parent at a random navigation position once, then starts the
 * StartMove coroutine. For each waypoint, StartMove turns the parent to face it, keeping it
 * upright against the map's up axis. It then eases the position there while slowing the animator
 * and switching to a stop animation near the end of each leg. When a route is finished, StartMove
 * starts itself again to request another route. OnDisable clears _canMove, which makes the running
 * loop exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyGame;
/// <summary>
/// kinokoの動き
/// </summary>
public class KinokoMover : MonoBehaviour
{
    // 道順
    [SerializeField]
    private KinokoFoolNavigation _kinokoNavi;
    // 向き基本位置
    [SerializeField]
    private Transform _tran_baseInit;
    // 移動処理の親
    public GameObject _go_parent;
    public GameObject _go_cursorPosition;
    // 王子
    public Animator animator_ouji;
    // 対象位置
    private Vector3 _posTarget;
    // 王子のインデックス
    public int OujiIndex;
    // 位置固定かどうか
    public bool fixedOuji;
    // 歩くことができるかどうか
    private bool _canMove;
    // 初期位置を持ったらTrue
    private bool _initPos;
    // 元々の角度
    private Quaternion _rotInit;
    // 元々の角度
    private Quaternion _rotParent;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 初期位置に移動
    /// </summary>
    public void SetStartPos()
    {
        // _initPos makes placement happen at most once, so re-enabling keeps the current position;
        // fixed instances are never placed here.
        if (!_initPos&&!fixedOuji)
        {
            if (_tran_baseInit != null)
            {
                _rotInit = _tran_baseInit.localRotation;
            }

            // The navigation list is set up before a random position is drawn from it.
            _kinokoNavi.SetupList();

            _go_parent.transform.localPosition = _kinokoNavi.GetRandomPos();

            _initPos = true;
        }
    }

    // 有効になったらスタートして移動
    private void OnEnable()
    {
        // Fixed instances neither walk nor play the walk animation.
        if (!fixedOuji)
        {
            _canMove = true;

            SetStartPos();

            StartCoroutine(StartMove());

            if (animator_ouji != null)
            {
                animator_ouji.Play("walk");
            }
        }
    }
    // 有効解除
    private void OnDisable()
    {
        // Clearing the flag makes StartMove end at its next per-frame check.
        _canMove = false;
    }

    /// <summary>
    /// 初期位置割り出し
    /// </summary>
    public void InitPos()
    {
        if (!fixedOuji)
        {
            // Records the parent's current local rotation, only when not fixed.
            _rotParent = _go_parent.transform.localRotation;
        }
    }

    /// <summary>
    /// Posをセット
    /// </summary>
    /// <param name="pos"></param>
    public void SetPos(Vector3 pos,Quaternion rot)
    {
        _go_parent.transform.localPosition = pos;
        _go_parent.transform.rotation = rot;
    }

    /// <summary>
    /// ナビの道順に沿って移動処理
    /// </summary>
    /// <returns></returns>
    IEnumerator StartMove()
    {
        if (!_canMove)
        {
            yield break;
        }

        // The transform three levels above the parent supplies the up axis that keeps the mover
        // upright.
        var tran_map = _go_parent.transform.parent.parent.parent;
        var list_nav = _kinokoNavi.GetNaveRoot(_go_parent.transform);

        // One random speed per route sets both how fast timeMove advances and the base animator
        // speed.
        float animSpeed_walk = Random.Range(0.2f, 0.8f);

        // アニメーターが設定されるまで待機
        while (animator_ouji == null)
        {
            yield return null;
        }

        for (int i = 0; i < list_nav.Count; i++)
        {
            var torget = list_nav[i];

            var posNowpoint = _go_parent.transform.localPosition;
            var posPoint = _go_parent.transform.localPosition;
            var posTarget = torget.localPosition;
            // Matching heights keeps the facing direction horizontal, so a height difference
            // between waypoints does not tilt the look.
            posNowpoint.y = posTarget.y;

            var posDir = torget.localPosition - posNowpoint;

            Quaternion rotLook = Quaternion.identity;

            // A zero direction cannot feed LookRotation, so a random turn of 0 to 180 degrees
            // around the map's up is used instead.
            rotLook = posDir != Vector3.zero ? Quaternion.LookRotation(posDir, Vector3.up) : Quaternion.AngleAxis(Random.Range(0f, 180f), tran_map.up);

            float timeMove = 0;

            var rotMain= _go_parent.transform.rotation;

            // 進行方向見る
            _go_parent.transform.localRotation = rotLook;
            // Applies the look, tilts it so the parent's up matches the map's up, and reads that
            // as the target; the original rotation is then restored so the turn can be eased in.
            _go_parent.transform.rotation = Quaternion.FromToRotation(_go_parent.transform.up, tran_map.up) * _go_parent.transform.rotation;

            var rotTarget = _go_parent.transform.localRotation;

            _go_parent.transform.rotation = rotMain;

            float distance = Vector3.Distance(posPoint, _go_parent.transform.localPosition);

            bool isStop = false;

            animator_ouji.speed = Mathf.Clamp(animSpeed_walk + distance*10f, 0.4f,10f);

            animator_ouji.Play("stop1", 0, 0f);

            // 回転待機
            yield return null;

            animator_ouji.Play("walk", 0, 0f);

            // 移動と止まる処理
            while (timeMove < 1)
            {
                // Each frame closes 10% of the remaining angle to the target.
                _go_parent.transform.localRotation = Quaternion.Lerp(_go_parent.transform.localRotation, rotTarget, 0.1f);

                if(!_canMove)
                {
                    yield break;
                }

                // 待機
                yield return null;

                // A leg lasts 1/animSpeed_walk seconds; for example, a speed of 0.5 gives two
                // seconds.
                timeMove += Time.deltaTime* animSpeed_walk;

                float ease = MyUtility.EasingInOutF(MyUtility.EasingType.Sinusoidal, timeMove, 0, 1, 1f);

                if (animator_ouji != null&&!isStop&& _canMove)
                {
                    // The animation slows as ease rises: at ease 0.2 the speed is 1, and at ease 1
                    // it is 0.2.
                    animator_ouji.speed = Mathf.Clamp(1.2f - ease, 0f, 1f);

                    // isStop makes the stop animation start only once, near the end of the leg.
                    if (timeMove >= 0.95f)
                    {
                        animator_ouji.Play("stop1", 0, 0f);
                        isStop = true;
                    }
                }

                _go_parent.transform.localPosition = Vector3.Lerp(posPoint, torget.localPosition, ease);
            }
            // Snaps to the exact target rotation, since the 10% lerp never fully reaches it.
            _go_parent.transform.localRotation = rotTarget;

        }

        // 移動が終わったら再度開始
        StartCoroutine(StartMove());
    }


    /// <summary>
    /// 指定の間の角度を算出
    /// x,y:始まりの座標
    /// x2,y2:終わりの座標
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="x2"></param>
    /// <param name="y2"></param>
    /// <returns></returns>
    protected float GetRadian(float x, float y ,float x2, float y2)
    {
        // arctan((y2-y)/(x2-x))
        float r = Mathf.Atan2(y2 - y, x2 - x);
        // Atan2 returns radians from -π to π; for example, (0,0) to (1,1) gives 45 degrees.
        float radius = r * (180 / Mathf.PI); // 度数に変換
        return radius;
    }

}
