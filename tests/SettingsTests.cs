using MyGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        // A key rebinding saved to the input settings file comes back when the settings are read
        // (as InputController does when it starts).
        [Fact]
        public void KeyRebinding_SavedToTheSettingsFile_IsReadBack()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var input = SingletonMonoBehaviour<InputController>.Instance;
            int slot = (int)MyGame.InputStatus.KeyMap.Y;
            KeyCode before = input.GetKeyboardMap(slot);
            input.SetKeyboardMap(slot, KeyCode.K);
            Assert.True(input.SaveSetting());

            input.SetKeyboardMap(slot, KeyCode.J);
            Assert.True(input.LoadSetting());
            Assert.Equal(KeyCode.K, input.GetKeyboardMap(slot));
            input.SetKeyboardMap(slot, before);
        }

        // Quality settings saved by QualitySetting are restored when it starts.
        [Fact]
        public void QualitySettings_AreWrittenAndRestored()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var quality = QualitySetting.Instance;
            Assert.True(quality.IsSsao);
            quality.ChangeIndex(5, 1);
            Assert.False(quality.IsSsao);
            quality.Save();

            quality.ChangeIndex(5, 1);
            Assert.True(quality.IsSsao);
            quality.Load();
            Assert.False(quality.IsSsao);
        }
    }
}
