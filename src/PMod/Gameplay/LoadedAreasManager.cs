/*
 * Tracks the furthest area loaded this session and moves the game's current play area forward or
 * backward. Forward moves step one area at a time, setting the current area and running native
 * placement setup for each. Backward moves clear each later area's props from the game's prop
 * tables and unload or hide its scene. They then re-show props that were hidden in those areas and
 * set the area. OnPhysicsStart resets the furthest area to -1, so no area counts as loaded.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using PMod.Simulation;

namespace PMod.Gameplay {
    class LoadedAreasManager {
        static GlobalManager gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
        static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        public int furthestLoadedArea;

        public void OnPhysicsStart() {
            furthestLoadedArea = -1;
        }

        public void LoadArea(int area) {
            // Only grows: loading area 2 then area 1 leaves 2.
            furthestLoadedArea = Math.Max(area, furthestLoadedArea);
        }

        public bool HasAreaBeenLoaded(int area) {
            bool loaded = area <= furthestLoadedArea;
            return loaded;
        }

        public int MaxArea() {
            // The area count is parsed from a mission string, so a non-numeric value throws.
            return Int32.Parse(gWork.mission.AREA_NUM);
        }

        public void ChangeLoadedArea(int delta) {
            SetLoadedArea(gWork.playArea + delta);
        }

        public void SetLoadedArea(int area) {
            // support for moving backwards through areas and through "load zones"
            int oldArea = gWork.playArea;
            // The target is clamped to 0 through AREA_NUM minus the start area; for example, 4
            // areas with start 1 caps it at 3. An unchanged area does nothing.
            int endArea = Mathf.Clamp(area, 0, MaxArea() - gWork.startAreaNo);
            if (endArea < oldArea) {
                MoveBackwardsThroughAreas(endArea);
            } else if (endArea > oldArea) {
                MoveForwardsThroughLoads(endArea);
            }
        }

        private void MoveBackwardsThroughAreas(int endArea) {
            int oldArea = gWork.playArea;
            // Walks every area after the target up to the current one; going from 3 to 1 handles
            // areas 2 and 3.
            for (int i = endArea + 1; i <= oldArea; i++) {
                // this next block disables props and cousins as necessary
                GameObject taggedRoot = gWork.objSceneTop[i];
                AttachableProp[] taggedProps = taggedRoot.GetComponentsInChildren<AttachableProp>();

                foreach (var taggedProp in taggedProps) {
                    gWork.listProp[taggedProp.monoControlIndex] = null;
                    gWork.monoCtrlIndex[taggedProp.monoControlIndex] = null;
                    gWork.activeProp[taggedProp.monoControlIndex] = false;
                }

                // Missions with an empty combine name unload each area's own scene; otherwise the
                // area's root object is deactivated instead.
                if (gWork.mission.COMBINE_NAME == "") {
                    string unloadName = gWork.missionPropSceneName[i];
                    SceneManager.UnloadSceneAsync(unloadName);
                } else {
                    taggedRoot.SetActive(false);
                }
            }

            // Props whose display-off area lies in the range being left are reactivated. playArea
            // still holds the old value here, so this has to run before it is changed.
            foreach (AttachableProp prop in gWork.listProp) {
                if (prop == null) continue;
                if (prop.s8MonoDispOffAreaNo > endArea && prop.s8MonoDispOffAreaNo <= gWork.playArea) {
                    prop.gameObject.SetActive(true);
                    prop.isDisp = true;
                }
            }
            gWork.playArea = endArea;

            GlobalManager gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
            gMan.SetCurrentArea();            
        }

        private void MoveForwardsThroughLoads(int endArea) {
            GlobalManager gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
            // Each intermediate area is set up in order; going from 1 to 3 runs for 2 and then 3.
            while (gWork.playArea < endArea) {
                gWork.playArea++;
                gMan.SetCurrentArea();

                SimulationNativeMethods.MonoInitUnityPlacements(gWork.playArea);
            }
        }
    }
}
