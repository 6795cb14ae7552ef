/*
 * Checks a king's message through its flags: right after the request it is busy and speaking,
 * sixty frames later it only waits for the decide key, and Return ends the job.
 */
using Xunit;

namespace Game.Tests
{
    public class MessageTests
    {
        // The king's message is spoken, waits for the decide key, and then the job is done.
        [Fact]
        public void KingMessage_IsBusyUntilDecided_ThenDone()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
            // Runs before objMessage is read, because the next line takes the MsgSys from that
            // object.
            gWork.InitObjMessage();
            var msg = gWork.objMessage.GetComponent<MsgSys>();
            msg.gYm_MessageRequest("@UI_SYS_018");
            Assert.Equal(Define.ON, msg.gYm_MessageCheckJob());
            Assert.Equal(Define.ON, msg.gYm_MessageCheckSpeech());

            World.Run("frames 60");
            Assert.Equal(Define.OFF, msg.gYm_MessageCheckSpeech());
            Assert.Equal(Define.ON, msg.gYm_MessageCheckKeyWait());
            Assert.Equal(Define.ON, msg.gYm_MessageCheckJob());
            Assert.Contains("UI_SYS_018", World.Screen);

            // The two frames after Return let the key reach the message before the job flag is
            // checked.
            World.Run("key Return", "frames 2");
            Assert.Equal(Define.OFF, msg.gYm_MessageCheckJob());
        }
    }
}
