/*
 * Checks whether one simulation tick is repeatable, and logs raycast hit data each tick. RunTest
 * takes a snapshot of the data segment, ticks once with fixed stick input, then repeats the tick
 * 100 times from the same snapshot and compares each result byte by byte with the first. RunTick
 * writes the snapshot back after every tick, so each run starts from identical memory. Hits queued
 * by RecordHit are written to hits.log and cleared on each physics tick event.
 */
using System.Collections.Generic;
using PMod.Debug;
using PMod.Recording;
using UnityEngine;

namespace PMod.Simulation
{
using SimulMemory = SingletonMonoBehaviour<SimulationMemory>;
    using SimulInput = SingletonMonoBehaviour<SimulationInput>;
    using Bus = SingletonMonoBehaviour<EventBus>;
    
    internal class DeterminismTest : SingletonMonoBehaviour<DeterminismTest>
    {
        private SimulationMemory simulationMemory = SimulMemory.Instance;
        private SimulationInput simulationInput = SimulInput.Instance;
        private EventBus eventBus = Bus.Instance;
        private FrameStateHistory frameStateHistory = FrameStateHistory.Instance;

        private readonly SimulationValue DATA_SEG = SimulationValues.DATA_SEGMENT;
        private readonly SimulationValue PLAYER_INPUT = new SimulationValue
        {
            offset = 0xD33548,
            bytes = 32
        };

        private List<HitRecord> tickHitData = new List<HitRecord>();

        public DeterminismTest()
        {
            string busId = this.GetType().ToString();
            // Both handlers are registered with the value -1000, using this type's name as the id.
            eventBus.On(VOID_EVENT.GAME_PHYSICS_START, busId, -1000, OnPhysicsStart);
            eventBus.On(VOID_EVENT.GAME_PHYSICS_TICK, busId, -1000, OnPhysicsTick);
        }

        public void OnPhysicsStart()
        {
        }

        public void OnPhysicsTick()
        {
            // Each flush covers the hits recorded since the previous tick event, and clearing
            // afterward keeps them from being written twice.
            foreach (HitRecord record in tickHitData)
            {
                DebugUtil.AppendRecord("hits.log", record.ToRecord());
            }

            tickHitData.Clear();
        }

        public void RecordHit(HitRecord data)
        {
            tickHitData.Add(data);
        }

        public void RunTest()
        {
            RecordingInput recordingInput = default(RecordingInput);
            // Both sticks are set to 1 on X and 0 on Y, and the same input is used for every tick
            // in the test.
            recordingInput.analog.lsX = 1;
            recordingInput.analog.lsY = 0;
            recordingInput.analog.rsX = 1;
            recordingInput.analog.rsY = 0;
            List<int> diffOffsets = new List<int>();

            byte[] before = ReadDataSegment();
            byte[] first = RunTick(before, recordingInput);
            for (int delay = 0; delay < 100; delay++)
            {
                byte[] second = RunTick(before, recordingInput);
                // Differences are gathered per repeated tick as byte indices into the data
                // segment; both arrays come from reads of the same segment.
                for (int i = 0; i < first.Length; i++)
                {
                    if (first[i] != second[i])
                    {
                        diffOffsets.Add(i);
                    }
                }

                diffOffsets.Clear();
            }
        }

        public byte[] RunTick(byte[] before, RecordingInput input)
        {
            simulationInput.WriteSinglePlayerInput(input);
            // Advances the native simulation by one 1/30-second step.
            SimulationNativeMethods.Tick(0.03333333f);
            byte[] after = ReadDataSegment();
            // Writing the snapshot back undoes the tick, so every call from RunTest starts from
            // the same before state.
            WriteDataSegment(before);
            return after;
        }

        public byte[] ReadPlayerInput()
        {
            return simulationMemory.Read(PLAYER_INPUT);
        }

        public byte[] ReadDataSegment()
        {
            return simulationMemory.Read(DATA_SEG);
        }

        public void WriteDataSegment(byte[] dataSegment)
        {
            simulationMemory.Write(DATA_SEG, dataSegment);
        }
    }

    internal struct HitRecord
    {
        public Vector3 point0;
        public Vector3 point1;
        public bool includeObjects;
        public int callType;
        public List<RaycastHit> hits;

        public object[] ToRecord()
        {
            // Logs only the hit count, not the hits themselves; vectors use ten decimal places so
            // tiny float differences show.
            return new object[]
                {point0.ToString("F10"), point1.ToString("F10"), includeObjects, callType, hits.Count};
        }
    }
}
