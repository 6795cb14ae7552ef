/*
 * Shows a yes/no dialog for leaving the game, where index 0 means yes and 1 means no, starting on
 * no. Input comes from the pad, polled each frame in the IUpdate coroutine, and from OnClick, and
 * both lead to the same two outcomes. Yes fades to black in IUpdate2, sets isAppEnd in GlobalWork
 * and loads the GameEnd scene. No hands control back to the main menu character and unloads the
 * GameEnd2 scene. UpdateText shows the current choice by colouring it white and the other with
 * _color_disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameEndController : MonoBehaviour
{

    /// <summary>
    /// Multiplied into the fade speed each time IUpdate2 runs, so the closing fade plays at five
    /// times its configured rate.
    /// </summary>
    const float fadeSpeedup = 5f;

    [SerializeField]
    GameObject objCursor;
    [SerializeField]
    Canvas mainCanvas;
    [SerializeField]
    GameObject[] objMenu;
    [SerializeField]
    Fade2D _fade2D;
    [SerializeField]
    Color _color_disable;
    [SerializeField]
    Text _text_yes;
    [SerializeField]
    Text _text_no;

    /// <summary>
    /// 0 is yes and 1 is no; starting on 1 makes no the default answer.
    /// </summary>
    int selectIndex = 1;


    void Start()
    {
        selectIndex = 1;
        UpdateText();
        objCursor.SetActive(false);
        // Started by name so that OnClick can stop it with StopCoroutine("IUpdate"), which stops
        // only coroutines started by string.
        StartCoroutine("IUpdate");
    }
    void CallEnableMainMenu()
    {
        // Searches every loaded scene for UI_MainMenu, then its root objects for
        // GO_oujiStarCharacter, and calls EnableMainMenu on the first OujiStarCharacter under it;
        // if either is not found nothing happens.
        for (var i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene s = SceneManager.GetSceneAt(i);
            if (s.name == "UI_MainMenu")
            {
                var rootObj = new System.Collections.Generic.List<GameObject>();
                s.GetRootGameObjects(rootObj);
                foreach (var obj in rootObj)
                {
                    if (obj != null && obj.name == "GO_oujiStarCharacter")
                    {
                        var os = obj.GetComponentInChildren<OujiStarCharacter>();
                        os.EnableMainMenu();
                        return;
                    }
                }
            }
        }
    }

    void UpdateText()
    {
        if (selectIndex == 0)
        {
            _text_yes.color = Color.white;
            _text_no.color = _color_disable;
        }
        else
        {
            _text_yes.color = _color_disable;
            _text_no.color = Color.white;
        }
    }
    public void OnClick(int type)
    {
        // A click on the other option only moves the selection; a click on the option already
        // selected confirms it.
        if (selectIndex != type)
        {
            selectIndex = type;
            UpdateText();
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
        }
        else
        {
            if (selectIndex == 0)
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 2);
                // Stops the polling loop first, so a pad press during the fade cannot start a
                // second IUpdate2.
                StopCoroutine("IUpdate");
                StartCoroutine(IUpdate2());
            }
            else
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.EtcBank, 7);
                CallEnableMainMenu();
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("GameEnd2"));
            }
        }
    }
    IEnumerator IUpdate()
    {
        yield return new WaitForSeconds(0.3f); // 初期化中にselectionKeyDownしないよう でないと、スタート直後にいいえにしてしまう
        while (true)
        {
            var tmp = selectIndex;
            if (SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Left) || SingletonMonoBehaviour<MyGame.InputController>.Instance.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Right))
            {
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);
                // XOR with 1 flips between 0 and 1, so left and right both toggle between the two
                // options.
                selectIndex = selectIndex ^ 1;
                UpdateText();
            }
            else if (SingletonMonoBehaviour<MyGame.InputController>.Instance.IsSelectDown(0))
            {
                if (selectIndex == 0)
                {
                    SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 2);
                    // Waiting on IUpdate2 stops this loop from polling again, and IUpdate2 ends by
                    // loading another scene.
                    yield return StartCoroutine(IUpdate2());
                }
                else
                {
                    SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.EtcBank, 7);
                    CallEnableMainMenu();
                    SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("GameEnd2"));
                }

            }
            if (selectIndex != tmp)
            {
                tmp = selectIndex;
            }
            yield return null;
        }
    }
    IEnumerator IUpdate2()
    {
        _fade2D.speed *= fadeSpeedup;
        {
            // Goes from fully transparent to fully opaque black, so the screen is covered before
            // the scene change.
            _fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0.0f);
            _fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1.0f);
            _fade2D.Reset();
            _fade2D.gameObject.SetActive(true);
        }
        while (!_fade2D.IsEnd())
        {
            yield return null;
        }
        // One more frame passes after the fade ends before isAppEnd is set; GameEndManager reads
        // that flag to choose between quitting and loading the title.
        yield return null;
        SingletonMonoBehaviour<GlobalWork>.Instance.isAppEnd = true;
        SceneManager.LoadScene("GameEnd");
        yield break;
    }
}
