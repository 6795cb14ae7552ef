/*
 * Plays the startup splash: two logo images are each faded in, held and faded out in turn. A
 * loading object is then shown and the title scene is loaded asynchronously. Start resets every
 * image's alpha and hides the extra objects before it launches StartSplash. StartSplash chains
 * ChangeAlpha calls with yield, so each logo finishes before the next one begins. ChangeAlpha
 * shares the speed field with the skip check: pressing Start or select either jumps a fade to full
 * speed or cuts the logo short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyGame;

//****************************************************************
//
// スプラッシュ画面処理クラス
//
//****************************************************************

/// <summary>
/// スプラッシュ画面処理クラス
/// </summary>
public class SplashScreenManager : MonoBehaviour
{
    [SerializeField] private Image _image_lanrilia;
    [SerializeField] private Image _image_criware;
    [SerializeField] private Image _image_back;
    [SerializeField] private Image _image_casa;
    [SerializeField] private Image _image_black;
    [SerializeField] private GameObject _obj_guide;
    [SerializeField] private GameObject _obj_loading;

    private InputController _input;

    /// <summary>
    /// Large enough that one frame's step overshoots the whole 0 to 1 alpha range, so a fade
    /// finishes in a single frame. For example, 99999 × 0.016 is about 1600.
    /// </summary>
    private float _fullSpeed = 99999f;        // フルスピード
    /// <summary>
    /// Alpha change per second, shared by all ChangeAlpha runs. At 2.0 a full fade takes 0.5
    /// seconds. A skip raises it to _fullSpeed, and ChangeAlpha sets it back to defaultSpeed.
    /// </summary>
    private float speed = defaultSpeed;       // 遷移速度

    private const float defaultSpeed = 2.0f;

    #region Unity standard function

    private void Start()
    {
        AssetBundleSimulator.Instance.Init();
        SingletonMonoBehaviour<GlobalWork>.Instance.InitItoko();
        _image_lanrilia.canvasRenderer.SetAlpha(0.0f);
        _image_criware.canvasRenderer.SetAlpha(0.0f);
        _image_casa.canvasRenderer.SetAlpha(0.0f);
        _image_black.canvasRenderer.SetAlpha(1.0f);
        _image_black.gameObject.SetActive(false);

        _obj_guide.SetActive(false);

        this._input = SingletonMonoBehaviour<InputController>.Instance;

        _obj_loading.SetActive(false);

        StartCoroutine(StartSplash());
    }

    private void Update()
    {
        // NOP
    }

    #endregion

    #region private function

    /// <summary>
    /// スプラッシュ画面 開始
    /// </summary>
    private IEnumerator StartSplash()
    {
        // Each logo is held for 1 second at full alpha. Yielding the nested coroutine makes the
        // sequence wait until that logo has faded out again.
        yield return StartCoroutine(ChangeAlpha(_image_lanrilia, 1, true));
        yield return null;
        yield return StartCoroutine(ChangeAlpha(_image_criware, 1, true));

        // The loading object is shown and one frame is yielded so it is drawn before the scene
        // load starts.
        _obj_loading.SetActive(true);
        yield return null;

        // ゲーム本編に切り替え
        SceneManager.LoadSceneAsync("Title2");
    }

    private bool CheckSkip()
    {
        // A skip is either the Start key on pad 0 or the select input of player 0.
        bool ret = this._input.Pad(0).IsDown(InputStatus.KeyMap.Start) || this._input.IsSelectDown(0);
        return ret;
    }

    /// <summary>
    /// アルファ値変更
    /// </summary>
    private IEnumerator ChangeAlpha(Image image, float wait, bool enableSkip = false)
    {
        bool skip = false;
        float alpha;
        do
        {
            // Alpha is read back from the renderer each frame, so the fade continues from whatever
            // value the image currently has. At 60 fps and speed 2, each step adds about 0.033.
            alpha = image.canvasRenderer.GetAlpha() + speed * Time.deltaTime;
            if (alpha > 1f)
            {
                alpha = 1f;
            }
            image.canvasRenderer.SetAlpha(alpha);
            // A skip during fade-in ends the loop and marks the logo to be cut. The alpha is still
            // forced to 1 and the speed reset below, so the hold runs afterwards.
            if (enableSkip && this.CheckSkip())
            {
                skip = true;
                speed = _fullSpeed;
                break;
            }
            yield return null;
        } while (alpha < 1f);

        image.canvasRenderer.SetAlpha(1f);
        speed = defaultSpeed;

        // 一定時間待つ
        float count = 1;
        float waitTime = wait;
        while (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            count -= Time.deltaTime;

            // A skip during the hold ends it at once and leaves speed at _fullSpeed.
            if (enableSkip && this.CheckSkip())
            {
                skip = true;
                speed = _fullSpeed;
                break;
            }
            yield return null;
        }

        // Any skip, whether during fade-in or hold, hides the logo instantly instead of fading it
        // out.
        if(skip)
        {
            image.canvasRenderer.SetAlpha(0);
            yield break;
        }

        do
        {
            alpha = image.canvasRenderer.GetAlpha() - speed * Time.deltaTime;
            if (alpha < 0f)
            {
                alpha = 0f;
            }
            image.canvasRenderer.SetAlpha(alpha);
            // Here a skip only speeds the fade-out up and does not break out of it, so the loop
            // always runs until alpha reaches 0.
            if (enableSkip && this.CheckSkip())
            {
                speed = _fullSpeed;
            }
            yield return null;
        } while (alpha > 0f);
    }

    /// <summary>
    /// Works in reverse to ChangeAlpha: it fades the image out, holds, then fades it back in. Its
    /// local speed shadows the field, so skips here never affect other fades. Alpha is not clamped,
    /// so it may step past 0 or 1 before a loop stops.
    /// </summary>
    private IEnumerator ChangeAlphaRev(Image image, float wait, bool enableSkip = false)
    {
        float speed = defaultSpeed;

        float alpha;
        while (image.canvasRenderer.GetAlpha() > 0f)
        {
            yield return null;
            alpha = image.canvasRenderer.GetAlpha();
            image.canvasRenderer.SetAlpha(alpha - speed * Time.deltaTime);
            if (enableSkip && this.CheckSkip())
            {
                speed = _fullSpeed;
            }
        }
        // Once a skip has raised the speed, the hold is left out and the fade-in finishes in one
        // frame.
        if (speed != _fullSpeed)
        {
            // 一定時間待つ
            float waitTime = wait;
            while (waitTime > 0)
            {
                waitTime -= Time.deltaTime;

                if (enableSkip && this.CheckSkip())
                {
                    break;
                }
                yield return null;
            }
        }
        while (image.canvasRenderer.GetAlpha() < 1f)
        {
            yield return null;
            alpha = image.canvasRenderer.GetAlpha();
            image.canvasRenderer.SetAlpha(alpha + speed * Time.deltaTime);
            if (enableSkip && this.CheckSkip())
            {
                speed = _fullSpeed;
            }
        }
    }

    #endregion
}
