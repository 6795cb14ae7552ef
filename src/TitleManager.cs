/*
 * Waits on the title screen for player one to press Start, then additively loads the first
 * tutorial demo scene and hides the title front. Awake marks the global mission as the tutorial
 * before any other step runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
    [SerializeField]
    private GameObject objTitleFront = null;

    GlobalWork gWork;
    MyGame.InputController input;

    int step = 0;
    
    void Awake()
    {
        gWork = GlobalWork.Instance;
        gWork.playMission = DefineEnum.GAMEINFO_MIS.TUTORIAL;

        input = SingletonMonoBehaviour<MyGame.InputController>.Instance;
    }

    IEnumerator Start()
    {
        step = 0;
        yield return null;
    }

    void Update()
    {
        switch (step)
        {
            case 0:
                if (input.Pad(Define.PLAYER_1).IsDown(MyGame.InputStatus.KeyMap.Start))
                {
                    SceneManager.LoadSceneAsync("demoTutorial1", LoadSceneMode.Additive);
                    objTitleFront.SetActive(false);
                    // Once step leaves 0, the switch matches no case, so the press is acted on
                    // only once.
                    step++;
                }
                break;
        }
    }
}
