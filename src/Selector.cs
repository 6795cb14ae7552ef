/*
 * Moves a cursor across a graph of ISelectable items with pad 0's direction keys and announces
 * each new item through a UnityEvent. Update first acts on the direction flags gathered in the
 * previous frame, then samples the pad again into inputFlag and _keyMap. The _canInput latch
 * allows one step per press. It reopens when all four directions are released, or every so often
 * through the WaitTime coroutine while a key is held, which gives key repeat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using MyGame;
using MyGame.InputStatus;
using UnityEngine;
using UnityEngine.EventSystems;

public class Selector :MonoBehaviour
{
    [System.Serializable]
    public class SelectableEvent : UnityEvent<ISelectable> { }
    [SerializeField]
    private ISelectable _iSelectable;
    [SerializeField]
    SelectableEvent _setISelectable= new SelectableEvent();
    [SerializeField,Header("カーソルの速さ")]
    float _waitTime = 0.2f;
    bool _canInput = true;
    InputController _inputBase;
    KeyMap _keyMap;
    ulong inputFlag;
    protected void Start()
    {
        _inputBase = SingletonMonoBehaviour<InputController>.Instance;
        // Announces the serialized starting item, so listeners added through SetEvent before Start
        // receive it.
        _setISelectable.Invoke(_iSelectable); 
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetEvent(UnityAction<ISelectable> func)
    {
        _setISelectable.AddListener(func);
    }

    bool GetInput(KeyMap keyMap)
    {
        // Tests the bit numbered by keyMap's enum value in the flags collected last frame.
        bool flag = ((inputFlag & (1UL << (int)keyMap)) != 0);
        return flag;
    }

    protected void Update()
    {

        // Blocks run in the order Right, Left, Down, Up, and the first one that passes closes
        // _canInput, so at most one step is taken per frame.
        if (GetInput(KeyMap.Right) && _canInput)
        {
            // The latch is closed before the neighbour lookup, so a press toward a missing
            // neighbour is still used up. Any return skips the rest of Update for this frame,
            // including sampling the pad and the release check.
            _canInput = false;
            var iSelectable = _iSelectable.getRight();
            if (iSelectable == null) return;
            // With Down or Up also held, the step is diagonal: right, then down or up. If that
            // second neighbour is missing, the cursor does not move at all.
            if (GetInput(KeyMap.Down))
            {
                iSelectable = iSelectable.getDown();
                if (iSelectable == null) return;

            }
            else if (GetInput(KeyMap.Up))
            {
                iSelectable = iSelectable.getUp();
                if (iSelectable == null) return;


            }
            _iSelectable = iSelectable;
            _setISelectable.Invoke(_iSelectable);
        }
        if (GetInput(KeyMap.Left) && _canInput)
        {
            _canInput = false;
            var iSelectable = _iSelectable.getLeft();
            if (iSelectable == null) return;
            if (GetInput(KeyMap.Down))
            {
                iSelectable = iSelectable.getDown();
                if (iSelectable == null) return;

            }
            else if (GetInput(KeyMap.Up))
            {
                iSelectable = iSelectable.getUp();
                if (iSelectable == null) return;
            }
            _iSelectable = iSelectable;
            _setISelectable.Invoke(_iSelectable);
        }
        if (GetInput(KeyMap.Down) && _canInput)
        {
            _canInput = false;
            var iSelectable = _iSelectable.getDown();
            if (iSelectable == null) return;
            _iSelectable = iSelectable;
            _setISelectable.Invoke(_iSelectable);
        }
        if (GetInput(KeyMap.Up) && _canInput)
        {
            _canInput = false;
            var iSelectable = _iSelectable.getUp();
            if (iSelectable == null) return;
            _iSelectable = iSelectable;
            _setISelectable.Invoke(_iSelectable);
        }


        // Sampled after the moves, so a press is acted on one frame later. If several directions
        // are held, _keyMap keeps the last one in the order Right, Left, Up, Down.
        inputFlag = 0;

        {
            bool status = (_inputBase.Pad(0).IsPush(KeyMap.Right));
            if (status)
            {
                _keyMap = KeyMap.Right;
                inputFlag |= (1UL << 18);
            }
        }
        {
            bool status = (_inputBase.Pad(0).IsPush(KeyMap.Left));
            if (status)
            {
                _keyMap = KeyMap.Left;
                inputFlag |= (1UL << 17);
            }
        }
        {
            bool status = (_inputBase.Pad(0).IsPush(KeyMap.Up));
            if (status)
            {
                _keyMap = KeyMap.Up;
                inputFlag |= (1UL << 19);
            }
        }
        {
            bool status = (_inputBase.Pad(0).IsPush(KeyMap.Down));
            if (status)
            {
                _keyMap = KeyMap.Down;
                inputFlag |= (1UL << 20);
            }
        }

        if (_inputBase.Pad(0).IsDown(_keyMap))
        {
            StartCoroutine(WaitTime());
        }
        if (!_inputBase.Pad(0).IsPush(KeyMap.Right) &&
            !_inputBase.Pad(0).IsPush(KeyMap.Left) &&
            !_inputBase.Pad(0).IsPush(KeyMap.Up) &&
            !_inputBase.Pad(0).IsPush(KeyMap.Down)
            )
        {
            _canInput = true;
            _keyMap = KeyMap.Cancel;
        }

    }

    public void SetSelectable(ISelectable i_selectable)
    {
        // Input stays latched even when i_selectable is null. After a jump, WaitTime reopens it
        // only if _keyMap is still held after the initial delay; otherwise it reopens once all
        // directions are released.
        _canInput = false;
        if (i_selectable != null)
        {
            _iSelectable = i_selectable;
            _setISelectable.Invoke(_iSelectable);
            StartCoroutine(WaitTime());
        }

    }
    bool _calledWaitTime = false;
    void OnEnable()
    {
        StopAllCoroutines();
        // A run stopped by StopAllCoroutines never clears this flag itself, so it is reset here.
        _calledWaitTime = false;
    }
    IEnumerator WaitTime()
    {
        if (_calledWaitTime) yield break;
        _calledWaitTime = true;
        // Initial delay: the key must stay pushed through five checks 0.05 s apart, 0.25 s in all,
        // before repeating starts.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.05f);
            if (!_inputBase.Pad(0).IsPush(_keyMap)) { _calledWaitTime = false; yield break; }
        }

        // After that, reopens the latch every _waitTime seconds (0.2 by default) while the key
        // stays pushed, allowing one step each time.
        while (_inputBase.Pad(0).IsPush(_keyMap))
        {
            yield return new WaitForSeconds(_waitTime);
            if (!_inputBase.Pad(0).IsPush(_keyMap)) break;
            _canInput = true;

        }
        _calledWaitTime = false;
    }

    protected void SetISelectable(ISelectable iSelectable)
    {
        _iSelectable = iSelectable;
    }
}
