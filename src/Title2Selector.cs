/*
 * Turns pad 0 input into movement of the rolling controller. When both sticks are pushed the same
 * way left or right, it steps sideways. When both are pushed up, it starts ForwardLoop, which
 * drives forward every frame while lowering the voice volume. Once started, the loop's handle
 * stays set even after it ends, so input remains blocked until ResetForwardLoop clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MyGame;

public class Title2Selector : MonoBehaviour
{
    /// <summary>
    /// コロコロ
    /// </summary>
    [SerializeField]
    CoroCoroController _corocoro;

    /// <summary>
    /// タイトルマネージャー
    /// </summary>
    [SerializeField]
    Title2Manager _title2Manager;

    /// <summary>
    /// 入力コントローラ
    /// </summary>
    InputController _input;

    /// <summary>
    /// UI入力コントローラ
    /// </summary>
    UIInputController _uiInput;

    Coroutine _forwardLoop;

    GlobalWork _gWork;

    // Start is called before the first frame update
    void Start()
    {
        _input = InputController.Instance;
        _uiInput = new UIInputController(_input);
    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored during a sideways move and while a forward loop handle is held.
        if (!_corocoro.MovingSideway() && _forwardLoop == null)
        {
            if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftLeft) && _input.Pad(0).IsPush(InputStatus.KeyMap.StickRightLeft))
            {
                _corocoro.Left();
            }
            else if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickRightRight) && _input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftRight))
            {
                _corocoro.Right();
            }
            else if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftUp) && _input.Pad(0).IsPush(InputStatus.KeyMap.StickRightUp)
                && _forwardLoop == null)
            {
                _forwardLoop = StartCoroutine(ForwardLoop());
            }
        }
    }

    /// <summary>
    /// 前進し続ける
    /// </summary>
    IEnumerator ForwardLoop()
    {
        // 項目非表示演出
        _title2Manager.HideNotSelectMenu();

        float volume = 1f;

        // 時間を掛けて前進
        for (int i = 0; i < 8000; i++)
        {
            yield return null;
            // At 0.005 per frame the volume reaches 0 after 200 frames. It is then clamped, while
            // forward movement continues for the rest of the 8000 frames.
            volume -= 0.005f;
            if (volume < 0f)
            {
                volume = 0f;
            }
            SoundController.Instance.SetVolume(SoundController.eAudioMixerGroup.VOICE, volume);
            _corocoro.Forward(true);
        }
    }


    public void ResetForwardLoop()
    {
        // The volume is restored even when no loop is running.
        SoundController.Instance.SetVolume(SoundController.eAudioMixerGroup.VOICE, 1f);

        if (_forwardLoop != null)
        {
            StopCoroutine(_forwardLoop);
            // Clearing the handle is what lets Update accept input again.
            _forwardLoop = null;
        }
    }

}
