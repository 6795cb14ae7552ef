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

namespace Game.Tests
{
    public class ConsoleCommandTests
    {
        static PMod.Save.ConsoleSave consoleSave { get { return SingletonMonoBehaviour<PMod.Save.ConsoleSave>.Instance; } }

        static void OpenConsole()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            if (!SingletonMonoBehaviour<PModConsole>.Instance.IsActive()) World.Run("key BackQuote");
        }

        // help lists the commands; Up recalls the last command; Ctrl+= makes the font bigger; an
        // unknown command and a bad argument answer with their errors; `copy ils` copies unplayed runs.
        [Fact]
        public void Console_Help_History_FontSize_AndErrors()
        {
            OpenConsole();
            World.Run("type help", "key Return");
            Assert.Contains("frameadvance [n]: Queues [n] frame advances.", World.Screen);
            Assert.Contains("macro [key] [command]", World.Screen);
            Assert.Contains("deletemacro [key]", World.Screen);
            // A group whose runs were never played copies as empty rows.
            World.Run("type copy ils any", "key Return");
            Assert.Contains("IL table copied to clipboard.", World.Screen);

            World.Run("type area 0", "key Return", "type nosuchcommand", "key Return");
            Assert.Contains("Error: invalid delta", World.Screen);
            Assert.Contains("Error: unknown command 'nosuchcommand'", World.Screen);

            World.Run("key UpArrow", "frames 1");
            Assert.EndsWith("[gui text field] nosuchcommand", World.Screen.TrimEnd().Split('\n')[^1].TrimEnd('\r'));
            World.Run("key Return");

            int size = consoleSave.GetFontSize();
            World.Run("hold LeftControl", "key Equals", "release LeftControl");
            Assert.Equal(size + 3, consoleSave.GetFontSize());
        }

        // A macro bound to F8 runs with the console closed; deletemacro removes it.
        [Fact]
        public void Macro_BoundKey_RunsWithConsoleClosed_AndDeleteMacroRemovesIt()
        {
            OpenConsole();
            var gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
            bool frozen = gameplay.IsFreezeEnabled();
            World.Run("type macro F8 freeze", "key Return", "key BackQuote");
            Assert.Contains("Macro temporarily bound to F8: freeze.", World.Screen);
            Assert.False(SingletonMonoBehaviour<PModConsole>.Instance.IsActive());

            World.Run("key F8", "frames 1");
            Assert.Equal(!frozen, gameplay.IsFreezeEnabled());

            World.Run("key BackQuote", "type deletemacro F8", "key Return", "key BackQuote", "key F8", "frames 1");
            Assert.Contains("Deleted the macro temporarily bound to F8: freeze.", World.Screen);
            Assert.Equal(!frozen, gameplay.IsFreezeEnabled());

            // A saved macro is written to the save file, and so is its deletion.
            World.Run("key BackQuote", "type macro save F9 overlay", "key Return");
            Assert.Contains("<key>F9</key>", System.IO.File.ReadAllText(PMod.Save.XmlSaveFile.SAVE_FILE_PATH));
            World.Run("type deletemacro F9", "key Return", "key BackQuote");
            Assert.Contains("Deleted the macro saved to F9: overlay.", World.Screen);
            Assert.DoesNotContain("<key>F9</key>", System.IO.File.ReadAllText(PMod.Save.XmlSaveFile.SAVE_FILE_PATH));
        }
    }
}
