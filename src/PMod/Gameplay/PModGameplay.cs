/*
 * Acts as the central gameplay facade. It owns the managers for physics, game time, scores, king
 * messages, loaded areas, game speed and overall stats, and forwards queries to them, to the
 * game's global work state, to the save options and to the active category. StartPhysics resets
 * every manager and per-attempt flag and creates a new RunState. AfterPhysicsTick drives the
 * managers, the run state and noclip in a fixed order on each tick. StopPhysics banks the attached
 * object counts. Each of these three ends by emitting an event on the event bus. StartPhysics must
 * run before AfterPhysicsTick, because the tick path dereferences the run state it creates.
 */
using PMod.Category;
using PMod.Guide;
using PMod.Overworld;
using PMod.Save;
using PMod.SaveState;
using PMod.Score;
using PMod.Simulation;
using PMod.Stats;
using PMod.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod.Gameplay.Noclip;

namespace PMod.Gameplay
{
    public class PModGameplay : SingletonMonoBehaviour<PModGameplay>
    {
        public enum VERSION
        {
            v0_1,
            v0_2_0,
            v0_2_1,
            v0_3_0,
            v0_4_0,
        }

        public const VERSION version = VERSION.v0_4_0;

        /// <summary>
        /// Singleton instances are read once in field initializers and reused for the lifetime of
        /// this component.
        /// </summary>
        private GlobalManager gMan = GlobalManager.Instance;
        private GlobalWork gWork = GlobalWork.Instance;
        private EventBus eventBus = EventBus.Instance;
        private XmlSaveFile saveFile = XmlSaveFile.Instance;
        private PModOverworld overworld = PModOverworld.Instance;
        private ScoreRecorder scoreRecorder = ScoreRecorder.Instance;
        private ObjectCountsSave objectCountsSave = ObjectCountsSave.Instance;
        private SimulationRng simulationRngManager = SimulationRng.Instance;
        private SaveStateManager saveStateManager = SaveStateManager.Instance;
        private NoclipModeManager noclipModeManager = NoclipModeManager.Instance;

        /// <summary>
        /// These public flags are set by pause, quit and option code. isPaused and isQuitting also
        /// gate ShouldShowBoostGauge.
        /// </summary>
        public bool isPaused = false;
        public bool isQuitting = false;
        public bool showBoostGauge = false;
        public bool isKatamariMeshVisible = false;
        public bool enableEndingSpeedrun = true;

        /// <summary>
        /// These per-attempt managers are owned by this instance. StartPhysics and AfterPhysicsTick
        /// call into them, and most getters below forward to them.
        /// </summary>
        private PhysicsManager physicsManager = new PhysicsManager();
        private GameTimeManager gameTimeManager = new GameTimeManager();
        private ScoreManager scoreManager = new ScoreManager();
        private King1stMsgManager king1stMsgManager = new King1stMsgManager();
        private LoadedAreasManager loadedAreasManager = new LoadedAreasManager();
        private GameSpeedManager gameSpeedManager = new GameSpeedManager();
        private OverallStatsManager overallStatsManager = new OverallStatsManager();

        /// <summary>
        /// StartPhysics replaces this for each attempt, and it is null until the first call.
        /// ForceDq allows for null, but AfterPhysicsTick and TimerText dereference it directly.
        /// </summary>
        private RunState runState;
        /// <summary>
        /// StartPhysics resets this to 0. Here it is only read and written through GetCheatedRadius
        /// and SetCheatedRadius.
        /// </summary>
        private float cheatedRadius;
        private bool areUnattachedPropsHidden = false;
        private bool isPrincePov = false;

        /// <summary>
        /// Null means no camera lock; a value means the lock is on at that relative position.
        /// StartPhysics clears it.
        /// </summary>
        public Vector3? cameraLockRelativePos;

        /// <summary>
        /// Endless categories are never disqualified this way. Otherwise the disqualification is
        /// only queued on the run state and takes effect on that state's next tick.
        /// </summary>
        public void ForceDq()
        {
            if (!IsEndlessCategoryActive())
            {
                runState?.ForceDq();
            }
        }

