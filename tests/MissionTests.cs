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
            World.Run("frames 30", "key X", "frames 200");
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
    }
}
