/*
 * Debug mission menu: a clicked button's name picks the mission to play, then the GameStart scene
 * loads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DefineEnum;
using UnityEngine.SceneManagement;

/** デバッグ用ヘルパークラス */
public class DebugMenuController : MonoBehaviour
{
    private GlobalWork gWork;

    // Use this for initialization
    void Start()
    {
        gWork = GlobalWork.Instance;
    }

    // DebugMissionButtonのコンポーネント Event Triigerの
    public void ClickMissionButton(BaseEventData eventData)
    {
        var pointerEventData = (PointerEventData)eventData;
        UnityEngine.Debug.Log(pointerEventData.pointerPress.name); 
        // Button names must be integers, e.g. "3" selects mission value 3; int.Parse throws on
        // anything else.
        gWork.playMission = (GAMEINFO_MIS)int.Parse(pointerEventData.pointerPress.name);
        SceneManager.LoadScene("GameStart");
    }
};
