/*
 * Drives a present-selection panel: a ring of nine images centred on image 4 that the player
 * rotates left or right. The selected item's name is shown, and a select button toggles whether
 * that item is worn. Show must run first; it fetches the singletons, rebuilds the ring around the
 * save's starting index and arms the one-frame input delay that Update honours. Each frame Update
 * reads select, cancel and left/right. A move runs StartRingMenu, which calls SpriteRotation to
 * shift _spriteIndex and rebuild the ring, then animates it while one edge image is refilled.
 * SetPresentName records the centred item in _3dModelIndex, which WearItem later toggles in
 * PresentsSave.
 */
using MyGame;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PMod.Save;
using PMod.Cursed;
using PMod.Overworld;

public class UIOujiStarPresent : MonoBehaviour {

    [SerializeField] GameObject _go_present = null;

    [SerializeField] GameObject _go_oujiPresentParent = null;

    [SerializeField] Image _image_back = null;

    [SerializeField] Text _text_presentName = null;

    [SerializeField] RawImage _rImage_ouji = null;

    [SerializeField] Animator _animator_ouji = null;

    [SerializeField] Animator _animator_ringMenu = null;

    [SerializeField] Sprite[] _sprite_present = null;

    [SerializeField] Sprite _sprite_hatena = null;

    [SerializeField] Image[] _image_ringMenu = null;

    [SerializeField] Color _color_hatena;

    [SerializeField] UIOujiWear _uiOujiWear = null;

    [SerializeField] UIOujiStar _uiOujiStar = null;

    OujiStarCharacter _oujiStarCharacter = null;

    GlobalWork _gWork = null;

    InputController _input = null;

    UIInputController _uiInput = null;

    /// <summary>
    /// Sprite index placed in the centre image 4 when a rotation starts; once the animation ends,
    /// the centred item is one step further in the move's direction (see SpriteRotation).
    /// </summary>
    int _spriteIndex = 0;

    /// <summary>
    /// Item index the select button toggles, set by SetPresentName; -1 when the centred item is not
    /// owned, which makes WearItem do nothing.
    /// </summary>
    int _3dModelIndex = 0;

    /// <summary>
    /// Direction read this frame by UpdateInput; it is reset to END on every call, so it never
    /// carries over between frames.
    /// </summary>
    InputStatus.KeyMap _keyMap;

    /// <summary>
    /// Last left/right move, or A after Show; WearItem uses it to find which ring image holds the
    /// centred item after the animation has moved it.
    /// </summary>
    InputStatus.KeyMap _keyMapLR;

    /// <summary>
    /// Debounce flag: cleared by WaitTime while a button is held, and set again after its delay or
    /// when every button is released.
    /// </summary>
    bool _canInput = false;

    Coroutine _coroutineInput = null;

    Image _image_selectedItem = null;

    /// <summary>
    /// Set to 0 by Show; Update skips that first frame and raises it to 1, so later frames run
    /// normally.
    /// </summary>
    int wait = 0;

    PModOverworld overworld = PModOverworld.Instance;

    PresentsSave loadoutSave = PresentsSave.Instance;

    AltPresentManager altPresentManager = AltPresentManager.Instance;

    /// <summary>
    /// Name text IDs indexed by item index; SetPresentName wraps indexes against this array's
    /// length and uses OT_PRE_001 instead for unowned items.
    /// </summary>
    string[] _textIDs = { "OT_PRE_002", "OT_PRE_003", "OT_PRE_004", "OT_PRE_005", "OT_PRE_006", "OT_PRE_007", "OT_PRE_008", "OT_PRE_009", "OT_PRE_010", "OT_PRE_011", "OT_PRE_012", "OT_PRE_013", "OT_PRE_014", "OT_PRE_015", "OT_PRE_016" };

    void Start()
    {

    }

