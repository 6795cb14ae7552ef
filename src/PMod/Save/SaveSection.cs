/*
 * Save-related tags and small data structs: enums for music, katamari model, present, cousin and
 * options, plus records for score history, object counts and macros.
 */
using UnityEngine;

using PMod.Routes;
using UnityEngine.UI;
using PMod.Category;
using PMod.Score;
using PMod.Recording;
using Rewired;
using TMPro;

namespace PMod.Save {
    public enum BGM_TAG {
        /// <summary>
        /// Both members are negative, so as ints they stay below zero.
        /// </summary>
        RANDOM = -2,
        DEFAULT = -1,
    }

    public enum KATAMARI_MODEL_TAG {
        DEFAULT,
        /// <summary>
        /// Values follow the order of declaration, not the digit in the name, so MAS4 is 3 and MAS3
        /// is 4.
        /// </summary>
        MAS1, MAS2, MAS4, MAS3, MAS5, MAS6, MAS7, MAS8, MAS9, MTM,
        CANCER, CYGNUS, MARCY, CORONA, PISCES, VIRGO, URSA, GEMINI, TAURUS, KURO, NORTH_STAR,
        ETERNAL1, ETERNAL2, ETERNAL3,
        /// <summary>
        /// TUTORIAL is fixed at 28 after RANDOM at 25, so no member has 26 or 27, MOON is 29 and
        /// MAX is 30.
        /// </summary>
        RANDOM, TUTORIAL = 28, MOON,
        MAX,
    }

    public enum PRESENT_TAG {
        NONE = -1,
        APRON,
        RUNNING_TOP,
        MAWASHI,
        COOL_MASK,
        CHEFS_HAT,
        HEADPHONES,
        CHAMPIONS_BELT,
        WHITE_GUITAR,
        ALOHA_SET,
        SUPERHERO_SCARF,
        CROWN,
        WIG,
        CAMERA,
        DUCKY,
        WINTER_SCARF,
        /// <summary>
        /// APRON is 0 and WINTER_SCARF is 14, so MAX is 15, the number of presents before it.
        /// </summary>
        MAX
    }

    public enum COUSIN_TAG {
        PRINCE = 1,
        LALALA = 2,
        NIK = 3,
        ACE = 4,
        JOHNSON = 5,
        VELVET = 6,
        FUJIO = 7,
        HAVANA = 8,
        PESO = 9,
        SHIKAO = 10,
        ODEKO = 11,
        HONEY = 12,
        MARNY = 13,
        KURO = 14,
        FOOMIN = 15,
        JUNE = 16,
        ICHIGO = 17,
        MARCY = 18,
        COLOMBO = 19,
        DIPP = 20,
        OPEO = 21,
        NICKEL = 22,
        JUNGLE = 23,
        MISO = 24,
        /// <summary>
        /// MAX shares the value 25 with RANDOM. Numbering starts at 1, so a default COUSIN_TAG of 0
        /// has no name.
        /// </summary>
        RANDOM = 25,
        MAX = RANDOM
    }

    public enum OPTION_TAG {
        /// <summary>
        /// Every value is written out, so reordering the members leaves their numbers unchanged.
        /// </summary>
        RUN_IN_BG = 0,
        SPAWN_COUSINS = 1,
        SPAWN_PRESENTS = 2,
        KING_1ST_MSG = 3,
        INGAME_SPLITS = 4,
        BGM = 5,
        OVERWORLD_BGM = 6,
        TIMER_FORMAT = 7,
        CATEGORY_GROUP = 8,
        COUSIN = 9,
        KATAMARI_MODEL = 10,
        ALWAYS_RESET_RNG = 11,
        PRESENT_A = 12,
        PRESENT_B = 13,
        RECENT_SCORES_SHOWN = 14,
        FREEZE_AFTER_LOAD_STATE_MS = 15,
    }

    public struct ScoreHistoryEntry {
        public AbstractScore score;
        public int attempt;
    }

    public struct ObjectCount {
        public int u16MonoNameIndex;
        public int count;
    }

    public interface LegacySaveSectionManager {
        void LegacyParseSectionBody(string[] bodyLines);
    }

    public struct MacroData {
        public KeyCode key;
        public string macro;
    }

    public struct DeleteMacroResult {
        public bool saved;
        public string macro;
    }
}
