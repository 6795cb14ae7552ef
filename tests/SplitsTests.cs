using PMod.Category;
using PMod.Splits;
using Xunit;

namespace Game.Tests
{
    public class SplitsTests
    {
        static SplitTimer timer { get { return SingletonMonoBehaviour<SplitTimer>.Instance; } }

        /// <summary>An attempt whose katamari grows past the goal and every size split (200 cm) after the given frames.</summary>
        static void RunToTheGoal(int framesBefore)
        {
            PhysicsTests.StartMission(CATEGORY_TAG.ANY, DefineEnum.GAMEINFO_MIS.MAS4);
            World.Run("frames " + framesBefore);
            SimulationNativeMethods.AddKatamariRadius(0, 100f);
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
    }
}
