/*
 * Runs a collection screen that shows monos as a paged grid of framed 3D models, with one enlarged
 * view of the selected mono that can be rotated and zoomed. Before this scene loads, the static
 * type and targetID choose a mode. Start parses targetID and builds the filtered, sorted
 * _listMonoDisplay through GetSortTable and AddEntityMono, then WaitItemSetting runs LoadMonoModel
 * for page 1. LoadMonoModel clones each entry's model, or a secret silhouette when the mono is not
 * caught, in front of its own MonoOnlyCamera, and setMonoDetail clones the selection again for the
 * large view and fills in the detail texts. Update handles lighting, leaving the scene, opening a
 * parent's child list, rotation and zoom, while inputUpdate moves the cursor through rows of five
 * frames and _loadedMode blocks it during loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using PMod;
using PMod.Save;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// The static fields type, targetID and spotID_display must be set before this scene loads. Start
/// and Update read them, and Update calls targetID.Equals, so a null targetID throws.
/// </summary>
public class MonoScene : MonoBehaviour
{
    /// <summary>
    /// Display mode. It picks which Divide method Start runs, which detail window is active, and
    /// which set of text fields setMonoDetail fills.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// SIZE uses objDetailWindow2 and the fields ending in 2, which include a spot line; the
        /// other two modes use objDetailWindow.
        /// </summary>
        SIZE,
        SPOT,
        CATEGORY,
    }

    /// <summary>
    /// 表示用データ
    /// </summary>
    public class MonoDisplay
    {
        /// <summary>モノ番号&Mono_idの文字列</summary>
        public string monoID;

        /// <summary>カテゴリ名の文言ID</summary>
        public string categoryID;

        /// <summary>場所名の文言ID</summary>
        public string spotID;

        /// <summary>サイズの文言ID</summary>
        public string sizeID;

        /// <summary>レアデータかどうか</summary>
        public bool rare;
    }

    #region SerializeField
    /// <summary>
    /// プレハブから持って来るカメラ
    /// </summary>
    [SerializeField] Camera sceneCamera;

    /// <summary>
    /// カメラでとったもの
    /// </summary>
    RenderTexture texCapture;

    /// <summary>
    /// フレームのカーソルのImage
    /// </summary>
    [SerializeField] Image _image_selectCursor;

    /// <summary>
    /// 表示用のフレーム
    /// </summary>
    [SerializeField] FrameMono[] _frameMonoS;

    /// <summary>
    /// ライティング用
    /// </summary>
    [SerializeField] GameObject objLight = null;
    /// <summary>
    /// Update uses this light in place of objLight when targetID is "OT_CTG_075", and deactivates
    /// whichever of the two lights is not in use.
    /// </summary>
    [SerializeField] GameObject objLight2 = null;

    /// <summary>
    /// モノ名
    /// </summary>
    [SerializeField] Text _text_name;

    /// <summary>
    /// 文言
    /// </summary>
    [SerializeField] Text _text_categoryOrLocation;

    /// <summary>
    /// サイズ表示欄
    /// </summary>
    [SerializeField] Text _text_size;

    /// <summary>
    /// コメント表示部分
    /// </summary>
    [SerializeField] Text _text_comment;

    /// <summary>
    /// 線
    /// </summary>
    [SerializeField] Text _text_line;

    /// <summary>
    /// ラベル
    /// </summary>
    [SerializeField] Text _text_label;

    /// <summary>
    /// SetupLongLabelText fills this header with localized pieces and the zero-padded caught count.
    /// </summary>
    [SerializeField] Text _text_longLabel;

    /// <summary>
    /// モノ名(サイズ表示用)
    /// </summary>
    [SerializeField] Text _text_name2;

    /// <summary>
    /// 文言
    /// </summary>
    [SerializeField] Text _text_categoryOrLocation2;

    /// <summary>
    /// 場所
    /// </summary>
    [SerializeField] Text _text_spot2;

    /// <summary>
    /// サイズ表示欄
    /// </summary>
    [SerializeField] Text _text_size2;

    /// <summary>
    /// コメント表示部分
    /// </summary>
    [SerializeField] Text _text_comment2;

    /// <summary>
    /// 線
    /// </summary>
    [SerializeField] Text _text_line2;

    /// <summary>
    /// ラベル
    /// </summary>
    [SerializeField] Text _text_label2;
    
    /// <summary>
    /// 名前欄の左側
    /// </summary>
    [SerializeField] Image _image_nameLeft;

    /// <summary>
    /// 名前欄の右側
    /// </summary>
    [SerializeField] Image _image_nameRight;

    /// <summary>
    /// 名前欄の左側(サイズ表示用)
    /// </summary>
    [SerializeField] Image _image_nameLeft2;

    /// <summary>
    /// 名前欄の右側(サイズ表示用)
    /// </summary>
    [SerializeField] Image _image_nameRight2;

    /// <summary>
    /// ページめくり用
    /// </summary>
    [SerializeField] LRPageEffecter _lrPageEffecter;

    /// <summary>
    /// モノ表示
    /// </summary>
    [SerializeField] RawImage _rImage_view;
    /// <summary>
    /// This prefab is instantiated once for each frame in LoadMonoModel and once for the large view
    /// in setMonoDetail. Each instance renders into its own element of renderTexture.
    /// </summary>
    [SerializeField] GameObject _pre_monoOnlyCamera;

    /// <summary>
    /// モノ表示時の拡大率
    /// </summary>
    [SerializeField] Scrollbar _scrollBar_view;

    /// <summary>
    /// 拡大率バーのハンドル
    /// </summary>
    [SerializeField] Image _image_scrollBarHandle;

    /// <summary>
    /// 詳細ウィンドウ
    /// </summary>
    [SerializeField] GameObject objDetailWindow = null;

    /// <summary>
    /// 詳細ウィンドウ(サイズ表示用)
    /// </summary>
    [SerializeField] GameObject objDetailWindow2 = null;
    #endregion

    /// <summary>
    /// ゲートのドロップモノの登録確認
    /// </summary>
    private List<int> sTj_MonoParentFlag;

    /// <summary>表示モードの種類</summary>
    public static Type type = MonoScene.Type.SIZE;

    /// <summary>表示する分類のID</summary>
    public static string targetID;

    /// <summary> 現在解放されているモノの数(カテゴリ選択のとき使用) </summary>
    public static int monoCount = 0;

    /// <summary> モノ場所表示にTJmonoを表示するために使用 </summary>
    public static string spotID_display;

    /// <summary> ドロップモノの数を数えるためのもの </summary>
    private Dictionary<int, int> dicChildNum;

    /// <summary> ドロップモノの登録数を数えるためのもの </summary>
    private Dictionary<int, int> dicCompNum;

    /// <summary> モノロードしたアセットの格納用(重複ロードするとエラーが出るので)</summary>
    Dictionary<string, GameObject> dicLoadModel;

    /// <summary> GlobalWork </summary>
    GlobalWork _gWork;

    /// <summary> InputController </summary>
    MyGame.InputController _input;

    /// <summary> InputController(UI用) </summary>
    UIInputController _uiInput;

    /// <summary> GlobalManager </summary>
    GlobalManager _gMan;

    #region 雑魚寝部屋(ジャングル)の背景について
    /// <summary> ジャングル用の背景を表示するためのPlane用のオブジェクト用 </summary>
    [SerializeField] GameObject jungleBoard = null;

    /// <summary> ↑のオブジェクトに使用するマテリアル(なぜかアセットバンドルに入れるとちゃんと機能しない) </summary>
    [SerializeField] Material matJungle = null;
    #endregion

    /// <summary>
    /// シークレットモノの表示用モデル
    /// </summary>
    Transform transSecretMono;

    /// <summary>
    /// むだな処理を省くためのやつ
    /// </summary>
    private int _oldFrameIndex;

    /// <summary>
    /// Set to true when WaitItemSetting starts and back to false when its LoadMonoModel run
    /// finishes.
    /// </summary>
    bool isWaitItemSetting;
    /// <summary>
    /// Source of the per-mono counts that LoadMonoModel formats into each frame's
    /// categoryOrLocation text.
    /// </summary>
    ObjectCountsSave objectCountsSave = ObjectCountsSave.Instance;


    /// <summary>
    /// The zoom value that ClearMonoDetail and setMonoDetail reset to. Through SetScrollBar, 0.5
    /// gives orthographicSizeRatio 0.3 + 0.5 × 1.4 = 1.0 and a scrollbar value of 0.5.
    /// </summary>
    const float defaultViewSize = 0.5f;


    /// <summary>
    /// The L2/R2 handlers in Update keep this zoom value between 0 and 1, and it is reset to
    /// defaultViewSize whenever details are shown or cleared.
    /// </summary>
    private float _viewSize = 5;
    /// <summary>
    /// setMonoDetail sets this to 1, or for the 1695–1717 index range to a / 5, where a is twice
    /// the OujiSize entry.
    /// </summary>
    private float frameScaleMul = 1;
    /// <summary>
    /// Reset to zero for each new selection, and set to the model's Euler angles after each
    /// right-stick rotation in Update.
    /// </summary>
    Vector3 _viewRot = new Vector3(0, 0, 0);

    /// <summary>
    /// Gate for cursor movement in inputUpdate. WaitTime clears it for 0.2 seconds, and releasing
    /// every button sets it again at once.
    /// </summary>
    bool _canInput = true;

    /// <summary>
    /// GetSortTable counts the caught non-parent entries that match the filter into this value, and
    /// SetupLongLabelText prints it with four digits.
    /// </summary>
    private int getMonoCount = 0;

    /// <summary> 表示開始までの待ちフレーム数 </summary>
    int waitUpdate;

    /// <summary> モノIDとモノ番号の対応 </summary>
    Dictionary<string, int> dicMonoNameIndex;

    /// <summary> 各フレームの描画先 </summary>
    RenderTexture[] renderTexture;

    /// <summary> 前回クリックしたフレーム番号 </summary>
    int beforeMonoClickIndex;


    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        // The cursor stays hidden until LoadMonoModel has placed it on the selected frame.
        _image_selectCursor.gameObject.SetActive(false);

        //子どもモノを開く用
        isChildCategory = false;

        // Set to true only while WaitItemSetting is running.
        isWaitItemSetting = false;

        // 子どもモノ用の親モノフラグ
        sTj_MonoParentFlag = new List<int>();

        // -1 means no frame has been enlarged yet, so setMonoDetail has no previous frame to
        // shrink back to 150×150.
        _oldFrameIndex = -1;

        // Cached singletons. The UI input wrapper is built on the same InputController.
        _gWork = GlobalWork.Instance;
        _input = MyGame.InputController.Instance;
        _uiInput = new UIInputController(_input);

        _gWork.ReleaseTvMaterial();

        // OnPostRender blits into this 480×270 ARGB32 target with a 24-bit depth buffer and
        // attaches it to the TV material.
        texCapture = new RenderTexture(480, 270, 24, RenderTextureFormat.ARGB32);
        texCapture.Create();

        // There are 21 targets. LoadMonoModel gives frame i renderTexture[i], and the large view
        // always uses renderTexture[20], so the frame count must stay at 20 or below.
        renderTexture = new RenderTexture[21];
        for (int i = 0; i < renderTexture.Length; i++)
        {
            // Each frame texture is 256×256 with a 24-bit depth buffer.
            renderTexture[i] = new RenderTexture(256, 256, 24);
            renderTexture[i].Create();
        }
        // Alpha 0 keeps the large view and every frame image invisible until Update assigns
        // renderTexture[20] and sets alpha to 1.
        _rImage_view.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
        for (int i = 0; i < _frameMonoS.Length; i++)
        {
            FrameMono frameMono = _frameMonoS[i];
            frameMono._rImage.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// ゲーム開始時の処理
    /// </summary>
    IEnumerator Start()
    {
        // Maps each MONO_ID to its position in the monoName list. Dictionary.Add throws if two
        // entries share an ID, and GetMonoIndex falls back to 0 for unknown IDs.
        dicMonoNameIndex = new Dictionary<string, int>();
        for (int i = 0; i < _gWork.monoName.list.Count; i++)
        {
            Entity_mononame.Param monoName = _gWork.monoName.list[i];
            dicMonoNameIndex.Add(monoName.MONO_ID, i);

        }

        // _loadedMode blocks cursor movement in inputUpdate until LoadMonoModel finishes.
        // waitUpdate delays showing the large view by one extra Update.
        _loadedMode = true;
        waitUpdate = 1;

        // テキスト消しておく
        foreach (FrameMono frameMono in _frameMonoS)
        {
            frameMono._rImage.gameObject.SetActive(false);
            frameMono._image_rare.gameObject.SetActive(false);
        }

        // The mode decides which detail window is visible and how targetID is parsed into a
        // filter.
        switch (type)
        {
            case Type.SIZE:
                objDetailWindow.SetActive(false);
                objDetailWindow2.SetActive(true);
                DevideSize();
                break;

            default:
                objDetailWindow.SetActive(true);
                objDetailWindow2.SetActive(false);

                if (type == Type.SPOT)
                {
                    DivideSpot();
                }
                else
                {
                    DivideCategory();
                }
                break;
        }

        // レアモノ文言取得
        _rareLabel = _gWork.localKingText.GetLocaliseText("UI_NIC_037", (int)_gWork.language);

        _gMan = GlobalManager.Instance;

        // The secret silhouette model must be loaded before LoadMonoModel runs, because every
        // uncaught entry and every secret selection clones it.
        transSecretMono = GetModel("SECRET");

        // Begins loading page 1. WaitItemSetting resets the page state and then waits for
        // LoadMonoModel.
        StartCoroutine(WaitItemSetting());

        yield return null;
    }



    /// <summary>
    /// モデルを破壊するのと、カメラの表示を消す（flase）にする
    /// </summary>
    void DestoryOldModel()
    {
        // The models are deactivated and their references dropped, not destroyed. The "go" and
        // rare badges are hidden and rotation is stopped.
        foreach (FrameMono _frameMono in _frameMonoS)
        {
            if (_frameMono.go_model != null)
            {
                _frameMono.go_model.SetActive(false);
                _frameMono.go_model = null;
            }

            _frameMono._image_go.gameObject.SetActive(false);
            _frameMono._image_rare.gameObject.SetActive(false);
            _frameMono.isRotate = false;
        }

        // A culling mask of 0 makes every frame camera render nothing until LoadMonoModel gives it
        // a new model.
        foreach (MonoOnlyCamera moCameraView in _list_mono)
        {
            moCameraView._camera.cullingMask = 0;
        }
    }

    /// <summary>
    /// モノのアセットとかを作る前の処理（それを用意するまでスタートしない）
    /// </summary>
    IEnumerator WaitItemSetting()
    {
        // Marks the load as in progress until LoadMonoModel completes.
        isWaitItemSetting = true;

        ClearMonoDetail();

        DestoryOldModel();
        // Recording page 1 as current makes a later OnPageChanged(1) a no-op, so the page is not
        // loaded twice.
        _beforePage = 1;
        // Stops any pending WaitTime or LoadMonoModel coroutine so that a load that is still
        // running cannot fill the frames after this one.
        StopAllCoroutines();
        DestoryOldModel();

        // With _firstCursor false, the first setMonoDetail after loading only arms the cursor. It
        // plays no sound and does not move the cursor.
        _firstPage = true;
        _firstCursor = false;

        // isWaitItemSetting is cleared only after the whole page has loaded.
        yield return StartCoroutine(LoadMonoModel(_beforePage));
        isWaitItemSetting = false;

    }

    /// <summary>
    /// Builds the header in this order: the UI_NIC_002 text, a space, the four-digit caught count
    /// (12 becomes "0012"), the UI_SYS_056 text, then the texts for textID and fixedID, each
    /// followed by "・". getMonoCount must already be set, so this runs after GetSortTable.
    /// </summary>
    void SetupLongLabelText(string fixedID, string textID)
    {
        _text_longLabel.text = _gWork.localKingText.GetLocaliseText("UI_NIC_002", (int)_gWork.language);
        _text_longLabel.text += " ";
        _text_longLabel.text += getMonoCount.ToString("D4");
        _text_longLabel.text += _gWork.localKingText.GetLocaliseText("UI_SYS_056", (int)_gWork.language);
        _text_longLabel.text += "・";
        _text_longLabel.text += _gWork.localKingText.GetLocaliseText(textID, (int)_gWork.language);
        _text_longLabel.text += "・";
        _text_longLabel.text += _gWork.localKingText.GetLocaliseText(fixedID, (int)_gWork.language);
        _text_longLabel.text += "・";
    }

    /// <summary>
    /// ソートテーブルの作成
    /// </summary>
    /// <param name="sortType">ソートする項目(サイズ or 場所 or カテゴリ)</param>
    /// <param name="parentIndex">親モノのソート用</param>
    void GetSortTable(int sortType, int check, int parentIndex = -1, int subType = -1, int subCheck = -1)
    {
        // MonoGroupTable is read as six ints per mono index. sortType and subType choose the
        // columns compared with check and subCheck, column 2 doubles as the parent flag, and
        // column 4 is the ordering key.
        _listMonoDisplay = new List<MonoDisplay>();

        List<int> sTmp_List = new List<int>();

        // The counts are rebuilt only for a top-level listing. A child listing (parentIndex set)
        // reuses the counts from the earlier top-level pass, which LoadMonoModel and setMonoDetail
        // read.
        if (parentIndex == -1)
        {
            dicChildNum = new Dictionary<int, int>();
            dicCompNum = new Dictionary<int, int>();
        }

        getMonoCount = 0;

        for (int i = 0; i < Define.MONO_IDX_COUNT; i++)
        {
            // The parent index comes from native mono data, and 0 means the mono has no parent.
            int u8Parent = SimulationNativeMethods.GetMonoDataConstParent(i);

            // A value of -1 in column 2 marks the index as a parent. In size mode column 2 is also
            // the sort column, so with check 0 or more these rows never match.
            int flag = MonoGroup.MonoGroupTable[i * 6 + 2];

            // Parent-marked indexes are always recorded in sTj_MonoParentFlag. In a child listing
            // they are then skipped.
            if (flag == -1)
            {
                if (!sTj_MonoParentFlag.Contains(i)) sTj_MonoParentFlag.Add(i);

                // 子どもモノモードの場合は飛ばす
                if (parentIndex != -1) continue;
            }

            // 親のフラグが立っていなかったら登録
            if (u8Parent != 0 && !sTj_MonoParentFlag.Contains(u8Parent)) sTj_MonoParentFlag.Add(u8Parent);

            // 親がいる かつ ソートキーがすでに回収していないもの
            if (subType == -1 || MonoGroup.MonoGroupTable[i * 6 + subType] == subCheck)
            {
                // The entry is kept only when its sortType column equals check.
                if (MonoGroup.MonoGroupTable[i * 6 + sortType] != check)
                {
                    // 何もしない
                }
                // 子どももソートキーを満たしている
                else
                {
                    // Top-level listing: it counts caught entries, fills the per-parent totals,
                    // and decides which entries are listed.
                    if (parentIndex == -1)
                    {
                        // 子どもモノを数えている
                        if (flag != -1)
                        {
                            // Parent-marked rows are not counted. Any nonzero catch value counts
                            // here, while the per-parent tally below needs the value to be exactly
                            // 1.
                            if (_gWork.siGame.u8SwMonoCatch[i] != 0) getMonoCount++;
                        }

                        // Every matching index gets zero entries, so later lookups by index find a
                        // value.
                        if (!dicChildNum.ContainsKey(i)) dicChildNum.Add(i, 0);
                        if (!dicCompNum.ContainsKey(i)) dicCompNum.Add(i, 0);

                        // Each matching child raises its parent's totals. For example, three
                        // matching children of which two are caught leave dicChildNum at 3 and
                        // dicCompNum at 2.
                        if (u8Parent != 0)
                        {
                            if (!dicChildNum.ContainsKey(u8Parent)) dicChildNum.Add(u8Parent, 0);
                            if (!dicCompNum.ContainsKey(u8Parent)) dicCompNum.Add(u8Parent, 0);

                            // 登録されていればカウントをアップ
                            if (_gWork.siGame.u8SwMonoCatch[i] == 1) dicCompNum[u8Parent]++;

                            // 総数カウントをアップ
                            dicChildNum[u8Parent]++;
                        }


                        // カテゴリが違う　かつ　カテゴリ分けする　かつ　そもそも親モノじゃない　かつ　Dropモノが出現しているか
                        if (subType == -1 && type == Type.CATEGORY && u8Parent != i && u8Parent != 0)
                        {
                            // 何もしない
                        }
                        else
                        {
                            // Listed entries: all entries outside top-level category mode, and in
                            // category mode only those that have no parent or are their own
                            // parent. Other children are reached through their parent.
                            sTmp_List.Add(i);

                        }
                    }
                    else
                    {
                        // 親が違うのはダメ
                        if (u8Parent != parentIndex)
                        {

                        }
                        else
                        {
                            // Child listing: only entries whose parent equals parentIndex are
                            // counted and listed.
                            if (flag != -1)
                            {
                                if (_gWork.siGame.u8SwMonoCatch[i] != 0) getMonoCount++;
                            }

                            sTmp_List.Add(i);
                        }
                    }
                }
            }
        }

        // ソート開始
        for (int i = 0; i < sTmp_List.Count; i++)
        {
            // 親用ソートだと親用ソートの下に置いてあるといけないので
            for (int j = i + 1; j < sTmp_List.Count; j++)
            {
                // Exchange sort, ascending by column 4. Because && binds tighter than ||, a child
                // listing never swaps a pair that involves parentIndex, so the parent stays at its
                // place. Keys [7,3,5] become [3,7,5] and then [3,5,7].
                if ((parentIndex == -1 || sTmp_List[i] != parentIndex && sTmp_List[j] != parentIndex)
                    && MonoGroup.MonoGroupTable[sTmp_List[i] * 6 + 4] > MonoGroup.MonoGroupTable[sTmp_List[j] * 6 + 4])
                {
                    int tmp = sTmp_List[i];
                    sTmp_List[i] = sTmp_List[j];
                    sTmp_List[j] = tmp;
                }
            }
        }

        // エンティティ登録開始
        foreach (int num in sTmp_List)
        {
            // Entries are added in sorted order, and that order sets which frame and page each
            // entry lands on.
            AddEntityMono(num, sortType, check);
        }

        // The page count is recomputed from the new list.
        SetMaxPage();
    }



    /// <summary>
    /// 表示リストにデータを追加する
    /// </summary>
    /// <param name="no">モノ[index]番号</param>
    /// <param name="sortType">ソートする項目(サイズ or 場所 or カテゴリ)</param>
    /// <param name="check">カテゴリなどの名前</param>
    void AddEntityMono(int no, int sortType, int check)
    {
        // The mono index doubles as the position in the monoName list, the same mapping
        // dicMonoNameIndex is built from.
        Entity_mononame.Param monoName = _gWork.monoName.list[no];
        MonoDisplay monoDisplay = new MonoDisplay();

        monoDisplay.monoID = monoName.MONO_ID;

        // sortType 1 (spot) keeps only the category text, sortType 3 (category, the default case)
        // keeps only the spot text, and sortType 2 (size) keeps all three.
        switch (sortType)
        {
            case 1:
                monoDisplay.categoryID = monoName.CATEGORY_ID;
                monoDisplay.spotID = null;
                monoDisplay.sizeID = null;
                break;

            case 2:
                monoDisplay.categoryID = monoName.CATEGORY_ID;
                monoDisplay.spotID = monoName.SPOT_ID;
                // check is the size number minus 9, so adding 9 restores it. OT_SIZ_012 gives
                // check 3, which becomes "UI_NIC_012".
                monoDisplay.sizeID = string.Format("UI_NIC_{0:D3}", check + 9);
                break;

            default:
                monoDisplay.categoryID = null;
                monoDisplay.spotID = monoName.SPOT_ID;
                monoDisplay.sizeID = null;
                break;
        }

        // LoadMonoModel shows the rare badge from this flag when the mono is caught.
        monoDisplay.rare = monoName.RARE;

        _listMonoDisplay.Add(monoDisplay);
    }

    /// <summary>
    /// 表示のリストをカテゴリを基準にして作成する
    /// </summary>
    void DivideCategory(int parentIndex = -1)
    {
        // 例[OT_CTG_000]
        string monoID = targetID;

        // カテゴリ番号を取り出す
        string[] sprits = monoID.Split('_');
        // The local variable type hides the static mode field inside this method. "OT_CTG_005"
        // splits into three parts and parses to 5. int.Parse throws when the third part is not a
        // number, and fewer than three parts throws an index error.
        int type = int.Parse(sprits[2]);

        // Category n matches column 3 equal to n − 1. parentIndex is passed through, so the same
        // filter builds a parent's child list.
        GetSortTable(3, type - 1, parentIndex);

        // The header uses the category ID from targetID.
        SetupLongLabelText("UI_NIC_004", monoID);
    }

    /// <summary>
    /// 表示のリストを場所を基準にして作成する
    /// </summary>
    void DivideSpot()
    {
        // GetSortTable replaces this list again, so the reset here has no lasting effect on the
        // result.
        _listMonoDisplay = new List<MonoDisplay>();

        // 例[OT_LOC_017]
        string[] sprits = targetID.Split('_');
        // The spot number is the third underscore-separated part of targetID.
        int spotType = int.Parse(sprits[2]);

        // Spot numbers of 50 and up require column 0 to equal 3, numbers from 40 to 49 require 2,
        // and lower numbers require 1. Column 1 must equal the spot number minus 32, so OT_LOC_045
        // needs column 1 to be 13 and column 0 to be 2.
        if (spotType >= 50)
        {
            GetSortTable(1, spotType - 32, -1, 0, 3);
        }
        else if (spotType >= 40)
        {
            GetSortTable(1, spotType - 32, -1, 0, 2);
        }
        else
        {
            GetSortTable(1, spotType - 32, -1, 0, 1);
        }

        // The header uses spotID_display, not targetID.
        SetupLongLabelText("UI_NIC_005", spotID_display);

    }

    /// <summary>
    /// 表示のリストをサイズを基準にして作成する
    /// </summary>
    void DevideSize()
    {
        // 例[OT_SIZ_000]
        string monoID = targetID;

        // サイズの番号を取り出す
        string[] sprits = targetID.Split('_');
        // This local type also hides the static mode field. "OT_SIZ_012" parses to 12.
        int type = int.Parse(sprits[2]);

        // Size n matches column 2 equal to n − 9. No parentIndex is passed, so size mode always
        // lists at top level.
        GetSortTable(2, type - 9);

        SetupLongLabelText("UI_NIC_007", monoID);
    }

    /// <summary>
    /// 1ページに表示できる上限を出す
    /// </summary>
    void SetMaxPage()
    {
        // ページ数を出す
        double maxPage = (float)_listMonoDisplay.Count / _frameMonoS.Length;
        maxPage = System.Math.Ceiling(maxPage);

        // An empty list still reports one page.
        if (0 == maxPage) maxPage = 1;

        _lrPageEffecter.SetPageCount(1, (int)maxPage);
    }

    /// <summary>
    /// Unity sends OnPostRender only to scripts on the same GameObject as a Camera. This one copies
    /// into texCapture after that camera has rendered.
    /// </summary>
    public void OnPostRender()
    {
        if (_gWork.matTV != null)
        {
            // The material is looked up by the name of GlobalWork's current TV material.
            string name = _gWork.matTV.name;
            Material mat = _gWork.GetTvMaterial(name, false);

            Graphics.Blit(null, texCapture);

            // texCapture is attached only when the material has no main texture, so an existing
            // texture is never replaced.
            if (mat.GetTexture("_MainTex") == null)
            {
                mat.SetTexture("_MainTex", texCapture);
            }
        }
    }

    /// <summary>
    /// Unknown IDs map to 0, so they are handled as mono index 0.
    /// </summary>
    int GetMonoIndex(string monoID)
    {
        int no = 0;

        if (dicMonoNameIndex.ContainsKey(monoID))
        {
            no = dicMonoNameIndex[monoID];
        }

        return no;
    }

    /// <summary>
    /// Each frame this sets the global light, handles input and exits, then rotation and zoom of
    /// the large view.
    /// </summary>
    void Update()
    {
        // 選択室DMG用ライティング
        if (targetID.Equals("OT_CTG_075"))
        {
            // The light direction is the light's rotation applied to -Z.
            Shader.SetGlobalVector("g_dirLightPosition", objLight2.transform.rotation * new Vector3(0, 0, -1));
            Shader.SetGlobalVector("g_dirLightColor", objLight2.GetComponent<Light>().color);

            if (objLight.activeSelf) objLight.SetActive(false);
        }
        else
        {
            Shader.SetGlobalVector("g_dirLightPosition", objLight.transform.rotation * new Vector3(0, 0, -1));
            Shader.SetGlobalVector("g_dirLightColor", objLight.GetComponent<Light>().color);

            if (objLight2.activeSelf) objLight2.SetActive(false);
        }

        // Cursor movement runs before the exit checks, so a move and an exit can happen in the
        // same frame.
        inputUpdate();

        // Start leaves for the collection top from any mode.
        if (_input.Pad(0).IsDown(MyGame.InputStatus.KeyMap.Start))
        {
            SoundController.Instance.Stop(SoundController.eChannel.SE);
            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)CommonSE.SUCCESS, false, 2f);
            SceneManager.LoadScene("UI_Collection_Top");
            return;
        }

        // Cancel goes up one level. In category mode it first leaves a child list; otherwise it
        // loads the picker scene for the current mode.
        if (_input.IsChancelDown(0))
        {
            SoundController.Instance.Stop(SoundController.eChannel.SE);
            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)CommonSE.SUCCESS, false, 2f);

            if (type == Type.CATEGORY)
            {
                // Going back from a child list rebuilds the top-level category list and reloads
                // page 1.
                if (isChildCategory)
                {
                    _firstPage = false;
                    isChildCategory = false;
                    DivideCategory();
                    StartCoroutine(WaitItemSetting());
                }
                else
                {
                    SceneManager.LoadScene("UI_Collection_Category");
                }
            }
            else if (type == Type.SIZE)
            {
                SceneManager.LoadScene("UI_Collection_Size");
            }
            else
            {
                SceneManager.LoadScene("UI_Collection_Spot");
            }

            return;
        }
        //モノの回転、拡大、決定
        if (_cancelAutoRotaionTime > 0)
        {
            _cancelAutoRotaionTime -= Time.deltaTime;
        }
        else
        {
            if (_viewerModel)
            {
                // Auto-spin turns the model 100 degrees per second about Y.
                _viewerModel.transform.rotation *= Quaternion.Euler(0, 100 * Time.deltaTime, 0);

                // 描画の準備が済んでから表示する
                if (_rImage_view.texture == null)
                {
                    if (waitUpdate > 0)
                    {
                        waitUpdate--;
                    }
                    else
                    {
                        _rImage_view.texture = renderTexture[20];
                        _rImage_view.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
                        foreach (FrameMono frameMono in _frameMonoS)
                        {
                            frameMono._rImage.enabled = true;
                            frameMono._rImage.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
                        }
                    }
                }
            }
        }

        if (_viewerModel != null)
        {
            bool isRotated = false;
            // monoIndex is the mono index of the selected frame and falls back to 0 for unknown
            // IDs.
            int monoIndex = GetMonoIndex(_frameMonoS[_frameIndex].monoID);

            // A parent selected in the top-level category list opens its child list, but only when
            // at least one of its children is caught. Any other selection plays the mono's cry
            // sound.
            if (type == Type.CATEGORY && !isChildCategory && sTj_MonoParentFlag.Contains(monoIndex))
            {
                // 子どもモノの一覧を開く
                if (_input.IsSelectDown(0, true) && dicCompNum[monoIndex] != 0)
                {
                    _loadedMode = true;
                    isChildCategory = true;
                    _firstPage = false;
                    DivideCategory(monoIndex);
                    StartCoroutine(WaitItemSetting());
                    return;
                }
            }
            else if (_input.IsSelectDown(0, false))
            {
                PlayMonoSE();
            }

            // 右スティックでの回転
            float w = 300 * Time.deltaTime;

            Vector2 stick = Vector2.zero;
            if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickRightUp))
            {
                stick.y = 1;
            }
            if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickRightDown))
            {
                stick.y = -1;
            }
            if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickRightRight))
            {
                stick.x = 1;
            }
            if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickRightLeft))
            {
                stick.x = -1;
            }
            if (stick.magnitude != 0)
            {
                stick *= w;
                // The rotation axis is (-y, x, 0) in world space, scaled by the stick vector.
                // Pushing up turns the model about -X, and a diagonal push turns it about √2 times
                // faster.
                Vector3 axis = new Vector3(-stick.y, stick.x, 0);
                _viewerModel.transform.Rotate(axis, Space.World);
                // Auto-spin pauses for 5 seconds after each manual rotation.
                _cancelAutoRotaionTime = 5;
                isRotated = true;
            }

            if (isRotated)
            {
                // Stores the new orientation in _viewRot.
                _viewRot = _viewerModel.transform.eulerAngles;
            }
        }

        // 拡大率の変更
        if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.L2))
        {
            // Zoom changes by 0.5 per second and is clamped to the range 0 to 1, so a full sweep
            // takes 2 seconds. Each change goes through SetScrollBar.
            _viewSize -= 0.5f * Time.deltaTime;
            if (_viewSize < 0)
            {
                _viewSize = 0;
            }
            SetScrollBar();
        }
        else if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.R2))
        {
            _viewSize += 0.5f * Time.deltaTime;
            if (_viewSize > 1)
            {
                _viewSize = 1;
            }
            SetScrollBar();
        }
    }



    void PlayMonoSE()
    {
        // Secret frames play no cry sound.
        int _monoConstIndex = GetMonoIndex(_frameMonoS[_frameIndex].monoID);
        if (!_frameMonoS[_frameIndex].isSecret)
        {
            // A sound type of 0 means the mono has no cry. Type n plays GameBank clip 120 + (n −
            // 1) × 2, so type 3 plays clip 124.
            int seType = SimulationNativeMethods.GetMonoDataConstScreamSeType(_monoConstIndex);
            if (seType > 0)
            {
                seType--;
                SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.GameBank, 120 + seType * 2, false, 1.0666f, 0, 1);
            }
        }
    }

    void SetScrollBar()
    {
        if (_viewerModel != null)
        {
            // The ratio runs from 0.3 at zoom 0 to 1.7 at zoom 1. The scrollbar shows the inverse,
            // and the handle turns from 0 to 360 degrees.
            _moCameraView.orthographicSizeRatio = 0.3f + _viewSize * 1.4f;

            _scrollBar_view.value = 1 - _viewSize;

            float rot = Mathf.Lerp(0, 360, _viewSize);
            _image_scrollBarHandle.rectTransform.rotation = Quaternion.Euler(0, 0, rot);
        }
    }

    /// <summary>
    /// Ignores indexes past the last frame and frames that have no model.
    /// </summary>
    public void ClickMono(int index)
    {
        if (_frameMonoS.Length > index && _frameMonoS[index].go_model != null)
        {
            // カーソルの変更
            _frameIndex = index;

            bool playSE = false;

            // The select sound plays only when the click moves to a different frame.
            if (beforeMonoClickIndex != _frameIndex)
            {
                playSE = true;
            }

            setMonoDetail(_frameMonoS[_frameIndex], playSE);

            // The click starts the same 0.2-second input lock as a keyboard move.
            _nowWaitTime = WaitTime();

            // キー押し入力の待ち時間をつける
            StartCoroutine(_nowWaitTime);

            // Clicking the frame that is already selected plays the mono's cry instead.
            if (beforeMonoClickIndex == _frameIndex)
            {
                PlayMonoSE();
            }
            beforeMonoClickIndex = _frameIndex;
        }

    }
    /// <summary>
    /// True while a parent's child list is shown in category mode. Cancel in Update clears it.
    /// </summary>
    bool isChildCategory = false;

    /// <summary>
    /// 入力受付
    /// </summary>
    void inputUpdate()
    {
        // Tracks whether a move happened so details are refreshed once per frame.
        bool isUpdated = false;

        // Nothing can be selected on an empty page.
        if (_frameIndex < 0 || _frameMaxIndex == 0) return;

        // Moves are ignored while a page is loading.
        if (!_loadedMode)
        {
            // 上下移動
            if (_frameMaxIndex >= 6)
            {
                // Vertical moves need at least six frames, that is, more than one row of five.
                if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickLeftDown) && _canInput
                    || _input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.Down) && _canInput)
                {
                    downSelectFrame();
                    isUpdated = true;
                }

                if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickLeftUp) && _canInput
                    || _input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.Up) && _canInput)
                {
                    upSelectFrame();
                    isUpdated = true;
                }
            }

            // 左右移動
            if (_frameMaxIndex != 1)
            {
                // Horizontal moves wrap around. Right from the last frame goes to 0, and left from
                // 0 goes to the last frame.
                if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickLeftRight) && _canInput
                    || _input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.Right) && _canInput)
                {
                    _frameIndex++;
                    if (_frameIndex >= _frameMaxIndex)
                    {
                        _frameIndex = 0;
                    }

                    isUpdated = true;
                }

                if (_input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.StickLeftLeft) && _canInput
                    || _input.Pad(0).IsPush(MyGame.InputStatus.KeyMap.Left) && _canInput)
                {
                    _frameIndex--;
                    if (_frameIndex < 0)
                    {
                        _frameIndex = _frameMaxIndex - 1;
                    }

                    isUpdated = true;
                }
            }
        }
        //カーソルの変更

        if (isUpdated && _frameMonoS.Length > _frameIndex)
        {
            // Shows the newly selected frame and starts the 0.2-second lock, so holding a
            // direction repeats about five times a second.
            setMonoDetail(_frameMonoS[_frameIndex]);

            _nowWaitTime = WaitTime();
            // キー押し入力の待ち時間をつける
            StartCoroutine(_nowWaitTime);
        }

        // Releasing every button ends the lock at once, so separate taps are never slowed down.
        if (!_input.Pad(0).IsAnyDown() && !_input.Pad(0).IsAnyPush())
        {
            _canInput = true;

            if (_nowWaitTime != null) StopCoroutine(_nowWaitTime);
        }
    }

    /// <summary>
    /// InputUpdateメソッドでキー入力受付時間を作成するためのコルーチン
    /// </summary>
    /// <returns> IEnumerator <returns>
    IEnumerator WaitTime()
    {
        // A lock that is already running is left alone.
        if (!_canInput) yield break;

        _canInput = false;
        yield return new WaitForSeconds(0.2f);
        _canInput = true;
    }

    /// <summary>無効になった時に動く</summary>
    void OnDisable()
    {
        // Stops loading and lock coroutines when the object is disabled.
        StopAllCoroutines();
    }

    /// <summary>
    /// The last page loaded. WaitItemSetting sets it to 1.
    /// </summary>
    int _beforePage = 0;

    /// <summary>
    /// Reloads the frames for a new page number, and does nothing when the page is unchanged.
    /// </summary>
    public void OnPageChanged(int page)
    {
        if (_beforePage != page)
        {
            _beforePage = page;

            // Stops any page load that is still running before hiding the old models.
            StopAllCoroutines();

            DestoryOldModel();

            // カーソル初めは動かさないように
            if (_firstPage)
            {
                // Once _firstPage is set, page turns play the toggle sound, and clearing
                // _firstCursor stops the load's first setMonoDetail from playing a second sound.
                SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)CommonSE.CURSOL_TOGGLE, false, 2f);
                _firstCursor = false;
            }
            else
            {
                // The first page change after a load makes no sound. It only arms the sound for
                // later page turns.
                _firstPage = true;
            }

            // オブジェ生成
            StartCoroutine(LoadMonoModel(page));
        }

    }

    #region 入力用

    /// <summary>
    /// 下でカーソルを移動させる
    /// </summary>
    void downSelectFrame()
    {
        // Moves down one row of five.
        _frameIndex += 5;

        // 最終段を超えたら次の列の先頭へ
        if (_frameIndex >= _frameMaxIndex)
        {
            // Past the last row, the cursor goes to the top of the next column, and from the fifth
            // column back to 0. With 10 frames, index 7 becomes 12 and then 12 % 5 + 1 = 3; index
            // 9 ends at 0. The result is at most 4, and movement needs at least six frames, so
            // that frame always exists.
            _frameIndex = _frameIndex % 5 + 1;

            if (_frameIndex == 5)
            {
                _frameIndex = 0;
            }
        }

    }

    /// <summary>
    /// 上でカーソルを移動させる
    /// </summary>
    void upSelectFrame()
    {
        // Moves up one row when there is a row above.
        if (_frameIndex - 5 >= 0)
        {
            _frameIndex -= 5;
        }
        else
        {
            // 前の列の最終段へ移動する
            _frameIndex = _frameIndex % 5 - 1;
            // Column 0 wraps around to column 4.
            if (_frameIndex < 0)
            {
                _frameIndex = 4;
            }

            // Looks for the highest frame in the target column. With 12 frames, index 2 moves to
            // column 1 and lands on 11, and index 0 moves to column 4 and lands on 9.
            int end = _frameMaxIndex - 1;
            while (end >= 0)
            {
                if (end % 5 == _frameIndex)
                {
                    _frameIndex = end;
                    break;
                }

                end--;
            }
        }
    }

    #endregion

    /// <summary>
    /// テキストとかの表示部分
    /// </summary>
    void setMonoDetail(FrameMono frameMono, bool playSE = true)
    {
        // The first call after a load only sets _firstCursor. Later calls play the toggle sound
        // for secret frames or one of GameBank clips 1–3 otherwise, and move the cursor.
        if (_firstCursor)
        {
            if (frameMono.isSecret)
            {
                if (playSE) SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, (int)CommonSE.CURSOL_TOGGLE, false, 2f);
            }
            else
            {
                if (playSE) SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.GameBank, UnityEngine.Random.Range(1, 4), false, 1f);
            }

            _image_selectCursor.transform.position = _frameMonoS[_frameIndex].transform.position;
        }
        else
        {
            _firstCursor = true;
        }

        // サイズ変える用
        if (_frameIndex != _oldFrameIndex && _oldFrameIndex != -1)
        {
            // Shrinks the previous frame and its parent back to 150×150 before the selected one is
            // enlarged.
            RectTransform rectTrans_old = _frameMonoS[_oldFrameIndex]._rImage.gameObject.GetComponent<RectTransform>();
            Vector2 size_old = new Vector2(150, 150);
            _frameMonoS[_oldFrameIndex]._rImage.transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta = size_old;
            rectTrans_old.sizeDelta = size_old;
        }
        RectTransform rectTrans = _frameMonoS[_frameIndex]._rImage.gameObject.GetComponent<RectTransform>();
        Vector2 size = _image_selectCursor.GetComponent<RectTransform>().sizeDelta;
        // The selected frame and its parent take the cursor's size.
        _frameMonoS[_frameIndex]._rImage.transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta = size;
        rectTrans.sizeDelta = size;
        _oldFrameIndex = _frameIndex;

        if (_viewerModel != null)
        {
            // The large view always shows a fresh clone, so the previous one is destroyed first.
            Destroy(_viewerModel);
        }

        // dicLoadModel holds only the current page's models. A selection from any other page would
        // throw KeyNotFoundException.
        var model = frameMono.isSecret ?
            transSecretMono :
            dicLoadModel[frameMono.monoID].transform;
        _viewerModel = Instantiate(model.gameObject, Vector3.zero, Quaternion.identity);
        // For two-child models (except FIRE01_D), the large view switches to the second child,
        // which LoadMonoModel hid in the frames, and swaps the children's names. The model is then
        // deactivated until it is reactivated further down.
        if (frameMono.isSecret == false && frameMono.isSecretText == false
            && frameMono.monoID.Equals("FIRE01_D") == false
            && _viewerModel.transform.childCount == 2)
        {
            _viewerModel.transform.GetChild(0).gameObject.SetActive(false);
            _viewerModel.transform.GetChild(1).gameObject.SetActive(true);
            _viewerModel.transform.GetChild(1).gameObject.name = _viewerModel.transform.GetChild(0).gameObject.name;
            _viewerModel.transform.GetChild(0).gameObject.name = "_";

            _viewerModel.SetActive(false);
        }

        // Auto-spin starts at once for each new selection.
        _cancelAutoRotaionTime = 0;

        int monoId = -1;
        if (dicMonoNameIndex.ContainsKey(frameMono.monoID))
        {
            monoId = dicMonoNameIndex[frameMono.monoID];
        }

        NiceMonoController nmControl = _viewerModel.GetComponent<NiceMonoController>();
        if (nmControl != null)
        {
            // The large view uses control index 22, while frame models use their frame index.
            // Secret models get name index 0.
            nmControl.monoControlIndex = 22;
            nmControl.u16MonoNameIdx = !frameMono.isSecretModel ? monoId : 0;
            nmControl.activeObject = 1;
            nmControl.isInit = true;
            nmControl.animSpeed = 1;
        }
        int _monoConstIndex = monoId;

        // Mono indexes 1695 to 1717 inclusive get the isOuji treatment: a random animation from a
        // fixed list, and scaling by OujiSize.
        bool isOuji = false;
        if (1695 <= monoId && 1717 >= monoId)
        {
            isOuji = true;
        }

        // シークレットモノの場合はオブジェクトの回転の中心がずれているようなので修正
        if (frameMono.isSecret)
        {
            _viewerModel.transform.GetChild(0).position = Vector3.zero;
        }
        else
        {
            // Index 0 and unknown IDs (-1) keep the controller's default animation.
            if (monoId > 0)
            {
                Entity_mononame.Param monoName = _gWork.monoName.list[monoId];
                if (monoName != null)
                {
                    List<string> tTj = new List<string>();
                    string sTmp = string.Empty;

                    if (isOuji)
                    {
                        string[] at_anmeList = { "Idle", "Walk", "Escape", "Rampage" };
                        // Ordering by new GUIDs shuffles the list, so the first element is a
                        // random pick.
                        string[] anmeList = at_anmeList.OrderBy(i => System.Guid.NewGuid()).ToArray();

                        sTmp = anmeList[0];
                    }
                    else
                    {
                        // Only non-empty animation names can be picked. When there are none, the
                        // name stays empty.
                        foreach (string temp in monoName.ANIM_NAME)
                        {
                            if (null != temp && !temp.Equals(string.Empty))
                            {
                                tTj.Add(temp);
                            }
                        }

                        if (tTj.Count != 0)
                        {
                            string[] tTj2 = tTj.OrderBy(i => System.Guid.NewGuid()).ToArray();
                            sTmp = tTj2[0];
                        }
                    }
                    nmControl.playAnimName = sTmp;
                }
            }

        }

        // 出現エフェクト再生
        _viewerModel.SetActive(true);

        if (nmControl)
        {
            nmControl.Update(); // エフェクトを再生する。
        }

        frameScaleMul = 1;

        Vector3 addV = Vector3.zero;

        // 王冠モノは大きさに合わせて調整
        if (!frameMono.isSecret && isOuji)
        {
            // The OujiSize entry is doubled. For a size of 3, a is 6, so the scale is 6, the model
            // drops by 3, and frameScaleMul is 1.2.
            float a = MonoGroup.OujiSize[monoId - 1695];
            a = a * 2f;

            frameScaleMul = a / 5;

            addV = new Vector3(0, -0.5f * a, 0);
            _viewerModel.transform.localScale = new Vector3(a, a, a);
        }
        else
        {
            // Normal models use a scale of 4.75. The secret silhouette uses 8 and is raised by
            // 0.25.
            float scale = !frameMono.isSecret ? 4.75f : 8;

            if (frameMono.isSecret) addV = new Vector3(0, 0.25f, 0);
            _viewerModel.transform.localScale = new Vector3(scale, scale, scale);
        }

        // A viewer camera is created while the large view has no texture yet. After Update assigns
        // renderTexture[20], the existing camera is reused.
        if (_rImage_view.texture == null)
        {
            // ここだけ描画用のカメラは個別で持たせる
            var obj = Instantiate(_pre_monoOnlyCamera);
            _moCameraView = obj.GetComponent<MonoOnlyCamera>();

            _moCameraView.SetTargetTexture(renderTexture[20]);
        }

        // The large view passes 0 as the number, while LoadMonoModel passes each frame's position
        // on the page.
        _moCameraView.SetMono(_gWork, _gMan, _viewerModel, frameMono.monoID, 0, frameMono.isSecretModel, jungleBoard, matJungle);

        _rImage_view.gameObject.SetActive(true);
        // These two IDs get a transparent white background, and all others a transparent black
        // one.
        Color backgroundColor =
            frameMono.monoID.Equals("SEAJELLY01_C") || frameMono.monoID.Equals("MIX02_D") ?
            new Color(1, 1, 1, 0) :
            new Color(0, 0, 0, 0);
        _moCameraView.GetComponent<Camera>().backgroundColor = backgroundColor;

        //表示モノの位置調整
        _viewerModel.transform.localPosition += addV;

        _viewRot = new Vector3(0, 0, 0);

        _viewSize = defaultViewSize;

        // Zoom goes back to the default for each selection, and the camera and scrollbar are
        // updated to match.
        SetScrollBar();

        _text_line.gameObject.SetActive(true);
        _text_label.gameObject.SetActive(true);
        _text_line2.gameObject.SetActive(true);
        _text_label2.gameObject.SetActive(true);
        _image_nameLeft.gameObject.SetActive(true);
        _image_nameRight.gameObject.SetActive(true);
        _image_nameLeft2.gameObject.SetActive(true);
        _image_nameRight2.gameObject.SetActive(true);

        // Size mode fills the second window, which also has a spot line.
        if (type == Type.SIZE)
        {
            _text_name2.text = frameMono.nameMono;
            _text_categoryOrLocation2.text = frameMono.categoryOrLocation;
            _text_size2.text = frameMono.size;
            _text_spot2.text = frameMono.spot;
        }
        else
        {
            _text_name.text = frameMono.nameMono;
            _text_categoryOrLocation.text = frameMono.categoryOrLocation;
            _text_size.text = frameMono.size;
        }

        if (frameMono.isSecretText)
        {
            // Frames marked as secret text hide the detail labels again and empty their texts.
            ClearMonoDetail();
        }

        string commentText;

        // A parent in the top-level category list that has caught children shows a formatted count
        // of all its children and the caught ones, using dicChildNum and dicCompNum.
        if (MonoScene.type == MonoScene.Type.CATEGORY
            && !isChildCategory
            && sTj_MonoParentFlag.Contains(_monoConstIndex)
            && dicCompNum[_monoConstIndex] != 0)
        {
            // ClearMonoDetail above hid the large view, so it is shown again for such parents.
            if (frameMono.isSecretText) _rImage_view.gameObject.SetActive(true);
            commentText = string.Format(_gWork.localKingText.GetLocaliseText("OT_CMM_1466", (int)_gWork.language), dicChildNum[_monoConstIndex], dicCompNum[_monoConstIndex]);
        }
        else
        {
            if (frameMono.isSecret)
            {
                _rImage_view.gameObject.SetActive(true);
                commentText = _gWork.localKingText.GetLocaliseText("OT_CMM_1459", (int)_gWork.language);
            }
            else
            {
                commentText = frameMono.comment;
            }

        }

        // The name field is widened to the text's preferred width plus 40.
        if (type == Type.SIZE)
        {
            _text_comment2.text = string.Format(
                "{0}",
                commentText);

            var sizeDelta = _text_name2.rectTransform.sizeDelta;
            sizeDelta.x = _text_name2.preferredWidth + 40;
            _text_name2.rectTransform.sizeDelta = sizeDelta;
        }
        else
        {
            _text_comment.text = string.Format(
                "{0}",
                commentText);

            var sizeDelta = _text_name.rectTransform.sizeDelta;
            sizeDelta.x = _text_name.preferredWidth + 40;
            _text_name.rectTransform.sizeDelta = sizeDelta;
        }
    }

    /// <summary>
    /// モノの詳細欄を非表示にする
    /// </summary>
    void ClearMonoDetail()
    {
        // Hides every label and name image in both windows and empties their texts.
        _text_line.gameObject.SetActive(false);
        _text_label.gameObject.SetActive(false);
        _text_line2.gameObject.SetActive(false);
        _text_label2.gameObject.SetActive(false);
        _image_nameLeft.gameObject.SetActive(false);
        _image_nameRight.gameObject.SetActive(false);
        _image_nameLeft2.gameObject.SetActive(false);
        _image_nameRight2.gameObject.SetActive(false);

        _text_name.text = string.Empty;
        _text_categoryOrLocation.text = string.Empty;
        _text_size.text = string.Empty;
        _text_comment.text = string.Empty;

        _text_name2.text = string.Empty;
        _text_categoryOrLocation2.text = string.Empty;
        _text_size2.text = string.Empty;
        _text_spot2.text = string.Empty;
        _text_comment2.text = string.Empty;

        // The large view stays hidden until setMonoDetail shows it.
        _rImage_view.gameObject.SetActive(false);

        // Resets the zoom value and scrollbar without touching the camera or the handle rotation.
        _viewSize = defaultViewSize;
        _scrollBar_view.value = 1 - _viewSize;

    }

    /// <summary>
    /// 選択中のフレーム番号と、ページ内のフレーム数
    /// </summary>
    int _frameIndex = 0, _frameMaxIndex = 0;

    /// <summary>
    /// The latest WaitTime coroutine, kept so inputUpdate can stop it when every button is
    /// released.
    /// </summary>
    IEnumerator _nowWaitTime;

    /// <summary>
    /// The localized rare text that LoadMonoModel writes into each caught frame.
    /// </summary>
    string _rareLabel;

    /// <summary>
    /// The large-view camera, which renders into renderTexture[20].
    /// </summary>
    MonoOnlyCamera _moCameraView;
    /// <summary>
    /// The clone shown in the large view. setMonoDetail replaces it on every call.
    /// </summary>
    GameObject _viewerModel;

    /// <summary>
    /// カーソルを1度でも移動させているか
    /// </summary>
    bool _firstCursor = false;

    /// <summary>
    /// ページを1度でもめくっているか
    /// </summary>
    bool _firstPage = false;

    /// <summary>
    /// true のときはモノのロード中で、カーソル移動を受け付けません。
    /// </summary>
    public bool _loadedMode = false;

    /// <summary>
    /// 表示用データリスト
    /// </summary>
    List<MonoDisplay> _listMonoDisplay = new List<MonoDisplay>();

    /// <summary>
    /// The frame cameras. LoadMonoModel indexes this list by frame number, and DestoryOldModel sets
    /// every camera's culling mask to 0.
    /// </summary>
    List<MonoOnlyCamera> _list_mono = new List<MonoOnlyCamera>();

    /// <summary>
    /// Seconds left before auto-spin resumes.
    /// </summary>
    float _cancelAutoRotaionTime;

    Coroutine _corutineAutoRotation;

    /// <summary>
    /// モノロード中の処理
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadMonoModel(int page)
    {
        // 表示フラグを消す
        _loadedMode = true;

        // A new dictionary for each page, so setMonoDetail can only clone models from the current
        // page.
        dicLoadModel = new Dictionary<string, GameObject>();

        // Each page load starts with the first frame selected.
        _frameIndex = 0;

        // 説明詳細情報を非表示にする
        ClearMonoDetail();

        // ソート後のindex番号をプレハブに割り当てる形に変更
        int index = (page - 1) * (_frameMonoS.Length);
        // Positions on the page count from 1 and are passed to SetMono. On page 2 with 20 frames,
        // the frames show list entries 20 to 39.
        int number = 1;

        // 一旦止める
        SimulationNativeMethods.ProcMonoCtrl(-1, 0, 0, false);

        // Each frame is cleared first. Frames past the end of the list stay empty.
        for (int i = 0; i < _frameMonoS.Length; i++)
        {
            FrameMono frameMono = _frameMonoS[i];
            frameMono._image_rare.gameObject.SetActive(false);
            frameMono._image_go.gameObject.SetActive(false);

            if (frameMono.go_model != null)
            {
                frameMono.go_model.SetActive(false);
            }

            if (index + i >= _listMonoDisplay.Count)
            {
                continue;
            }

            MonoDisplay monoDisplay = _listMonoDisplay[index + i];

            Transform monoTrans = GetModel(monoDisplay.monoID);
            if (monoTrans == null)
            {
                continue;
            }

            // The dictionary indexer throws for an ID that is not in the monoName list.
            int _monoConstIndex = dicMonoNameIndex[monoDisplay.monoID];
            bool catchState = true;

            // Only a catch value of exactly 1 counts as caught here.
            if (_gWork.siGame.u8SwMonoCatch[_monoConstIndex] != 1) catchState = false;

            // 子どもモノモードで入ったらDropモノを含んでいたなら強制でダメにする
            Vector3 scale = new Vector3(4.75f, 4.75f, 4.75f), ofs = Vector3.zero;

            // Parents can be forced to the secret silhouette. In a child list, indexes 1465–1467
            // are shown as secret when some but not all of their children are caught. At top
            // level, an entry with caught children counts as caught only when every counted child
            // is caught, so 2 of 3 shows as secret.
            if (dicCompNum.ContainsKey(_monoConstIndex))
            {
                if (isChildCategory)
                {
                    if ((_monoConstIndex == 1465 || _monoConstIndex == 1466 || _monoConstIndex == 1467)
                        && dicCompNum[_monoConstIndex] != 0 && dicChildNum[_monoConstIndex] != dicCompNum[_monoConstIndex])
                    {
                        catchState = false;
                    }
                }
                else
                {
                    if (dicCompNum[_monoConstIndex] != 0)
                    {
                        catchState = dicChildNum[_monoConstIndex] == dicCompNum[_monoConstIndex];
                    }
                }


            }

            frameMono.isSecretModel = false;

            // FrameMonoの初期化
            if (frameMono._rImage.texture == null)
            {
                // ここだけ描画用のカメラは個別で持たせる
                var cameraObj = Instantiate(_pre_monoOnlyCamera);
                // A camera is created the first time a frame has no texture. Later loads reuse it
                // through _list_mono.
                MonoOnlyCamera moCameraView = cameraObj.GetComponent<MonoOnlyCamera>();
                moCameraView.SetTargetTexture(renderTexture[i]);
                frameMono._rImage.texture = renderTexture[i];
                // Frame images stay disabled until the large view has been shown once.
                frameMono._rImage.enabled = _rImage_view.texture != null;
                _list_mono.Add(moCameraView);
            }

            GameObject obj;

            // 解放済みの場合
            if (catchState)
            {
                // 王冠モノはとても大きいので調整
                if (_monoConstIndex >= 1695 && 1717 >= _monoConstIndex)
                {
                    // The OujiSize entry is doubled. A size of 3 gives a scale of 6 and a downward
                    // offset of 3.
                    float t = MonoGroup.OujiSize[_monoConstIndex - 1695];
                    t = t * 2f;
                    scale = new Vector3(t, t, t);

                    ofs = new Vector3(0, -0.5f * t, 0);
                }

                // The frames show a clone. The loaded asset itself is never shown.
                obj = (GameObject)Instantiate(monoTrans.gameObject, Vector3.zero, Quaternion.identity);
                // A top-level category parent with some but not all children caught has its
                // details hidden when selected.
                if (type == Type.CATEGORY
                    && !isChildCategory
                    && sTj_MonoParentFlag.Contains(_monoConstIndex)
                    && dicCompNum[_monoConstIndex] != 0
                    && dicChildNum[_monoConstIndex] != dicCompNum[_monoConstIndex])
                {
                    frameMono.isSecretText = true;
                }
                else
                {
                    frameMono.isSecretText = false;
                }
                obj.transform.localScale = scale;
                _list_mono[i].SetMono(_gWork, _gMan, obj, monoDisplay.monoID, number, frameMono.isSecretText, jungleBoard, matJungle);

                // 違和感がないよう向きを調整
                obj.transform.rotation *= Quaternion.Euler(0, 35 * i, 0);

                // The name, comment and size shown in the detail window come from the mono's row.
                Entity_mononame.Param monoName = _gWork.monoName.GetParam(monoDisplay.monoID);
                frameMono.nameMono = _gWork.localKingText.GetLocaliseText(monoName.TEXT_ID1, (int)_gWork.language);
                frameMono.comment = _gWork.localKingText.GetLocaliseText(monoName.TEXT_ID2, (int)_gWork.language);
                frameMono.size = monoName.SIZE;
                // The category text or the spot text is picked from whichever ID AddEntityMono
                // kept for the mode.
                if (monoDisplay.categoryID != null)
                {
                    frameMono.categoryOrLocation = _gWork.localKingText.GetLocaliseText(monoDisplay.categoryID, (int)_gWork.language);
                }
                if (monoDisplay.spotID != null)
                {
                    frameMono.categoryOrLocation = _gWork.localKingText.GetLocaliseText(monoDisplay.spotID, (int)_gWork.language);
                }

                // TJモノはカテゴリーではなくモノ場所を表示する
                if (monoDisplay.sizeID != null)
                {
                    // In size mode both IDs are set, so the category goes here and the spot goes
                    // to its own field.
                    frameMono.categoryOrLocation = _gWork.localKingText.GetLocaliseText(monoDisplay.categoryID, (int)_gWork.language);
                    frameMono.spot = _gWork.localKingText.GetLocaliseText(monoDisplay.spotID, (int)_gWork.language);
                }

                int count = objectCountsSave.GetCount(PModUtil.GetMonoNameIndex(monoName));
                // Whatever the branches above chose, categoryOrLocation is replaced here by the
                // PMOD_047 text formatted with the saved count for this mono.
                frameMono.categoryOrLocation = string.Format(PModStrings.GetLocalString("PMOD_047"), count);

                frameMono._text_rare.text = _rareLabel;

                // The rare badge is shown only for caught monos that are flagged rare.
                frameMono._image_rare.gameObject.SetActive(monoDisplay.rare);

                frameMono.isSecret = false;
            }
            else
            {
                // Uncaught entries show the secret silhouette with empty texts, and are marked
                // secret for the model, the texts and the cry sound.
                if (frameMono.go_model != null)
                {
                    frameMono.go_model.SetActive(false);
                }

                // 解放していないやつのシークレットモノも登録する
                monoTrans = transSecretMono;

                obj = (GameObject)Instantiate(monoTrans.gameObject, Vector3.zero, Quaternion.identity);
                obj.transform.GetChild(0).position = Vector3.zero;

                scale = new Vector3(8, 8, 8);
                ofs = new Vector3(0, 0.25f, 0);

                obj.transform.localScale = scale;
                // SetMono receives "SECRET" instead of the real ID, but the frame still records
                // monoDisplay.monoID below.
                _list_mono[i].SetMono(_gWork, _gMan, obj, "SECRET", number, true, jungleBoard, matJungle);

                frameMono.nameMono = string.Empty;
                frameMono.comment = string.Empty;
                frameMono.size = string.Empty;
                frameMono.categoryOrLocation = string.Empty;

                frameMono._text_rare.text = string.Empty;

                frameMono._image_rare.gameObject.SetActive(false);

                frameMono.isSecret = true;
                frameMono.isSecretText = true;
                frameMono.isSecretModel = true;
            }

            // The camera and the model are both enabled so the frame renders.
            _list_mono[i].gameObject.SetActive(true);
            obj.SetActive(true);

            // Only the first clone for each ID is kept. setMonoDetail clones it again for the
            // large view.
            if (!dicLoadModel.ContainsKey(monoDisplay.monoID))
                dicLoadModel.Add(monoDisplay.monoID, obj);

            // In the frames, a two-child model shows only its first child.
            if (obj.transform.childCount == 2) obj.transform.GetChild(1).gameObject.SetActive(false);

            frameMono.go_model = obj;
            frameMono.monoID = monoDisplay.monoID;

            // The offset is applied after SetMono has placed the model.
            frameMono.go_model.transform.position += ofs;

            number++;

            frameMono._rImage.gameObject.SetActive(true);

            // The frame model gets a controller with animation speed 0, and one immediate Update
            // applies the settings.
            NiceMonoController nmControl = frameMono.go_model.AddComponent<NiceMonoController>();
            nmControl.monoControlIndex = i;
            nmControl.u16MonoNameIdx = !frameMono.isSecretModel ? _monoConstIndex : 0;
            nmControl.animSpeed = 0;
            nmControl.Update();   // 上書きする

            Color backgroundColor =
                frameMono.monoID.Equals("SEAJELLY01_C") || frameMono.monoID.Equals("MIX02_D") ?
                new Color(1, 1, 1, 0) :
                new Color(0, 0, 0, 0);
            _list_mono[i].GetComponent<Camera>().backgroundColor = backgroundColor;

            // Top-level category parents always hide their details when selected, and show the
            // "go" badge when at least one child is caught.
            if (MonoScene.type == MonoScene.Type.CATEGORY
            && !isChildCategory
            && sTj_MonoParentFlag.Contains(_monoConstIndex)
            )
            {
                frameMono.isSecretText = true;
                if (dicCompNum[_monoConstIndex] != 0)
                {
                    frameMono._image_go.gameObject.SetActive(true);
                }
            }
        }

        // Frames used on this page. 23 entries on page 2 with 20 frames give 3, and the value is
        // capped at the frame count.
        _frameMaxIndex = _listMonoDisplay.Count - ((page - 1) * _frameMonoS.Length);

        // 1ページに表示できる数よりもリストの数が多ければ、1ページあたりの限界を最大値とする
        if (_frameMaxIndex > _frameMonoS.Length)
        {
            _frameMaxIndex = _frameMonoS.Length;
        }

        // 選択時のエフェクトを出す
        if (_frameMaxIndex > 0) setMonoDetail(_frameMonoS[_frameIndex]);

        // The cursor is placed one frame after setMonoDetail has resized the selected frame.
        yield return null;

        // カーソルを選択中のフレームに合わせて表示する
        _image_selectCursor.transform.position = _frameMonoS[_frameIndex].transform.position;
        if (!_image_selectCursor.gameObject.activeSelf)
        {
            _image_selectCursor.gameObject.SetActive(true);
        }

        // Cursor movement is allowed again only after the page is fully set up.
        _loadedMode = false;

        yield return null;
    }

    /// <summary>
    /// The asset is loaded from the collection bundle under the lowercase ID, so "SECRET" is loaded
    /// as "secret".
    /// </summary>
    Transform GetModel(string monoID)
    {
        Transform parent = _gWork.assetNiceCollection.LoadAsset<GameObject>(monoID.ToLower()).transform;

        return parent;
    }
}
