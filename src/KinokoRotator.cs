/*
 * Shows a set of character models on two pivots that the player can rotate, and drives that
 * display. CloneItoko runs once: for each entry flagged 1 in siGame.oujiArray, it clones the model
 * from GlobalWork into one of eight fixed slots (indices 17–24) or into a new dummy mover, and
 * records it in _list_dataOuji, whose first entry becomes the main character. Start then resets
 * the faces of the entries already recorded, routes two cameras into render textures, and loads
 * the additive "UI_Kinoko" scene. Update reacts only after both steps report done: a right-stick
 * tilt swings the X pivot to the next or previous stored angle, while ChangeYAngle slowly spins
 * the Y pivot.
 */
using MyGame;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KinokoRotator : MonoBehaviour
{
	/// <summary>
	/// Pairs a character's mover with the model cloned under it; CloneItoko fills one per character
	/// and Start reads them back.
	/// </summary>
	private class DataOuji
	{
		public KinokoMover kinokoMover;

		public GameObject objOuji;
	}

	[SerializeField]
	private UICommon _uiCommon;

	[SerializeField]
	private KinokoMover _kinokoMoverDummy;

	[SerializeField]
	private GameObject _pre_kinoko;

	[SerializeField]
	private RuntimeAnimatorController _animatorController;

	[SerializeField]
	private RuntimeAnimatorController _animatorController_ma_n;

	[SerializeField]
	private RuntimeAnimatorController _animatorController_deliltupu;

	[SerializeField]
	private GameObject _go_kinokoXRotation;

	[SerializeField]
	private GameObject _go_kinokoYRotation;

	/// <summary>
	/// The eight _go_ slot fields below are fixed holders for indices 17 to 24; CloneItoko, Start's
	/// switch and SetupRandomAnimation all rely on this same order.
	/// </summary>
	[SerializeField]
	private GameObject _go_itigoChan17;

	[SerializeField]
	private GameObject _go_ma_si_18;

	[SerializeField]
	private GameObject _go_koronbo19;

	[SerializeField]
	private GameObject _go_deliltupu20;

	[SerializeField]
	private GameObject _go_opeo21;

	[SerializeField]
	private GameObject _go_nikkeru22;

	[SerializeField]
	private GameObject _go_jyanguru23;

	[SerializeField]
	private GameObject _go_miso24;

	/// <summary>
	/// Stop angles in degrees, cycled in both directions by _indexKinokoXAngle; Update,
	/// ChangeXAngle and ChangeXAngleMinus index into it, so it must hold at least one entry.
	/// </summary>
	[SerializeField]
	private float[] _kinokoXAngle;

	[SerializeField]
	private Camera _camera_1player;

	[SerializeField]
	private Camera _camera_2player;

	[SerializeField]
	private GameObject _go_cameraParent1Player;

	[SerializeField]
	private GameObject _go_cameraParent2Player;

	[SerializeField]
	private GameObject jungleBoard;

	[SerializeField]
	public Material matJungle;

	[SerializeField]
	private Camera _camera;

	private GameObject objBillboard;

	private int _indexKinokoXAngle;

	private GlobalWork _gWork;

	private InputController _input;

	private UIKinoko _uiKinoko;

	private RenderTexture _texture1Player;

	private RenderTexture _texture2Player;

	/// <summary>
	/// One depth-only texture per player camera, so the two cameras never share a depth buffer.
	/// </summary>
	private RenderTexture[] m_DepthBuffer;

	/// <summary>
	/// The main character, taken from _list_dataOuji[0]; it stays null while nothing is recorded,
	/// and the coroutines that use it wait for it.
	/// </summary>
	private KinokoMover _kinokoMoverOuji;

	/// <summary>
	/// This flag and _isEndItoko must both be true before Update reads input; IsEndStartFunction
	/// reports the same pair.
	/// </summary>
	private bool _isEndStartFunction;

	private bool _isEndItoko;

	private InputStatus.KeyMap _keyMap;

	private List<DataOuji> _list_dataOuji = new List<DataOuji>();

	/// <summary>
	/// A lock shared by Update and both X-rotation coroutines, so only one swing runs at a time.
	/// </summary>
	private bool _canInput = true;

	/// <summary>
	/// Each enable restarts the idle Y spin with its 15-second delay and reshuffles the slot
	/// animations. The angle index goes back to 0 here, but the X pivot itself stays where it was;
	/// ResetRotation is what clears it. WearOuji can already run on the first enable: a non-null
	/// main character means CloneItoko has run, and CloneItoko sets _gWork.
	/// </summary>
	private void OnEnable()
	{
		_uiCommon.KinokoMode();
		StartCoroutine(ChangeYAngle());
		if (_uiKinoko != null)
		{
			_uiKinoko.Show();
		}
		SetupRandomAnimation();
		_canInput = true;
		_indexKinokoXAngle = 0;
		WearOuji();
	}

	private void SetupRandomAnimation()
	{
		// Both arrays hold eight entries, so the shuffled clip list gives each slot its own state.
		// Every Animator under a slot plays that state; slots with no children are skipped.
		GameObject[] array = new GameObject[8]
		{
			_go_itigoChan17,
			_go_ma_si_18,
			_go_koronbo19,
			_go_deliltupu20,
			_go_opeo21,
			_go_nikkeru22,
			_go_jyanguru23,
			_go_miso24
		};
		List<string> source = new List<string>
		{
			"stop1",
			"stop2",
			"bye",
			"rest",
			"water",
			"hang",
			"pain",
			"rolldown"
		};
		// Sorting by fresh Guids gives a random order of the clip names.
		source = source.OrderBy((string i) => Guid.NewGuid()).ToList();
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].transform.childCount < 1)
			{
				continue;
			}
			for (int j = 0; j < array[i].transform.childCount; j++)
			{
				Animator component = array[i].transform.GetChild(j).GetComponent<Animator>();
				if (component != null)
				{
					component.Play(source[i]);
				}
			}
		}
	}

	/// <summary>
	/// _keyMap is whatever SetKeyMap last stored, and the main character is hidden until ActiveOuji
	/// or SetPosAndRot shows it again.
	/// </summary>
	private void OnDisable()
	{
		if (_uiKinoko != null)
		{
			_uiKinoko.Hide(_keyMap);
		}
		if (_kinokoMoverOuji != null)
		{
			_kinokoMoverOuji.gameObject.SetActive(value: false);
		}
	}

	public void SetKeyMap(InputStatus.KeyMap keyMap)
	{
		_keyMap = keyMap;
	}

	public UIKinoko GetUIKinoko()
	{
		return _uiKinoko;
	}

	public bool IsBackKinoko()
	{
		// True when the third stop angle (index 2) is selected.
		return _indexKinokoXAngle == 2;
	}

	public bool IsEndStartFunction()
	{
		return _isEndStartFunction && _isEndItoko;
	}

	public bool IsSelectingVS()
	{
		return _uiKinoko.IsSelelctingVS();
	}

	public void ResetRotation()
	{
		_go_kinokoXRotation.transform.rotation = Quaternion.Euler(Vector3.zero);
		// The Y pivot goes back to a 15° tilt about X, not to identity.
		_go_kinokoYRotation.transform.rotation = Quaternion.Euler(15f, 0f, 0f);
	}

	public void ActiveOuji()
	{
		StartCoroutine(ActiveOujiContinue());
	}

	/// <summary>
	/// The main character only exists once CloneItoko has recorded something, so this waits one
	/// frame at a time until it does.
	/// </summary>
	private IEnumerator ActiveOujiContinue()
	{
		while (_kinokoMoverOuji == null)
		{
			yield return null;
		}
		_kinokoMoverOuji.gameObject.SetActive(value: true);
	}

	private void OnDestroy()
	{
		SceneManager.UnloadSceneAsync("UI_Kinoko");
	}

	/// <summary>
	/// Any entries in _list_dataOuji must come from an earlier CloneItoko call; if it hasn't run,
	/// the loop below does nothing.
	/// </summary>
	private void Start()
	{
		_isEndStartFunction = false;
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		_input = SingletonMonoBehaviour<InputController>.Instance;
		m_DepthBuffer = new RenderTexture[2];
		for (int i = 0; i < 2; i++)
		{
			// The depth textures are 1024×1024 with 24 bits; each color texture also gets mipmaps
			// that Unity regenerates after every render.
			m_DepthBuffer[i] = new RenderTexture(1024, 1024, 24, RenderTextureFormat.Depth);
			m_DepthBuffer[i].Create();
		}
		_texture1Player = new RenderTexture(1024, 1024, 16);
		_texture1Player.useMipMap = true;
		_texture1Player.autoGenerateMips = true;
		_texture2Player = new RenderTexture(1024, 1024, 16);
		_texture2Player.useMipMap = true;
		_texture2Player.autoGenerateMips = true;
		_camera_1player.targetTexture = _texture1Player;
		_camera_2player.targetTexture = _texture2Player;
		_camera_1player.SetTargetBuffers(_texture1Player.colorBuffer, m_DepthBuffer[0].depthBuffer);
		_camera_2player.SetTargetBuffers(_texture2Player.colorBuffer, m_DepthBuffer[1].depthBuffer);
		int[] array = new int[8] { 17, 18, 19, 20, 21, 22, 23, 24 };
		foreach (DataOuji item in _list_dataOuji)
		{
			KinokoMover component = null;
			Transform transform = null;
			// Characters in slots 17–24 are handled through the slot's own KinokoMover; any other
			// index falls back to the mover stored in the entry, which is first reset with
			// InitPos.
			switch (item.kinokoMover.OujiIndex)
			{
			case 17:
				transform = _go_itigoChan17.transform;
				component = _go_itigoChan17.GetComponent<KinokoMover>();
				break;
			case 18:
				transform = _go_ma_si_18.transform;
				component = _go_ma_si_18.GetComponent<KinokoMover>();
				break;
			case 19:
				transform = _go_koronbo19.transform;
				component = _go_koronbo19.GetComponent<KinokoMover>();
				break;
			case 20:
				transform = _go_deliltupu20.transform;
				component = _go_deliltupu20.GetComponent<KinokoMover>();
				break;
			case 21:
				transform = _go_opeo21.transform;
				component = _go_opeo21.GetComponent<KinokoMover>();
				break;
			case 22:
				transform = _go_nikkeru22.transform;
				component = _go_nikkeru22.GetComponent<KinokoMover>();
				break;
			case 23:
				transform = _go_jyanguru23.transform;
				component = _go_jyanguru23.GetComponent<KinokoMover>();
				break;
			case 24:
				transform = _go_miso24.transform;
				component = _go_miso24.GetComponent<KinokoMover>();
				break;
			}
			if (Array.IndexOf(array, item.kinokoMover.OujiIndex) == -1)
			{
				component = item.kinokoMover;
				component.InitPos();
				transform = component.transform;
			}
			if (_gWork.objItoko == null)
			{
				_gWork.InitItoko();
			}
			// Resets the expression: every child of eye, mouth and face is hidden except the _01
			// variant, and the whole parts group is hidden.
			foreach (Transform item2 in component.animator_ouji.transform.Find("face_root"))
			{
				if (item2.name.Equals("eye"))
				{
					foreach (Transform item3 in item2)
					{
						item3.gameObject.SetActive(value: false);
						if (item3.name.Equals("eye_01"))
						{
							item3.gameObject.SetActive(value: true);
						}
					}
				}
				if (item2.name.Equals("mouth"))
				{
					foreach (Transform item4 in item2)
					{
						item4.gameObject.SetActive(value: false);
						if (item4.name.Equals("mouth_01"))
						{
							item4.gameObject.SetActive(value: true);
						}
					}
				}
				if (item2.name.Equals("face"))
				{
					foreach (Transform item5 in item2)
					{
						item5.gameObject.SetActive(value: false);
						if (item5.name.Equals("face_01"))
						{
							item5.gameObject.SetActive(value: true);
						}
					}
				}
				if (item2.name.Equals("parts"))
				{
					item2.gameObject.SetActive(value: false);
				}
			}
		}
		WearOuji();
		SetupRandomAnimation();
		// Passes the private StartCoroutine iterator to MonoBehaviour.StartCoroutine, so the UI
		// scene loads over the following frames.
		StartCoroutine(StartCoroutine());
	}

	public void CloneItoko()
	{
		// Runs once: _isEndItoko is set at the end and makes later calls return at once.
		if (_isEndItoko)
		{
			return;
		}
		_gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		if (_gWork.objItoko == null)
		{
			_gWork.InitItoko();
		}
		// i is one-based, so entry i-1 of oujiArray and objItoko belongs to character i. For
		// example, i = 20 reads oujiArray[19] and clones objItoko[19] into _go_deliltupu20.
		for (int i = 1; i <= _gWork.siGame.oujiArray.Length; i++)
		{
			if (_gWork.siGame.oujiArray[i - 1] != 1)
			{
				continue;
			}
			KinokoMover kinokoMover = null;
			Transform transform = null;
			switch (i)
			{
			case 17:
				transform = _go_itigoChan17.transform;
				kinokoMover = _go_itigoChan17.GetComponent<KinokoMover>();
				break;
			case 18:
				transform = _go_ma_si_18.transform;
				kinokoMover = _go_ma_si_18.GetComponent<KinokoMover>();
				break;
			case 19:
				transform = _go_koronbo19.transform;
				kinokoMover = _go_koronbo19.GetComponent<KinokoMover>();
				break;
			case 20:
				transform = _go_deliltupu20.transform;
				kinokoMover = _go_deliltupu20.GetComponent<KinokoMover>();
				break;
			case 21:
				transform = _go_opeo21.transform;
				kinokoMover = _go_opeo21.GetComponent<KinokoMover>();
				break;
			case 22:
				transform = _go_nikkeru22.transform;
				kinokoMover = _go_nikkeru22.GetComponent<KinokoMover>();
				break;
			case 23:
				transform = _go_jyanguru23.transform;
				kinokoMover = _go_jyanguru23.GetComponent<KinokoMover>();
				break;
			case 24:
				transform = _go_miso24.transform;
				kinokoMover = _go_miso24.GetComponent<KinokoMover>();
				break;
			}
			if (transform != null)
			{
				transform.gameObject.SetActive(value: true);
			}
			// Indices outside 17–24 get a fresh copy of the dummy mover under _pre_kinoko.
			if (transform == null)
			{
				kinokoMover = UnityEngine.Object.Instantiate(_kinokoMoverDummy, _pre_kinoko.transform);
				kinokoMover.gameObject.SetActive(value: true);
				transform = kinokoMover.transform;
			}
			kinokoMover.OujiIndex = i;
			// If GlobalWork still has no models, the slot or dummy stays active but no entry is
			// recorded for this character.
			if (_gWork.objItoko == null)
			{
				continue;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(_gWork.objItoko[i - 1], transform);
			gameObject.transform.SetParent(transform, false);
			gameObject.transform.localScale = new Vector3(3f, 3f, 3f);
			gameObject.SetActive(value: true);
			// Only character 23 gets a billboard. It is parented to the clone at scale 5 and
			// turned toward _camera each frame in Update, and its head, body and hand meshes each
			// get their own copy of matJungle.
			if (i == 23)
			{
				objBillboard = UnityEngine.Object.Instantiate(jungleBoard);
				objBillboard.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Default");
				SkinnedMeshRenderer[] componentsInChildren = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(includeInactive: true);
				SkinnedMeshRenderer[] array = componentsInChildren;
				foreach (SkinnedMeshRenderer skinnedMeshRenderer in array)
				{
					if ((bool)skinnedMeshRenderer && (skinnedMeshRenderer.gameObject.name.IndexOf("head_tawara_m") != -1 || skinnedMeshRenderer.gameObject.name.IndexOf("body01_m") != -1 || skinnedMeshRenderer.gameObject.name.IndexOf("hand_m") != -1))
					{
						skinnedMeshRenderer.material = new Material(matJungle);
					}
				}
				objBillboard.transform.SetParent(gameObject.transform, worldPositionStays: false);
				objBillboard.transform.localScale = new Vector3(5f, 5f, 5f);
			}
			DataOuji dataOuji = new DataOuji();
			dataOuji.objOuji = gameObject;
			dataOuji.kinokoMover = kinokoMover;
			dataOuji.kinokoMover.SetStartPos();
			Animator component = gameObject.GetComponent<Animator>();
			// The default controller applies unless the index is 13 or 20, which get their own
			// controllers.
			component.runtimeAnimatorController = _animatorController;
			if (i == 13)
			{
				component.runtimeAnimatorController = _animatorController_ma_n;
			}
			if (i == 20)
			{
				component.runtimeAnimatorController = _animatorController_deliltupu;
			}
			component.Play("walk");
			kinokoMover.animator_ouji = component;
			KinokoItokoSelectable component2 = transform.gameObject.GetComponent<KinokoItokoSelectable>();
			component2.indexOuji = i;
			component2.animator = component;
			component2.kinokoMover = kinokoMover;
			component2.isBack = false;
			// isBack is true only for the fixed slots 17 to 24.
			if (17 <= i && i <= 24)
			{
				component2.isBack = true;
			}
			_list_dataOuji.Add(dataOuji);
		}
		// The first owned character becomes the main one; it stays hidden until ActiveOuji or
		// SetPosAndRot turns it on. If nothing is owned, no main character is picked.
		if (_list_dataOuji.Count > 0)
		{
			_list_dataOuji[0].kinokoMover.gameObject.SetActive(value: false);
			_list_dataOuji[0].kinokoMover.SetStartPos();
			_kinokoMoverOuji = _list_dataOuji[0].kinokoMover;
		}
		_isEndItoko = true;
	}

	private IEnumerator StartCoroutine()
	{
		// After the additive load finishes, one more frame passes before the scene's roots are
		// read. The UI object must be a root named GO_uiKinoko.
		yield return SceneManager.LoadSceneAsync("UI_Kinoko", LoadSceneMode.Additive);
		Scene sceneByName = SceneManager.GetSceneByName("UI_Kinoko");
		yield return null;
		List<GameObject> list = new List<GameObject>(sceneByName.GetRootGameObjects());
		_uiKinoko = list.Find((GameObject go) => go.name.Equals("GO_uiKinoko")).GetComponent<UIKinoko>();
		_uiKinoko.Show();
		// The UI receives both camera textures. Setting the flag last keeps Update away from
		// _uiKinoko until this point.
		_uiKinoko.SetRenderTexture(_texture1Player, _texture2Player);
		_isEndStartFunction = true;
	}

	private void WearOuji()
	{
		if (!(_kinokoMoverOuji == null))
		{
			// All accessories under pre_root are hidden, and then at most one is shown: the
			// equipped item, if its owned flag is 1. Its child name is "pre_" plus the one-based
			// index in two digits, so u8EquipItem 4 shows "pre_05".
			Transform transform = _kinokoMoverOuji.animator_ouji.transform.Find("pre_root");
			transform.gameObject.SetActive(value: true);
			foreach (Transform item in transform)
			{
				item.gameObject.SetActive(value: false);
			}
			if (_gWork.siGame.u8EquipItem >= 0 && _gWork.siGame.u8SwItem[_gWork.siGame.u8EquipItem] == 1)
			{
				Transform transform2 = transform.transform.Find("pre_" + (_gWork.siGame.u8EquipItem + 1).ToString("D2"));
				transform2.gameObject.SetActive(value: true);
			}
		}
	}

	public void SetPosAndRot(Vector3 pos, Quaternion rot)
	{
		StartCoroutine(ChangePos(pos, rot));
	}

	/// <summary>
	/// Waits for the main character, places it, and shows it with its KinokoMover component
	/// disabled; the component is switched back on after one second.
	/// </summary>
	private IEnumerator ChangePos(Vector3 pos, Quaternion rot)
	{
		while (_kinokoMoverOuji == null)
		{
			yield return null;
		}
		_kinokoMoverOuji.SetPos(pos, rot);
		_kinokoMoverOuji.enabled = false;
		_kinokoMoverOuji.gameObject.SetActive(value: true);
		yield return new WaitForSeconds(1f);
		_kinokoMoverOuji.enabled = true;
	}

	private void Update()
	{
		if ((bool)objBillboard)
		{
			objBillboard.transform.LookAt(_camera.transform.position);
		}
		// The flags are tested first, so _uiKinoko is never read before StartCoroutine has
		// assigned it.
		if (!(_isEndStartFunction && _isEndItoko && !_uiKinoko.IsLoadingVSMission() && !_uiKinoko.IsShowController() && _canInput))
		{
			return;
		}
		// Pad 0's right stick wins; pad 1 is read only when pad 0's stick is exactly centered.
		Vector2 axis = _input.Pad(0).GetAxis(InputStatus.StickMap.StickRight);
		if (axis.x == 0f && axis.y == 0f)
		{
			axis = _input.Pad(1).GetAxis(InputStatus.StickMap.StickRight);
		}
		// A single Joy-Con counts an L3 press as a full up tilt. Pad 1 gets this only if it is
		// connected and nothing has set the axis yet.
		if ((_input.Pad(0).PadType == InputStatus.PadType.SwitchJoyLeft || _input.Pad(0).PadType == InputStatus.PadType.SwitchJoyRight) && _input.Pad(0).IsDown(InputStatus.KeyMap.L3))
		{
			axis.y = 1f;
		}
		if ((_input.Pad(1).PadType == InputStatus.PadType.SwitchJoyLeft || _input.Pad(1).PadType == InputStatus.PadType.SwitchJoyRight) && axis.y == 0f && _input.Pad(1).IsConnectPad && _input.Pad(1).IsDown(InputStatus.KeyMap.L3))
		{
			axis.y = 1f;
		}
		// Tilts past ±0.8 start a swing; since _canInput is checked above, holding the stick
		// starts no new swing until the current one ends.
		if (axis.y >= 0.8f)
		{
			StartCoroutine(ChangeXAngle());
		}
		if (axis.y <= -0.8f)
		{
			StartCoroutine(ChangeXAngleMinus());
		}
	}

	/// <summary>
	/// Swings forward one stop over about one second, moving timer by Time.deltaTime each frame.
	/// Mathf.Lerp clamps its t, so the last frame lands exactly on the target. At the wrap-around
	/// the target gets +360 to keep the motion forward. For example, going from 240 to 0 lerps 240
	/// to 360.
	/// </summary>
	private IEnumerator ChangeXAngle()
	{
		if (_canInput)
		{
			_canInput = false;
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 12);
			int beforeIndex = _indexKinokoXAngle;
			_indexKinokoXAngle++;
			if (_indexKinokoXAngle >= _kinokoXAngle.Length)
			{
				_indexKinokoXAngle = 0;
			}
			float timer = 0f;
			while (timer < 1f)
			{
				yield return null;
				timer += 1f * Time.deltaTime;
				float t = _kinokoXAngle[beforeIndex];
				float target = _kinokoXAngle[_indexKinokoXAngle];
				if (_kinokoXAngle[_indexKinokoXAngle] < _kinokoXAngle[beforeIndex])
				{
					target = 360f + _kinokoXAngle[_indexKinokoXAngle];
				}
				float angle = Mathf.Lerp(t, target, timer);
				_go_kinokoXRotation.transform.rotation = Quaternion.Euler(angle, 0f, 0f);
			}
			_canInput = true;
		}
	}

	/// <summary>
	/// Mirror of ChangeXAngle. Stepping below index 0 wraps to the last angle, and when the new
	/// angle is larger, 360 is added to the start instead. For example, going from 0 to 240 lerps
	/// 360 to 240, so the pivot still turns backward.
	/// </summary>
	private IEnumerator ChangeXAngleMinus()
	{
		if (_canInput)
		{
			_canInput = false;
			SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 12);
			int beforeIndex = _indexKinokoXAngle;
			_indexKinokoXAngle--;
			if (_indexKinokoXAngle < 0)
			{
				_indexKinokoXAngle = _kinokoXAngle.Length - 1;
			}
			float timer = 0f;
			while (timer < 1f)
			{
				yield return null;
				timer += 1f * Time.deltaTime;
				float t = _kinokoXAngle[beforeIndex];
				float target = _kinokoXAngle[_indexKinokoXAngle];
				if (_kinokoXAngle[_indexKinokoXAngle] > _kinokoXAngle[beforeIndex])
				{
					t = 360f + _kinokoXAngle[beforeIndex];
				}
				float angle = Mathf.Lerp(t, target, timer);
				_go_kinokoXRotation.transform.rotation = Quaternion.Euler(angle, 0f, 0f);
			}
			_canInput = true;
		}
	}

	/// <summary>
	/// After 15 seconds the Y pivot turns 10 degrees per second around Y for as long as this
	/// coroutine runs.
	/// </summary>
	private IEnumerator ChangeYAngle()
	{
		yield return new WaitForSeconds(15f);
		Vector3 rotate = new Vector3(0f, 10f, 0f);
		while (true)
		{
			yield return null;
			_go_kinokoYRotation.transform.Rotate(rotate * Time.deltaTime);
		}
	}
}