    void Update()
    {
        // Nothing runs until Show has both activated the panel and created _uiInput.
        if (_go_present.activeSelf == false || _uiInput == null)
        {
            return;
        }

        if (wait == 0 /*UI input is delayed when canvas enabled*/)
        {
            wait++;
            return;
        }

        _uiInput.Update();
		if (_input.IsSelectDown(0))
		{
            _uiInput.Clear(this);
            WearItem(_3dModelIndex);
        }

        if (_uiInput.IsCancel())
        {
            SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 0, false);
            Hide();
        }

        UpdateInput();

        // Left and right may start a rotation coroutine on every frame they are reported;
        // StartRingMenu drops calls while _canAnimation is false, so only one rotation runs at a
        // time.
        if (_keyMap == InputStatus.KeyMap.Left)
        {
            _keyMapLR = _keyMap;
            StartCoroutine(StartRingMenu(false));
        }

        if (_keyMap == InputStatus.KeyMap.Right)
        {
            _keyMapLR = _keyMap;
            StartCoroutine(StartRingMenu(true));
        }
    }

	public void Show(OujiStarCharacter oujiStar)
    {
        // The character and its render texture are bound only on the first Show; later calls keep
        // the first character.
        if(_oujiStarCharacter == null)
        {
            _oujiStarCharacter = oujiStar;
            _rImage_ouji.texture = _oujiStarCharacter.GetRenderTexture();
        }

        this._gWork = GlobalWork.Instance;
        this._input = InputController.Instance;
        this._uiInput = new UIInputController(this._input);

        this._input.Pad(0).RequestClear();

        StartCoroutine(StartOujiAnimation());

        // Freezes the ring animator until StartRingMenu plays a rotation at speed 5.
        _animator_ringMenu.speed = 0;

        _go_present.SetActive(true);

        _spriteIndex = loadoutSave.StartingPresentIndex();

        SetSpriteAll(_spriteIndex);
        SetPresentName(_spriteIndex);

        // A null _beforeRight makes the next SpriteRotation leave _spriteIndex unchanged, and
        // _keyMapLR = A tells WearItem the centred item is still in image 4.
        _canInput = true;
        _canAnimation = true;
        _beforeRight = null;
        _keyMapLR = InputStatus.KeyMap.A;
        // SetSpriteAll sets every image to 120, so the centre is enlarged again afterwards.
        _image_ringMenu[4].rectTransform.sizeDelta = new Vector2(170,170);

        _uiOujiStar.SetActiveGuideLRButton(false);
        _uiOujiStar.SetActiveGuide(false);

        wait = 0;
    }

    /// <summary>
    /// Plays the swing state one frame later, after Show has activated the panel.
    /// </summary>
    IEnumerator StartOujiAnimation()
    {
        yield return null;
        _animator_ouji.Play("swing");
    }

    /// <summary>
    /// Image 4 gets indexSprite, images 5..8 the next four and images 3..0 the previous four,
    /// wrapping at the sprite count. With 15 sprites and indexSprite 13, images 5..8 get 14, 0, 1,
    /// 2 and images 3..0 get 12, 11, 10, 9.
    /// </summary>
    void SetSpriteAll(int indexSprite)
    {
        foreach (var image in _image_ringMenu)
        {
            image.color = Color.white;
        }

        SetSprite(4, indexSprite);

        int indexUp = indexSprite;
        foreach (int i in new int[] { 5, 6, 7, 8 })
        {
            indexUp++;
            if (indexUp >= _sprite_present.Length)
            {
                indexUp = 0;
            }
            SetSprite(i, indexUp);
        }

        int indexDown = indexSprite;
        foreach (int i in new int[] { 3, 2, 1, 0 })
        {
            indexDown--;
            if (indexDown < 0)
            {
                indexDown = _sprite_present.Length - 1;
            }
            SetSprite(i, indexDown);
        }
    }

    /// <summary>
    /// Also resets the size to 120. Equipped items are tinted black; only unequipped items are
    /// tinted white and passed to ApplyAltImage.
    /// </summary>
    void SetSprite(int indexImage, int indexSprite)
    {
        bool isWorn = loadoutSave.IsPresentEquipped(indexSprite);

        _image_ringMenu[indexImage].sprite = _sprite_present[indexSprite];
        _image_ringMenu[indexImage].rectTransform.sizeDelta = new Vector2(120, 120);

        if (isWorn) 
        {
            _image_ringMenu[indexImage].color = Color.black;
        } 
        else 
        {
            _image_ringMenu[indexImage].color = Color.white;
            altPresentManager.ApplyAltImage(indexSprite, _image_ringMenu[indexImage]);
        }
    }

    /// <summary>
    /// Requires a prior Show, since it uses the bound character and GlobalWork; every u8ItemList
    /// entry is zeroed before the character's present animator is refreshed.
    /// </summary>
    void Hide()
    {
        _go_present.SetActive(false);
        _oujiStarCharacter.EnableMainMenu();

		for (int i = 0; i < _gWork.siGame.u8ItemList.Length; i++)
		{
			_gWork.siGame.u8ItemList[i] = 0;
		}

		_oujiStarCharacter.UpdatePresentAnimator();
		_uiOujiStar.SetActiveGuideLRButton(true);
    }

    /// <summary>
    /// Right is checked before left, so left wins when both are pushed. While any button is held it
    /// starts WaitTime, with 0.05 s for left/right and 0.1 s otherwise; once everything is released
    /// it re-enables input and stops the last WaitTime started.
    /// </summary>
    void UpdateInput()
    {
        _keyMap = InputStatus.KeyMap.END;

        if (_canInput == false)
        {
            return;
        }

        if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftRight) || _input.Pad(0).IsPush(InputStatus.KeyMap.Right))
        {
            _keyMap = InputStatus.KeyMap.Right;
        }

        if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftLeft) || _input.Pad(0).IsPush(InputStatus.KeyMap.Left))
        {
            _keyMap = InputStatus.KeyMap.Left;
        }

        if (_input.Pad(0).IsAnyDown() == false &&
            _input.Pad(0).IsAnyPush() == false)
        {
            _canInput = true;

            if (_coroutineInput != null)
            {
                StopCoroutine(_coroutineInput);
            }
        }
        else
        {
            float time = 0.1f;
            if (_keyMap == InputStatus.KeyMap.Left || _keyMap == InputStatus.KeyMap.Right)
            {
                time = 0.05f;
            }
            _coroutineInput = StartCoroutine(WaitTime(time));
        }
    }

    /// <summary>
    /// Skips a frame, then, only if input is still enabled, blocks it for time seconds.
    /// </summary>
    IEnumerator WaitTime(float time = 0.2f)
    {
        yield return null;
        if (_canInput)
        {
            _canInput = false;
            yield return new WaitForSeconds(time);
            _canInput = true;
        }

    }

    /// <summary>
    /// SpriteRotation rebuilds the ring, then the animator moves it while the trailing edge image
    /// fades out, receives the item five steps from _spriteIndex and fades back in.
    /// </summary>
    IEnumerator StartRingMenu(bool isRight)
    {
        if (_canAnimation == false)
        {
            yield break;
        }
        _canAnimation = false;

        SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 2, false, 2f);

        SpriteRotation(isRight);

        // Neighbour that becomes the centre: image 5 for a left move, image 3 for a right move; it
        // grows from 120 to 170 while image 4 shrinks.
        Image tempImageParent = _image_ringMenu[5];

        if (isRight)
        {
            tempImageParent = _image_ringMenu[3];
        }

        Image tempImage = null;
        Sprite tempSprite = null;

        int index;

        // Example with 15 sprites, _spriteIndex 2, moving right: five decrements give 1, 0, 14,
        // 13, 12, so image 8 receives sprite 12, four beyond the new centre 1. Items with u8SwItem
        // 0 get _sprite_hatena instead.
        if (isRight)
        {
            tempImage = _image_ringMenu[8];
            index = _spriteIndex;
            for (int i = 0; i < 5; ++i)
            {
                index--;
                if (index < 0)
                {
                    index = _sprite_present.Length - 1;
                }
            }
            tempSprite = _sprite_present[index];
			// Gate for unknown ouji item
			if (_gWork.siGame.u8SwItem[index] == 0)
			{
				tempSprite = _sprite_hatena;
			}
		}
        else
        {
            tempImage = _image_ringMenu[0];
            index = _spriteIndex;
            for (int i = 0; i < 5; ++i)
            {
                index++;
                if (index >= _sprite_present.Length)
                {
                    index = 0;
                }
            }
            tempSprite = _sprite_present[index];
			// Gate for unknown ouji item
			if (_gWork.siGame.u8SwItem[index] == 0)
			{
				tempSprite = _sprite_hatena;
			}
		}

        Vector2 sizeNormal = new Vector2(120, 120);
        Vector2 sizeBig = new Vector2(170, 170);

        _image_ringMenu[4].rectTransform.sizeDelta = new Vector2(170, 170);

        string animationName = "present_rotation_R";
        if (isRight == false)
        {
            animationName = "present_rotation_L";
        }
        _animator_ringMenu.Play(animationName, 0, 0f);
        _animator_ringMenu.speed = 5f;

        // One frame passes so the animator reports the newly played state before normalizedTime is
        // read.
        yield return null;

        CanvasRenderer canvasRenderer = tempImage.canvasRenderer;
        float alpha = 1f;
		AnimatorStateInfo animatorState = _animator_ringMenu.GetCurrentAnimatorStateInfo(0);

		// First half: alpha falls from 1 to 0, so normalizedTime 0.25 gives 0.5. On the first
		// frame past 0.5 the sprite and equipped tint are swapped, without ApplyAltImage. Alpha
		// then rises from 0 to 1, so 0.75 gives 0.5.
		while (animatorState.normalizedTime < 1f)
        {
            if (animatorState.normalizedTime <= 0.5f)
            {
                alpha = Mathf.Lerp(1f, 0, animatorState.normalizedTime * 2f);
                canvasRenderer.SetAlpha(alpha);
            }

            else
            {
                if (tempSprite != null)
                {
                    tempImage.sprite = tempSprite;
                    tempSprite = null;
                    if (loadoutSave.IsPresentEquipped(index)) 
                    {
                        tempImage.color = Color.black;
                    } 
                    else 
                    {
                        tempImage.color = Color.white;
                    }
                }
                else
                {
                    float tempF = animatorState.normalizedTime - 0.5f;
                    tempF *= 2f;

                    alpha = Mathf.Lerp(0, 1f, tempF);
                    canvasRenderer.SetAlpha(alpha);
                }
            }

            tempImageParent.rectTransform.sizeDelta = Vector2.Lerp(sizeNormal, sizeBig, animatorState.normalizedTime);

            _image_ringMenu[4].rectTransform.sizeDelta = Vector2.Lerp(sizeBig, sizeNormal, animatorState.normalizedTime);

			animatorState = _animator_ringMenu.GetCurrentAnimatorStateInfo(0);
			yield return null;
        }
        // A new rotation is accepted only once the clip has reached normalizedTime 1.
        _canAnimation = true;
    }

    bool _canAnimation = true;

    /// <summary>
    /// Direction of the previous rotation, or null after Show; SpriteRotation uses it to realign
    /// _spriteIndex.
    /// </summary>
    bool? _beforeRight = null;

    /// <summary>
    /// Keeps _spriteIndex equal to the item visible before this move, since after a rotation the
    /// visible centre is _spriteIndex+1 for left and -1 for right. A repeated direction steps it
    /// with the move, and a reversal steps it against the move; both land on the visible item. On
    /// the first move after Show, both steps run and cancel. Example from 5: left gives 5 (shows
    /// 6), left gives 6 (shows 7), right gives 7 (shows 6).
    /// </summary>
    void SpriteRotation(bool isRight)
    {
        //移動方向が変わった時のエラー対処
        if (isRight == false && (_beforeRight == null || _beforeRight == false))
        {
            _spriteIndex += 1;
            if (_spriteIndex >= _sprite_present.Length)
            {
                _spriteIndex = 0;
            }
            SetSpriteAll(_spriteIndex);
        }
        if (isRight == true && (_beforeRight == null || _beforeRight == true))
        {
            _spriteIndex -= 1;
            if (_spriteIndex < 0)
            {
                _spriteIndex = _sprite_present.Length - 1;
            }
            SetSpriteAll(_spriteIndex);
        }


        if (_beforeRight == null || _beforeRight != isRight)
        {
            if (isRight == true)
            {
                _spriteIndex += 1;
                if (_spriteIndex >= _sprite_present.Length)
                {
                    _spriteIndex = 0;
                }
                SetSpriteAll(_spriteIndex);
            }
            if (isRight == false)
            {
                _spriteIndex -= 1;
                if (_spriteIndex < 0)
                {
                    _spriteIndex = _sprite_present.Length - 1;
                }
                SetSpriteAll(_spriteIndex);
            }
        }

        _beforeRight = isRight;

        // The name shown is the item centred once the animation ends; SetPresentName wraps this
        // one-step overshoot.
        int index = _spriteIndex;
        if (isRight)
        {
            index -= 1;
        }
        else
        {
            index += 1;
        }

        SetPresentName(index);
    }

    /// <summary>
    /// Wraps only a single step past either end, which is all SpriteRotation produces. Owned items
    /// (u8SwItem 1) set _3dModelIndex; anything else sets -1 and shows OT_PRE_001. A non-null alt
    /// name from AltPresentManager replaces the localised text.
    /// </summary>
    void SetPresentName(int index)
    {
        if (index >= _textIDs.Length)
        {
            index = 0;
        }
        if (index < 0)
        {
            index = _textIDs.Length - 1;
        }


        string text = _textIDs[index];

        //未取得だったら
        if (_gWork.siGame.u8SwItem[index] != 1)
        {
            _3dModelIndex = -1;
            text = "OT_PRE_001";
        }
        else
        {
            _3dModelIndex = index;
        }

        _text_presentName.text = altPresentManager.EnabledAltName(index) ?? _gWork.localKingText.GetLocaliseText(text, (int)_gWork.language);
    }

    /// <summary>
    /// Acts only on an owned item within range, so -1 from SetPresentName is ignored. When
    /// TogglePresent returns false, only a sound plays. Otherwise the wear animation runs, and the
    /// ring image holding the centred item is repainted with its new tint: image 4, image 5 after a
    /// left move, or image 3 after a right move.
    /// </summary>
    void WearItem(int index)
    {
		if (-1 < index && index < _gWork.siGame.u8SwItem.Length && _gWork.siGame.u8SwItem[index] == 1)
        {
			bool addOuji = loadoutSave.TogglePresent(index);
            bool isWorn = loadoutSave.IsPresentEquipped(index);

			if (addOuji == false)
			{
				PMod.PModAudio.PlaySFX(PMod.SOUND.GAME_BRAKE);
			}
			else
			{
				SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 1, false, 2f);

				_uiOujiWear.WearItem();

                int indexImage = 4;
                if (_keyMapLR == InputStatus.KeyMap.Left)
                {
                    indexImage = 5;
                }
                if (_keyMapLR == InputStatus.KeyMap.Right)
                {
                    indexImage = 3;
                }
                SetSprite(indexImage, index);
			}
		}
    }

}
