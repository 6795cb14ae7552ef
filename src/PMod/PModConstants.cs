using System.Collections.Generic;
using System.Linq;

namespace PMod
{
    /// <summary>
    /// The mod's tables of mission facts.
    /// </summary>
    public static class PModConstants
    {
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        /// <summary>
        /// The missions of an RTA run: the ten size missions, the constellations and the North Star.
        /// </summary>
        public static readonly DefineEnum.GAMEINFO_MIS[] rtaMissions = {
            DefineEnum.GAMEINFO_MIS.MAS1, DefineEnum.GAMEINFO_MIS.MAS2, DefineEnum.GAMEINFO_MIS.MAS3, DefineEnum.GAMEINFO_MIS.MAS4,
            DefineEnum.GAMEINFO_MIS.MAS5, DefineEnum.GAMEINFO_MIS.MAS6, DefineEnum.GAMEINFO_MIS.MAS7, DefineEnum.GAMEINFO_MIS.MAS8,
            DefineEnum.GAMEINFO_MIS.MAS9, DefineEnum.GAMEINFO_MIS.MTM,
            DefineEnum.GAMEINFO_MIS.CANCER, DefineEnum.GAMEINFO_MIS.CYGNUS, DefineEnum.GAMEINFO_MIS.CORONA, DefineEnum.GAMEINFO_MIS.PISCES,
            DefineEnum.GAMEINFO_MIS.VIRGO, DefineEnum.GAMEINFO_MIS.URSA, DefineEnum.GAMEINFO_MIS.GEMINI, DefineEnum.GAMEINFO_MIS.TAURUS,
            DefineEnum.GAMEINFO_MIS.NORTH_STAR,
        };

        /// <summary>
        /// The bears and the cows that URSA and TAURUS are rated by (GlobalWork's tables).
        /// </summary>
        public static IEnumerable<int> ursaMonoNameIndices { get { return gWork.bearTypes; } }
        public static IEnumerable<int> taurusMonoNameIndices { get { return gWork.cowTypes; } }

        /// <summary>
        /// The theme objects to catch: the first commit shows only the constellations' counts
        /// (GlobalManager.GetConstellationMaximum), so each goal is that count.
        /// </summary>
        public static readonly Dictionary<DefineEnum.GAMEINFO_MIS, int> themeObjectGoals = new[] {
            DefineEnum.GAMEINFO_MIS.CANCER, DefineEnum.GAMEINFO_MIS.CYGNUS, DefineEnum.GAMEINFO_MIS.CORONA,
            DefineEnum.GAMEINFO_MIS.PISCES, DefineEnum.GAMEINFO_MIS.VIRGO, DefineEnum.GAMEINFO_MIS.GEMINI,
        }.ToDictionary(mission => mission, mission => GlobalManager.GetConstellationMaximum(mission));

        /// <summary>
        /// The eternal missions have no time limit, so no clock.
        /// </summary>
        public static readonly DefineEnum.GAMEINFO_MIS[] missionsWithoutClock = {
            DefineEnum.GAMEINFO_MIS.ETERNAL1, DefineEnum.GAMEINFO_MIS.ETERNAL2, DefineEnum.GAMEINFO_MIS.ETERNAL3,
        };

        /// <summary>
        /// The size (cm) that unlocks a mission's eternal version. The first commit shows no sizes,
        /// so it is 0: reaching the mission's goal is enough.
        /// </summary>
        public static readonly Dictionary<DefineEnum.GAMEINFO_MIS, float> ETERNAL_UNLOCK_SIZES = new Dictionary<DefineEnum.GAMEINFO_MIS, float> {
            { DefineEnum.GAMEINFO_MIS.MAS4, 0f },
            { DefineEnum.GAMEINFO_MIS.MAS8, 0f },
            { DefineEnum.GAMEINFO_MIS.MTM, 0f },
        };

        /// <summary>
        /// The sizes (cm) of each mission's swirl splits: the first commit shows no swirl sizes, so
        /// they are the sizes where the mission's pickups change scale (SizeCalc.DECAY_CONSTANTS,
        /// pairs of size and scale), but the first.
        /// </summary>
        public static readonly Dictionary<DefineEnum.GAMEINFO_MIS, IEnumerable<float>> SWIRL_SIZES =
            Data.SizeCalc.DECAY_CONSTANTS.ToDictionary(entry => entry.Key, entry => (IEnumerable<float>)entry.Value.Where((_, i) => i % 2 == 0).Skip(1).ToArray());

        /// <summary>
        /// The volume each object adds when picked up, by its name index: what the props registered
        /// in GlobalWork.monoVolume.
        /// </summary>
        public static float[] OBJECT_PICKUP_VOLUMES { get { return gWork.monoVolume; } }
    }
}