        public void ChangedArea(int area)
        {
            // The loaded-areas manager is updated before the event, so GAME_AREA_CHANGED listeners
            // run after LoadArea.
            loadedAreasManager.LoadArea(area);
            eventBus.Emit(VOID_EVENT.GAME_AREA_CHANGED);
        }

        // order here is important!
        public void StartPhysics()
        {
            // Every manager is reset before the RunState is created. The category is initialized
            // and GAME_PHYSICS_START is emitted last, once all per-attempt fields below have been
            // cleared.
            physicsManager.OnPhysicsStart();
            gameTimeManager.OnPhysicsStart();
            scoreManager.OnPhysicsStart();
            king1stMsgManager.OnPhysicsStart();
            loadedAreasManager.OnPhysicsStart();
            overallStatsManager.OnPhysicsStart();
            // The category tag is read from the overworld here, so the run state keeps the
            // category that was active when physics started.
            runState = new RunState(overworld.ActiveCategoryTag());

            cheatedRadius = 0;
            areUnattachedPropsHidden = false;
            isPrincePov = false;
            cameraLockRelativePos = null;
            isQuitting = false;

            ActiveCategory().InitializeCategory();
            eventBus.Emit(VOID_EVENT.GAME_PHYSICS_START);
        }        

        public void AfterPhysicsTick()
        {
            // Resetting of alpha through "ApplyKatamariMeshVisibility" alpha
            // is cumbersome thanks to when the katamari control props trigger
            // which originallys overwrites alpha resetting during player update
            if (CurrentGameTime().katamariControlFrames == 1)
            {
                ApplyKatamariMeshVisibility();
            }
            // scoreManager runs before runState, so ScoreManager reads the completed flag as
            // RunState left it on the previous tick. Noclip runs after both.
            physicsManager.AfterPhysicsTick();
            gameTimeManager.AfterPhysicsTick();
            scoreManager.AfterPhysicsTick();
            runState.AfterPhysicsTick();
            noclipModeManager.AfterPhysicsTick();

            // This is emitted after every manager has processed the tick, so listeners read this
            // tick's values.
            eventBus.Emit(VOID_EVENT.GAME_PHYSICS_TICK);
        }

        public void StopPhysics()
        {
            physicsManager.OnPhysicsStop();
            // Adds player 0's final per-type attached counts to the object-count save when physics
            // stop.
            objectCountsSave.AddCounts(AttachedObjectsByType());

            eventBus.Emit(VOID_EVENT.GAME_PHYSICS_STOP);
        }

        public void PauseGame(PauseMenu pauseMenu)
        {
            isPaused = true;
            // The event goes out before the player's own pause handler; UnpauseGame keeps the same
            // order.
            eventBus.Emit(PAUSE_MENU_EVENT.GAME_PAUSED, pauseMenu);

            gWork.player[0].OnPause();
        }

        public void UnpauseGame()
        {
            isPaused = false;
            eventBus.Emit(VOID_EVENT.GAME_UNPAUSED);

            gWork.player[0].OnUnpause();
        }

        public void QuitGame()
        {
            // isQuitting also hides the boost gauge until the next StartPhysics clears it.
            isQuitting = true;
            eventBus.Emit(VOID_EVENT.GAME_QUIT_FROM_PAUSE);
        }

        public bool ArePhysicsActive()
        {
            return physicsManager.arePhysicsActive;
        }

        public DefineEnum.GAMEINFO_MIS ActiveMission()
        {
            return gWork.playMission;
        }

        public DefineEnum.GI_GAMETYPE ActiveMissionGameType()
        {
            return gWork.u8GameType;
        }

        public DefineEnum.GI_GAMETYPE ActiveCategoryGameType()
        {
            var gameType = ActiveCategory().GetGameType();
            // A null game type from the category means it does not override, so the mission's own
            // game type is used.
            return gameType == null ? ActiveMissionGameType() : (DefineEnum.GI_GAMETYPE)gameType;
        }

