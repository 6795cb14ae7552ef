using System.IO;
using System.Linq;
using PMod;
using PMod.Category;
using PMod.Gameplay;
using PMod.Routes;
using PMod.Save;
using PMod.Score;
using PMod.Stats;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RecordTests
    {
        // A typed PB ("1:23.45") is parsed and recorded as the run's PB, with its history, in the
        // mod's save, which reads back; a bad entry is refused.
        [Fact]
        public void PbImport_ParsesTypedTime_RecordsThePb_AndTheSaveReadsBack()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var runId = new RunID(DefineEnum.GAMEINFO_MIS.MAS3, CATEGORY_TAG.ANY);
            Assert.Null(AbstractScore.ParseImport(SCORE_TAG.TIME, "1:2x"));
            var score = AbstractScore.ParseImport(SCORE_TAG.TIME, "1:23.45");
            Assert.NotNull(score);

            Assert.True(SingletonMonoBehaviour<ScoreRecorder>.Instance.RecordImportedRun(runId, score));
            Assert.Equal(0, score.CompareTo(SingletonMonoBehaviour<ILStatsSave>.Instance.PbScore(runId)));

            var reread = new GameObject("reread").AddComponent<XmlSaveFile>();
            var pb = reread.saveData.pbs.ilStats.Find(stat => stat.id.Equals(runId));
            Assert.Equal(0, score.CompareTo(pb.pbScore));
            Assert.Contains(reread.saveData.pbHistory.entries, entry => entry.id.Equals(runId));
        }

        // An attempt whose katamari reaches the goal completes; recorded, its time is the PB, in
        // the PB and score histories, and the overall stats count it.
        [Fact]
        public void FinishedAttempt_IsRecordedAsThePb_InTheHistories_AndOverallStats()
        {
            PhysicsTests.StartMission(CATEGORY_TAG.ANY, DefineEnum.GAMEINFO_MIS.MAS2);
            World.Run("frames 30");
            SimulationNativeMethods.AddKatamariRadius(0, SingletonMonoBehaviour<GlobalWork>.Instance.f32ClearDiameter);
            World.Run("frames 4");
            var gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
            var state = gameplay.CurrentRunState();
            Assert.True(state.IsValidCompletion());
            int attempts = SingletonMonoBehaviour<XmlSaveFile>.Instance.saveData.overallStats.attemptsByCousin.Sum();

            Assert.True(gameplay.RecordCurrentRun());
            var runId = gameplay.ActiveRunID();
            Assert.Equal(0, state.score.CompareTo(SingletonMonoBehaviour<ILStatsSave>.Instance.FindILStat(runId).pbScore));
            var reread = new GameObject("reread").AddComponent<XmlSaveFile>().saveData;
            Assert.Equal(1, reread.pbs.ilStats.Find(stat => stat.id.Equals(runId)).completions);
            Assert.Contains(reread.pbHistory.entries, entry => entry.id.Equals(runId));
            Assert.Contains(reread.scoreHistory.runHistories, history => history.runId.Equals(runId));
            Assert.Equal(attempts + 1, reread.overallStats.attemptsByCousin.Sum());
        }

        // An attempt that did not reach the goal still counts as an attempt, with no PB.
        [Fact]
        public void UnfinishedAttempt_IsRecordedAsAnAttempt_WithoutAPb()
        {
            PhysicsTests.StartMission(CATEGORY_TAG.ANY);
            World.Run("frames 30");
            var gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
            Assert.False(gameplay.CurrentRunState().completed);
            Assert.False(gameplay.RecordCurrentRun());
            var runId = gameplay.ActiveRunID();
            var stat = SingletonMonoBehaviour<ILStatsSave>.Instance.FindILStat(runId);
            Assert.Equal(1, stat.attempts);
            Assert.Equal(0, stat.completions);
            Assert.Null(stat.pbScore);
            Assert.Contains("<attempts>1</attempts>", File.ReadAllText(XmlSaveFile.SAVE_FILE_PATH));
        }

        // A route's text form reads back to the same route (what RouteLoader writes and reads).
        [Fact]
        public void Route_SerializedText_LoadsBackToTheSameRoute()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var route = new RouteRBA();
            string text = route.Serialize();
            var copy = new RouteRBA();
            copy.GetRunRoute(RUN.RUN_UMBRELLA).Clear();
            copy.LoadInput(text);
            Assert.Equal(new[] { 882 }, copy.GetRunRoute(RUN.RUN_UMBRELLA)[DefineEnum.GAMEINFO_MIS.TAURUS]);
            Assert.Equal(text, copy.Serialize());
        }
    }
}
