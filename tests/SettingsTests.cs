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
            // An earlier settings file, longer than the one saved now.
            Assert.True(FileManager.Instance.Write(FileManager.SaveTemporaryPath, "Setting/input.setting", new byte[4096]));
            input.SetKeyboardMap(slot, KeyCode.K);
            Assert.True(input.SaveSetting());

            input.SetKeyboardMap(slot, KeyCode.J);
            Assert.True(input.LoadSetting());
            Assert.Equal(KeyCode.K, input.GetKeyboardMap(slot));
            input.SetKeyboardMap(slot, before);
        }

        // Pad 0 with no Rewired player (no controllers) shows the keyboard's key icons before any key.
        [Fact]
        public void PadZero_WithNoController_ShowsKeyboardIcons()
        {
            World.Begin();
            var pad = new GameObject("pad").AddComponent<InputPadRewired>();
            Assert.Equal(MyGame.InputStatus.IconType.Keybord, pad.IconType);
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

        // The quality screen started as its scene: QualityManager on its named root shows each row
        // it finds by name, and Escape saves the settings and unloads the screen.
        [Fact]
        public void QualityScene_ShowsItsRows_AndEscapeSavesAndLeaves()
        {
            World.Begin();
            World.Load("Quality");
            Assert.NotNull(UnityEngine.GameObject.Find("Manager/Canvas/MainMenu/TextItemExp7"));
            Assert.Contains("[text TextItemExp7] ", World.Screen);

            World.Run("key Escape", "frames 2");
            Assert.Null(UnityEngine.GameObject.Find("Manager"));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Saved/SaveTemporary/1/Setting/quality.setting")));
        }
    }
}