        public CATEGORY_TAG ActiveCategoryTag()
        {
            return overworld.ActiveCategoryTag();
        }

        public AbstractCategory ActiveCategory()
        {
            return CategoryHelper.GetCategoryInstance(ActiveCategoryTag());
        }

        public RunID ActiveRunID()
        {
            return overworld.ActiveRunID();
        }

        public bool ReachedEternalUnlockSize()
        {
            // Equal counts as reached: the diameter only has to meet the mission's value in
            // ETERNAL_UNLOCK_SIZES.
            return CurrentDiameterCm() >= PModConstants.ETERNAL_UNLOCK_SIZES[ActiveMission()];
        }

        public float CurrentDiameterCm()
        {
            // Index 0 is the first player; every per-player read and call in this class uses index
            // 0.
            return gWork.katamariDiameter[0];
        }

        public float CurrentClearDiameterCm()
        {
            return gWork.f32ClearDiameter;
        }

        public Vector3 CurrentObservedVelocity()
        {
            return physicsManager.lastVelocity;
        }

        public Vector3 CurrentKatamariPosition()
        {
            return gWork.katamariPosition;
        }

        public RunState CurrentRunState()
        {
            return runState;
        }

        public RunOverallStats CurrentRunOverallStats()
        {
            return overallStatsManager.CurrentRunOverallStats();
        }

        public GameTime CurrentGameTime()
        {
            return gameTimeManager.CurrentGameTime();
        }

        public int CurrentPhysicsTicks()
        {
            return gameTimeManager.CurrentPhysicsTicks();
        }

        public TimeScore CurrentTimeScore()
        {
            return scoreManager.time;
        }

        public SizeScore CurrentSizeScore()
        {
            return scoreManager.size;
        }

        public CountScore CurrentMaxObjectsScore()
        {
            return scoreManager.maxObjCount;
        }

        public CountScore CurrentMinObjectsScore()
        {
            return scoreManager.minObjCount;
        }

        public CountScore CurrentMaxTypesScore()
        {
            return scoreManager.maxObjTypes;
        }

        public CountScore CurrentMinTypesScore()
        {
            return scoreManager.minObjTypes;
        }

        public void SetLoadout(KATAMARI_MODEL_TAG katamariModel, COUSIN_TAG cousin, IEnumerable<PRESENT_TAG> presents)
        {
            overallStatsManager.SetLoadout(katamariModel, cousin, presents);
        }

        public bool IsFreezeEnabled()
        {
            return gameSpeedManager.IsFreezeEnabled();
        }

        public bool IsFreezeActive()
        {
            return gameSpeedManager.IsFreezeActive();
        }

        public void SetPhysicsFreeze(bool freezeEnabled)
        {
            gameSpeedManager.SetPhysicsFreeze(freezeEnabled);
        }

        public float CurrentGameSpeedMultiplier()
        {
            return gameSpeedManager.GetSpeedMultiplier();
        }

        public void SetGameSpeedMutliplier(float multiplier)
        {
            gameSpeedManager.SetSpeedMultiplier(multiplier);
        }

        /// <summary>
        /// Frame advances are queued on the game speed manager; IsFrameAdvanceQueued and
        /// ConsumeFrameAdvance check and take them from there.
        /// </summary>
        public void QueueFrameAdvances(int advances)
        {
            gameSpeedManager.QueueFrameAdvances(advances);
        }

        public bool IsFrameAdvanceQueued()
        {
            return gameSpeedManager.IsFrameAdvanceQueued();
        }

        public void ConsumeFrameAdvance()
        {
            gameSpeedManager.ConsumeFrameAdvance();
        }

        public int CurrentAttemptRerecords()
        {
            return saveStateManager.GetAttemptRerecords();
        }

        public int CurrentLoadArea()
        {
            // Returns the sum of startAreaNo and playArea, so 1 and 2 give 3.
            return gWork.startAreaNo + gWork.playArea;
        }

        public int FurthestLoadedArea()
        {
            return loadedAreasManager.furthestLoadedArea;
        }

