/*
 * Runs the ending sequence. Start saves the mission being played, switches the global state to the
 * ending mission and loads the single-player game. SetGameActive then waits for the GameMain,
 * stEND, UI_Ending and m_29_A scenes in turn and collects cameras, props, the ending controller,
 * the scroller, the subtitle UI, the earth cloud and the player object from their root objects.
 * Until StartGame(true) is called, Update hides the props, the player object and the cloud again
 * on every frame. Two seconds after setup, Start on pad 0 leaves the ending, but only once the
 * controller reports its movie has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class Ending2 : MonoBehaviour
{
    private MyGame.InputController _input;
    private GlobalWork _gWork;

    private List<Light> _list_directionalLight = new List<Light>();
    private List<AttachableProp> _list_prop = new List<AttachableProp>();
    private List<Camera> _list_camera = new List<Camera>();
    /// <summary>
    /// Mission in play before the ending took over; it is handed to the scroller so it can tell
    /// where the player came from.
    /// </summary>
    private DefineEnum.GAMEINFO_MIS _beforeMission;
    /// <summary>
    /// Stays false from Awake until WaitGameStop's two-second delay has passed, so skip input is
    /// ignored during scene setup.
    /// </summary>
    private bool _skipEnabled;
    private EndingController _endingController;
    /// <summary>
    /// While true, Update forces the hidden state every frame, which overrides anything else that
    /// re-enables these objects. Only StartGame(true) clears it.
    /// </summary>
    private bool _hideMono;
    private GameObject _go_xScroller;
    private GameObject _go_uiSubtitle;
    private StarBillBoard _starBillBoard;
    private GameObject _go_ouji;
    private GameObject _go_earchCloud;

    /// <summary>
    /// Static, so every Ending2 instance shares the same gameplay settings object.
    /// </summary>
    static PMod.Gameplay.PModGameplay gameplay = PMod.Gameplay.PModGameplay.Instance;

    private IEnumerator Start()
    {
        _gWork = GlobalWork.Instance;
        _input = SingletonMonoBehaviour<MyGame.InputController>.Instance;

        _hideMono = true;

        // Read before the next line overwrites playMission with ENDING; otherwise the previous
        // mission would be lost.
        _beforeMission = _gWork.playMission;
        _gWork.playMission = DefineEnum.GAMEINFO_MIS.ENDING;
        _gWork.LoadMissionData();
        _gWork.playArea = 0;

        var manager = GlobalManager.Instance;
        manager.gYm_Game2dInit();

        // Blocks until loading finishes. SetGameActive runs only after that, and it still polls
        // each scene because scenes may load later.
        yield return this.StartCoroutine(manager.LoadSinglePlayerGame(true));

        StartCoroutine(SetGameActive());
    }

    private void Awake()
    {
        _skipEnabled = false;
    }

    void Update()
    {
        // The null check comes before IsEndMovie, so the controller is never queried before
        // SetGameActive has assigned it.
        if (_skipEnabled && null != _endingController && _endingController.IsEndMovie()
            && _input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Start))
        {
            if (gameplay.enableEndingSpeedrun)
            {
                gameplay.FastGameplayExit();
            }
            else
            {
                SceneManager.LoadScene("UI_MainMenu");
            }
        }

        // Make OUJI thin out
        if (_hideMono)
        {
            if (null != _list_prop)
            {
                foreach (var p in _list_prop)
                {
                    p.isForceDispOff = true;
                }
            }

            if (null != _go_ouji)
            {
                _go_ouji.SetActive(false);
            }
            if (null != _go_earchCloud)
            {
                _go_earchCloud.SetActive(false);
            }
        }
    }

    private IEnumerator SetGameActive()
    {
        var stage = SceneManager.GetSceneByName("GameMain");
        while (!stage.isLoaded) yield return null;
        var area =  stage.GetRootGameObjects();
        // カメラ関係を保存
        foreach (var go in area)
        {
            GetCamara(go.transform, _list_camera);
        }

        var end = SceneManager.GetSceneByName("stEND");
        while (!end.isLoaded) yield return null;
        area = end.GetRootGameObjects();
        var goEndingController = System.Array.Find(area, go => go.name.StartsWith("GO_EndingController"));
        var endingController = _endingController = goEndingController.GetComponent<EndingController>();
        // Gives the controller a back-reference, which is how StartGame can be reached from the
        // ending.
        endingController.ending2 = this;
        _starBillBoard = endingController.starBillBoard;
        
        var goTrailEarth = System.Array.Find(area, go => go.name.Equals("s_Tu_Earth"));
        if (null != goTrailEarth)
        {
            Transform t = null;
            // If several children are named END_cloud, the last one found is used.
            foreach(Transform cloud in goTrailEarth.transform)
            {
                if (cloud.name.Equals("END_cloud"))
                {
                    t = cloud;
                }
            }
            if (null != t)
                _go_earchCloud = t.gameObject;
        }
        _go_earchCloud.SetActive(false);

        var xScr = SceneManager.GetSceneByName("UI_Ending");
        while (!xScr.isLoaded) yield return null;
        area = xScr.GetRootGameObjects();
        // カメラ関係を保存
        foreach (var go in area)
        {
            GetCamara(go.transform, _list_camera);
        }

        _go_xScroller = System.Array.Find(area, go => go.name.StartsWith("GO_xScroller"));
        var xScroller = _go_xScroller.GetComponent<XScroller>();
        xScroller.SetBeforePlayMission(_beforeMission);
        xScroller.go_kinoko = endingController.go_kinoko;
        xScroller.go_oujiStar = endingController.go_oujiStar;
        // These UI objects stay inactive until StartGame(false) turns them on.
        _go_xScroller.SetActive(false);
        _go_uiSubtitle = System.Array.Find(area, go => go.name.StartsWith("GO_uiSubtitle"));
        _go_uiSubtitle.SetActive(false);

        var m29 = SceneManager.GetSceneByName("m_29_A");
        while (!m29.isLoaded) yield return null;
        area = m29.GetRootGameObjects();
        // カメラ関係を保存
        foreach (var go in area)
        {
            GetCamara(go.transform, _list_camera);
            GetAttachProp(go.transform, _list_prop);
        }
        // Hidden right away rather than on the next Update, so the props never show for a single
        // frame.
        foreach (var p in _list_prop)
        {
            p.isForceDispOff = true;
        }


        // GameMain was already awaited above, so this loop normally finishes without yielding.
        var stg = SceneManager.GetSceneByName("GameMain");
        while (!stg.isLoaded) yield return null;
        area = stg.GetRootGameObjects();
        _go_ouji = System.Array.Find(area, go => go.name.Equals("Ouji1P"));
        _go_ouji.SetActive(false);

        StartCoroutine(WaitGameStop());
    }

    private IEnumerator WaitGameStop()
    {
        var _msgSys = _gWork.objMessage.GetComponent<MsgSys>();
        // Alpha 0 makes the fade overlay fully transparent, which reveals the scene.
        _msgSys.objFade.GetComponent<UnityEngine.UI.Image>().color = new Color(0.0f,0.0f,0.0f,0f);
        yield return new WaitForSeconds(2f);

        _skipEnabled = true;
    }

    /// <summary>
    /// Depth-first walk that keeps a camera only if it is enabled and its own object is active.
    /// Because activeSelf is checked, a camera under an inactive parent still counts.
    /// </summary>
    private void GetCamara(Transform parent, List<Camera> list)
    {
        var c = parent.GetComponent<Camera>();
        if (null != c && c.enabled && c.gameObject.activeSelf)
        {
            list.Add(c);
        }

        foreach (Transform child in parent)
        {
            GetCamara(child, list);
        }
    }
    /// <summary>
    /// Collects every AttachableProp in the subtree, whether it is active or not.
    /// </summary>
    private void GetAttachProp(Transform parent, List<AttachableProp> list)
    {
        var comp = parent.GetComponent<AttachableProp>();
        if (null != comp)
        {
            list.Add(comp);
        }
        foreach (Transform child in parent)
        {
            GetAttachProp(child, list);
        }
    }

    /// <summary>
    /// True brings back the stage objects that Update had been hiding. False turns on lights, the
    /// scroller and the subtitles and sets the ending-game flag.
    /// </summary>
    public void StartGame(bool isStageActive = false)
    {
        if(isStageActive)
        {
            _hideMono = false;
            foreach (var p in _list_prop)
            {
                p.isForceDispOff = false;
            }
            _go_ouji.SetActive(true);
            _go_earchCloud.SetActive(true);
        }
        else
        {
            foreach (var l in _list_directionalLight)
            {
                l.enabled = true;
            }
            _go_xScroller.SetActive(true);
            _go_uiSubtitle.SetActive(true);
            _gWork.enableEndingGame = true;
        }
    }
}
