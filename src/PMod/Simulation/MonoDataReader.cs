/*
 * Reads per-mission point lists out of the mono data byte arrays held by GlobalWork, following an
 * offset stored in a fixed-stride table to a run of packed float records.
 */
using UnityEngine;
using PMod;
using System;

namespace PMod.Simulation {
    class MonoDataReader : SingletonMonoBehaviour<MonoDataReader> {
        private GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        public static SimulationValue MONO_DATA_ADDR = new SimulationValue {
            offset = 0xffe88,
            bytes = 8,
            tag = SIMULATION_VALUE_TAG.HEX
        };

        public Vector3[] ReadVaultPoints(DefineEnum.GAMEINFO_MIS mission, int monoNameIndex, int numVaultPoints) {
            var monoData = gWork.monoData[(int)mission];
            // Table entries are 44 bytes apart after a 40-byte lead-in, and the int32 at byte 32
            // of an entry is a byte offset into the same array; for index 2 it is read at 40+88+32
            // = 160.
            int monoNameOffset = BitConverter.ToInt32(monoData, 40 + monoNameIndex*44 + 32);

            var ptr = monoNameOffset;
            Vector3[] vaultPoints = new Vector3[numVaultPoints];
            for (int vaultPointIndex = 0; vaultPointIndex < numVaultPoints; vaultPointIndex += 1) {
                var point = new Vector3();
                for (int ii = 0; ii < 3; ii += 1) {
                    point[ii] = BitConverter.ToSingle(monoData, ptr);
                    ptr += 4;
                }
                vaultPoints[vaultPointIndex] = point;
                // Each record is 16 bytes: three floats are kept and the fourth is skipped, with
                // no coordinate scaling applied.
                ptr += 4;
            }

            return vaultPoints;
        }
    }
}
