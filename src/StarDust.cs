/*
 * Plays a two-stage white fade and then reports completion. The screen first fades from
 * transparent to white, then fades back to transparent while the star animator and a localised
 * star name are shown. After the second fade ends, StartWait waits three seconds and sets the flag
 * that IsEnd returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarDust : MonoBehaviour
{
    [SerializeField]
    private Fade2D _fade2D = null;

    [SerializeField]
    private Text _text_starName = null;

    [SerializeField]
    private Animator _animator_starDust = null;

    GlobalWork _gWork = null;

    bool _secondFaded   = false;
    bool _isEnd         = false;

    Coroutine _coroutine = null;
    
    void Start()
    {
        Color col       = Color.white;
        col.a           = 0.0f;
        _fade2D.startColor  = col;
        _fade2D.endColor    = Color.white;
        _fade2D.speed       = 2.2f;
        _fade2D.Reset();
        _fade2D.gameObject.SetActive(true);
        _text_starName.gameObject.SetActive(false);

        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    }

    private void Update()
    {
        // フェード終了
        if (_fade2D.IsEnd())
        {
            // 星へ変形するきゃらくたーさん
            if (_fade2D.IsEnd() && _secondFaded == false)
            {
                // Runs once, guarded by _secondFaded; the fade is reset with its colours swapped
                // so it goes from opaque white back to transparent.
                _fade2D.startColor = Color.white;
                Color col       = Color.white;
                col.a           = 0.0f;
                _fade2D.endColor    = col;
                _fade2D.Reset();
                _secondFaded = true;
                _animator_starDust.gameObject.SetActive(true);
                _text_starName.text = _gWork.localKingText.GetLocaliseText("UI_SYS_122", (int)_gWork.language);
                _text_starName.gameObject.SetActive(true);
            }
            // エンドに突入する
            else
            {
                // The coroutine field keeps the three-second wait from starting again on later
                // frames.
                if (_coroutine == null)
                {
                    _coroutine = StartCoroutine(StartWait());
                }
            }
        }
    }

    private IEnumerator StartWait()
    {
        yield return new WaitForSeconds(3.0f);
        _isEnd = true;
    }

    public bool IsEnd()
    {
        return _isEnd;
    }
}
