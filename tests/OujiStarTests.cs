using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OujiStarTests
    {
        static GlobalWork gWork { get { return SingletonMonoBehaviour<GlobalWork>.Instance; } }

        /// <summary>The prince's star after its first visit, and the object the prince stands on, chosen as its trigger leaves it.</summary>
        static void StandOn(OujiStarRotator.OBJECT_TYPE type, System.Action<OujiStarCharacter> scene = null)
        {
            World.Begin();
            gWork.siGame.firstOujiStar = 1;
            SingletonMonoBehaviour<PMod.Overworld.PModOverworld>.Instance.startingPlanet = StartsMover.STAR_KIND.OUJI_STAR;
            World.Load("UI_MainMenu");
            World.Run("frames 200");
            scene?.Invoke(Object.FindObjectOfType<OujiStarCharacter>());
            var obj = new GameObject(type.ToString(), typeof(SphereCollider), typeof(OujiStarObject)) { tag = "OujiStarObject" };
            obj.GetComponent<OujiStarObject>().type = type;
            GameObject.Find("GO_oujiStarCharacter").SendMessage("OnTriggerStay", obj.GetComponent<Collider>());
        }

        // The mod's stats table shows on the prince's star's menu: the run group of the last run
        // played, its runs' rows with a recorded PB in its run's row, and Y moves to the next group.
        [Fact]
        public void StatsTable_ShowsARecordedPb_AndYShowsTheNextGroup()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var overworld = SingletonMonoBehaviour<PMod.Overworld.PModOverworld>.Instance;
            for (int i = 0; i < 20 && overworld.ActiveCategoryTag() != PMod.Category.CATEGORY_TAG.ANY; i++) overworld.AdvanceActiveCategory();
            overworld.ConfirmMission(DefineEnum.GAMEINFO_MIS.MAS4);
            var pb = PMod.Score.AbstractScore.ParseImport(PMod.Score.SCORE_TAG.TIME, "0:54.32");
            Assert.True(SingletonMonoBehaviour<PMod.Stats.ScoreRecorder>.Instance.RecordImportedRun(overworld.LastPlayedRun(), pb));

            StandOn(OujiStarRotator.OBJECT_TYPE.HOME);
            World.Run("frames 5");
            Assert.Contains("[text Text_Ok(Clone)] Any%\n", World.Screen);
            Assert.Contains("] " + pb.ToPrimaryString() + "\n", World.Screen);
            Assert.Contains("] --\n", World.Screen);
            World.Run("key Y", "frames 2");
            Assert.Contains("[text Text_Ok(Clone)] Any% (No Boost)\n", World.Screen);

            // The quit prompt hides the table and "no" shows it again, with one overall-stats hint.
            World.Run("key Tab", "frames 30", "key Return", "frames 30");
            Assert.Single(Object.FindObjectsOfType<UnityEngine.UI.Text>(), text => text.name == "Text_Back2(Clone)");
        }

        static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        // Standing on the constellation dims every object, the constellation among them, then
        // lights the constellation once its animator is off.
        [Fact]
        public void Star_ChosenOnTheConstellation_IsLit()
        {
            GameObject star = null;
            StandOn(OujiStarRotator.OBJECT_TYPE.STAR, character =>
            {
                star = new GameObject("star", typeof(Animator), typeof(MeshRenderer));
                star.GetComponent<MeshRenderer>().material = new Material((Shader)null);
                SetField(character, "_go_star", star);
                SetField(character, "_go_oujiStarObjects", new[] { star });
                SetField(character, "_color_enable", Color.red);
            });
            World.Run("frames 2");
            Assert.False(star.GetComponent<Animator>().enabled);
            Assert.Equal(Color.red, star.GetComponent<MeshRenderer>().material.GetColor("_Color"));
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
