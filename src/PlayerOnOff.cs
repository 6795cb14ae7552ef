/*
 * Switches between two inspector-assigned groups of GameObjects, one for each player. Setup(0)
 * activates every first-player object and deactivates the second-player ones, and any other value
 * does the reverse. Disabling the component deactivates both groups.
 */
using UnityEngine;

/// <summary>
/// 　プレイヤー操作オンオフ
/// </summary>
public class PlayerOnOff : MonoBehaviour {
    //----------------------------------------------------
    // 変数
    //----------------------------------------------------
    //　Global
    private GlobalWork gWork;

    [SerializeField]
    private GameObject[] obj1P;
    [SerializeField]
    private GameObject[] obj2P;

    //--------------------------------------------------------------
    //    初期化
    //--------------------------------------------------------------
    private void Awake() {
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    }
    private void OnEnable() {
    }

    /// <summary>
    /// Both groups stay hidden after re-enabling until Setup is called again, since OnEnable does
    /// nothing.
    /// </summary>
    private void OnDisable() {
        for(int i = 0; i < obj1P.Length; ++i) {
            // SetActive is called only when the state actually changes.
            if(obj1P[i].activeSelf) {
                obj1P[i].SetActive(false);
            }
        }
        for(int i = 0; i < obj2P.Length; ++i) {
            if(obj2P[i].activeSelf) {
                obj2P[i].SetActive(false);
            }
        }
    }

    public void Setup(int player) {
        // Only 0 selects the first-player group; 1, 2 or -1 all select the second.
        if(player == 0) {
            for(int i = 0; i < obj1P.Length; ++i) {
                if(!obj1P[i].activeSelf) {
                    obj1P[i].SetActive(true);
                }
            }
            for(int i = 0; i < obj2P.Length; ++i) {
                if(obj2P[i].activeSelf) {
                    obj2P[i].SetActive(false);
                }
            }
        } else {
            for(int i = 0; i < obj1P.Length; ++i) {
                if(obj1P[i].activeSelf) {
                    obj1P[i].SetActive(false);
                }
            }
            for(int i = 0; i < obj2P.Length; ++i) {
                if(!obj2P[i].activeSelf) {
                    obj2P[i].SetActive(true);
                }
            }
        }
    }
}
