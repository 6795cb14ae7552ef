using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        static GlobalWork gWork { get { return SingletonMonoBehaviour<GlobalWork>.Instance; } }

        /// <summary>Walks the ball to the highlighted slot as the keys do, and delivers the sign's trigger as the physics engine would.</summary>
        static void RollIntoTheSign()
        {
            World.Run("hold W", "hold I", "frames 120", "release W", "release I", "frames 30");
            var sign = GameObject.Find("field/sign0").GetComponent<Collider>();
            Object.FindObjectOfType<CoroCoroHitter>().gameObject.SendMessage("OnTriggerEnter", sign);
            World.Run("frames 30");
        }

        // From the boot scene with a saved slot, the ball's sign opens the continue dialog: Escape
        // puts the sign back and the title takes keys again; Return loads the slot and goes on to
        // the overworld.
        [Fact]
        public void SavedSlot_ContinueDialog_EscapeResetsTheSigns_ReturnLoadsTheSlot()
        {
            World.Begin();
            gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.MAS2].u16ClearCount = 7;
            SaveManager2.Save(gWork, SaveManager2.Slot.TWO);
            gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.MAS2].u16ClearCount = 0;
            World.Load(UnityStandIn.Player.SceneContent.BootScene);
            World.Run("frames 400");
            Assert.Contains("[text _text_time1] ", World.Screen);

            RollIntoTheSign();
            Assert.NotNull(Object.FindObjectOfType<UIDialogYesNo>());
            World.Run("key Escape", "frames 300");
            Assert.Equal("field", GameObject.Find("field/sign0").transform.parent.name);
            Assert.Null(Object.FindObjectOfType<UIDialogYesNo>());

            RollIntoTheSign();
            World.Run("key Return", "frames 300");
            Assert.Contains("[scene] UI_MainMenu", World.Screen);
            Assert.Equal(7, gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.MAS2].u16ClearCount);
        }
    }
}
