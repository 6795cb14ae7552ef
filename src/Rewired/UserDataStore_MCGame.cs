using System.Collections.Generic;

namespace Rewired.Data
{
	/// <summary>
	/// The game's store of Rewired's input settings (on the RewiredInputManager object).
	/// The settings are named strings; Save keeps the current ones, Load returns to what was kept.
	/// InputController writes them to its settings file and hands them back when it reads it.
	/// </summary>
	public class UserDataStore_MCGame : UserDataStore
	{
		private Dictionary<string, string> inputSetting = new Dictionary<string, string>();
		private Dictionary<string, string> savedSetting = new Dictionary<string, string>();

		public Dictionary<string, string> GetInputSetting()
		{
			return inputSetting;
		}

		public void SetInputSetting(Dictionary<string, string> setting)
		{
			inputSetting = new Dictionary<string, string>(setting);
		}

		public override void Save()
		{
			savedSetting = new Dictionary<string, string>(inputSetting);
		}

		public override void Load()
		{
			inputSetting = new Dictionary<string, string>(savedSetting);
		}
	}
}
