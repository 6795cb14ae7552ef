/*
 * Runs the ending sequence as a coroutine from Start: it plays the "bye" animation from its first
 * frame, fades in from black, holds for one second, then fades back to black. After the second
 * fade it quits the application if GlobalWork.isAppEnd is set, as GameEndController sets before
 * loading GameEnd, and otherwise loads the Title2 scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameEndManager : MonoBehaviour
{

    const float fadeSpeedup = 5.0f;
    const float waveSpeedup = 5.0f;

    [SerializeField]
    Animator _animator_ouji;

    [SerializeField]
    Fade2D _fade2D;

    IEnumerator Start()
    {
        // Both speed-ups multiply the speeds set on the components, so the fade and the animation
        // run five times faster.
        _fade2D.speed *= fadeSpeedup;
        _animator_ouji.speed *= waveSpeedup;
        _animator_ouji.Play("bye", 0, 0.0f);

        {
            _fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1.0f);
            _fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0.0f);
            _fade2D.Reset();
            _fade2D.gameObject.SetActive(true);
        }
        // Polls IsEnd once per frame; the one-second hold starts only after the screen has fully
        // faded in.
        while (!_fade2D.IsEnd())
        {
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        {
            _fade2D.startColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0.0f);
            _fade2D.endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 1.0f);
            _fade2D.Reset();
            _fade2D.gameObject.SetActive(true);
        }
        while (!_fade2D.IsEnd())
        {
            yield return null;
        }
        if (SingletonMonoBehaviour<GlobalWork>.Instance.isAppEnd)
        {
            Application.Quit();
        }
        else
        {
            // 起動までをプリロードしておく
            yield return SceneManager.LoadSceneAsync("Title2");
        }
        yield break;

    }
    // Update is called once per frame
    void Update()
    {
    }
}
