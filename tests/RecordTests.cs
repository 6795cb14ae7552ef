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
            // 57 frames show as typed, not a hundredth less.
            Assert.Equal("1.90", AbstractScore.ParseImport(SCORE_TAG.TIME, "1.90").ToString());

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

        // An old text save (no XML save yet) is carried into the XML save at the start: its IL PB
        // and PB history line.
        [Fact]
        public void LegacySave_IsImportedIntoTheXmlSave()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            File.Delete(XmlSaveFile.SAVE_FILE_PATH);
            var runId = new RunID(DefineEnum.GAMEINFO_MIS.MAS2, CATEGORY_TAG.ANY);
            string id = (int)runId.mission + "\t" + (int)runId.category;
            File.WriteAllLines(LegacySaveFile.SAVE_FILE_PATH, new[] {
                "[IL_STATS]", ILStat.HeaderRowString(), id + "\tMAS2\tAny%\t-\t5400\t3\t1\t9000",
                "[PB_HISTORY]", "2020-01-02T03:04:05+00:00\t-\t-\t-\t" + id + "\t5400\t3",
            });

            var imported = new GameObject("imported").AddComponent<XmlSaveFile>();
            var pb = imported.saveData.pbs.ilStats.Find(stat => stat.id.Equals(runId));
            Assert.Equal(0, new TimeScore(5400).CompareTo(pb.pbScore));
            Assert.Equal(3, pb.attempts);
            Assert.Contains(imported.saveData.pbHistory.entries, entry => entry.id.Equals(runId));
            Assert.Contains("<attempts>3</attempts>", File.ReadAllText(XmlSaveFile.SAVE_FILE_PATH));
        }

        // RouteLoader writes the default routes where there are none, and reads an edited route
        // file back at its start.
        [Fact]
        public void RouteFiles_AreWrittenWhenMissing_AndReadBackWhenEdited()
        {
            World.Begin();
            var written = new GameObject("routes").AddComponent<RouteLoader>();
            Assert.True(File.Exists("routes/1438.txt"));
            var edited = new RouteRBA();
            edited.GetRunRoute(RUN.RUN_UMBRELLA)[DefineEnum.GAMEINFO_MIS.TAURUS] = new[] { 7 };
            File.WriteAllText("routes/rba.txt", edited.Serialize());
            File.WriteAllText("routes/1438.txt", "RUN_1\tMAS1\n\t45\t");

            var read = new GameObject("routes").AddComponent<RouteLoader>();
            Assert.Equal(edited.Serialize(), read.routeRba.Serialize());
            Assert.NotEqual(written.routeRba.Serialize(), read.routeRba.Serialize());
            // The edited 1438 route is the reading loader's alone: the built-in one stays.
            Assert.Equal(new Route1438().Serialize(), written.route1438.Serialize());
            Assert.NotEqual(written.route1438.Serialize(), read.route1438.Serialize());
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