        public void ChangeLoadedArea(int delta)
        {
            loadedAreasManager.ChangeLoadedArea(delta);
        }

        public void SetLoadedArea(int area)
        {
            loadedAreasManager.SetLoadedArea(area);
        }

        public void SetGameTime(int igtFrames)
        {
            gameTimeManager.SetGameTime(igtFrames);
        }

        public bool IsEndlessCategoryActive()
        {
            return CategoryHelper.IsCategoryEndless(ActiveCategoryTag());
        }

        public RouteGuideData? ActiveGuideData()
        {
            return ActiveCategory().ActiveRouteGuide(ActiveMission());
        }

        public AbstractScore ActiveCategoryScore()
        {
            return ActiveCategory().GetScore();
        }

        public AbstractScore OverwrittenPBScore()
        {
            return scoreRecorder.GetOverwrittenPbScore();
        }

        public IEnumerable<int> ActiveRequiredObjectList()
        {
            // Returns null unless the active category is a FixedObjectTypes that has an entry for
            // the current mission; otherwise it returns that mission's list of name indexes.
            return (ActiveCategory() as FixedObjectTypes)?.GetMonoNameIdxLists().TryGetValue(ActiveMission(), out var idxs) == true ? idxs : null;
        }

        public Dictionary<int, int> AttachedObjectsByType()
        {
            // Returns player 0's map from object name index to attached count, or null while the
            // global map is unset.
            return gWork.dicCollectedProps?[0];
        }

        public IEnumerable<int> AttachedObjectOrder()
        {
            return Simulation.ControlProps.CollectedControlIndexOrder();
        }

        public int AttachedObjectCount()
        {
            var counts = AttachedObjectsByType();
            if (counts == null)
            {
                return 0;
            }
            else
            {
                int result = 0;

                // For example, {0: 5, 12: 3, 40: 1} gives 4.
                foreach (var kvp in counts)
                {
                    // Themed Prop Index 0 is "Max objects" and not an actual prop
                    if (kvp.Key != 0)
                    {
                        result += kvp.Value;
                    }
                }

                return result;
            }
        }

        public int AttachedObjectTypeCount()
        {
            var counts = AttachedObjectsByType();
            if (counts == null)
            {
                return 0;
            }
            else
            {
                int result = 0;
                // Counts the keys whose count is positive, so {12: 3, 40: 0, 7: 1} gives 2.
                foreach (var kvp in counts)
                {
                    if (kvp.Value > 0)
                    {
                        result++;
                    }
                }

                return result;
            }
        }

        public List<int> AttachedObjectTypes()
        {
            var counts = AttachedObjectsByType();
            if (counts == null)
            {
                return null;
            }
            else
            {
                // Uses the same filter as AttachedObjectTypeCount but collects the keys. When no
                // map exists it returns null rather than an empty list.
                var result = new List<int>();

                foreach (var kvp in counts)
                {
                    if (kvp.Value > 0)
                    {
                        result.Add(kvp.Key);
                    }
                }

                return result;
            }
        }

        public bool HasObjectTypeAttached(int u16MonoNameIdx)
        {
            // Non-negative indexes are looked up directly; a missing key or a zero count means the
            // type is not attached.
            if (u16MonoNameIdx >= 0)
            {
                var counts = gWork.dicCollectedProps?[0];
                return counts != null && counts.ContainsKey(u16MonoNameIdx) && counts[u16MonoNameIdx] > 0;
            }
            else
            {
                // Negative indexes name a union of types. The result is true when the union exists
                // and any member is attached, checked by calling this method again for each
                // member.
                var union = UnionObjectTypes.GetUnion(u16MonoNameIdx);
                return union != null && union.Value.nameIndexMembers.Any(HasObjectTypeAttached);
            }
        }

        public int AttachedThemeObjectCount()
        {
            return gWork.u16CatchCountB;
        }

        public int ThemeObjectGoal()
        {
            var monoGoals = PModConstants.themeObjectGoals;
            var mission = ActiveMission();
            // Missions without an entry in themeObjectGoals get a goal of 0.
            return monoGoals.ContainsKey(mission) ? monoGoals[mission] : 0;
        }

