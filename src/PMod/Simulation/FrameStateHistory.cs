/*
 * Compares position and speed across two physics attempts to find where they first diverge. Each
 * OnPhysicsStart begins a new attempt, and RecordCurrentState appends one FrameState per tick to
 * the list chosen by attempt parity. The first attempt also stores the input read with index 0 for
 * each tick. During the second attempt, each tick is logged beside the first attempt's state at
 * the same index until the second run outgrows the first. JustFoundDifference checks the latest
 * pair, and the other methods write comparison logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PMod.Debug;
using PMod.Recording;
using UnityEngine;

namespace PMod.Simulation
{
    using Dt = SingletonMonoBehaviour<DeterminismTest>;
    using SimulInput = SingletonMonoBehaviour<SimulationInput>;
    using Bus = SingletonMonoBehaviour<EventBus>;

    internal class FrameStateHistory : SingletonMonoBehaviour<FrameStateHistory>
    {
        private const int FIRST_RECORDED_TICK = 10;

        private DeterminismTest dt = Dt.Instance;
        private SimulationInput simulationInput = SimulInput.Instance;
        private EventBus eventBus = Bus.Instance;

        private List<byte[]> originalDataSegments = new List<byte[]>();
        /// <summary>
        /// Filled only during attempt 1, with one entry per recorded tick.
        /// </summary>
        private List<RecordingInput> originalInputs = new List<RecordingInput>();

        /// <summary>
        /// Odd attempts fill statesA and even attempts fill statesB, so attempt 2 can be compared
        /// against attempt 1.
        /// </summary>
        private List<FrameState> statesA = new List<FrameState>();
        private List<FrameState> statesB = new List<FrameState>();

        public int attempt = 0;
        public int tick = 0;
        public bool done = false;

        private readonly string[] AXES = new[]
        {
            "lsX",
            "lsY",
            "rsX",
            "rsY"
        };

        public FrameStateHistory()
        {
            string busId = GetType().ToString();
        }

        public void OnPhysicsStart()
        {
            attempt += 1;
            // Starting at -1 means the first RecordCurrentState makes tick 0, which matches the
            // index of the state it appends.
            tick = -1;
        }

        public void RecordCurrentState()
        {
            // Once done is set, recording stops for every later tick and attempt.
            if (done)
            {
                return;
            }

            tick += 1;

            ActiveList().Add(FrameState.Current());

            if (attempt == 1)
            {
                originalInputs.Add(simulationInput.ReadInput(0));
            }
            else if (attempt == 2)
            {
                // If attempt 1 stored 50 states, the 51st state of attempt 2 has nothing to pair
                // with and sets done. This check runs before the logging step indexes the other
                // list.
                if (ActiveList().Count > InactiveList().Count)
                {
                    done = true;
                    return;
                }
                // tick equals the new state's index here, because statesB was empty before attempt
                // 2.
                DebugUtil.AppendRecord("frame-states.log", tick, ActiveList()[tick], InactiveList()[tick]);
            }
        }

        public bool JustFoundDifference()
        {
            if (attempt < 2)
            {
                return false;
            }

            List<FrameState> activeList = ActiveList();
            List<FrameState> inactiveList = InactiveList();
            int idx = activeList.Count - 1;
            // Compares the newest state with the state at the same index from the other attempt,
            // so any drift at that tick counts.
            return !activeList[idx].Equals(inactiveList[idx]);
        }

        private List<FrameState> ActiveList()
        {
            // Attempt 1 makes statesA active and statesB inactive; attempt 2 swaps them.
            return attempt % 2 == 0 ? statesB : statesA;
        }

        private List<FrameState> InactiveList()
        {
            return attempt % 2 == 1 ? statesB : statesA;
        }

        public void LogInputComparison(int tick, RecordingInput recording, RecordingInput playback)
        {
            DebugUtil.AppendRecord("input-comparison.log",
                tick,
                recording.analog.lsX,
                playback.analog.lsX,
                recording.analog.lsY,
                playback.analog.lsY,
                recording.analog.rsX,
                playback.analog.rsX,
                recording.analog.rsY,
                playback.analog.rsY,
                recording.analog.Equals(playback.analog),
                recording.trigger.Equals(playback.trigger));
        }

        public void LogFullByteArrayComparison(int tick, byte[] dataA, byte[] dataB)
        {
            // Reads four floats at byte offsets 0, 8, 16 and 24, labelled in AXES order, so i = 2
            // reads offset 16 as rsX; each array needs at least 28 bytes.
            for (int i = 0; i < 4; i++)
            {
                DebugUtil.AppendRecord(
                    "byte-array-full-comparison.log",
                    tick,
                    AXES[i],
                    BitConverter.ToSingle(dataA, i * 8),
                    BitConverter.ToSingle(dataB, i * 8));
            }
        }

        public void LogDataSegmentComparison(byte[] dataA, byte[] dataB)
        {
            List<int> diffs = new List<int>();

            // dataA's length drives the loop, so dataB must be at least as long.
            for (int i = 0; i < dataA.Length; i++)
            {
                if (dataA[i] != dataB[i])
                {
                    diffs.Add(i);
                }
            }

            foreach (int offset in diffs)
            {
                DebugUtil.AppendRecord("data-segment-comparison.log", offset, dataA[offset], dataB[offset]);
            }
        }
    }

    internal struct FrameState
    {
        public Vector3 pos;
        public Vector3 speed;

        /// <summary>
        /// Static, so it is shared by every FrameState and fetched once for the type.
        /// </summary>
        static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            FrameState that = (FrameState) obj;
            // Vector3.Equals compares components exactly, with no tolerance.
            return pos.Equals(that.pos)
                   && speed.Equals(that.speed);
        }

        public static FrameState Current()
        {
            Vector3 speed = new Vector3();
            // Speed is filled component by component from the native call made with index 0.
            SimulationNativeMethods.GetSpeed(0, out speed.x, out speed.y, out speed.z);
            FrameState state = new FrameState
            {
                pos = gWork.katamariPosition,
                speed = speed
            };
            return state;
        }

        public override string ToString()
        {
            return $"{pos.ToString("F10")}\t{speed.ToString("F10")}";
        }
    }
}
