/*
 * Runs the spot detail screen, a set of spot entries that are each locked unless a mono of that
 * spot has been caught. Start marks the locks and greys out locked entries. Update reapplies the
 * remembered cursor index and routes input: return to the collection top, cancel back to spot
 * selection, confirm into the mono list, or otherwise the base Selector's cursor handling.
 * SetSelectable moves the cursor, refreshes the caught count, rate and crown, and stores the index
 * in the static saveSelectable for areaNo. The _startedNextScene flag blocks input and cursor
 * changes while a transition coroutine waits 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyGame;

//****************************************************************
//
// スポット詳細画像画面処理
//
//****************************************************************

/// <summary>
/// スポット詳細画像画面処理
/// </summary>
public class SpotDetail : Selector
{
    #region member variables

    [SerializeField]
    private GameObject _spotScene;      // スポット選択画面
    [SerializeField]
    private GameObject _mySpot;         // 自分の場所取り画面

    [SerializeField]
    private GameObject _cursor;         // カーソル
    [SerializeField]
    private SpotDetailSelectable[] _selectables;       // スポットのベースだけだし

    [SerializeField]
    private Image _image_crawn;                 // クラウン画像
    [SerializeField]
    private Text _text_monoCount;               // モノ捕まえた数表示
    [SerializeField]
    private Text _text_monoRate;                // モノ捕まえた割合表示
    [SerializeField]
    private Text _text_title;                   // タイトル部分テキスト

    [SerializeField]
    private Color _color_disable;               // 鍵がかかっている事を表す色

    /// <summary>
    /// Used as an index into saveSelectable, so it must be 0, 1 or 2.
    /// </summary>
    [SerializeField]
    private int areaNo;                         // テクスチャの場所

    // 他インスタンス参照
    public SpotScene _go_spotScene;

    // プライベート変数
    private SpotDetailSelectable _nowSelectable;                // 現在カーソルが動作中のアレ
    private InputController _input;
    private GlobalWork _gWork;

    // フラグ系
    private bool _startedNextScene;
    /// <summary>
    /// Static, so the last cursor index for each area survives scene loads and is shared by every
    /// instance. CancelDown resets the entry to 0.
    /// </summary>
    public static int[] saveSelectable = new int[3];   // intの配列
    /// <summary>
    /// Set true in OnEnable and Start and never cleared, so from then on Update restores the stored
    /// index every frame.
    /// </summary>
    bool isSetSelectable;

    #endregion

    #region Unity standard function

    private void Awake()
    {
        isSetSelectable = false;

        _text_monoCount.text = string.Empty;
        _text_monoRate.text = string.Empty;
        _image_crawn.enabled = false;
    }

    private void Start()
    {
        base.Start();

        _input = SingletonMonoBehaviour<InputController>.Instance;
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        foreach(var param in _selectables)
        {
            // Lock state is computed only here, once per object.
            param.locked = GetSpotLock(param.spotID);

            param.image_hatena.gameObject.SetActive(false);
            if(param.locked)
            {
                param.image_hatena.gameObject.SetActive(true);
                param.image_icon.color = _color_disable;
                param._textSpotName.color = _color_disable;
            } else
            {
                param._textSpotName.color = Color.white;
            }
        }

        _text_title.text = "<size=36>" + _gWork.localKingText.GetLocaliseText("UI_NIC_005", (int)_gWork.language) + "</size>・<size=46>" + _gWork.localKingText.GetLocaliseText("UI_NIC_001", (int)_gWork.language) + "</size>";


        // SetSelectable is handed to the base Selector through SetEvent.
        SetEvent(SetSelectable);

        // Pending input on pad 0 is cleared so that a press still held from the previous screen is
        // not taken as a choice here.
        _input.Pad(0).RequestClear();

        isSetSelectable = true;
    }

    private void OnEnable()
    {
        isSetSelectable = true;        
    }

    private void Update()
    {
        if(isSetSelectable)
        {
            // SetSelectable writes the index back into saveSelectable, so reapplying it each frame
            // keeps the cursor where it was last put. The move SE plays only when the entry
            // actually changes. This also ensures _nowSelectable is set before the locked check
            // below.
            ISelectable tmp = _selectables[saveSelectable[areaNo]];
            SetSelectable(tmp);
        }

        // 入力系の処理    
        if (_input != null && !_startedNextScene)
        {
            // やめる
            if (_input.Pad(0).IsDown(InputStatus.KeyMap.Start))
            {
                _go_spotScene.ReturnCollectionTop();
            }
            // 戻る
            else if (_input.IsChancelDown(0))
            {
                StartCoroutine(CancelDown());
            }
            // スポット決定
            else if (_input.IsSelectDown(0, false) && !_nowSelectable.locked && !_startedNextScene)
            {
                StartCoroutine(SceneChange());
            }
            // それ以外の時は、親クラスでカーソル処理
            else
            {
                // Also reached when select is pressed on a locked spot, so that press only feeds
                // the base cursor handling.
                base.Update();
            }
        }
    }
    #endregion

    #region public function

    // スポットのID見て開放しているか勘合
    public bool GetSpotLock(string spotID)
    {
        // monoName.list and siGame.u8SwMonoCatch are indexed in parallel. A spot opens as soon as
        // any mono whose SPOT_ID exactly equals spotID has its flag at 1. An empty list, or no
        // catch, leaves it locked.
        for( int i = 0; i < _gWork.monoName.list.Count; ++i)
        {
            Entity_mononame.Param param = _gWork.monoName.list[i];
            if (spotID.Equals(param.SPOT_ID) && _gWork.siGame.u8SwMonoCatch[i] == 1)
            {
                return false;
            }
        }

        return true;
    }

    // スポット決定or現在カーソルが当たっている場所をクリック
    public void ButtonClick(ISelectable _iSelectable)
    {
        // 現在カーソルがあたっているスポットのクリックボタンを押したら
        if (_nowSelectable.name.Equals(_iSelectable.name))
        {
            // A click on the entry already under the cursor, matched by name, acts as confirm. It
            // is ignored if the spot is locked or a transition is already under way.
            if (!_nowSelectable.locked && !_startedNextScene)
            {
                StartCoroutine(SceneChange());
            }
        }
        else
        {
            // Clicking any other entry only moves the cursor there.
            SetSelectable(_iSelectable);
        }
    }

    public void SetSelectable(ISelectable _iSelectable)
    {
        // Ignored during a transition, and before Start has fetched GlobalWork.
        if (_startedNextScene || _gWork == null)
        {
            return;
        }

        // 切り替え時SE
        SpotDetailSelectable _selectable = (SpotDetailSelectable)_iSelectable;
        // The cast above requires every entry passed in to be a SpotDetailSelectable. The SE and
        // the rotation hand-over happen only when the selection changes, not on the first call or
        // on a repeat.
        if (_nowSelectable != null && _nowSelectable != _selectable)
        {
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank,
                                                                    (int)SoundController.eCommonSEId.CURSOR_MOVE);
            _nowSelectable.SetActiveRotate(false);
        }
        _selectable.SetActiveRotate(true);
        _nowSelectable = _selectable;

        // カーソルを対象のオブジェクトの位置に持ってく
        _cursor.transform.position = _nowSelectable.transform.position;

        // 対象のスポットが鍵がかかっていたら表示しない
        bool locked = _nowSelectable.locked ? false : true;
        // The cursor is hidden over locked spots.
        _cursor.gameObject.SetActive(locked);

        // スポットの全モノ数と捕まえたモノ数を調べる
        int monoAll = 0;
        int monoCount = 0;
        for (int i = 0; i < _gWork.monoName.list.Count; ++i)
        {
            Entity_mononame.Param param = _gWork.monoName.list[i];
            // Counting uses a prefix match, so monos whose SPOT_ID begins with this spotID count
            // too, unlike the exact match in GetSpotLock.
            if (param.SPOT_ID.StartsWith(_selectable.spotID))
            {
                ++monoAll;
                if (_gWork.siGame.u8SwMonoCatch[i] == 1)
                {
                    ++monoCount;
                }
            }
        }
        _nowSelectable.monoCount = monoCount;
        // The count is padded to four digits, e.g. 12 becomes "0012", followed by a localised
        // suffix.
        _text_monoCount.text = string.Format("{0:0000}", monoCount) + _gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)_gWork.language);
        // The rate is truncated, not rounded: 3 caught of 8 gives 37.5, shown as "037".
        int rate = (int)((float)monoCount / (float)monoAll * 100f);
        _text_monoRate.text = rate.ToString("000") + _gWork.localKingText.GetLocaliseText("UI_SYS_074", (int)_gWork.language);

        // The crown appears once every mono counted above has been caught.
        _image_crawn.enabled = (monoCount >= monoAll);


        // 保存したidxに現在場所指定
        for ( int i = 0; i < _selectables.Length; ++i)
        {
            // Matches by reference. If the entry is not in _selectables, the stored index is left
            // unchanged.
            if( _selectables[i] == _iSelectable )
            {
                saveSelectable[areaNo] = i;
                break;
            }
        }
        SetISelectable(_iSelectable);
    }
    #endregion

    #region Coroutine
    private IEnumerator SceneChange()
    {
        if(!_startedNextScene)
        {
            // Setting the flag first stops Update, ButtonClick and SetSelectable from acting
            // during the 0.3 second wait.
            _startedNextScene = true;
            _nowSelectable.StartAnime();
            // SE再生
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank,
                                                                    (int)SoundController.eCommonSEId.KETTEI);

            yield return new WaitForSeconds(0.3f);

            // The chosen spot is passed on through MonoScene's static fields, which outlive the
            // scene load below.
            MonoScene.targetID = _nowSelectable.spotID;
            MonoScene.spotID_display = _nowSelectable.spotID_diaplay;
            MonoScene.type = MonoScene.Type.SPOT;
            MonoScene.monoCount = _nowSelectable.monoCount;
            // シーン遷移
            SceneManager.LoadScene("UI_Collection_Mono");
        }
    }
    private IEnumerator CancelDown()
    {
        if (!_startedNextScene)
        {
            // Blocks input during the SE wait. The flag is cleared again before the objects are
            // switched, so the screen responds the next time it is shown.
            _startedNextScene = true;
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank,
                                                                    (int)SoundController.eCommonSEId.KYANCEL);          // SE再生

            yield return new WaitForSeconds(0.3f);
            // 記憶していたら0に戻す
            saveSelectable[areaNo] = 0;
            _startedNextScene = false;
            _spotScene.SetActive(true);
            _mySpot.SetActive(false);
        }
    }
    #endregion
}
