using System.IO;
using PMod.Console;
using PMod.Gameplay;
using Xunit;

namespace Game.Tests
{
    public class ConsoleTests
    {
        // The overworld starts the mod; BackQuote opens the console, a typed command runs with
        // Enter and its output shows; the mod's save is written in the working directory.
        [Fact]
        public void Overworld_OpensConsole_RunsTypedCommand_AndWritesTheModSave()
        {
            string dir = World.Begin();
            World.Load("UI_MainMenu");
            Assert.True(File.Exists(Path.Combine(dir, "practice-mod-save.xml")));

            World.Run("key BackQuote", "type freeze", "key Return", "frames 2");
            Assert.True(SingletonMonoBehaviour<PModConsole>.Instance.IsActive());
            Assert.True(SingletonMonoBehaviour<PModGameplay>.Instance.IsFreezeEnabled());
            Assert.Contains("Physics frozen.", World.Screen);
            Assert.Contains("disqualifies the current run", World.Screen);

            World.Run("type freeze", "key Return", "key BackQuote", "frames 2");
            Assert.False(SingletonMonoBehaviour<PModGameplay>.Instance.IsFreezeEnabled());
            Assert.False(SingletonMonoBehaviour<PModConsole>.Instance.IsActive());
        }
    }
}
