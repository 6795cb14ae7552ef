using DefineEnum;
using PMod.Category;
using PMod.Save;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace PMod.Overworld {

    // maintains the active category state, including preview states from hovered courses
    class ActiveCategoryManager {

        /// <summary>
        /// While this is set, the active mission is the hovered one instead of gWork.playMission.
        /// </summary>
        private GAMEINFO_MIS? hoveredMission; // null when not hovering over a mission
        private CATEGORY_TAG activeCategoryTag;
        private CATEGORY_TAG activeCategoryBeforeHover; // revert this tag at end of mission hover

        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;

        // this allows a user to use keybind to advance the category state while hovering over a mission.
        // see comments in lastCategoryBeforeHover assignment below
        bool advancedCategoryDuringHover = false;


        public ActiveCategoryManager () {
            // Either lookup can throw on an empty list. The fallback ANY with MAS1 keeps the
            // manager usable.
            try {
                // for safety, default to the first category's first mission
                var tag = CategoryHelper.CategoriesInActiveGroups()[0];
                activeCategoryTag = tag;
                gWork.playMission = CategoryHelper.GetCategoryMissions(activeCategoryTag)[0];
            } catch {
                activeCategoryTag = CATEGORY_TAG.ANY;
                gWork.playMission = GAMEINFO_MIS.MAS1;
            }

        }

        // preview active category from mouse hover. hovering not requried to play the course.
        public void OnMissionHover (GAMEINFO_MIS mission) {
            hoveredMission = mission;

            // if there is an active category that accomodates the hovered mission, preserve that active category
            // for better UX and to allow the user to access more extensive solution comparison, without advancing
            // the active category's state
            if (!CategoryHelper.IsMissionInCategory(activeCategoryTag, mission)) {
                // Only saved when the hover forces a change, so a hover that keeps the category
                // leaves an older saved value in place.
                activeCategoryBeforeHover = activeCategoryTag;
                var newTag = CategoryHelper.GetInitialCategoryTag(ActiveCategoryGroupTags(), mission);
                SetActiveCategory(newTag);
            }

            // Reset on each hover, so an advance only carries through to the next hover exit.
            advancedCategoryDuringHover = false;
        }

        // exiting/entering the course object directly causes strange state order jumps, so we compensate here
        public void OnEarchObjectExit() {
            var lastCategory = activeCategoryTag;
            hoveredMission = null;

            // if activeCategoryBeforeHover shouldn't be restored, just keep the hovered preview as the new global/active category
            if (!advancedCategoryDuringHover)
                lastCategory = activeCategoryBeforeHover;

            // and if the post-restoration tag is not viable for the current mission, try the most relevant active category
            if (!CategoryHelper.IsMissionInCategory(lastCategory, ActiveMission())) {
                // this is an initial course, so the active category tags must be in initial mission category order
                lastCategory = CategoryHelper.GetCategoriesRelevantToMission(ActiveCategoryGroupTags(), ActiveMission())[0];
            }

            // Skips emitting a change event when nothing changed.
            if (lastCategory != activeCategoryTag) {
                SetActiveCategory(lastCategory);
            }
        }

        public void OnMissionConfirm (GAMEINFO_MIS mission) {
            // in effect, this is like a human OnMissionHover state
            hoveredMission = null;
            gWork.playMission = mission;
        }

        // this allows the user to use keybind to advance the active category state, while hovering over some mission
        public void AdvanceActiveCategory () {
            advancedCategoryDuringHover = true;

            var newTag = CategoryHelper.GetNextCategoryTag(ActiveCategoryGroupTags(), ActiveMission(), ActiveCategoryTag());

            // restore the category state before hover to the category after cycling from it.
            // all subsequent hovers will force-maintain the newly advanced category, until non-hovering
            // after which this state is persisted through the normal activeCategoryBeforeHover handling
            activeCategoryBeforeHover = newTag;

            SetActiveCategory(newTag);
        }

        public void SetActiveCategory (CATEGORY_TAG tag) {
            activeCategoryTag = tag;
            // Listeners get the run ID after the sanity check, which can itself alter the tag or
            // mission and emit its own change event.
            eventBus.Emit(RUN_ID_EVENT.OVERWORLD_CATEGORY_CHANGE, ActiveRunID());
        }

        public List<CATEGORY_GROUP_TAG> ActiveCategoryGroupTags () {
            return saveFile.saveData.modOptions.enabledCategoryGroups;
        }

        public CATEGORY_TAG ActiveCategoryTag () {
            SanityCheckActiveSelections();
            return activeCategoryTag;
        }

        GAMEINFO_MIS ActiveMission () {
            return hoveredMission ?? gWork.playMission;
        }

        public GAMEINFO_MIS SafeActiveMission() {
            SanityCheckActiveSelections();
            return ActiveMission();
        }

        public GAMEINFO_MIS? HoveredMission()
        {
            SanityCheckActiveSelections();
            return hoveredMission;
        }

        public RunID ActiveRunID () {
            return new RunID(SafeActiveMission(), ActiveCategoryTag());
        }

        // verifies that the current active category and hovered mission are valid combinations
        void SanityCheckActiveSelections () {
            var categoryGroups = ActiveCategoryGroupTags();
            var mission = ActiveMission();

            var fullActiveCategoryTags = CategoryHelper.CategoriesInActiveGroups();
            if (!fullActiveCategoryTags.Contains(activeCategoryTag)) {
                activeCategoryTag = CategoryHelper.CategoriesInGroup(categoryGroups[0])[0];
                gWork.playMission = CategoryHelper.GetCategoryMissions(activeCategoryTag)[0];
                eventBus.Emit(RUN_ID_EVENT.OVERWORLD_CATEGORY_CHANGE, ActiveRunID());

            } else if (!CategoryHelper.IsMissionInCategory(activeCategoryTag, mission)) {
                // The check uses the hovered mission but resets only playMission, so an invalid
                // hover stays as it is.
                gWork.playMission = CategoryHelper.GetCategoryMissions(activeCategoryTag)[0];
            }
        }

    }
}
