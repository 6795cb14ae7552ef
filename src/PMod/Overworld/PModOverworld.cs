/*
 * Holds the overworld's run state and the mod options read from the save file, and announces
 * overworld moments on the event bus for UI and other listeners. Getters for category, mission and
 * run delegate to an ActiveCategoryManager. Other getters turn save options (cousin, katamari
 * model, presents, BGM) into concrete values. StartOverworld has to run first, because it stores
 * the StartsMover that ChangePlanet, the cousin replacement methods and SetEarthMovementSpeed
 * dereference. The cousin methods swap the default prince for an instantiated cousin asset. They
 * shrink the original model and move its present stand onto the cousin.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PModExtensions;
using PMod.Category;
using PMod.Splits;

namespace PMod.Overworld {

    public class PModOverworld : SingletonMonoBehaviour<PModOverworld> {
        /// <summary>
        /// Field initializers read these singleton instances when this object is constructed, so
        /// those singletons must already exist by then.
        /// </summary>
        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        PMod.Save.XmlSaveFile saveFile = SingletonMonoBehaviour<PMod.Save.XmlSaveFile>.Instance;
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        SplitTimer splitTimer = SingletonMonoBehaviour<SplitTimer>.Instance;
        ImportPbManager importPbManager = SingletonMonoBehaviour<ImportPbManager>.Instance;

        MonoTextureManager monoTextureManager = new MonoTextureManager();
        /// <summary>
        /// Owns the category, hover and confirmed-mission state that ActiveMission, HoveredMission,
        /// ActiveCategoryTag, ActiveCategoryGroupTags and ActiveRunID all read.
        /// </summary>
        ActiveCategoryManager activeCategoryManager = new ActiveCategoryManager();

        /// <summary>
        /// Null until StartOverworld stores the StartsMover of the current overworld visit.
        /// </summary>
        public StartsMover startsMover = null;

        /// <summary>
        /// Reset to startingPlanet on each StartOverworld and replaced by each ChangePlanet.
        /// </summary>
        StartsMover.STAR_KIND currentPlanet;
        EarchObject hoveredEarchObject = null;
        /// <summary>
        /// Snapshot of the RunID taken at ConfirmMission; it stays null until the first confirm.
        /// </summary>
        RunID lastPlayedRun = null;

        /// <summary>
        /// OverworldUIManager compares this with EARCH when deciding whether to show the last
        /// played run on arrival.
        /// </summary>
        public StartsMover.STAR_KIND startingPlanet = StartsMover.STAR_KIND.EARCH;
        
        /// <summary>
        /// innerCousin or outerCousin is filled depending on where the earth prince sits;
        /// ReplaceHomePlanetPrinceWithCousin reuses outerCousin only.
        /// </summary>
        public GameObject outerCousin;
        public GameObject innerCousin;
        public GameObject homePlanetCousin;
        public bool displayCousin = true;

        public DefineEnum.GAMEINFO_MIS ActiveMission() {
            return activeCategoryManager.SafeActiveMission();
        }

        public DefineEnum.GAMEINFO_MIS? HoveredMission() {
            return activeCategoryManager.HoveredMission();
        }
        
        public SplitTimes LastPlayedSplits() {
            return splitTimer.active;
        }

        public RunID LastPlayedRun() {
            return lastPlayedRun;
        }

        public DefineEnum.GAMEINFO_MIS LastPlayedMission() {
            // Before any mission has been confirmed, this falls back to the game's own
            // playMission.
            return lastPlayedRun?.mission ?? gWork.playMission;
        }
        
        public CATEGORY_TAG ActiveCategoryTag() {
            return activeCategoryManager.ActiveCategoryTag();
        }

        public AbstractCategory ActiveCategory() {
            // A category instance is looked up from the tag on every call rather than cached.
            return CategoryHelper.GetCategoryInstance(ActiveCategoryTag());
        }

        public List<CATEGORY_GROUP_TAG> ActiveCategoryGroupTags() {
            return activeCategoryManager.ActiveCategoryGroupTags();
        }

        public void AdvanceActiveCategory() {
            activeCategoryManager.AdvanceActiveCategory();
        }
        
        public SPLITS_COLL_TAG ActiveSplitsCollectionTag() {
            return saveFile.saveData.modOptions.splitsCollection;
        }

        public RunID ActiveRunID() {
            return activeCategoryManager.ActiveRunID();
        }
        
        public bool IsImportingPb() {
            return importPbManager.importingPb;
        }
        
        public int ActiveCousin() {
            var cousinTag = saveFile.saveData.modOptions.cousin;
            // RANDOM is resolved by a fresh PModUtil.RandomCousin call each time this runs; any
            // other tag is cast straight to its int id.
            var cousinId = (int) (cousinTag == Save.COUSIN_TAG.RANDOM ? PModUtil.RandomCousin() : cousinTag);
            return cousinId;
        }

        public void ReplaceEarthPrinceWithCousin() {
            int cousinId = ActiveCousin();
            if (cousinId == 1) {
                // Default cousin, nothing to be done
                return;
            }
            
            // Builds the replacement only once; later calls do nothing while either outerCousin
            // or innerCousin is set.
            if (outerCousin == null && innerCousin == null) {
                // GameObject.Find only sees active objects and returns null when nothing matches,
                // in which case the next line throws.
                var baseOuji = GameObject.Find("OUJI01");
                var baseOujiTransform = baseOuji.transform;
                var baseOujiAnimator = baseOuji.GetComponent<Animator>();

                var basePlanetObjectName = baseOujiTransform.parent.gameObject.name;
                
                var cousinAssetName = PModStrings.GetCousinAssetName(cousinId);
                var cousinAsset = AssetBundleSimulator.Instance.LoadAsset<GameObject>(cousinAssetName, cousinAssetName);
                // Instantiated under the original's parent so the cousin moves with whatever
                // carries the prince.
                var newOuji = GameObject.Instantiate(cousinAsset, baseOujiTransform.parent);

                newOuji.SetActive(true);
                newOuji.transform.SetParent(baseOujiTransform.parent);
                newOuji.transform.SetPositionAndRotation(baseOujiTransform.position, baseOujiTransform.rotation);
                newOuji.transform.localScale = baseOujiTransform.localScale;
                // The original is shrunk rather than destroyed, so it stays in the hierarchy and
                // keeps its Animator; for example, a scale of 1 becomes 0.001.
                baseOujiTransform.localScale *= .001f;

                // The present stand is moved off the original onto the cousin, so the original no
                // longer has a pre_root child afterwards.
                var presentStand = baseOuji.transform.Find("pre_root").gameObject;
                presentStand.transform.SetParent(newOuji.transform);
                PModUtil.AttachPresentsToCousin(newOuji, presentStand);

                var newOujiAnimator = newOuji.GetComponent<Animator>();
                newOujiAnimator.GetCopyOf(baseOujiAnimator);
                
                // Parent name decides the slot: a parent named GO_defaultPosition fills
                // innerCousin, and any other parent fills outerCousin.
                if (basePlanetObjectName == "GO_defaultPosition") {
                    innerCousin = newOuji;
                } else {
                    outerCousin = newOuji;
                }
            }
        }
        
        public void ReplaceHomePlanetPrinceWithCousin() {
            // Reads startsMover, so this needs StartOverworld to have run.
            var oujiStarRotator = startsMover._oujiStarRotator;
            var baseOuji = oujiStarRotator._tran_character.Find("OUJI01").gameObject;
            var baseOujiTransform = baseOuji.transform;
            int cousinId = ActiveCousin();

            if (cousinId == 1) {
                // Default cousin, nothing to be done
                return;
            }

            // Runs once; after homePlanetCousin is set, later calls only resolve the cousin id and
            // return.
            if (homePlanetCousin == null) {
                if (outerCousin != null) {
                    // Reusing outerCousin re-parents it below to the home planet, so it leaves its
                    // earth position; it keeps the present stand it already carries.
                    homePlanetCousin = outerCousin;
                } else {
                    var cousinAssetName = PModStrings.GetCousinAssetName(cousinId);
                    var cousinAsset = AssetBundleSimulator.Instance.LoadAsset<GameObject>(cousinAssetName, cousinAssetName);
                    var newOuji = GameObject.Instantiate(cousinAsset, baseOujiTransform.parent);
                    homePlanetCousin = newOuji;

                    var presentStand = baseOuji.transform.Find("pre_root").gameObject;
                    presentStand.transform.SetParent(newOuji.transform);
                    PModUtil.AttachPresentsToCousin(newOuji, presentStand);
                    // Here, and not in the reuse branch, the moved stand is explicitly activated.
                    presentStand.SetActive(true);
                }

                homePlanetCousin.SetActive(true);
                homePlanetCousin.transform.SetParent(baseOujiTransform.parent);
                homePlanetCousin.transform.SetPositionAndRotation(baseOujiTransform.position, baseOujiTransform.rotation);
                // Shrinks the home-planet original to 0.00001 of its scale, far smaller than the
                // 0.001 used on earth.
                baseOuji.transform.localScale *= .00001f;

                var newOujiAnimator = homePlanetCousin.GetComponent<Animator>();
                newOujiAnimator.GetCopyOf(baseOuji.GetComponent<Animator>());
                // The star rotator is given the cousin's Animator so its animation calls drive the
                // cousin instead of the shrunken original.
                oujiStarRotator.SetAnimatorOuji(newOujiAnimator);
            }
        }

        public void SetEarthMovementSpeed(float speed) {
            startsMover._earchRotator._speed = speed;
        }

        public int? ActiveKatamariModel() {
            var katamariModel = saveFile.saveData.modOptions.katamariModel;
            // DEFAULT maps to null, meaning no model override. RANDOM is rolled on each call, and
            // any other tag is cast to its int id.
            switch (katamariModel) {
                case Save.KATAMARI_MODEL_TAG.DEFAULT:
                    return null;
                case Save.KATAMARI_MODEL_TAG.RANDOM:
                    return (int) PModUtil.RandomKatamariModel();
                default:
                    return (int) katamariModel;
            }
        }

        public HashSet<Save.PRESENT_TAG> ActivePresents() {
            // Two option slots are read, and -1 marks an empty slot and is dropped. The HashSet
            // also merges duplicates, so presentA=2 and presentB=2 give {2}, and presentA=3 and
            // presentB=-1 give {3}.
            var saveIds = from i in new List<int>{ (int) saveFile.saveData.modOptions.presentA, (int) saveFile.saveData.modOptions.presentB } where i != -1 select i;
            var presents = from i in saveIds select (Save.PRESENT_TAG)i;
            var presentSet = new HashSet<Save.PRESENT_TAG>(presents);
            return presentSet;
        }
        
        public DefineEnum.BGM_M ActiveOverworldBgm() {
            // BgmIndexToSong returning null, for an index with no song, falls back to
            // OVERWORLD_DEFAULT.
            return PModAudio.BgmIndexToSong(saveFile.saveData.modOptions.overworldBgm)
                ?? DefineEnum.BGM_M.OVERWORLD_DEFAULT;
        }

        // --------------------------------------------------
        // Event emitters
        // --------------------------------------------------
        
        // Moving into the overworld has been detected
        public void StartOverworld(StartsMover startsMover) {
            // Storing startsMover and resetting currentPlanet come before the emit, so listeners
            // calling back into this class see the new visit.
            this.startsMover = startsMover;
            currentPlanet = startingPlanet;
            eventBus.Emit(STARTS_MOVER_EVENT.OVERWORLD_START, startsMover);
            // Unity frees assets that nothing references any more.
            Resources.UnloadUnusedAssets();
        }

        // Landed on a new planet
        public void ChangePlanet(PlanetChangeEventData data) {
            // Earch objects are set up again before the new planet is recorded and announced.
            startsMover._earchRotator.SetupEarchObjects();
            currentPlanet = data.starKind;
            eventBus.Emit(PLANET_CHANGE_EVENT.OVERWORLD_PLANET_CHANGE, data);
        }
        
        public StartsMover.STAR_KIND CurrentPlanet() {
            return currentPlanet;
        }

        // Already mission selected, but hovering over a different one
        public void HoverMission(DefineEnum.GAMEINFO_MIS mission) {
            // The category manager learns of the hover before ActiveRunID is read for the event
            // below.
            activeCategoryManager.OnMissionHover(mission);
            SingletonMonoBehaviour<SoundController>.Instance.Play(
                SoundController.eChannel.SE, 
                SoundData.eClipGroup.SELECT, 
                11);
            // OverworldUIManager answers this event by showing all its panels for the emitted
            // RunID.
            eventBus.Emit(RUN_ID_EVENT.OVERWORLD_MISSION_HOVER, ActiveRunID());
        }

        // Select a mission - by pressing X when hovering over one
        public void ConfirmMission(DefineEnum.GAMEINFO_MIS mission) {
            activeCategoryManager.OnMissionConfirm(mission);
            // Read after OnMissionConfirm, so the snapshot reflects the mission just confirmed.
            lastPlayedRun = ActiveRunID();
            // The attempt's overall stats are kept by the loadout it is played with.
            SingletonMonoBehaviour<PMod.Gameplay.PModGameplay>.Instance.SetLoadout(
                (Save.KATAMARI_MODEL_TAG)(ActiveKatamariModel() ?? (int)Save.KATAMARI_MODEL_TAG.DEFAULT), (Save.COUSIN_TAG)ActiveCousin(), ActivePresents());
            // OverworldUIManager hides all its panels on this event.
            eventBus.Emit(RUN_ID_EVENT.OVERWORLD_MISSION_CONFIRM, lastPlayedRun);
        }

        // Finished landing and can see EarchObjects, from already having selected a mission.
        // If one of those objects is what you want to play, you can hover over it and:
        public void EnterEarchObject(EarchObject eObject) {
            hoveredEarchObject = eObject;
            eventBus.Emit(EARCH_OBJECT_EVENT.OVERWORLD_EARCH_OBJ_ENTER, eObject);
        }

        // No longer hovering over the object
        public void ExitEarchObject(EarchObject eObject) {
            hoveredEarchObject = null;
            // Leaving an object also notifies the category manager, and the emitted exit event
            // makes OverworldUIManager hide its panels.
            activeCategoryManager.OnEarchObjectExit();
            eventBus.Emit(EARCH_OBJECT_EVENT.OVERWORLD_EARCH_OBJ_EXIT, eObject);
        }
    }
}