        public bool AttachedClearObject()
        {
            return gWork.isGetClearMono;
        }

        public bool IsBoosting()
        {
            // The player counts as boosting while its WOW state value is above 0.
            return gWork.player[0].oujiState[(int)Ouji.STATE.WOW] > 0;
        }

        public int? HudCounterValue()
        {
            return ActiveCategory().GetHudCounterValue();
        }

        public TIMER_FORMAT_TAG TimerFormat()
        {
            return saveFile.saveData.modOptions.timerFormat;
        }

        public bool ShouldShowInGameSplits()
        {
            return saveFile.saveData.modOptions.showInGameSplits;
        }

        public bool ShouldShowBoostGauge()
        {
            // The gauge shows only while physics are active after the first in-game frame, not
            // paused or quitting, in an endless category, with showBoostGauge set. Any false
            // condition hides it.
            return ArePhysicsActive()
                && CurrentGameTime().igtFrames > 0
                && !isPaused
                && !isQuitting
                && IsEndlessCategoryActive()
                && showBoostGauge;
        }

        public bool ShouldAnimate60SecondCountdown()
        {
            // Only the default timer format without in-game splits animates the countdown.
            return TimerFormat() == TIMER_FORMAT_TAG.DEFAULT &&
                   !ShouldShowInGameSplits();
        }

        public bool ShouldShowClock(DefineEnum.GAMEINFO_MIS mission)
        {
            return !PModConstants.missionsWithoutClock.Contains(mission);
        }

        public bool ShouldShowTimer(DefineEnum.GAMEINFO_MIS mission)
        {
            // Any non-default timer format forces the timer on; with the default format it follows
            // the mission's clock setting.
            return TimerFormat() != TIMER_FORMAT_TAG.DEFAULT || ShouldShowClock(mission);
        }

        public bool ShouldHideCurrentSize()
        {
            // The size is hidden only for NORTH_STAR, and even there it stays visible in endless
            // categories.
            return ActiveMission() == DefineEnum.GAMEINFO_MIS.NORTH_STAR && !IsEndlessCategoryActive();
        }

        public bool ShouldSpawnCousins()
        {
            // A non-null category override takes precedence over the spawnCousins option.
            bool? overrideCousinSpawn = ActiveCategory().OverrideCousinSpawn();
            return overrideCousinSpawn != null ? (bool)overrideCousinSpawn : saveFile.saveData.modOptions.spawnCousins;
        }

        public bool ShouldSpawnPresents()
        {
            return saveFile.saveData.modOptions.spawnPresents;
        }

        public DefineEnum.BGM_M? CurrentBgmIndex()
        {
            // Non-negative option values map straight to a BGM_M index. The RANDOM tag picks a
            // gameplay track through PModAudio, and any other negative value gives null.
            int currentBgmSongIndex = (int)saveFile.saveData.modOptions.bgm;
            if (currentBgmSongIndex >= 0)
            {
                return (DefineEnum.BGM_M)currentBgmSongIndex;
            }
            else if (currentBgmSongIndex == (int)BGM_TAG.RANDOM)
            {
                return PModAudio.RandomGameplayBgm();
            }

            return null;
        }

        public string TimerText()
        {
            TIMER_FORMAT_TAG timerFormat = TimerFormat();
            string timeStr = PModStrings.ConvertFramesToString(CurrentGameTime().igtFrames, timerFormat);

            // A disqualified run has its timer text wrapped in red.
            if (CurrentRunState().dq)
            {
                timeStr = PModStrings.AddColor("red", timeStr);
            }

            return timeStr;
        }

        public bool TryTriggerKing1stMessage(DefineEnum.GAMEMSG_1ST msg)
        {
            return king1stMsgManager.TryTriggerKing1stMessage(msg);
        }

