using Xunit;

namespace Game.Tests
{
    public class MissionTests
    {
        static GlobalWork gWork { get { return SingletonMonoBehaviour<GlobalWork>.Instance; } }

        // X in the overworld plays the category's first mission through Select and the mission's
        // scenes; once the king's start message is read the HUD counts, Tab pauses and resumes,
        // and quitting from the pause menu records the attempt and returns to the overworld.
        [Fact]
        public void OverworldReplay_PlaysTheMission_PausesResumes_AndQuitsToTheOverworld()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            // Y first: the next category, so that this attempt is counted apart from the other tests'.
            World.Run("frames 30", "key Y", "frames 5", "key X", "frames 200");
            Assert.Contains("[scene] GameMain", World.Screen);
            Assert.Contains("[text mKatamariSizeText] ", World.Screen);
            World.Run("key Return", "frames 30", "key Return", "frames 30", "key Return", "frames 30", "key Return", "frames 30");
            Assert.Equal(DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAY, gWork.u8State);
            Assert.Contains("[text CountDown] 0.", World.Screen);

            World.Run("key Tab", "frames 30");
            Assert.NotEqual(Define.OFF, gWork.u8Pause);
            int time = gWork.u32GameTime;
            World.Run("frames 30");
            Assert.Equal(time, gWork.u32GameTime);
            World.Run("key Tab", "frames 30");
            Assert.Equal(Define.OFF, gWork.u8Pause);
            Assert.True(gWork.u32GameTime > time);

            int screenBefore = World.Screen.Length;
            World.Run("key Tab", "frames 30", "key Y", "frames 10", "key Return", "frames 300");
            Assert.Contains("[scene] UI_MainMenu", World.Screen.Substring(screenBefore));
        }

        // When the clock runs out with the katamari at the clear size the mission is cleared: the
        // attempt is recorded as the PB and the mod leaves through the game break.
        [Fact]
        public void ClockRunsOut_AtTheClearSize_ClearsAndRecordsThePb()
        {
            PhysicsTests.StartMission(PMod.Category.CATEGORY_TAG.ANY, DefineEnum.GAMEINFO_MIS.MAS7);
            var gameplay = SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance;
            var runId = gameplay.ActiveRunID();
            World.Run("frames 10");
            SimulationNativeMethods.AddKatamariRadius(0, gWork.f32ClearDiameter);
            World.Run("frames 4");
            gWork.s32RemainTime = 2;
            World.Run("frames 5");
            Assert.Equal(DefineEnum.GAMEINFO_RESULT.GAMEINFO_RESULT_CLEAR, gWork.u8GameInfoResult);
            Assert.NotNull(SingletonMonoBehaviour<PMod.Save.ILStatsSave>.Instance.FindILStat(runId).pbScore);
            Assert.Contains("[scene] UI_GameBreak", World.Screen);
        }

        // When the clock runs out short of the clear size it is a game over: the attempt is
        // recorded, the king's game over screen plays over the mission and goes on to the overworld.
        [Fact]
        public void ClockRunsOut_ShortOfTheClearSize_IsAGameOver_ThenTheOverworld()
        {
            PhysicsTests.StartMission(PMod.Category.CATEGORY_TAG.ANY, DefineEnum.GAMEINFO_MIS.MAS6);
            var runId = SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance.ActiveRunID();
            World.Run("frames 10");
            gWork.s32RemainTime = 2;
            World.Run("frames 5");
            Assert.Equal(DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMEOVER, gWork.u8State);
            Assert.Equal(DefineEnum.GI_CLEVEL.GI_CLEVEL_FAIL, gWork.u8CurrentClearLevel);
            Assert.Equal(1, SingletonMonoBehaviour<PMod.Save.ILStatsSave>.Instance.FindILStat(runId).attempts);
            int gameOver = World.Screen.IndexOf("[scene] GameOver (additive)");
            Assert.True(gameOver >= 0);

            World.Run("key Return", "frames 60", "key Return", "frames 300");
            Assert.Contains("[scene] UI_MainMenu", World.Screen.Substring(gameOver));
        }

        // The pause menu's state machine: a state that moves on in its Enter hands over at the next
        // frame, after its Exit.
        [Fact]
        public void PauseStateMachine_EntersTheStateAskedForInAnEnter()
        {
            var machine = new MyGame.MiniStateMachine();
            var seen = new System.Collections.Generic.List<string>();
            machine.ChangeState(process =>
            {
                seen.Add("first " + process);
                if (process == MyGame.MiniStateMachine.StateProcess.Enter) machine.ChangeState(next => seen.Add("second " + next));
            });
            machine.Execute();
            machine.Execute();
            Assert.Equal(new[] { "first Enter", "first Exit", "second Enter" }, seen);
        }
    }
}
