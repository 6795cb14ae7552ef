/*
 * Returns the field to its starting layout behind a white fade. Start records each listed
 * transform's position and rotation, and ResetAll later uses them. ResetAll runs EndCheck, which
 * fades to white, moves every relocated transform back under the field parent, and freezes the
 * last transform's Animator. It also stops the selector's forward loop and fades back in. It then
 * waits for the manager's restart and that animation before turning the selector back on. Start
 * must run before ResetAll, because EndCheck indexes the recorded lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MyGame;


/// <summary>
/// オウジの状態を初期化する
/// </summary>
public class Title2Resetter : MonoBehaviour {
  /// <summary>
  /// フィールドの親
  /// </summary>
  [SerializeField]
  GameObject _go_parent;

  [SerializeField]
  Transform[] _transform;

  /// <summary>
  /// オウジが乗っているタコと手毬のTransform
  /// </summary>
  [SerializeField]
  Transform _tran_oujiAndKatamari;

  /// <summary>
  /// オウジ、*_Select連携のセレクター
  /// </summary>
  [SerializeField]
  Title2Selector _title2Selector;

  /// <summary>
  /// タイトルマネージャー
  /// </summary>
  [SerializeField]
  Title2Manager _title2Manager;

  /// <summary>
  /// フェード
  /// </summary>
  [SerializeField]
  Fade2D _fade2D;


  /// <summary>
  /// 位置
  /// </summary>
  List<Vector3> _list_pos = new List<Vector3>();

  /// <summary>
  /// 角度
  /// </summary>
  List<Quaternion> _list_rot = new List<Quaternion>();

  /// <summary>
  /// z位置(3Dにも関わらず、2D的処理によるものなので)
  /// </summary>
  float _zPos;


  // Start is called before the first frame update
  void Start () {
    // Only the depth is saved, so a reset restores z and leaves x and y where they are.
    _zPos = _tran_oujiAndKatamari.position.z;
    // The lists are filled in the same order as _transform, so index i in EndCheck refers to the
    // same object.
    foreach (var tran in _transform) {
      _list_pos.Add (tran.position);
      _list_rot.Add (tran.rotation);
    }
    _fade2D.gameObject.SetActive (false);
  }

  // Update is called once per frame
  void Update () {

  }




  /// <summary>
  /// リセット
  /// </summary>
  public void ResetAll () {
    StartCoroutine (EndCheck ());
  }

  /// <summary>
  /// 通常仕様で終了
  /// </summary>
  IEnumerator EndCheck () {
    _fade2D.gameObject.SetActive (true);
    // The fade runs from fully transparent white to opaque white, so the moves below happen out of
    // sight.
    _fade2D.startColor = new Color (Color.white.r, Color.white.g, Color.white.b, 0f);
    _fade2D.endColor = Color.white;
    _fade2D.Reset ();
    while (!_fade2D.IsEnd ()) {
      yield return null;
    }

    _title2Manager.HideGuide ();
    _title2Selector.gameObject.SetActive (false);

    for (int i=0; i<_transform.Length; i++) {
      // Parents are compared by name, so any parent whose name matches the field parent counts as
      // already in place and is left alone.
      if (_transform [i].parent.name != _go_parent.name) {
        _transform [i].SetParent (_go_parent.transform);
        _transform [i].position = _list_pos [i];
        _transform [i].rotation = _list_rot [i];
        _transform [i].GetComponent<Collider> ().enabled = true;
      }
    }

    // Only the Animator on the last element is rewound. With speed 0 it stays still until the fade
    // back in has finished.
    var animator = _transform [_transform.Length - 1].GetComponent<Animator> ();
    if(animator != null) { 
      animator.Play (0);
      animator.speed = 0f;
    }

    // This stops any forward movement and restores the voice volume before the scene shows again.
    _title2Selector.ResetForwardLoop ();
    Vector3 vec3 = _tran_oujiAndKatamari.position;
    _tran_oujiAndKatamari.position = new Vector3 (vec3.x, vec3.y, _zPos);

    _fade2D.startColor = Color.white;
    _fade2D.endColor = new Color (Color.white.r, Color.white.g, Color.white.b, 0f);
    _fade2D.Reset ();
    while (!_fade2D.IsEnd ()) {
      yield return null;
    }

    if(animator != null) {
      animator.speed = 1f;
    }

    yield return StartCoroutine (_title2Manager.ReStart ());

    if (animator != null) {
      AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo (0);
      // Waits until the current state of layer 0 has played through once (normalizedTime 1), so
      // the selector stays off until then.
      while (stateInfo.normalizedTime < 1.0f) {
        stateInfo = animator.GetCurrentAnimatorStateInfo (0);
        yield return null;
      }
      stateInfo = new AnimatorStateInfo ();
    }

    _title2Selector.gameObject.SetActive (true);
  }
}