        public void SetSimulationRngBeforeAttempt()
        {
            // The simulation RNG is reset before an attempt only when alwaysResetRng is on;
            // otherwise it carries over.
            if (saveFile.saveData.modOptions.alwaysResetRng)
            {
                simulationRngManager.ResetSimulationRng();
            }
        }

        public bool ShouldSkipResultsScene()
        {
            // Returns true unconditionally, whatever the mission or category.
            return true;
        }

        public void FastGameplayExit()
        { 
            // Ends any running message first, then records the run. The result of recording
            // chooses between UI_GameBreak and UI_MainMenu.
            gWork.manGame.sMsgSys.gYm_MessageForceEnd();

            bool shouldGoToOverworld = RecordCurrentRun();
            string toScene = "UI_MainMenu";

            if (shouldGoToOverworld)
            {
                // note: this is a bit rude - we are skipping the GameBreak fade sequence, so the sequence's
                //       stipulation that this value must be set to false to satisfy a condition is not satisfied
                GameBreak.isStarDust = false;
                toScene = "UI_GameBreak";
            }

            UnityEngine.SceneManagement.SceneManager.LoadScene(toScene);
        }

        public bool RecordCurrentRun()
        {
            // The recorder's return value decides whether FastGameplayExit loads UI_GameBreak or
            // UI_MainMenu.
            bool shouldGoToOverworld = scoreRecorder.RecordCurrentRun();
            return shouldGoToOverworld;
        }

        public void SetKatamariMeshVisibility(bool visibility)
        {
            // The flag is always stored. It is applied at once only while physics are active, and
            // otherwise on the next tick where katamariControlFrames is 1.
            isKatamariMeshVisible = visibility;
            if (ArePhysicsActive())
            {
                ApplyKatamariMeshVisibility();
            }
        }

        private void ApplyKatamariMeshVisibility()
        {
            // When isKatamariMeshVisible is true, the prince and katamari objects are deactivated
            // and attached props get alpha 0. False reactivates them and restores alpha 1.
            gWork.player[0].objOuji.SetActive(!isKatamariMeshVisible);
            gWork.player[0].katamari.SetActive(!isKatamariMeshVisible);
            AttachableProp.overrideAttachedAlpha = isKatamariMeshVisible ? 0f : 1f;
        }

        public GameObject GetPlayerCamera()
        {
            return gWork.player[0].mFollowCamera;
        }

        /// <summary>
        /// Noclip state lives in NoclipModeManager, which also receives a call on every physics
        /// tick.
        /// </summary>
        public void ToggleNoclipMode() => noclipModeManager.ToggleNoclipMode();
        public bool IsNoclipEnabled() => noclipModeManager.IsEnabled();
        public bool IsNoclipActive() => noclipModeManager.IsActive();

        public bool IsCameraLockActive() => cameraLockRelativePos != null;
        public void StartCameraLock(Vector3 relativePos) => cameraLockRelativePos = relativePos;
        public void EndCameraLock() => cameraLockRelativePos = null;

        public void SyncPlayerToSimulation()
        {
            // The katamari is synced from the simulation first, then the player is updated so it
            // reflects the synced state.
            gWork.manGame.SyncKatamariToSimulation(0);
            gWork.player[0].UpdatePlayer();
        }

        public PS2KatamariSimulation GetSimulation()
        {
            return gWork.manGame.GetSimulation();
        }

        public float GetCheatedRadius()
        {
            return cheatedRadius;
        }

        public void SetCheatedRadius(float cheatedRadius)
        {
            // The value is only stored here; StartPhysics resets it to 0.
            this.cheatedRadius = cheatedRadius;
        }

        public bool AreUnattachedPropsHidden()
        {
            return areUnattachedPropsHidden;
        }

        /// <summary>
        /// This flag and isPrincePov are both cleared by StartPhysics at each new attempt.
        /// </summary>
        public void SetUnattachedPropsHidden(bool value)
        {
            areUnattachedPropsHidden = value;
        }

        public bool IsPrincePov()
        {
            return isPrincePov;
        }

        public void SetPrincePov(bool value)
        {
            isPrincePov = value;
        }
    }
}
