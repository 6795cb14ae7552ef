using PMod.Category;
using PMod.Console;
using PMod.Gameplay;
using PMod.Overworld;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PhysicsTests
    {
        static PModGameplay gameplay { get { return SingletonMonoBehaviour<PModGameplay>.Instance; } }

        /// <summary>A mission chosen in the overworld, and its prop scene, physics host and HUD loaded as LoadSinglePlayerGame loads them after the mission's init.</summary>
        public static void StartMission(CATEGORY_TAG category, DefineEnum.GAMEINFO_MIS mission = DefineEnum.GAMEINFO_MIS.MAS1)
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
            for (int i = 0; i < 20 && overworld.ActiveCategoryTag() != category; i++) overworld.AdvanceActiveCategory();
            Assert.Equal(category, overworld.ActiveCategoryTag());
            overworld.ConfirmMission(mission);
            var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
            gWork.playMission = mission;
            gWork.LoadMissionData();
            SingletonMonoBehaviour<GlobalManager>.Instance.gYm_GameInit();
            // The loading's state, as LoadSinglePlayerGame sets it; the start demo gives way to play.
            gWork.u8State = DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_PLAYDEMO;
            World.Load(gWork.missionPropSceneName[0]);
            // The HUD is up by the first tick (the mod's splits start with it).
            UnityEngine.SceneManagement.SceneManager.LoadNow("UI_HUD", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            World.Load("GameMain", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }

        [Fact]
        public void MissionPhysics_TicksEachFrame_FreezeHolds_FrameAdvanceReleasesQueuedTicks()
        {
            StartMission(CATEGORY_TAG.ENDLESS);
            var console = SingletonMonoBehaviour<PModConsole>.Instance;
            int ticks = gameplay.CurrentPhysicsTicks();
            int igt = gameplay.CurrentGameTime().igtFrames;
            World.Run("frames 10");
            Assert.Equal(ticks + 10, gameplay.CurrentPhysicsTicks());
            Assert.True(gameplay.CurrentGameTime().igtFrames > igt);

            console.ExecuteString("freeze");
            ticks = gameplay.CurrentPhysicsTicks();
            World.Run("frames 10");
            Assert.Equal(ticks, gameplay.CurrentPhysicsTicks());

            console.ExecuteString("frameadvance 3");
            World.Run("frames 10");
            Assert.Equal(ticks + 3, gameplay.CurrentPhysicsTicks());
            Assert.False(gameplay.CurrentRunState().dq);

            // Drawing the katamari's collision hides the katamari, its attached objects with it.
            console.ExecuteString("draw katamaricollision");
            Assert.Equal(0f, AttachableProp.overrideAttachedAlpha);
            console.ExecuteString("draw katamaricollision");
            Assert.Equal(1f, AttachableProp.overrideAttachedAlpha);
        }

        // Outside an Endless category, a practice command disqualifies the attempt.
        [Fact]
        public void ConsoleUse_DisqualifiesTheAttempt_OutsideEndless()
        {
            StartMission(CATEGORY_TAG.ANY);
            World.Run("frames 2");
            Assert.False(gameplay.CurrentRunState().dq);
            SingletonMonoBehaviour<PModConsole>.Instance.ExecuteString("freeze");
            World.Run("frames 2");
            Assert.True(gameplay.CurrentRunState().dq);
        }

        // The simulation's memory can't be read here (its module is not PS2KatamariSimulation.dll),
        // so savestate and loadstate answer with their failures and no rerecord is counted.
        [Fact]
        public void SaveState_WithNothingReadable_SaveAndLoadFail_AndCountNoRerecord()
        {
            StartMission(CATEGORY_TAG.ENDLESS);
            World.Run("key BackQuote", "type savestate", "key Return", "type loadstate x", "key Return", "type loadstate 500", "key Return", "frames 1");
            Assert.Contains("Failed saving active state", World.Screen);
            Assert.Contains("Failed parsing freeze time: x", World.Screen);
            Assert.Contains("Failed loading active state.", World.Screen);
            Assert.Equal(0, gameplay.CurrentAttemptRerecords());
            Assert.False(gameplay.IsFreezeEnabled());
        }
    }
}
