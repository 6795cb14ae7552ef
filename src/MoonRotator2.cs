/*
 * Spins _tran_rotaion about its local z axis at 17 degrees per second, in Update or, when lateMode
 * is set, in LateUpdate. Each time the object is enabled, it shows the billboard and the rotating
 * object, then hides both again if siMission[10].u16ClearCount is 0 or less.
 */
using UnityEngine;

using MyGame;

public class MoonRotator2 : MonoBehaviour
{
    [SerializeField] Camera _camera;
    [SerializeField] Transform _tran_targetBillboard;
    [SerializeField] Transform _tran_rotaion;

    // デバッグモードの時はLateUpdateにすると動かなくなる
    [SerializeField] bool lateMode;  // trueのときはLateUpdateで動かす

    void Start()
    {
    }

    void OnEnable()
    {
        // Both are shown first, so each enable decides visibility afresh from the current clear
        // count.
        _tran_targetBillboard.gameObject.SetActive(true);
        _tran_rotaion.gameObject.SetActive(true);

        // 月を映すかどうか
        if (SingletonMonoBehaviour<GlobalWork>.Instance.siMission[10].u16ClearCount <= 0)
        {
            _tran_targetBillboard.gameObject.SetActive(false);
            _tran_rotaion.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (!lateMode)
        { 
            _tran_rotaion.rotation *= Quaternion.Euler(0, 0, -17f * Time.deltaTime);
        }
    }

    void LateUpdate()
    {
        if (lateMode)
        {
            _tran_rotaion.rotation *= Quaternion.Euler(0, 0, -17f * Time.deltaTime);
        }
    }
}
