/*
 * Plays a meteor effect when the player presses one of ten pad keys, each tied to a mission, and
 * only if that mission has a nonzero clear count and fallen-star count. Update polls the keys and
 * starts StartMeteor, which shows a fading name banner and flies one meteor across the canvas.
 * Meteors that overlap in a chain are counted in _dic_play_cnt, and when seven distinct missions
 * chain while every key is unlocked, a one-time shower of twenty meteors plays instead.
 * _play_wait, _dic_play and parentMissionNo are shared between Update and the running coroutines
 * to throttle input and decide which meteor ends the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyGame;

public class MeteorMaker : MonoBehaviour
{
    /// <summary>
    /// Reset to false at the start of every Update and set true for that frame when any meteor key
    /// is down, even if its mission is still locked.
    /// </summary>
    public bool IsMeteor { get; set; }
    /// <summary>
    /// True while at least one StartMeteor coroutine has registered its mission and not yet removed
    /// it or cleared the dictionary.
    /// </summary>
    public bool IsMeteorPlay
    {
        get
        {
            return _dic_play.Count > 0;
        }
    }
    /// <summary>
    /// Raised for exactly one frame when a chain or a shower finishes, then lowered before the play
    /// state is cleared.
    /// </summary>
    public bool IsMeteorEnd { get; private set; }
    public bool IsMeteorShower
    {
        get
        {
            return _play_ryuuseigun;
        }
    }

    [SerializeField]
    private GameObject _go_guide, _go_animatorMeteor, _go_meteorParent;
    [SerializeField]
    private Text _text_time,_text_meteorName,_text_missionName;

    [SerializeField]
    private Image[] _image_array;
    /// <summary>
    /// Parallel to _image_array: entry i is the KeyImageCheck on image i, filled in Start.
    /// </summary>
    private KeyImageCheck[] _keyimagecheck_array;
    [SerializeField]
    private Color _color_disable;

    [SerializeField]
    private Canvas _canvas;

    [SerializeField]
    private GameObject _go_targetLeft, _go_meteorRight, _go_targetRight;

    [SerializeField]
    private Text[] _text_meteorPad;

    private InputController _input;
    private GlobalWork _gWork;
    private GlobalManager _gManager;

    [SerializeField]
    private RawImage[] _rimg_meteorKeyboard;
    /// <summary>
    /// Cooldown in seconds that blocks new meteors while above zero; StartMeteor sets it to 1, the
    /// shower sets it to 100, and Update counts it down.
    /// </summary>
    public float _play_wait;

    /// <summary>
    /// The mission of the most recent meteor; an older StartMeteor compares against it to learn
    /// whether a newer press took over the chain.
    /// </summary>
    private DefineEnum.GAMEINFO_MIS parentMissionNo;
    /// <summary>
    /// Kept so a newer press can stop the running banner coroutine before starting its own.
    /// </summary>
    private Coroutine coroutineMeteorParent;
    /// <summary>
    /// Cleared in Start when any key's mission is locked and cleared again after the shower, so the
    /// shower can fire at most once per instance and only when all ten keys are unlocked.
    /// </summary>
    private bool isRyuseigun = true;
    /// <summary>
    /// Missions whose meteor is currently flying; a repeat press for a mission already present is
    /// ignored.
    /// </summary>
    private Dictionary<DefineEnum.GAMEINFO_MIS, bool> _dic_play = new Dictionary<DefineEnum.GAMEINFO_MIS, bool>();
    /// <summary>
    /// Distinct missions pressed in the current chain; only emptied when the chain's last meteor
    /// finishes, so its count reaching 7 triggers the shower.
    /// </summary>
    private Dictionary<DefineEnum.GAMEINFO_MIS, bool> _dic_play_cnt = new Dictionary<DefineEnum.GAMEINFO_MIS, bool>();


    /// <summary>
    /// Paired with endPos by index 0 to 9; LeftMeteor uses entry type as a fixed start and end
    /// point during the shower.
    /// </summary>
    Vector2[] startPos = { new Vector2(877, 470), new Vector2(50, 448), new Vector2(846, 239), new Vector2(-296, 490), new Vector2(-73, 413)
        , new Vector2(405, 377), new Vector2(813, -202), new Vector2(813, 21), new Vector2(-625, 471), new Vector2(910, -302) };

    Vector2[] endPos = { new Vector2(-71.39282f, -478.3928f), new Vector2(-858.1746f, -460.1747f), new Vector2(144.8121f, -462.1879f), new Vector2(-883.6174f, -97.61743f), new Vector2(-894.6177f, -408.6178f)
        , new Vector2(-446.3893f, -474.3894f), new Vector2(553.0114f, -461.9886f), new Vector2(325.9412f, -466.0588f), new Vector2(-895.384f, 200.6161f), new Vector2(751.4186f, -460.5814f) };

    private bool _play_ryuuseigun;
    // Use this for initialization
    void Start()
    {
        _input = SingletonMonoBehaviour<InputController>.Instance;
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        _gManager = SingletonMonoBehaviour<GlobalManager>.Instance;

        _go_guide.SetActive(false);

        _go_meteorParent.SetActive(false);


        // The order here must match _image_array, so key i greys out image i; entries 6 to 9 are
        // the four direction keys.
        InputStatus.KeyMap[] keymap = new InputStatus.KeyMap[]
        {
            InputStatus.KeyMap.L1,
            InputStatus.KeyMap.R1,
            InputStatus.KeyMap.L2,
            InputStatus.KeyMap.R2,
            InputStatus.KeyMap.Y,
            InputStatus.KeyMap.X,
            InputStatus.KeyMap.Up,
            InputStatus.KeyMap.Down,
            InputStatus.KeyMap.Left,
            InputStatus.KeyMap.Right
        };

        _keyimagecheck_array = new KeyImageCheck[_image_array.Length];
        for (int i = 0; i < _image_array.Length; i++)
        {
            _keyimagecheck_array[i] = _image_array[i].GetComponent<KeyImageCheck>();
        }

        for (int i = 0; i < keymap.Length; i++)
        {
            if (!CanButtonDown(keymap[i]))
            {
                _image_array[i].color = _color_disable;
                _keyimagecheck_array[i].OnOff = false;
                isRyuseigun = false;
            }
            else
            {

                _keyimagecheck_array[i].OnOff = true;
            }
        }


        // i runs over the direction keys 6 to 9 while j indexes the four pad labels and keyboard
        // images 0 to 3, so _text_meteorPad and _rimg_meteorKeyboard need at least four entries.
        for (int i = 6, j = 0; i < keymap.Length; i++, j++)
        {
            if (!CanButtonDown(keymap[i]))
            {
                _text_meteorPad[j].color = _color_disable;
                _rimg_meteorKeyboard[j].color = _color_disable;
            }
            else
            {
                _text_meteorPad[j].color = Color.white;
                _rimg_meteorKeyboard[j].color = Color.white;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Because this is cleared first, readers of IsMeteor see only the current frame's key
        // state.
        IsMeteor = false;


        // StartCoroutine runs StartMeteor up to its first yield at once, so the first accepted key
        // sets _play_wait to 1 and any later key pressed in the same frame is rejected.
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.L1))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.L1))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.L1)));
        }

        if (_input.Pad(0).IsDown(InputStatus.KeyMap.R1))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.R1))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.R1)));

        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.L2))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.L2))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.L2)));

        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.R2))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.R2))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.R2)));

        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.X))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.X))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.X)));

        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.Y))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.Y))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.Y)));

        }
        //左スティックが絡んでいたら処理しないように（傾けた方向)
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.Up) && !_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftUp))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.Up))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.Up)));
        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.Down) && !_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftDown))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.Down))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.Down)));

        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.Left) && !_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftLeft))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.Left))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.Left)));

        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.Right) && !_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftRight))
        {
            IsMeteor = true;
            if (CanButtonDown(InputStatus.KeyMap.Right))
                StartCoroutine(StartMeteor(GetMissionNo(InputStatus.KeyMap.Right)));

        }

        // Runs after the key checks, so a cooldown set this frame already loses one deltaTime
        // here.
        if (_play_wait > 0f)
        {
            _play_wait -= Time.deltaTime;
        }

    }

    /// <summary>
    /// Fills the banner with the mission's time, localized fallen-star name and mission title, then
    /// fades the parent CanvasGroup in over 0.4 s (rate 2.5), holds for 0.7 s and fades out over
    /// 0.4 s, about 1.5 s in all. If it is stopped midway, alpha stays where it was until the next
    /// call resets it to 0.
    /// </summary>
    IEnumerator StartMeteorParent(DefineEnum.GAMEINFO_MIS missionNo)
    {
        CanvasGroup cg = _go_meteorParent.transform.parent.GetComponent<CanvasGroup>();
        cg.alpha = 0;

        _go_meteorParent.SetActive(true);

        SI_MISSION mis = _gWork.siMission[(int)missionNo];

        _text_time.text = _gManager.GetDisplayTime(mis.u32FallenStarTime);
        _text_meteorName.text = _gWork.localKingText.GetLocaliseText("OT_STR_" + mis.u8FallenStarName.ToString("000"), (int)_gWork.language);

        if (_gWork.language == DefineEnum.LANGUAGE.JAPANESE)
        {
            _text_meteorName.text += _gWork.localKingText.GetLocaliseText("UI_SYS_125", (int)_gWork.language);
        }



        string text_play_str = string.Empty;
        // Missions not listed leave the key empty, and that empty key is still passed to the
        // lookup.
        switch (missionNo)
        {
            case DefineEnum.GAMEINFO_MIS.MAS1:
                text_play_str = "UI_ERT_006";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS2:
                text_play_str = "UI_ERT_007";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS4:
                text_play_str = "UI_ERT_011";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS3:
                text_play_str = "UI_ERT_009";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS5:
                text_play_str = "UI_ERT_012";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS6:
                text_play_str = "UI_ERT_013";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS7:
                text_play_str = "UI_ERT_014";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS8:
                text_play_str = "UI_ERT_015";
                break;
            case DefineEnum.GAMEINFO_MIS.MAS9:
                text_play_str = "UI_ERT_016";
                break;
            case DefineEnum.GAMEINFO_MIS.MTM:
                text_play_str = "UI_ERT_017";
                break;
        }
        _text_missionName.text = _gWork.localKingText.GetLocaliseText(text_play_str, (int)_gWork.language);

        yield return null;

        float anim_time = 0f;

        // anim_time rises by 2.5 per second, so the fade reaches 1 after 0.4 s; alpha is then
        // forced to exactly 1 because the last step can overshoot.
        while (anim_time < 1f)
        {
            anim_time += Time.deltaTime * 2.5f;
            cg.alpha = Mathf.Lerp(0f, 1f, anim_time);

            yield return null;
        }
        cg.alpha = 1f;

        anim_time = 0f;

        while (anim_time < 0.7f)
        {
            anim_time += Time.deltaTime;
            yield return null;
        }

        anim_time = 0;
        while (anim_time < 1f)
        {
            anim_time += Time.deltaTime * 2.5f;
            cg.alpha = Mathf.Lerp(1f, 0f, anim_time);

            yield return null;
        }
        cg.alpha = 0f;
        _go_meteorParent.SetActive(false);

    }

    /// <summary>
    /// Registers the mission, plays its sound, restarts the banner and flies one meteor. When the
    /// meteor ends, the coroutine either closes the whole chain or just removes its own mission,
    /// depending on whether a newer press replaced it.
    /// </summary>
    IEnumerator StartMeteor(DefineEnum.GAMEINFO_MIS missionNo)
    {


        // Rejects a mission already in flight and any press during the cooldown, before anything
        // is registered.
        if (_dic_play.ContainsKey(missionNo) || _play_wait > 0f)
            yield break;
        if (!_dic_play_cnt.ContainsKey(missionNo))
            _dic_play_cnt.Add(missionNo, true);
        _dic_play.Add(missionNo, true);
        // The meteor takes about 1/0.7 ≈ 1.43 s and the cooldown is 1 s, so each next key in a
        // chain must land roughly between 1 s and 1.43 s after the previous one.
        _play_wait = 1f;

        switch (missionNo)
        {
            case DefineEnum.GAMEINFO_MIS.MAS1:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 23);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS2:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 24);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS3:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 25);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS4:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 26);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS5:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 27);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS6:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 28);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS7:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 29);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS8:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 30);
                break;
            case DefineEnum.GAMEINFO_MIS.MAS9:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 31);
                break;
            case DefineEnum.GAMEINFO_MIS.MTM:
                SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 32);
                break;

        }


        parentMissionNo = missionNo;

        // Only one banner shows at a time; the newest press takes it over.
        if (coroutineMeteorParent != null) StopCoroutine(coroutineMeteorParent);

        coroutineMeteorParent = StartCoroutine(StartMeteorParent(missionNo));

        yield return null;

        bool bMeteorChange = false;
        float timeLimit = 10f;
        // Checked after one frame, with the counted set including this press, so the seventh
        // distinct mission sets a long cooldown and cuts its own meteor to 0.2 s before the
        // shower.
        if (_dic_play_cnt.Count == 7 && isRyuseigun)
        {
            _play_wait = 100f;
            bMeteorChange = true;
            timeLimit = 0.2f;

            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 33);


        }

        // Passing type -1 picks a random path; the direction is 1 or -1 with equal odds, since 50
        // of the integers 0 to 99 are even.
        yield return StartCoroutine(LeftMeteor(Random.Range(0, 100) % 2 == 0 ? 1 : -1, -1, timeLimit));

        // Only the newest meteor of a chain, or the shower trigger, closes the chain. An older
        // meteor whose mission no longer matches parentMissionNo takes the else branch.
        if (parentMissionNo == missionNo || bMeteorChange)
        {
            if (bMeteorChange)
            {
                _play_ryuuseigun = true;

                if (coroutineMeteorParent != null) StopCoroutine(coroutineMeteorParent);

                _go_meteorParent.SetActive(false);

                yield return StartCoroutine(LeftMeteor2());

                _play_ryuuseigun = false;

                isRyuseigun = false;

                _play_wait = 100f;
            }


            _dic_play_cnt.Clear();
            IsMeteorEnd = true;

            // The one-frame yield lets other scripts read IsMeteorEnd as true before it is lowered
            // and the play state is reset.
            yield return null;

            IsMeteorEnd = false;

            _dic_play.Clear();
            _play_wait = 0f;

        }
        else
        {
            // Removing only this mission keeps the chain's count in _dic_play_cnt, so the newer
            // meteor continues the chain.
            _dic_play.Remove(missionNo);
        }
    }
    /// <summary>
    /// Returns the angle in degrees of the vector from p1 to p2, measured from the positive x axis;
    /// for p1 (0,0) and p2 (1,1), Atan2(1,1) gives 45.
    /// </summary>
    public float GetAim(Vector2 p1, Vector2 p2)
    {
        float x = p2.x - p1.x;
        float y = p2.y - p1.y;
        float dig = Mathf.Atan2(y, x);
        float angle = dig * Mathf.Rad2Deg;
        return angle;
    }

    /// <summary>
    /// Spawns a meteor under the canvas and lerps it from start to end while anim_time grows by 0.7
    /// per second, then destroys it. Type -1 picks a random path, and 0 to 9 select the fixed
    /// tables. timelimit ends the flight early once it runs out.
    /// </summary>
    IEnumerator LeftMeteor(float direction, int type, float timelimit = 10f)
    {
        GameObject go_meteor_left = Instantiate(_go_animatorMeteor, _canvas.transform);

        ParticleSystem[] ps = go_meteor_left.transform.GetChild(0).GetComponentsInChildren<ParticleSystem>();
        CanvasGroup cg = go_meteor_left.transform.GetChild(0).GetComponent<CanvasGroup>();
        cg.alpha = 0;
        float timeScale = 0;

        Vector2 startPosTmp;
        Vector2 endPosTmp;
        if (type == -1)
        {
            // Int Random.Range excludes 10000, so this branch is taken for 4999 of 10000 values,
            // just under half. It crosses the screen sideways from x = 850·direction, dropping 100
            // to 400 units.
            if (Random.Range(0, 10000) > 5000)
            {

                startPosTmp = new Vector3(850 * direction, Random.Range(0f, 400f), 0);
                endPosTmp = new Vector3(-850 * direction, startPosTmp.y - Random.Range(100f, 400f), 0);
            }
            else
            {
                // The other random path falls from the top edge (y 430) to the bottom edge (y
                // -430), drifting 100 to 850 units against direction.
                startPosTmp = new Vector3(Random.Range(0f, 850f) * direction, 430, 0);
                endPosTmp = new Vector3(startPosTmp.x - Random.Range(100f, 850f) * direction, -430, 0);
            }
            go_meteor_left.transform.localScale = _go_animatorMeteor.transform.localScale;
            timeScale = 0.7f;
        }
        else
        {
            startPosTmp = new Vector3(startPos[type].x, startPos[type].y, 0);
            endPosTmp = new Vector3(endPos[type].x, endPos[type].y, 0);

            go_meteor_left.transform.localScale = _go_animatorMeteor.transform.localScale * 0.8f;
            timeScale = 0.7f;
        }




        // The angle from the end point back to the start point turns the object so that its local
        // x axis points back along the trail.
        float angle = GetAim(endPosTmp, startPosTmp);
        go_meteor_left.transform.rotation = Quaternion.Euler(0f, 0f, angle);
        go_meteor_left.SetActive(true);

        float anim_time = 0f;

        bool bRum = false;



        // timelimit is decremented before any movement, so with 0.2 s the loop stops after about
        // 0.2 s, long before anim_time reaches 1.
        while (anim_time < 1f)
        {
            timelimit -= Time.deltaTime;
            if (timelimit <= 0f)
                break;


            if (anim_time <= 0.2f)
            {
                cg.alpha = anim_time * 5;
            }
            if (anim_time >= 0.8f)
            {
                cg.alpha = (1f - anim_time) * 5;
            }
            // Particle emitters stop at 40% of the flight, so the trail dies out before the meteor
            // fades.
            if (anim_time >= 0.4f && !bRum)
            {
                for (int i = 0; i < ps.Length; i++)
                {
                    ps[i].Stop();
                }
                bRum = true;
            }

            go_meteor_left.transform.localPosition = Vector2.Lerp(startPosTmp, endPosTmp, anim_time);

            yield return null;

            // Advanced after the yield, so the first frame is drawn at the exact start point with
            // alpha 0.
            anim_time += Time.deltaTime * timeScale;
        }

        DestroyImmediate(go_meteor_left);
    }

    /// <summary>
    /// Fires twenty fixed-path meteors on a timetable and finishes when the last one lands, which
    /// the shower code waits for before resetting.
    /// </summary>
    IEnumerator LeftMeteor2()
    {
        // Times are seconds since the shower began and must stay sorted, because the scan below
        // stops at the first entry still in the future. Repeated values, such as the three at 0.8,
        // launch together.
        float[] timeList = { 0, 0.2f, 0.4f, 0.6f, 0.8f, 0.8f, 0.8f, 1f, 1.2f, 1.4f, 2, 2.2f, 2.4f, 2.6f, 2.8f, 2.8f, 2.8f, 3f, 3.2f, 3.4f };
        float time = 0;
        int num = 0;
        while (num < 20)
        {
            time += Time.deltaTime;
            int i;
            // Every entry whose time has passed this frame is launched, so a long frame can start
            // several at once. i % 10 makes entries 10 to 19 replay table paths 0 to 9.
            for (i = num; i < 20 && timeList[i] <= time; i++)
            {
                if (i == 19)
                {
                    // Only the last meteor is awaited. Earlier ones started sooner with the same
                    // speed, so they are already done or finishing when it lands.
                    yield return StartCoroutine(LeftMeteor(1f, i % 10, 10f));
                }
                else
                {
                    StartCoroutine(LeftMeteor(1f, i % 10, 10f));
                }
            }
            num = i;
            yield return null;
        }
    }

    /// <summary>
    /// A key is usable only when its mission has a clear count of at least 1 and a fallen-star
    /// count of at least 1. The mission enum value is used directly as the siMission index.
    /// </summary>
    bool CanButtonDown(InputStatus.KeyMap key)
    {
        DefineEnum.GAMEINFO_MIS mission = GetMissionNo(key);

        if (_gWork.siMission[(int)mission].u16ClearCount < 1)
        {
            return false;
        }

        if (_gWork.siMission[(int)mission].u8FallenStarCount < 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Maps each of the ten meteor keys to a mission; any other key falls back to MAS1.
    /// </summary>
    DefineEnum.GAMEINFO_MIS GetMissionNo(InputStatus.KeyMap key)
    {
        DefineEnum.GAMEINFO_MIS missionNo = DefineEnum.GAMEINFO_MIS.MAS1;
        switch (key)
        {
            case InputStatus.KeyMap.L1:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS1;
                break;
            case InputStatus.KeyMap.R1:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS2;
                break;
            case InputStatus.KeyMap.L2:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS3;
                break;
            case InputStatus.KeyMap.R2:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS4;
                break;
            case InputStatus.KeyMap.Up:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS5;
                break;
            case InputStatus.KeyMap.Y:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS6;
                break;
            case InputStatus.KeyMap.X:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS8;
                break;
            case InputStatus.KeyMap.Left:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS7;
                break;
            case InputStatus.KeyMap.Down:
                missionNo = DefineEnum.GAMEINFO_MIS.MAS9;
                break;
            case InputStatus.KeyMap.Right:
                missionNo = DefineEnum.GAMEINFO_MIS.MTM;

                break;
        }

        return missionNo;
    }
}
