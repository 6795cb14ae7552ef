/*
 * Runs a modal yes/no dialog over the memory scene in three modes that share one GameObject:
 * delete, new-memory confirm and save confirm. Each Draw method shows the object, turns off the
 * scene's control, hides every mode's widgets and then enables its own. It also installs that
 * mode's per-frame handler in _funcUpate, which Update runs. The highlighted option is recorded
 * only by text color: white is selected and _colorDisable is not. Confirming a new memory switches
 * the same dialog into save-confirm mode, and cancelling hands control back to the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MyGame;
using UnityEngine.SceneManagement;

public class MemorySceneDialog : MonoBehaviour {
    //---------------
    //  インスペクタ設定
    //---------------
    [SerializeField]
    private Text _text_yesDelete = null;

    [SerializeField]
    private Text _text_noDelete = null;

    [SerializeField]
    private Text _text_yesSave = null;

    [SerializeField]
    private Text _text_noSave = null;

    [SerializeField]
    private Text _text_delete;

    [SerializeField]
    private Text _text_newMemoryConform;

    [SerializeField]
    private Text _text_saveConform;

    [SerializeField]
    private MemoryScene _memoryScene;

    /// <summary>
    /// Color of the option that is not selected. ChangeCursor tests for it by exact equality, so it
    /// must differ from white or the two options cannot be told apart.
    /// </summary>
    [SerializeField]
    private Color _colorDisable;

    [SerializeField]
    private Image _image_delete;

    [SerializeField]
    private Image _image_newMemoryConform;

    [SerializeField]
    private Image _image_saveConform;

    //---------------
    //  クラス変数
    //---------------
    private Text _text_yes;
    private Text _text_no;

    /// <summary>
    /// Stays null until a Draw method runs, so Update does nothing before then.
    /// </summary>
    private System.Action _funcUpate = null;

    private InputController _input;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
        _text_yesDelete.color = _colorDisable;
        _text_yesSave.color = _colorDisable;
        // "No" starts highlighted in both modes. The Draw methods never reset these colors, so the
        // cursor keeps its last position when the dialog is opened again.
        _text_noDelete.color = Color.white;
        _text_noSave.color = Color.white;       
        _input = SingletonMonoBehaviour<InputController>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if(_funcUpate != null) { _funcUpate(); }        
    }

    /// <summary>
    /// 削除ダイアログの描画
    /// </summary>
    public void DrawDeleteDialog()
    {
        gameObject.SetActive(true);
        _memoryScene.ChangeControl(false);
        AllDisable();

        _text_yesDelete.enabled = _text_noDelete.enabled = _text_delete.enabled =
            _image_delete.enabled = true;


        _text_yes = _text_yesDelete;
        _text_no = _text_noDelete;
        _funcUpate = UpdateDelete;
    }

    /// <summary>
    /// There are only two options, so both left and right simply toggle the highlight.
    /// </summary>
    private void UpdateDelete()
    {
        //カーソル移動
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftRight) || _input.Pad(0).IsDown(InputStatus.KeyMap.Right))
        {
            ChangeCursor();
        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftLeft)　||　_input.Pad(0).IsDown(InputStatus.KeyMap.Left))
        {
            ChangeCursor();
        }

        //決定
        if (_input.IsSelectDown(0) && _text_yes.color.Equals(Color.white))
        {
            _memoryScene.ChangeControl(true);
            gameObject.SetActive(false);
            _memoryScene.OnDelete();
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
        }
        if( (_input.IsSelectDown(0) && _text_no.color.Equals(Color.white)) || _input.IsChancel(0))
        {
            _memoryScene.ChangeControl(true);
            gameObject.SetActive(false);
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0);
        }
    }
    
    /// <summary>
    /// NewMemory確認ダイアログの描画
    /// </summary>
    public void DrawNewMemoryConform()
    {
        gameObject.SetActive(true);

        _memoryScene.ChangeControl(false);
        AllDisable();    
        _text_newMemoryConform.enabled = _image_newMemoryConform.enabled = true;
        _funcUpate = UpdateNewMemoryConform;
    }

    /// <summary>
    /// The new-memory prompt has no cursor. Select moves on to the save prompt and cancel closes
    /// the dialog.
    /// </summary>
    private void UpdateNewMemoryConform()
    {
        //決定
        if (_input.IsSelectDown(0))
        {
            // This call replaces _funcUpate, so the save handler takes over from the next frame
            // and scene control stays off.
            DrawSaveConform();
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
        }
        if (_input.IsChancelDown(0))
        {
            _memoryScene.ChangeControl(true);
            gameObject.SetActive(false);
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0);
        }
    }

    /// <summary>
    /// 保存確認ダイアログの描画
    /// </summary>
    public void DrawSaveConform()
    {
        gameObject.SetActive(true);

        _memoryScene.ChangeControl(false);
        AllDisable();

        _text_yesSave.enabled = _text_noSave.enabled = _text_saveConform.enabled =
            _image_saveConform.enabled = true;

        _text_yes = _text_yesSave;
        _text_no = _text_noSave;

        _funcUpate = UpdateSaveConform;
    }

    /// <summary>
    /// 保存確認
    /// </summary>
    public void UpdateSaveConform()
    {
        //カーソル移動
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftRight) || _input.Pad(0).IsDown(InputStatus.KeyMap.Right))
        {
            ChangeCursor();
        }
        if (_input.Pad(0).IsDown(InputStatus.KeyMap.StickLeftLeft)　||　_input.Pad(0).IsDown(InputStatus.KeyMap.Left))
        {
            ChangeCursor();
        }

        //決定
        if (_input.IsSelectDown(0) && _text_yes.color.Equals(Color.white))
        {
            SceneManager.LoadScene("Select");
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
        }
        if (_input.IsSelectDown(0) && _text_no.color.Equals(Color.white))
        {
            SceneManager.LoadScene("Select");
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1);
        }
        if (_input.IsChancelDown(0))
        {
            _memoryScene.ChangeControl(true);
            gameObject.SetActive(false);
            SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0);
        }
    }

    /// <summary>
    /// カーソルの移動
    /// </summary>
    private void ChangeCursor()
    {
        SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2);

        if (_text_yes.color.Equals(_colorDisable))
        {
            _text_yes.color = Color.white;
            _text_no.color = _colorDisable;
        }
        else
        {
            _text_yes.color = _colorDisable;
            _text_no.color = Color.white;
        }
    }

    /// <summary>
    /// 全て無効化
    /// </summary>
    private void AllDisable()
    {
        // Hides the widgets of all three modes so that only the mode enabled afterward is visible.
        _text_yesDelete.enabled = _text_noDelete.enabled = _text_delete.enabled =
            _image_delete.enabled = _text_yesSave.enabled = _text_noSave.enabled = _text_saveConform.enabled =
            _image_saveConform.enabled = _text_newMemoryConform.enabled = _image_newMemoryConform.enabled = false;
    }

    private IEnumerator RestartInputController()
    {
        yield return null;
        yield return null;
        _input = SingletonMonoBehaviour<InputController>.Instance;
    }
}
