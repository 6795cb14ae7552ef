using UnityEngine;
using UnityEngine.UI;

// uGUI Text に差し替えたための対応
using UnityEngine.Events;
using TMPro;


/// <summary>
/// One cell of the grid. It holds the refs MonoScene sets and the text LoadMonoModel caches, for
/// the detail panel to read later.
/// </summary>
public class FrameMono : MonoBehaviour 
{
    #region SerializeField
    /// <summary>
    /// ラベル表示用のText(Ex.フロッグクラウン)
    /// </summary>
    [SerializeField] public Text _text_name;

    /// <summary>
    /// ラベル表示用のText(Ex.カエル/干潟)
    /// 適正サイズ時に使う
    /// </summary>
    [SerializeField] public Text _text_categoryOrLocation;
    
    /// <summary>
    /// ラベル表示用のText(Ex.カエル/干潟/ 1m ～ 2.1m)
    /// 適正サイズでは使わない用
    /// </summary>
    [SerializeField] public Text _text_sizeMono;

    /// <summary>
    /// 何体捕まえたかなどを表示
    /// </summary>
    [SerializeField] public Text _text_num;

    /// <summary>
    /// レアな種かどうか
    /// </summary>
    [SerializeField] public Text _text_rare;

    /// <summary>
    /// 別枠表示のやつ全体
    /// </summary>
    [SerializeField] public GameObject _go_rImage;
    
    /// <summary>
    /// 別枠表示のやつ
    /// _image_goとかをキャプチャしたやつが表示される
    /// </summary>
    [SerializeField] public RawImage _rImage;

    /// <summary>
    /// モノのサイズ等を表示するかどうか(Text)
    /// </summary>
    [SerializeField] public GameObject _go_label;

    /// <summary>
    /// モノのサイズ等を表示するかどうか(GameObject)
    /// </summary>
    [SerializeField] public GameObject _image_go;

    /// <summary>
    /// レア表示するかどうか
    /// </summary>
    [SerializeField] public GameObject _image_rare;

    #endregion SerializeField

    #region 変数
    /// <summary>
    /// MonoDisplayのmonoIDと対応するモノのモデル
    /// </summary>
    [HideInInspector] public string monoID;

    /// <summary>
    /// モノ名文字列の格納用
    /// </summary>
    [HideInInspector] public string nameMono;

    /// <summary>
    /// モノの説明文字列の格納用
    /// </summary>
    [HideInInspector]public string comment;

    /// <summary>
    /// モノのサイズ文字列の格納用
    /// </summary>
    [HideInInspector]public string size;

    /// <summary>
    /// モノのカテゴリーロケーション文字列の格納用
    /// </summary>
    [HideInInspector]public string categoryOrLocation;

    /// <summary>
    /// モノの場所文字列の格納用
    /// </summary>
    [HideInInspector]public string spot;

    /// <summary>
    /// モノのモデルを個別に回したりするもの
    /// </summary>
    [HideInInspector] public GameObject go_model;

    /// <summary>
    /// モノのモデルを回すかどうか
    /// </summary>
    [HideInInspector] public bool isRotate = false;


    /// <summary>
    /// モノが回りだす座標の限界
    /// </summary>
    [HideInInspector] public int overRotateX;

    /// <summary>
    /// 登録していないモノかどうか
    /// </summary>
    [HideInInspector] public bool isSecret = false;

    /// <summary>
    /// 確認できないteks
    /// </summary>
    [HideInInspector] public bool isSecretText = false;

    /// <summary>
    /// シークレットのモデルを表示するか
    /// </summary>
    [HideInInspector] public bool isSecretModel = false;
    #endregion 変数

    /// <summary>
    /// キャプチャに使うRenterTexture番号
    /// </summary>
    [HideInInspector] public int _number = 0;

    /// <summary>
    /// キャプチャに使うRenterTexture
    /// </summary>
    [HideInInspector] public RenderTexture rTexture;
        /// <summary>
    /// 描画するObjectと対になっているカメラ
    /// </summary>
    [HideInInspector] public Camera _camera;

    private float _yRotation = 0f;

    private const float speedModelRot = 100f;

    // Update is called once per frame
    void Update()
    {
        if (go_model != null)
        {
            // Spins about the model's local Y axis at 100 degrees per second, independent of frame
            // rate; one turn takes about 3.6 s.
            go_model.transform.rotation *= Quaternion.Euler(0, speedModelRot * Time.deltaTime, 0);
        }

    }
}
