/*
 * Represents one spot entry on the detail screen. It carries the spot's id, display id, lock state
 * and caught count, which SpotDetail fills in, and it toggles its rotating decoration. Its
 * animator plays only after StartAnime, and every time the entry is enabled the animator is
 * rewound and stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//****************************************************************
//
// スポット画像の選択管理クラス
//
//****************************************************************

/// <summary>
/// スポット画像の選択管理クラス
/// </summary>
public class SpotDetailSelectable : ISelectable
{
    [SerializeField]
    private Rotate _rotate;             // カーソル後ろで回転する円形
    [SerializeField]
    private Image _image_hanaWindow;    // 花びらウィンドウ

    [SerializeField]
    private Animator _animator;

    public Text _textSpotName;
    public string spotID;
    public string spotID_diaplay;
    public int monoCount;
    public Image image_hatena;
    public Image image_icon;

    [HideInInspector]
    public bool drawedCrawn;
    [HideInInspector]
    public bool locked;

    #region Unity standard function

    private void OnEnable()
    {
        StartCoroutine(ResetAnime());
    }

    private void Awake()
    {
        // The name text is always taken from the child named "Text_name", replacing any value set
        // in the Inspector.
        _textSpotName = transform.Find("Text_name").gameObject.GetComponent<Text>();
    }
    private void Start()
    {
    }
    private void Update()
    {
    }
    #endregion

    #region public function

    /// <summary>
    /// 回転するアレを回す
    /// </summary>
    public void SetActiveRotate(bool fg)
    {
        _rotate.enabled = fg;
    }

    public void StartAnime()
    {
        _animator.speed = 1.0f;
        _animator.enabled = true;
    }

    /// <summary>
    /// Rewinds the current state on layer 0 to time 0 with the animator almost frozen. It waits one
    /// frame so the pose is applied, then stops and disables the animator until StartAnime turns it
    /// on.
    /// </summary>
    IEnumerator ResetAnime()
    {
        var state = _animator.GetCurrentAnimatorStateInfo(0);
        _animator.speed = 0.00001f;
        _animator.Play(state.shortNameHash, 0, 0);

        yield return null;

        _animator.speed = 0f;
        _animator.enabled = false;
    }
    #endregion
}
