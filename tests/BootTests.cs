using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        // The boot scene's splash hands on to the title, and with no save the title starts a new
        // game with the tutorial's opening.
        [Fact]
        public void Boot_SplashLeadsToTitle_AndANewGameToTheTutorial()
        {
            World.Begin();
            World.Load(UnityStandIn.Player.SceneContent.BootScene);
            World.Run("frames 400");
            Assert.Contains("[scene] Title2", World.Screen);
            World.Run("frames 600");
            Assert.Contains("[scene] TutorialOpening", World.Screen);
        }
    }
}
