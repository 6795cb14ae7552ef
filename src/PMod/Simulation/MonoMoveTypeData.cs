/*
 * Groups a mission with integer move type, backup, path and motion identifiers.
 */
using UnityEngine;

namespace PMod.Simulation
{
    internal struct MonoMoveTypeData
    {
        public DefineEnum.GAMEINFO_MIS mission;
        public int monoMoveType;
        public int backupIndex;
        public int pathIndex;
        public int motionID;
    }
}
