using UnityEngine;

public class HitAttribute : MonoBehaviour
{

    /// <summary>
    /// Name prefixes appear to follow red_green_blue values; explicit numbers stop at 6 and the
    /// rest count up from there, so inserting an entry renumbers all later ones.
    /// </summary>
    public enum eHitAttribute
    {
        _255_0_0_None			= 0,    // 何もなし
        _0_0_255_WaterSurface	= 1,    // 水面(四次元以外いかなる次元からも潜ることができない)
        _0_128_128_BottomOfSea	= 2,    // 海底(海に潜ることができない)
        _0_255_0_NoReactionNoSlope = 3, // 平坦地(壁走りの入口、出口とさせる)
        _0_128_0_WallClimbFree	= 4,    // 壁走り自由(壁走りを開始でき、到達速度制限なし)
        _128_0_0_WallClimbDisabled = 5, // 壁走り不可(壁走りを開始できず、到達速度制限あり)
        _0_0_128_Turntable		= 6,    // ターンテーブル
        _128_128_0,                     
        _255_255_0,                     
        _128_0_128,
        _128_128_255,
        _128_255_128,
        _255_128_128,
        _128_255_255,
        _255_255_128,
        _255_128_255,
        _255_0_255_SpeedCheckOff, // 判定オフ
        _48_0_48_MapLoop,         // マップループ
        _128_128_128_MapLoopFog,
        _0_128_255,
        _128_255_0, // 壁走り終了
        _255_0_128,
        _128_0_255,
        _0_255_128_MapSemiTranslucent,                 // マップ半透明化
        _0_255_255_SpecialCamera,                      // カメラ特殊
        KingWarp, // ラスボスワープ用
        CameraHit, // カメラ当たり判定用
        Jump, // ジャンプ
        /// <summary>
        /// Count of entries, not a real attribute; keep it last.
        /// </summary>
        Max,
    }

    public eHitAttribute Attribute;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
