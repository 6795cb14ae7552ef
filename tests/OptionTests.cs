using MyGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OptionTests
    {
        static InputController input { get { return SingletonMonoBehaviour<InputController>.Instance; } }

        static string Text(string path) { return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

        // The option screen's rows: Down moves over them and Left changes the move type; X opens
        // the quality screen, whose rows Down and Right change, and Escape gives the keys back.
        // Return on the keyboard row opens the key config, where Return on the first row and a free
        // key rebind the left stick's up, a held key swaps; Escape leaves it, and Escape saves the
        // input settings.
        [Fact]
        public void OptionRows_ReachQualityAndTheKeyConfig_AndARebindingIsSaved()
        {
            World.Begin();
            World.Load("Option");
            string moveType = Text("KatamariPause/panelMainMenu1/TextItemExp1");
            World.Run("key DownArrow", "frames 10", "key LeftArrow", "frames 10");
            Assert.NotEqual(moveType, Text("KatamariPause/panelMainMenu1/TextItemExp1"));

            World.Run("key X", "frames 20");
            string resolution = Text("Manager/Canvas/MainMenu/TextItemExp0"), vsync = Text("Manager/Canvas/MainMenu/TextItemExp2");
            World.Run("key LeftArrow", "frames 10", "key DownArrow", "frames 10", "key DownArrow", "frames 10", "key RightArrow", "frames 10");
            Assert.NotEqual(resolution, Text("Manager/Canvas/MainMenu/TextItemExp0"));
            Assert.NotEqual(vsync, Text("Manager/Canvas/MainMenu/TextItemExp2"));
            World.Run("key Escape", "frames 20");
            Assert.Null(GameObject.Find("Manager"));

            World.Run("key DownArrow", "frames 10", "key DownArrow", "frames 10", "key DownArrow", "frames 10", "key Return", "frames 20");
            Assert.NotNull(Object.FindObjectOfType<SubSceneKeyboardConfig>());
            World.Run("key Return", "frames 5", "key G", "frames 20");
            // A key another listed action holds (K, the right stick's down) swaps the two once the window's yes is chosen.
            World.Run("key Return", "frames 5", "key K", "frames 20", "key Return", "frames 20");
            Assert.Equal(KeyCode.G, input.GetKeyboardMap(MyGame.InputStatus.KeyMap.StickRightDown));
            World.Run("key Escape", "frames 20", "key Escape", "frames 20");
            Assert.Null(GameObject.Find("KatamariPause"));
            input.DefaultKeyboardMap();
            Assert.True(input.LoadSetting());
            Assert.Equal(KeyCode.K, input.GetKeyboardMap(MyGame.InputStatus.KeyMap.StickLeftUp));
            input.DefaultKeyboardMap();
        }

        // In a mission the keyboard reads the rebound keys: the new key gives the left stick's up,
        // the default key (W) no longer does.
        [Fact]
        public void Rebinding_ReachesPlay()
        {
            World.Begin();
            input.SetKeyboardMap((int)MyGame.InputStatus.KeyMap.StickLeftUp, KeyCode.G);
            try
            {
                PhysicsTests.StartMission(PMod.Category.CATEGORY_TAG.ANY);
                var player = Object.FindObjectOfType<global::Player>();
                World.Run("hold G", "frames 3");
                Assert.NotEqual(0f, player.controllerLeftStickY);
                World.Run("release G", "hold W", "frames 3");
                Assert.Equal(0f, player.controllerLeftStickY);
                World.Run("release W");
            }
            finally { input.DefaultKeyboardMap(); }
        }
    }
}
