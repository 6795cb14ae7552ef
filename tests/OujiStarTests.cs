using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OujiStarTests
    {
        static GlobalWork gWork { get { return SingletonMonoBehaviour<GlobalWork>.Instance; } }

        /// <summary>The prince's star after its first visit, and the object the prince stands on, chosen as its trigger leaves it.</summary>
        static void StandOn(OujiStarRotator.OBJECT_TYPE type)
        {
            World.Begin();
            gWork.siGame.firstOujiStar = 1;
            SingletonMonoBehaviour<PMod.Overworld.PModOverworld>.Instance.startingPlanet = StartsMover.STAR_KIND.OUJI_STAR;
            World.Load("UI_MainMenu");
            World.Run("frames 200");
            var obj = new GameObject(type.ToString(), typeof(SphereCollider), typeof(OujiStarObject)) { tag = "OujiStarObject" };
            obj.GetComponent<OujiStarObject>().type = type;
            GameObject.Find("GO_oujiStarCharacter").SendMessage("OnTriggerStay", obj.GetComponent<Collider>());
        }

        // HOME opens the save screen: decide, left (yes) and decide save the game into the slot,
        // the notices close it, and the title's slot list reads the saved size back.
        [Fact]
        public void Home_SavesIntoASlot_AndTheTitleReadsItBack()
        {
            StandOn(OujiStarRotator.OBJECT_TYPE.HOME);
            gWork.siMission[(int)DefineEnum.GAMEINFO_MIS.MAS3].u32ClearSize = 12345;
            World.Run("key Return", "frames 200");
            Assert.Contains("[text _text_description] ", World.Screen);
            World.Run("key Return", "frames 5", "key LeftArrow", "frames 5", "key Return", "frames 5", "key Return", "frames 5", "key Return", "frames 5");
            Assert.False(Object.FindObjectOfType<UIOujiStarSave>().Showing());

            World.Load("Title2");
            World.Run("frames 200");
            Assert.Contains("12 m 34 cm", World.Screen);
        }

        // SOUND opens the sound screen: left lowers the BGM volume at once; cancel saves it in
        // the mod's save and hands the menu back.
        [Fact]
        public void Sound_ChangesAVolume_AndSavesItOnLeaving()
        {
            StandOn(OujiStarRotator.OBJECT_TYPE.SOUND);
            float bgm = gWork.bgmVolume;
            World.Run("key Return", "frames 5", "key LeftArrow", "frames 5");
            Assert.Equal(Mathf.Round((bgm - 0.1f) * 10f) / 10f, gWork.bgmVolume, 3);
            var sound = Object.FindObjectOfType<UIOujiStarSound>();
            Assert.True(sound.Showing());
            World.Run("key Escape", "frames 5");
            Assert.False(sound.Showing());
            Assert.Contains("<bgmVolume>" + gWork.bgmVolume + "</bgmVolume>", File.ReadAllText(PMod.Save.XmlSaveFile.SAVE_FILE_PATH));
        }
    }
}
