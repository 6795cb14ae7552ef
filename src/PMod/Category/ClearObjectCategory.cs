/*
 * Defines a category that is scored by the current time and tied to one mono index and one
 * mission, plus a static set of ready-made instances of it. Each instance hands its index and
 * mission to the ClearObjectCategory base as one-element arrays, and later reads them back through
 * clearMonoNameIdx[0] and relevantMissions[0]. The display name is fixed at construction. The
 * category image is looked up on the scene's StartsMover, and only for the URSA and TAURUS
 * missions.
 */
using System;
using PMod.Score;
using UnityEngine;

namespace PMod.Category {
    public class AnyPctSingleClearObject : ClearObjectCategory {
        /// <summary>
        /// Built once in the constructor; GetName and GetAbbrevName both return it whatever run or
        /// mission they are given.
        /// </summary>
        private string objectAnyName;
        public AnyPctSingleClearObject(
            CATEGORY_TAG categoryTag,
            int clearMonoNameIdx,
            DefineEnum.GAMEINFO_MIS relevantMission) : base(categoryTag,
            PModStrings.GetPropNameStringID(clearMonoNameIdx),
            new int[] { clearMonoNameIdx },
            new DefineEnum.GAMEINFO_MIS[] { relevantMission })
        {
            // Runs after the base constructor, which was given the ID from GetPropNameStringID;
            // the object's name is read back here through nameStringID.
            string localizedObjectName = PModStrings.GetLocalString(this.nameStringID);
            string localizedAny = PModStrings.GetLocalString("PMOD_009");
            // Example: an object name "X" and a PMOD_009 text "Y" give "X (Y)".
            this.objectAnyName = string.Format("{0} ({1})", localizedObjectName, localizedAny);
        }
        /// <summary>
        /// This score kind matches GetScore, since both refer to the current time.
        /// </summary>
        public override SCORE_TAG GetScoreTag() {
            return SCORE_TAG.TIME;
        }
        public override AbstractScore GetScore() {
            return AbstractCategory.gameplay.CurrentTimeScore();
        }
        public override string GetName(RunID runId) {
            return objectAnyName;
        }
        public override string GetAbbrevName(DefineEnum.GAMEINFO_MIS mission) {
            return objectAnyName;
        }

        public override Texture GetRImageMonoTexture(DefineEnum.GAMEINFO_MIS mission) {
            // Don't show the category image if the run isn't for that category's mission
            if (mission != this.relevantMissions[0]) {
                return null;
            }

            // The scene search happens only after the mission check, so runs for other missions
            // never reach it.
            StartsMover starsMover = UnityEngine.Object.FindObjectOfType<StartsMover>();
            // Each branch turns the mono index into a slot in that mission's texture array, and a
            // negative slot gives null. Example: anyUrsaKintaro with mission URSA passes 472 to
            // GetTexOogumaIndex and reads the GetTexOoguma array at the index that comes back.
            if (mission == DefineEnum.GAMEINFO_MIS.URSA) {
                int idx = PModUtil.GetTexOogumaIndex(this.clearMonoNameIdx[0]);
                return idx >= 0 ? starsMover._uiCommon.GetTexOoguma()[idx] : null;
            }
            else if (mission == DefineEnum.GAMEINFO_MIS.TAURUS) {
                int idx = PModUtil.GetTexOusiIndex(this.clearMonoNameIdx[0]);
                return idx >= 0 ? starsMover._uiCommon.GetTexOusi()[idx] : null;
            }
            // A mission other than URSA or TAURUS gets no image, even when it is this category's
            // relevant mission.
            return null;
        }
    }
    /// <summary>
    /// These are field initializers, so every constructor, and with it every localized name lookup,
    /// runs when this class is initialized and not on each GetName call.
    /// </summary>
    public static class ClearObjectCategories {
        /// <summary>
        /// Each entry gives a tag, a mono index within 0 to Define.MONO_IDX_MAX, and the one
        /// mission whose runs show its image.
        /// </summary>
        static public ClearObjectCategory anyUrsaKintaro = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_KINTARO, 472, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaBig = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_BIG, 471, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaPolar = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_POLAR, 470, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaMan = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_MAN, 730, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaCubStatue = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_CUB_STATUE, 1002, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaBeware = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_BEWARE, 1115, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaCub = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_CUB, 469, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaCarving = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_CARVING, 877, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaTeddy = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_TEDDY, 468, DefineEnum.GAMEINFO_MIS.URSA);
        static public ClearObjectCategory anyUrsaCubby = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_URSA_CUBBY, 1242, DefineEnum.GAMEINFO_MIS.URSA);

        /// <summary>
        /// The TAURUS entries take their images from the GetTexOusi array.
        /// </summary>
        static public ClearObjectCategory anyTaurusHoly = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_HOLY, 490, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusCute = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_CUTE, 488, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusLargeMilk = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_LARGE_MILK, 856, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusCalf = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_CALF, 486, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusDairy = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_DAIRY, 487, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusOx = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_OX, 489, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusNoStealing = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_NO_STEALING, 1358, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusPylon = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_PYLON, 958, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusVending = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_VENDING, 646, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusMan = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_MAN, 731, DefineEnum.GAMEINFO_MIS.TAURUS);
        static public ClearObjectCategory anyTaurusUmbrella = new AnyPctSingleClearObject(
            CATEGORY_TAG.ANY_TAURUS_UMBRELLA, 882, DefineEnum.GAMEINFO_MIS.TAURUS);
    }
}
