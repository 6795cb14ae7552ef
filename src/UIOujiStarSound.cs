using UnityEngine;
using UnityEngine.UI;
using MyGame;
using PMod;
using PMod.Save;

/// <summary>
/// 王子の星のサウンド画面
/// Shows the BGM, SE and the mod's gun volumes, a row each. Up and down choose a row, left and
/// right change its volume by a tenth, applied at once as GameOptionsSave.InitVolume applies them;
/// cancel saves the three with SaveVolume and hands control back to the caller's menu.
/// </summary>
public class UIOujiStarSound : MonoBehaviour
{
	/// <summary>
	/// One a volume: BGM, SE, gun.
	/// </summary>
	[SerializeField] private Text[] _text_volume;

	private static readonly string[] labels = { "BGM", "SE", PModStrings.GetLocalString("PMOD_076") };

	/// <summary>
	/// The lowest volume of each row; the gun's floor is InitVolume's.
	/// </summary>
	private static readonly float[] minimum = { 0f, 0f, 0.3f };

	private float[] volumes;
	private int row;
	private bool isShowing;
	private OujiStarCharacter caller;

	public void Show(OujiStarCharacter caller)
	{
		this.caller = caller;
		GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		volumes = new float[] { gWork.bgmVolume, gWork.seVolume, SingletonMonoBehaviour<GameOptionsSave>.Instance.GetGunVolume() };
		row = 0;
		isShowing = true;
		gameObject.SetActive(true);
		Redraw();
	}

	public bool Showing()
	{
		return isShowing;
	}

	void Update()
	{
		if (!isShowing)
		{
			return;
		}
		InputController input = SingletonMonoBehaviour<InputController>.Instance;
		if (input.IsChancelDown(0))
		{
			SingletonMonoBehaviour<GameOptionsSave>.Instance.SaveVolume(volumes[0], volumes[1], volumes[2]);
			isShowing = false;
			gameObject.SetActive(false);
			caller.EnableMainMenu();
			return;
		}
		if (input.Pad(0).IsDown(InputStatus.KeyMap.Up) || input.Pad(0).IsDown(InputStatus.KeyMap.Down))
		{
			row = (row + (input.Pad(0).IsDown(InputStatus.KeyMap.Down) ? 1 : volumes.Length - 1)) % volumes.Length;
			Redraw();
		}
		else if (input.Pad(0).IsDown(InputStatus.KeyMap.Left) || input.Pad(0).IsDown(InputStatus.KeyMap.Right))
		{
			float step = input.Pad(0).IsDown(InputStatus.KeyMap.Right) ? 0.1f : -0.1f;
			volumes[row] = Mathf.Clamp(Mathf.Round((volumes[row] + step) * 10f) / 10f, minimum[row], 1f);
			Apply();
			Redraw();
		}
	}

	/// <summary>
	/// The BGM and SE volumes go to gWork and the mixer; the gun's is read from the save.
	/// </summary>
	private void Apply()
	{
		GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		SoundController sound = SingletonMonoBehaviour<SoundController>.Instance;
		gWork.bgmVolume = volumes[0];
		sound.SetVolume(SoundController.eAudioMixerGroup.BGM, volumes[0]);
		gWork.seVolume = volumes[1];
		sound.SetVolume(SoundController.eAudioMixerGroup.SE, volumes[1]);
	}

	private void Redraw()
	{
		for (int i = 0; i < _text_volume.Length && i < volumes.Length; i++)
		{
			_text_volume[i].text = (i == row ? "> " : "  ") + labels[i] + " " + Mathf.RoundToInt(volumes[i] * 10f);
		}
	}
}
