/*
 * Records one player's controller input tick by tick during a gameplay attempt, or plays a saved
 * recording back into the simulation. The mode is chosen ahead of time, locked in when the
 * simulation starts, and used by hooks called before and after each simulation tick. Ticks count
 * from the simulation's tick counter at start, and each stored input's index is its tick. Key
 * skips use a separate wall-clock timeline in milliseconds that starts at tick 10. Playback fires
 * them from Update, while recording takes them from a game event. Physics stop saves a recording
 * and ends either mode.
 */
using PMod.Category;
using PMod.Debug;
using PMod.Gameplay;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PMod.Recording {
    class RecordingManager : SingletonMonoBehaviour<RecordingManager> {
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        GameManager gMan;
        PS2KatamariSimulation simulation;
        MsgSys msgSys;
        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        
        PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        Simulation.SimulationInput simulationInput = SingletonMonoBehaviour<Simulation.SimulationInput>.Instance;
        Simulation.SimulationRng simulationRng = SingletonMonoBehaviour<Simulation.SimulationRng>.Instance;
        Simulation.SimulationMemory simulationMemory = SingletonMonoBehaviour<Simulation.SimulationMemory>.Instance;
        RecordingFileManager recordingFileManager = SingletonMonoBehaviour<RecordingFileManager>.Instance;
        Simulation.DeterminismTest determinismTest = SingletonMonoBehaviour<Simulation.DeterminismTest>.Instance;

        /// <summary>
        /// recordingMode applies to the running attempt. nextAttemptRecordingMode is only copied
        /// into it at simulation init, so changing it mid-attempt has no effect until the next one.
        /// </summary>
        RECORDING_MODE recordingMode = RECORDING_MODE.INACTIVE;
        RECORDING_MODE nextAttemptRecordingMode = RECORDING_MODE.INACTIVE;

        /// <summary>
        /// Below or at this tick, key skips are not replayed, and recorded ones are stored as 0.
        /// </summary>
        const int TICKS_BEFORE_KEYSKIP_ALLOWED = 10;
        /// <summary>
        /// The raw simulation tick counter at init, subtracted so each attempt starts at tick 0.
        /// </summary>
        int initSimulationTicks;
        RecordingData recordingData;
        int completedKeySkips;
        /// <summary>
        /// Wall-clock start of the key-skip timeline, set when the attempt reaches tick 10.
        /// </summary>
        DateTime keyskipBaselineTime;

        int lastTick = -1;

        public RecordingManager () {
            string key = GetType().ToString();
            eventBus.On(VOID_EVENT.GAME_IS_KEY_SKIP, key, 0, OnIsKeySkip);
            eventBus.On(VOID_EVENT.GAME_PHYSICS_STOP, key, 0, OnPhysicsStop);

            // Preloads test.xml so a playback started before any recording has data; a new
            // recording replaces it.
            recordingData = recordingFileManager.ReadRecording(@"recordings/test.xml");
        }



        public RecordingData GetRecordingData() {
            return recordingData;
        }

        public RECORDING_MODE GetRecordingMode () {
            return recordingMode;
        }

        public RECORDING_MODE GetNextRecordingMode() {
            return nextAttemptRecordingMode;
        }

        public void SetNextRecordingMode (RECORDING_MODE mode) {
            nextAttemptRecordingMode = mode;
        }

        /// <summary>
        /// Must run before each attempt's simulation starts. Inactive mode returns before any
        /// component lookups, so the fields below keep their last values.
        /// </summary>
        public void UpdateBeforeSimulationInit () {
            recordingMode = nextAttemptRecordingMode;

            if (recordingMode == RECORDING_MODE.INACTIVE) {
                return;
            }

            gMan = SingletonMonoBehaviour<GameManager>.Instance;
            simulation = UnityEngine.Object.FindObjectOfType<PS2KatamariSimulation>();
            msgSys = gWork.objMessage.GetComponent<MsgSys>();

            // With a counter of 5000 here, a later reading of 5010 makes AttemptSimulationTicks
            // return 10.
            initSimulationTicks = ReadSimulationTicks();
            lastTick = -1;

            if (recordingMode == RECORDING_MODE.RECORD) {
                // Each recorded attempt starts fresh data that captures the run identity and the
                // random values at this point.
                recordingData = new RecordingData() {
                    runId = gameplay.ActiveRunID(),
                    initRng = simulationRng.GetSimulationRngValues(),
                    inputs = new List<RecordingInput>(),
                    keySkipTicks = new List<int>(),
                };
            } else if (recordingMode == RECORDING_MODE.PLAYBACK) {
                // Playback keeps the loaded recordingData and only resets how many of its key
                // skips have fired.
                completedKeySkips = 0;
            }
        }

        public void UpdateBeforeSimulationTick () {
            if (recordingMode == RECORDING_MODE.INACTIVE) return;

            // The check matches only on the tick that equals 10 exactly, so the baseline is set
            // once per attempt.
            int tick = AttemptSimulationTicks();
            // for determining the time of key skips. unlike other types of inputs, the game polls the key skip
            //message during init, and key skip is only relevant after gameplay physics start
            if (tick == TICKS_BEFORE_KEYSKIP_ALLOWED) keyskipBaselineTime = DateTime.UtcNow;

            // Logs when two calls in a row see the same tick, meaning the counter did not advance.
            if (tick == lastTick) {
                DebugUtil.DebugLog($"tick {tick} dupe (should never happen????) ");
            }
            lastTick = tick;

            switch (recordingMode) {
                case RECORDING_MODE.PLAYBACK: {
                        // Playback ends by itself once the tick passes the last stored input.
                        if (tick >= recordingData.inputs.Count) {
                            recordingMode = RECORDING_MODE.INACTIVE;
                            return;
                        }

                        var inputData = recordingData.inputs[tick];
                        DebugUtil.AppendRecord("playback.log", tick, inputData.analog);

                        // Sends the recorded game time to native code together with the current
                        // remaining time, the freeze switch reduced to 0 or 1, and player 1's
                        // change-effect switch, then writes the stored input.
                        SimulationNativeMethods.SetGameTime(
                            inputData.gameTime,
                            gWork.s32RemainTime,
                            gWork.u8SwFreeze == 0 ? 0 : 1,
                            gWork.player[Define.PLAYER_1].u8SwChangeEffect);

                        simulationInput.WriteSinglePlayerInput(inputData);
                        break;

                    }
                case RECORDING_MODE.RECORD: {
                        var gameInput = simulationInput.ReadInput(0);

                        // Stores the simulation's last game time with the input so playback can
                        // restore it at the same tick.
                        gameInput.gameTime = simulation.GetLastGameTime();

                        recordingData.inputs.Add(gameInput);
                        DebugUtil.AppendRecord("recording.log", tick, gameInput.analog);

                        break;
                    }
                
            }
        }

        /// <summary>
        /// Runs after the tick has advanced the counter, so it writes the entry for the new tick
        /// index ahead of the next step, and it also ends playback past the last entry.
        /// </summary>
        public void UpdateAfterSimulationTick () {
            if (recordingMode != RECORDING_MODE.PLAYBACK) return;

            int tick = AttemptSimulationTicks();
            if (tick >= recordingData.inputs.Count) {
                recordingMode = RECORDING_MODE.INACTIVE;
                return;
            }

            var inputData = recordingData.inputs[tick];

            SimulationNativeMethods.SetGameTime(
                inputData.gameTime,
                gWork.s32RemainTime,
                gWork.u8SwFreeze == 0 ? 0 : 1,
                gWork.player[Define.PLAYER_1].u8SwChangeEffect);

            simulationInput.WriteSinglePlayerInput(inputData);
        }

        /// <summary>
        /// Fires at most one key skip per frame, in stored order. For times of 0 and 3500, the
        /// first fires on the first frame more than 0 ms after the baseline, and the second after
        /// 3500 ms.
        /// </summary>
        public void Update () {
            if (recordingMode != RECORDING_MODE.PLAYBACK) return;

            // key skip render has to happen from the game thread. however, its time is considered player input,
            // so it must be relative to the simulation physics time, which is not the PlayerLoop thread
            if (AttemptSimulationTicks() <= TICKS_BEFORE_KEYSKIP_ALLOWED) return;

            var keySkipTicks = recordingData.keySkipTicks;
            if (completedKeySkips >= keySkipTicks.Count) return;
            if (RelativeKeySkipTime() > keySkipTicks[completedKeySkips]) {
                completedKeySkips++;
                msgSys.SetKeySkip();
            }
        }

        void OnIsKeySkip() {
            if (recordingMode == RECORDING_MODE.RECORD) {
                // Stores milliseconds since the baseline, not a tick index, despite the list's
                // name. A skip before the baseline is set in this attempt stores 0, so playback
                // fires it as soon as skips are allowed.
                recordingData.keySkipTicks.Add(AttemptSimulationTicks() <= TICKS_BEFORE_KEYSKIP_ALLOWED ? 0 : RelativeKeySkipTime());
            }
        }

        /// <summary>
        /// Ending physics saves a recording in progress and always leaves the manager inactive
        /// until the next init.
        /// </summary>
        public void OnPhysicsStop () {
            if (recordingMode == RECORDING_MODE.RECORD) {
                recordingFileManager.WriteRecording(recordingData);
            }
            recordingMode = RECORDING_MODE.INACTIVE;
        }

        public int AttemptSimulationTicks () {
            return ReadSimulationTicks() - initSimulationTicks;
        }

        /// <summary>
        /// Reads zero when the memory read returns null.
        /// </summary>
        int ReadSimulationTicks () {
            var bytes = simulationMemory.Read(Simulation.SimulationValues.SIMULATION_TICKS);
            return bytes == null ? 0 : BitConverter.ToInt32(bytes, 0);
        }

        int RelativeKeySkipTime () {
            var elapsedT = DateTime.UtcNow - keyskipBaselineTime;
            return (int)elapsedT.TotalMilliseconds;
        }

        /// <summary>
        /// Cycles only between RECORD and PLAYBACK: INACTIVE and PLAYBACK go to RECORD, and RECORD
        /// goes to PLAYBACK, so cycling never gets back to INACTIVE.
        /// </summary>
        public void CycleNextRecordingMode () {
            switch (GetNextRecordingMode()) {
                case RECORDING_MODE.INACTIVE:
                case RECORDING_MODE.PLAYBACK:
                    SetNextRecordingMode(RECORDING_MODE.RECORD);
                    break;
                case RECORDING_MODE.RECORD:
                default:
                    SetNextRecordingMode(RECORDING_MODE.PLAYBACK);
                    break;
            }
        }
    }
}
