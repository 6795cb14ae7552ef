/*
 * Reads prop movement tables from simulation memory and turns them into path polylines in Unity
 * coordinates. ReadMonoMoveTypeData and ReadMotionIDActions decode per-mission move types and
 * motion action pairs once, then serve them from a cache for the life of the component.
 * ActivePropPaths walks the current mission's props, maps each prop's move type to a path index
 * and reads that path through ReadPropPath. Path points are scaled with the coordinate factor
 * owned by PropZoneViewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod.Gameplay;

namespace PMod.Simulation {
    /// <summary>
    /// One 4-byte entry of the motion action table holds two int16 values, and motionID is the
    /// entry's position in that table.
    /// </summary>
    struct MotionIDActions {
        public int motionID;
        public int motionAction;
        public int altMotionAction;

        public override string ToString() {
            return string.Format($"{motionID}\t{motionAction}\t{altMotionAction}");
        }
    }

    /// <summary>
    /// A path read by ReadPropPath whose points are already in Unity coordinates; ToString lists
    /// every point to four decimals.
    /// </summary>
    struct PropMotionPath {
        public DefineEnum.GAMEINFO_MIS mission;
        public int pathIndex;
        public Vector3[] points;
        public float speed;
        public float field_0xc;
        public override string ToString() {
            string lastLine = string.Format(
                $"{mission} path index {pathIndex}: speed={speed}, length={points.Length}.\n"
            );
            for (int ii = 0; ii < points.Length; ii += 1) {
                lastLine += string.Format($"point {ii}: {points[ii].ToString("F4")}\n");
            }
            return lastLine;
        }
    }

    class PropMotion : SingletonMonoBehaviour<PropMotion> {
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private static SimulationMemory simulationMemory = SingletonMonoBehaviour<SimulationMemory>.Instance;

        /// <summary>
        /// Both caches are filled on first read and are never refreshed, so later changes to that
        /// memory are not picked up.
        /// </summary>
        private Dictionary<DefineEnum.GAMEINFO_MIS, MonoMoveTypeData[]> monoMoveTypeDataCache = null;
        private List<MotionIDActions> motionIdActionsCache = null;

        /// <summary>
        /// Number of move type entries read for each mission. Only missions listed here get an
        /// array in ReadMonoMoveTypeData, and each key's integer value indexes the mission pointer
        /// table.
        /// </summary>
        static readonly Dictionary<DefineEnum.GAMEINFO_MIS, int> NUM_MISSION_MOVE_TYPES = new Dictionary<DefineEnum.GAMEINFO_MIS, int> {
            { DefineEnum.GAMEINFO_MIS.MAS1, 21},
            { DefineEnum.GAMEINFO_MIS.MAS2, 32 },
            { DefineEnum.GAMEINFO_MIS.MAS4, 36 },
            { DefineEnum.GAMEINFO_MIS.MAS3, 29 },
            { DefineEnum.GAMEINFO_MIS.MAS5, 41 },
            { DefineEnum.GAMEINFO_MIS.MAS6, 136},
            { DefineEnum.GAMEINFO_MIS.MAS7, 136},
            { DefineEnum.GAMEINFO_MIS.MAS8, 52},
            { DefineEnum.GAMEINFO_MIS.MAS9, 136},
            { DefineEnum.GAMEINFO_MIS.MTM, 136},
            { DefineEnum.GAMEINFO_MIS.CANCER, 24},
            { DefineEnum.GAMEINFO_MIS.CYGNUS, 24},
            { DefineEnum.GAMEINFO_MIS.CORONA, 194},
            { DefineEnum.GAMEINFO_MIS.PISCES, 33},
            { DefineEnum.GAMEINFO_MIS.VIRGO, 36},
            { DefineEnum.GAMEINFO_MIS.URSA, 29},
            { DefineEnum.GAMEINFO_MIS.GEMINI, 136},
            { DefineEnum.GAMEINFO_MIS.TAURUS, 136},
            { DefineEnum.GAMEINFO_MIS.NORTH_STAR, 136},
            { DefineEnum.GAMEINFO_MIS.ETERNAL1, 36},
            { DefineEnum.GAMEINFO_MIS.ETERNAL2, 52},
            { DefineEnum.GAMEINFO_MIS.ETERNAL3, 136},
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_00, 30 },
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_01, 30 },
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_02, 30 },
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_03, 30 },
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_04, 30 },
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_05, 30 },
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_06, 30 },
            { DefineEnum.GAMEINFO_MIS.GAMEINFO_VS_07, 30 },
        };

        public Dictionary<int, PropMotionPath> ActivePropPaths() {
            DefineEnum.GAMEINFO_MIS mission = gWork.playMission;
            Dictionary<int, PropMotionPath> activePropPaths = new Dictionary<int, PropMotionPath>();

            // The dictionary indexer throws KeyNotFoundException if the current mission is not
            // listed in NUM_MISSION_MOVE_TYPES.
            MonoMoveTypeData[] allMonoMoveTypeData = ReadMonoMoveTypeData()[mission];
            List<MotionIDActions> allMotionIDActions = ReadMotionIDActions();
            for (int propIndex = 0; propIndex < gWork.listProp.Length; propIndex += 1) {
                var prop = gWork.listProp[propIndex];
                if (prop == null || prop.monoControlIndex < 0) {
                    continue;
                }
                int monoMoveTypeIndex = prop.s16MonoMoveTypeNo;
                if (monoMoveTypeIndex < 0) {
                    continue;
                }
                // s16MonoMoveTypeNo indexes the mission's move type array; entries with a negative
                // motionID or pathIndex have no path and are skipped.
                var monoMoveTypeData = allMonoMoveTypeData[monoMoveTypeIndex];
                int motionID = monoMoveTypeData.motionID;
                if (motionID < 0 || monoMoveTypeData.pathIndex < 0) {
                    continue;
                }
                var motionIDAction = allMotionIDActions[motionID];
                // Paths are keyed by monoControlIndex, so when two props share a control index
                // only the later one is kept. Each call reads the path from memory again.
                activePropPaths[prop.monoControlIndex] = ReadPropPath(
                    mission,
                    monoMoveTypeData.pathIndex
                );
            }
            return activePropPaths;
        }

        public PropMotionPath ReadPropPath(DefineEnum.GAMEINFO_MIS mission, int pathIndex) {
            // Each mission's path table pointer sits in its own 8-byte slot, so mission value m is
            // read at 433376 + 8*m; the absolute pointer is converted to a module offset before it
            // is used.
            byte[] propMotionPathStartPtrData = simulationMemory.Read(new SimulationValue {offset=433376 + 8*(int)mission, bytes=8 });
            long propMotionPathStart = simulationMemory.AbsoluteAddrToModuleOffset(System.BitConverter.ToInt64(propMotionPathStartPtrData, 0));
            // Path headers are 16 bytes apart; a header supplies speed, field_0xc and a pointer to
            // the point list.
            Dictionary<string, byte[]> pathFields = simulationMemory.ReadStruct(
                propMotionPathStart + pathIndex*16, 
                SimulationValues.PROP_MOTION_PATH_0x10_FIELDS
            );

            float speed = BitConverter.ToSingle(pathFields["speed"], 0);
            float field_0xc = BitConverter.ToSingle(pathFields["field_0xc"], 0);
            List<Vector3> points = new List<Vector3>();
            long pathDataOffset = simulationMemory.AbsoluteAddrToModuleOffset(BitConverter.ToInt64(pathFields["points"], 0));
        
            while (true) {
                // Points are read in batches of 100 records of 16 bytes each (1600 bytes). Reading
                // stops at the first record whose fourth float equals 255, and that record is not
                // added; if no such record appears, further batches keep being read.
                byte[] pointData = simulationMemory.Read(new SimulationValue {offset = pathDataOffset, bytes = 16*100});
                for (int ii = 0; ii < 100; ii += 1) {
                    float w = BitConverter.ToSingle(pointData, ii*16 + 12);
                    if (w == 255) {
                        return new PropMotionPath {mission=mission, pathIndex=pathIndex, points=points.ToArray(), speed=speed, field_0xc=field_0xc};
                    }
                    // Dividing by -100 scales the value and flips its sign, so a sim x of 250
                    // becomes -2.5; y also gets a 0.005 offset.
                    points.Add(new Vector3(
                        BitConverter.ToSingle(pointData, ii*16)/PropZoneViewer.SIM_TO_UNITY_COORD_FACTOR, 
                        BitConverter.ToSingle(pointData, ii*16+4)/PropZoneViewer.SIM_TO_UNITY_COORD_FACTOR + 0.005f, 
                        BitConverter.ToSingle(pointData, ii*16+8)/PropZoneViewer.SIM_TO_UNITY_COORD_FACTOR
                    ));
                }
                pathDataOffset += 16*100;
            }
        }

        public List<MotionIDActions> ReadMotionIDActions() {
            if (motionIdActionsCache != null) {
                return motionIdActionsCache;
            }
            var motionIDActions = new List<MotionIDActions>();
            byte[] motionIDActionsData = simulationMemory.Read(SimulationValues.MOTION_ID_ACTIONS);
            // The bound Length - 3 stops at the last whole 4-byte entry, so any trailing bytes are
            // ignored; entry ii/4 gets motionID 0, 1, 2 and so on.
            for (int ii = 0; ii < (motionIDActionsData.Length - 3); ii += 4) {
                motionIDActions.Add(new MotionIDActions {
                    motionID=ii/4, 
                    motionAction=System.BitConverter.ToInt16(motionIDActionsData, ii),
                    altMotionAction=System.BitConverter.ToInt16(motionIDActionsData, ii + 2),
                });
            }
            motionIdActionsCache = motionIDActions;
            return motionIDActions;
        }

        public Dictionary<DefineEnum.GAMEINFO_MIS, MonoMoveTypeData[]> ReadMonoMoveTypeData() {
            if (monoMoveTypeDataCache != null) {
                return monoMoveTypeDataCache;
            }
            var monoMoveTypeData = new Dictionary<DefineEnum.GAMEINFO_MIS, MonoMoveTypeData[]>();
            byte[] missionMoveTypeDataStartOffset = simulationMemory.Read(SimulationValues.MISSION_MOVE_TYPE_DATA);
            var missionOffsets = new List<Int64>();
            // Splits the table into int64 absolute pointers, one per mission number, and ignores
            // any trailing partial entry.
            for (int ii = 0; ii < missionMoveTypeDataStartOffset.Length - 7; ii += 8) {
                missionOffsets.Add(System.BitConverter.ToInt64(missionMoveTypeDataStartOffset, ii));
            }

            foreach (KeyValuePair<DefineEnum.GAMEINFO_MIS, int> kvp in NUM_MISSION_MOVE_TYPES) {
                int missionNo = (int)kvp.Key;
                int numMonoMoveTypes = kvp.Value;
                monoMoveTypeData[kvp.Key] = new MonoMoveTypeData[numMonoMoveTypes];
                // missionOffsets is indexed by the mission's enum value, so the table must hold an
                // entry for every listed mission.
                long absolutePtr = simulationMemory.AbsoluteAddrToModuleOffset(missionOffsets[missionNo]);
                // Reads numMonoMoveTypes consecutive 6-byte records, for example 21 of them for
                // MAS1, and decodes each field as int16.
                var allMonoMoveTypeData = simulationMemory.ReadStructArray(absolutePtr, 6, numMonoMoveTypes, SimulationValues.MOVE_TYPE_DATA_0x6).ToArray();
                
                for (int monoMoveType = 0; monoMoveType < allMonoMoveTypeData.Length; monoMoveType += 1) {
                    var monoMoveTypeFields = allMonoMoveTypeData[monoMoveType];
                    monoMoveTypeData[kvp.Key][monoMoveType] = new MonoMoveTypeData {
                        mission = kvp.Key,
                        monoMoveType = monoMoveType,
                        backupIndex = BitConverter.ToInt16(monoMoveTypeFields["backupIndex"], 0),
                        pathIndex = BitConverter.ToInt16(monoMoveTypeFields["pathIndex"], 0),
                        motionID = BitConverter.ToInt16(monoMoveTypeFields["motionID"], 0),
                    };
                }    
            }
            monoMoveTypeDataCache = monoMoveTypeData;
            
            return monoMoveTypeData;
        }

        public void DumpMoveTypeData() {
        }
    }
}
