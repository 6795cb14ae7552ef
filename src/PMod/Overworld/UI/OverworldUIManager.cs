/*
 * Coordinates the overworld info panels: it subscribes to overworld events in its constructor and
 * builds a fresh set of panels at each overworld start. Show and hide events fan out to every
 * OverworldUI, and PB import events fan out to the ImportPbUI subset. The showing flag tracks
 * whether panels are up, so list advancing is ignored while they are hidden. The static
 * earthBottomTextDx is computed at start before the panel that reads it is constructed.
 */
using System.Collections.Generic;
using PMod.Category;
using PMod.Save;
using PMod.UI;
using UnityEngine;

namespace PMod.Overworld.UI {
    internal class OverworldUIManager : SingletonMonoBehaviour<OverworldUIManager> {
        /// <summary>
        /// Static so ReplayLastMissionUI can read it in its constructor; OnOverworldStart sets it
        /// before building that panel.
        /// </summary>
        public static float earthBottomTextDx = 0;
        
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
        UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;
        EarthMovementTimer earthMovementTimer = SingletonMonoBehaviour<EarthMovementTimer>.Instance;

        /// <summary>
        /// Null until the first OVERWORLD_START event builds the panels.
        /// </summary>
        List<OverworldUI> uis;
        List<ImportPbUI> pbImportUIs;
        ScrollableListUI scrollableList;
        bool showing = false;
        
        public OverworldUIManager() {
            string name = GetType().ToString();
            eventBus.On(STARTS_MOVER_EVENT.OVERWORLD_START, name, 50, OnOverworldStart);
            eventBus.On(PLANET_CHANGE_EVENT.OVERWORLD_PLANET_CHANGE, name, 0, OnOverworldPlanetChange);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_MISSION_HOVER, name, 0, OnMissionHover);
            eventBus.On(EARCH_OBJECT_EVENT.OVERWORLD_EARCH_OBJ_EXIT, name, 0, OnEarchObjectExit);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_MISSION_CONFIRM, name, 0, OnOverworldMissionConfirm);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_CATEGORY_CHANGE, name, 0, OnOverworldCategoryChange);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_PB_IMPORT_START, name, 0, OnPbImportStart);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_PB_IMPORT_CONFIRM, name, 0, OnPbImportConfirm);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_PB_IMPORT_CANCEL, name, 0, OnPbImportCancel);
            eventBus.On(STRING_EVENT.OVERWORLD_PB_IMPORT_VALUE_CHANGE, name, 0, OnPbImportValueChange);
        }

        public void AdvanceListIndex() {
            // Advancing is ignored while panels are hidden.
            if (!showing) {
                return;
            }
            
            scrollableList.Advance();
        }

        /// <summary>
        /// Unlike AdvanceListIndex, this does not check showing.
        /// </summary>
        public void RightStickScroll(float stickY) {
            scrollableList.Scroll(stickY);
        }

        void OnOverworldStart(StartsMover startsMover) {
            // One twenty-fifth of the overworld width; for example, a width of 1000 gives an
            // offset of 40.
            earthBottomTextDx = ui.GetOverworldBoundaryRect().GetDimensions().x / 25f;
            // Each overworld start creates new panel objects, and the lists below replace the
            // previous ones.
            scrollableList = new ScrollableListUI();
            var titleUI = new MissionTitleUI();
            var statsUI = new MissionStatsUI();
            var splitsTableUI = new SplitsTableUI();
            var replayLastMissionUI = new ReplayLastMissionUI(startsMover);
            
            uis = new List<OverworldUI> {
                titleUI,
                statsUI,
                splitsTableUI,
                scrollableList,
                replayLastMissionUI
            };

            // statsUI and replayLastMissionUI belong to both lists, so they get show/hide calls as
            // well as import calls.
            pbImportUIs = new List<ImportPbUI> {
                statsUI,
                replayLastMissionUI
            };

            var lastPlayedRun = overworld.LastPlayedRun();
            // True only when the overworld starts at EARCH and a mission has already been
            // confirmed this session.
            var isFirstStarsArrival = overworld.startingPlanet == StartsMover.STAR_KIND.EARCH && lastPlayedRun != null;
            if (isFirstStarsArrival) {
                // If this is the first arrival to the stars in a category, emphasise the run the user just played
                ShowAll(lastPlayedRun);
            }
        }

        void OnOverworldPlanetChange(PlanetChangeEventData starKind) {
            HideAll();
        }
        
        void OnMissionHover(RunID runId) {
            ShowAll(runId);
        }

        void OnEarchObjectExit(EarchObject earchObject) {
            HideAll();
        }

        void OnOverworldMissionConfirm(RunID runId) {
            HideAll();
        }

        void OnOverworldCategoryChange(RunID runId) {
            ShowAll(runId);
        }

        void ShowAll(RunID runId) {
            // While the earth movement timer runs, show requests are dropped and showing keeps its
            // previous value.
            if (earthMovementTimer.IsRunning()) {
                return;
            }

            showing = true;
            // Panels are shown in list order.
            uis.ForEach(ui => ui.Show(runId));
        }

        void HideAll() {
            showing = false;
            uis.ForEach(ui => ui.Hide());
        }
        
        // --------------------------------------------------
        // PB Import event handlers
        // --------------------------------------------------
        
        void OnPbImportStart(RunID runId) {
            pbImportUIs.ForEach(ui => ui.StartPbImport(runId));
        }
        
        void OnPbImportConfirm(RunID runId) {
            pbImportUIs.ForEach(ui => ui.ConfirmPbImport(runId));
        }
        
        void OnPbImportCancel(RunID runId) {
            pbImportUIs.ForEach(ui => ui.CancelPbImport(runId));
        }
        
        void OnPbImportValueChange(StringEventData data) {
            pbImportUIs.ForEach(ui => ui.PbImportValueChange(data));
        }
    }
}
