/*
 * Reads, sets and resets the simulation's three RNG values as one SimulationRngValues snapshot,
 * using SimulationMemory and the RNG entries of SimulationValues. Reads fall back to fixed initial
 * values while the module base is still unknown.
 */
using UnityEngine;
using System;

namespace PMod.Simulation
{
    public struct SimulationRngValues {
        public uint rng1;
        public int rng1Calls;
        public int rng2;

        public override string ToString() => $"rng1={rng1} ({rng1Calls} calls), rng2={rng2}";
    }

    class SimulationRng : SingletonMonoBehaviour<SimulationRng>
    {
        /// <summary>
        /// Taken from the SimulationMemory singleton when this object is created.
        /// </summary>
        private SimulationMemory simulationMemory = SimulationMemory.Instance;
        private readonly SimulationValue RNG1_VALUE = SimulationValues.RNG_VALUE;
        private readonly SimulationValue RNG1_CALLS = SimulationValues.RNG_CALLS;
        private readonly SimulationValue RNG2 = SimulationValues.RNG_CALLS_2;
        /// <summary>
        /// Fixed values that are returned before the module is found and written by
        /// ResetSimulationRng.
        /// </summary>
        private readonly SimulationRngValues INIT_RNG = new SimulationRngValues{
            rng1 = 4321,
            rng1Calls = 0,
            rng2 = 0
        };

        public SimulationRngValues GetSimulationRngValues() {
            var rng1Bytes = simulationMemory.Read(RNG1_VALUE);
            // Null here means there is no module base yet, so the other two reads are skipped.
            if (rng1Bytes == null)
                return INIT_RNG;
            var result = new SimulationRngValues();
            result.rng1 = BitConverter.ToUInt32(rng1Bytes, 0);
            result.rng1Calls = BitConverter.ToInt32(simulationMemory.Read(RNG1_CALLS), 0);
            result.rng2 = BitConverter.ToInt32(simulationMemory.Read(RNG2), 0);
            return result;
        }

        public void SetSimulationRngValues(SimulationRngValues rng) {
            // A uint and an int each give 4 bytes, matching the 4-byte size of the entries.
            simulationMemory.Write(RNG1_VALUE, BitConverter.GetBytes(rng.rng1));
            simulationMemory.Write(RNG1_CALLS, BitConverter.GetBytes(rng.rng1Calls));
            simulationMemory.Write(RNG2, BitConverter.GetBytes(rng.rng2));
        }

        public void ResetSimulationRng() {
            SetSimulationRngValues(INIT_RNG);
        }
    }
}
