using PMod.Category;
using PMod.Splits;
using Xunit;

namespace Game.Tests
{
    public class SplitsTests
    {
        static SplitTimer timer { get { return SingletonMonoBehaviour<SplitTimer>.Instance; } }

        /// <summary>An attempt whose katamari grows past the goal and every size split (6 m) after the given frames.</summary>
        static void RunToTheGoal(int framesBefore, DefineEnum.GAMEINFO_MIS mission = DefineEnum.GAMEINFO_MIS.MAS4)
        {
            PhysicsTests.StartMission(CATEGORY_TAG.ANY, mission);
            World.Run("frames " + framesBefore);
            SimulationNativeMethods.AddKatamariRadius(0, 300f);
            World.Run("frames 10");
        }

        // A completed run's size splits are timed and saved when its physics stop; the next
        // attempt compares against them and shows how far behind it is.
        [Fact]
        public void CompletedRunsSplits_AreSaved_AndTheNextAttemptIsComparedAgainstThem()
        {
            RunToTheGoal(10);
            Assert.Null(timer.comparison);
            Assert.Equal(timer.conditions.Length, timer.active.splits.Count);
            var first = timer.active;

            RunToTheGoal(20);
            Assert.NotNull(timer.comparison);
            Assert.Equal(first.FinalTime().igtFrames, timer.comparison.FinalTime().igtFrames);
            // Ten frames slower: a third of a second behind at the first split.
            Assert.Matches(@"\[text DeltaText\] .*\+0\.33", World.Screen);
        }

        // Back in the overworld, the run played last shows its split times in the splits table,
        // and `copy splits` puts its saved splits on the clipboard.
        [Fact]
        public void SplitsTable_ShowsTheLastRunsSplitTimes_AndCopySplitsCopiesThem()
        {
            RunToTheGoal(10, DefineEnum.GAMEINFO_MIS.MAS5);
            var splits = timer.active;
            World.Load("UI_MainMenu");
            var overworld = SingletonMonoBehaviour<PMod.Overworld.PModOverworld>.Instance;
            do overworld.AdvanceActiveCategory(); while (overworld.ActiveCategoryTag() != CATEGORY_TAG.ANY);
            World.Run("frames 1");
            var last = splits.splits[splits.splits.Count - 1];
            Assert.Contains("] " + last.id + "\n[text New Game Object] " + last.time.IGTString() + "\n", World.Screen.Replace("\r", ""));

            SingletonMonoBehaviour<PMod.Console.PModConsole>.Instance.ExecuteString("copy splits");
            Assert.EndsWith(last.id + "\t" + PMod.PModStrings.ConvertFramesToSpreadsheetString(last.time.igtFrames) + "\n", UnityEngine.GUIUtility.systemCopyBuffer);
        }
    }
}
