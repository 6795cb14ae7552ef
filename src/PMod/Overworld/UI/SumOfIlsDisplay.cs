/*
 * Writes the sum-of-ILs text for the active run into the game's existing title Text. It refreshes
 * on overworld start, category change, PB import confirm and landing on Earth, and it clears the
 * text on any other planet.
 */
using UnityEngine;
using UnityEngine.UI;
using PMod.Save;

namespace PMod.Overworld.UI {
    internal class SumOfIlsDisplay : SingletonMonoBehaviour<SumOfIlsDisplay> {
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
        ILStatsSave ilStatsSave = SingletonMonoBehaviour<ILStatsSave>.Instance;
        
        StartsMover startsMover;
        Text sumOfIlsText;

        public SumOfIlsDisplay() {
            string name = GetType().ToString();
            eventBus.On(STARTS_MOVER_EVENT.OVERWORLD_START, name, 0, OnOverworldStart);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_CATEGORY_CHANGE, name, 0, WriteSumOfILsUI);
            eventBus.On(PLANET_CHANGE_EVENT.OVERWORLD_PLANET_CHANGE, name, 0, OnOverworldPlanetChange);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_PB_IMPORT_CONFIRM, name, 0, WriteSumOfILsUI);
        }

        void OnOverworldStart(StartsMover startsMover) {
            this.startsMover = startsMover;
            // Takes over the game's title Text instead of creating a new one.
            sumOfIlsText = startsMover._uiCommon._text_title;
            WriteSumOfILsUI(overworld.ActiveRunID());
        }

        void OnOverworldPlanetChange(PlanetChangeEventData data) {
            var shouldDisplay = data.starKind == StartsMover.STAR_KIND.EARCH;

            if (shouldDisplay) {
                WriteSumOfILsUI(overworld.ActiveRunID());
            } else {
                sumOfIlsText.text = "";
            }
        }

        void WriteSumOfILsUI(RunID runId) {
            // Null until OVERWORLD_START, so category or import events arriving earlier are
            // ignored.
            if (sumOfIlsText == null) {
                return;
            }
            
            // A null result from the save shows as empty text.
            sumOfIlsText.text = ilStatsSave.SumOfILsEarthString(runId) ?? "";
        }
    }
}
