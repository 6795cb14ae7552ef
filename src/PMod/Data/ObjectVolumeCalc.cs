/*
 * Logs per-name-index prop data from two sources: a table of 48-byte entries read from simulation
 * memory in one block, and the volumes of props currently in gWork.listProp. Volumes gathered by
 * CollectLoadedPropVolumes stay in collectedVolumes across calls. LogCollectedVolumes reads them
 * back, so it needs at least one collection first.
 */
using System;
using System.Collections.Generic;
using PMod.Simulation;
using PMod.Debug;

namespace PMod.Data {
    class ObjectVolumeCalc : SingletonMonoBehaviour<ObjectVolumeCalc> { 
        GlobalWork gWork = GlobalWork.Instance;
        EventBus eventBus = EventBus.Instance;
        SimulationMemory simMemory = SimulationMemory.Instance;

        /// <summary>
        /// Covers MAX_PROP_IDX entries of STRUCT_WIDTH bytes, 1718 * 48 = 82464 bytes. Both are
        /// compile-time constants, so using them before their declarations works.
        /// </summary>
        SimulationValue name_props_0x30 = new SimulationValue {
            offset = 0x8A888,
            bytes = STRUCT_WIDTH * MAX_PROP_IDX, 
        };

        private const int MAX_PROP_IDX = 1718;
        private const int STRUCT_WIDTH = 48;

        private Dictionary<int, float> collectedVolumes;

        public void LogPenalties() {

            var props = simMemory.Read(name_props_0x30);
            for(int i=0; i < MAX_PROP_IDX; ++i) {
                var structOffset = i * STRUCT_WIDTH;
                var bound = BitConverter.ToSingle(props, structOffset);
                // The penalty is the float at byte 4 of each entry. Entry 2 starts at byte 96, so
                // its penalty is read at byte 100.
                var penalty = BitConverter.ToSingle(props, structOffset + 0x4);

                LogPenalty(i, penalty);
            }
        }

        private void LogPenalty(int nameIndex, float penalty) {
            DebugUtil.AppendRecord("volume-penalties.log", new object[] {
                nameIndex,
                penalty
            });
        }

        public void CollectLoadedPropVolumes() {
            DebugUtil.DebugLog("start");
            if(collectedVolumes == null) {
                collectedVolumes = new Dictionary<int, float>();
            }

            DebugUtil.DebugLog("??? " + gWork.listProp);
            foreach(var prop in gWork.listProp) {
                if(prop == null) continue;

                DebugUtil.DebugLog($"prop={prop}, idx={prop.u16MonoNameIdx}, vol={prop.f32Volume}");
                // A later prop with the same name index overwrites an earlier one, so one volume
                // is kept per index.
                collectedVolumes[prop.u16MonoNameIdx] = prop.f32Volume;
            }
        }

        public void LogCollectedVolumes() {
            for(int i=0; i < MAX_PROP_IDX; ++i) {
                // Indices never collected print as "???". Collected volumes print with ten
                // decimals.
                var val = collectedVolumes.ContainsKey(i) ? collectedVolumes[i].ToString("F10") : "???";

                DebugUtil.AppendRecord("collected-volumes.log", new object[] {
                    i, val
                });
            }
        }
    }
}
