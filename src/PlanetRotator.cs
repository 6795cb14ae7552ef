/*
 * Rotates a target transform every frame in one of three ways, chosen in the editor. Two types
 * spin by a fixed angle per frame, around Y or around Z. The third type swings back and forth
 * between two Euler angles while it turns steadily around Z.
 */
using UnityEngine;

/// <summary>
/// 惑星(IStarPointとかどっかについてるやつ)を回転させるやつ
/// </summary>
public class PlanetRotator : MonoBehaviour
{
    //回転を固定するためのテンプレ
    enum TYPE
    {
        EARCH = 0,
        KINOKO,
        OUJI_STAR
    }

    //エディター側でいじるところ
    [SerializeField] Transform _tran_target;
    [SerializeField] TYPE _type;

    [SerializeField] Vector3 _min = new Vector3(0f, -30f, 0f);
    [SerializeField] Vector3 _max = new Vector3(30f,  30f, 0f);
    [SerializeField, Header("王子星 min max")] float _oujiStarSpeed = 0.5f;
    [SerializeField, Header("王子星 自転")] float _oujiStarSpeed2 = 0.5f;
    [SerializeField, Header("自転の速さ(王子星以外)")] float _speed = 0.15f;

    Quaternion  _q;
    float       _time;
    float       _zRot = 0f;
    bool        _fg;
    
    void Start()
    {
        
    }

    void Update()
    {
        switch (_type)
        {
            //王子星
            case TYPE.OUJI_STAR:
                // _time goes from 0 to 1 in 1/_oujiStarSpeed seconds. At 0.5, one swing takes 2
                // seconds.
                _time += Time.deltaTime * _oujiStarSpeed;
                //最大回転位置に行ったら
                if (_time > 1f)
                {
                    _time = 0f;
                    // Reverses the swing for the next cycle. _fg starts false, so the first swing
                    // goes from _max to _min and the next one from _min to _max.
                    _fg = _fg ? false : true;   //切り替え
                }
                _zRot += _oujiStarSpeed2 * Time.deltaTime;
                //回転位置設定
                Vector3 rotVec = _fg ? Vector3.Lerp(_min, _max, _time) : Vector3.Lerp(_max, _min, _time);
                rotVec.z = _zRot;
                _tran_target.rotation = Quaternion.Euler(rotVec);
                break;
            //地球
            case TYPE.EARCH:
                // Adds _speed degrees each frame around the local Y axis, with no deltaTime
                // scaling.
                _tran_target.rotation *= Quaternion.Euler(0f, _speed, 0f);      //自転
                break;
            //キノコ
            case TYPE.KINOKO:
                _tran_target.rotation *= Quaternion.Euler(0f, 0f, _speed);      //自転
                break;
        }
    }
}
