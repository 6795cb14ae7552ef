using UnityEngine;

namespace PMod.Save
{
	public class GameOptionsSaveData
	{
		public float bgmVolume = 0.5f;
		public float soundEffectVolume = 0.5f;
		public float gunVolume = 1.0f;
	}

	internal class GameOptionsSave : SingletonMonoBehaviour<GameOptionsSave>
	{
		readonly XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
		readonly GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		readonly SoundController soundController = SingletonMonoBehaviour<SoundController>.Instance;

		/// <summary>
		/// Runs on construction, so saved volumes are clamped and applied before anything reads
		/// them.
		/// </summary>
		public GameOptionsSave()
		{
			InitVolume();
		}

		/// <summary>
		/// Values are stored without clamping; they are clamped only when the next session starts.
		/// </summary>
		public void SaveVolume(float bgmVolume, float soundEffectVolume, float gunVolume)
		{
			var options = GetGameOptions();
			options.bgmVolume = bgmVolume;
			options.soundEffectVolume = soundEffectVolume;
			options.gunVolume = gunVolume;
			saveFile.WriteSaveFile();
		}

		public float GetGunVolume()
		{
			return GetGameOptions().gunVolume;
		}

		GameOptionsSaveData GetGameOptions()
		{
			return saveFile.saveData.gameOptions;
		}

		void InitVolume()
		{
			var options = GetGameOptions();

			// Clamped values are written back to the options but not to disk until the next
			// SaveVolume.
			options.bgmVolume = Mathf.Clamp(options.bgmVolume, 0.0f, 1.0f);
			gWork.bgmVolume = options.bgmVolume;
			soundController.SetVolume(SoundController.eAudioMixerGroup.BGM, options.bgmVolume);

			options.soundEffectVolume = Mathf.Clamp(options.soundEffectVolume, 0.0f, 1.0f);
			gWork.seVolume = options.soundEffectVolume;
			soundController.SetVolume(SoundController.eAudioMixerGroup.SE, options.soundEffectVolume);

			// Gun volume has a floor of 0.3, so a saved 0.1 loads as 0.3; it is not pushed to a
			// mixer group here.
			options.gunVolume = Mathf.Clamp(options.gunVolume, 0.3f, 1.0f);
		}
	}
}
