/*
 * Collects per-run statistics. These are the chosen loadout, counts of boost, flip, huff and spin
 * events received from the event bus, and control frames read from gameplay time. The constructor
 * subscribes the counters and OnPhysicsStart zeroes them. CurrentRunOverallStats copies
 * everything, plus the active run ID, into a RunOverallStats value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using PMod.Category;
using PMod.Save;

namespace PMod.Gameplay {
    /// <summary>
    /// One run's stats; ToString builds a colon-separated line starting with the run ID's splits
    /// line.
    /// </summary>
    public struct RunOverallStats {
        public RunID runId;
        public KATAMARI_MODEL_TAG katamariModel;
        public COUSIN_TAG cousin;
        public List<PRESENT_TAG> presents;
        public int controlFrames;
        public int boostCount;
        public int huffCount;
        public int spinCount;
        public int flipCount;

        public override string ToString() {
            // Only the model, control frames and the four counts follow the run ID; cousin and
            // presents are left out.
            string str = $"{runId.ToSplitsLine()}:{katamariModel}cf={controlFrames}"
                       + $":boosts={boostCount}:huff={huffCount}:spin={spinCount}:flip={flipCount}";
            return str;
        }
    }

    class OverallStatsManager {
        public static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public KATAMARI_MODEL_TAG katamariModel;
        public COUSIN_TAG cousin;
        public List<PRESENT_TAG> presents;

        public int boostCount = 0;
        public int huffCount = 0;
        public int spinCount = 0;
        public int flipCount = 0;

        public OverallStatsManager() {
            // The type name serves as the subscriber id for all four handlers.
            string GAME_CLEAR = this.GetType().ToString();

            eventBus.On(VOID_EVENT.GAME_START_BOOST, GAME_CLEAR, 0, () => boostCount++);
            eventBus.On(VOID_EVENT.GAME_PLAYER_FLIP, GAME_CLEAR, 0, () => flipCount++);
            eventBus.On(VOID_EVENT.GAME_PLAYER_HUFF, GAME_CLEAR, 0, () => huffCount++);
            eventBus.On(VOID_EVENT.GAME_PLAYER_SPIN, GAME_CLEAR, 0, () => spinCount++);
        }

        /// <summary>
        /// Loadout fields survive physics starts; only the counters are zeroed.
        /// </summary>
        public void OnPhysicsStart() {
            boostCount = 0;
            huffCount = 0;
            spinCount = 0;
            flipCount = 0;
        }

        public void SetLoadout(KATAMARI_MODEL_TAG katamariModel, COUSIN_TAG cousin, IEnumerable<PRESENT_TAG> presents) {
            this.katamariModel = katamariModel;
            this.cousin = cousin;
            // ToList makes a new list, so later changes to the caller's sequence don't reach the
            // stored loadout.
            this.presents = presents.ToList();
        }

        public RunOverallStats CurrentRunOverallStats() {
            // presents is the same list object held by this manager, not a copy.
            RunOverallStats stats = new RunOverallStats {
                runId = gameplay.ActiveRunID(),
                katamariModel = katamariModel,
                cousin = cousin,
                presents = presents,

                controlFrames = gameplay.CurrentGameTime().katamariControlFrames,
                boostCount = boostCount,
                huffCount = huffCount,
                spinCount = spinCount,
                flipCount = flipCount,
            };
            return stats;
        }
    }
}
