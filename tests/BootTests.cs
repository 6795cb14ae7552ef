using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        // The boot scene's splash hands on to the title, and with no save the title starts a new
        // game with the tutorial's opening, then the tutorial mission: its clock runs once the HUD
        // is up, and the pause menu waits for it.
        [Fact]
        public void Boot_SplashLeadsToTitle_AndANewGameToTheTutorial()
        {
            World.Begin();
            World.Load(UnityStandIn.Player.SceneContent.BootScene);
            World.Run("frames 400");
            Assert.Contains("[scene] Title2", World.Screen);
            World.Run("frames 600");
            Assert.Contains("[scene] TutorialOpening", World.Screen);
            World.Run("frames 300");
            Assert.Contains("[scene] UI_HUD (additive)", World.Screen);
            Assert.Contains("[text CountDown] 0.", World.Screen);
            Assert.DoesNotContain("at PauseMenu.", World.Screen);
        }
    }
}
