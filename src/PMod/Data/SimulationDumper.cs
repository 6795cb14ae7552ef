/*
 * Dumps structures from simulation memory to log files, using the field maps in SimulationValues
 * shifted to each entry's offset and printed by simulationMemory.Print or PrintStruct. Most dumps
 * walk a fixed-stride table, writing one row per name index, per loaded prop, or per pointer in a
 * pointer array. Where a header row is written, it comes from the field map's keys, so each value
 * lines up under its column.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PMod.Debug;
using PMod.Simulation;

namespace PMod.Data {
    class SimulationDumper : SingletonMonoBehaviour<SimulationDumper> { 
        private SimulationMemory simulationMemory = SimulationMemory.Instance;
        private GlobalWork gWork = GlobalWork.Instance;

        public void DumpWeirdNameIndexArray() {
            var bytes = simulationMemory.Read(new SimulationValue {
                offset = 0x85880,
                bytes = 168,
            });

            // The 168 bytes hold 84 two-byte values, read at i*2 and logged one per line.
            for(int i=0; i<84; i++) {
                DebugUtil.DebugLog(BitConverter.ToInt16(bytes, i*2).ToString());
            }
        }

        public void DumpNameProps0x30() {
            var structFields = SimulationValues.NAME_PROPS_0x30;
            var fieldNames = structFields.Keys; 

            var columns = (
                new [] { "nameIndex", "name" }
                .Concat(fieldNames)
            ).ToArray();
            var headers = string.Join("\t", columns);
            DebugUtil.Log("name_props_0x30.log", headers + "\n");

            for(int i=0; i<Define.MONO_IDX_COUNT; i++) {
                // Entries are 0x30 bytes apart from base 0x8A888, so entry 3 starts at 0x8A888 +
                // 0x90 = 0x8A918.
                var structOffset = 0x8A888 + 0x30 * i;
                // Values follow the same key order as the header, so each field lands under its
                // own column.
                var values = (
                    new [] { i.ToString(), PModStrings.GetLocalPropName(i) }
                    .Concat(
                        fieldNames.Select(fieldName => 
                            simulationMemory.Print(structFields[fieldName].AddOffset(structOffset))
                        )
                    )
                ).ToArray();

                DebugUtil.AppendRecord("name_props_0x30.log", values);
            }
        }

        public void DumpRandomGroups() {
            for(int i=1; i<24; i++) {
                var bytes = simulationMemory.Read(SimulationValues.MISSION_RANDOM_GROUPS
                    .AddOffset(i * 8));

                var address = BitConverter.ToInt64(bytes, 0);
            }
        }

        public void LogEachControlPropField(Dictionary<string, SimulationValue> fields) {

             var columns = (
                 new [] { "name", "unity subObjects", "unity subObjects0"}
                 .Concat(fields.Keys)
             ).ToArray();
            
             DebugUtil.AppendRecord("control-props.log", columns);

             // offset walks the control-prop structs, which lie 0xBD0 bytes apart, in step with
             // gWork.listProp.
             long offset = SimulationValues.CONTROL_PROPS_0XBD0.offset;
             var idField = SimulationValues.CONTROL_PROP_0xBD0_FIELDS["nameIndex"];

             for(int i=0; i < gWork.listProp.Length; ++i) {
                var prop = gWork.listProp[i];
                // A null entry skips the offset advance at the loop's end, so the Nth struct pairs
                // with the Nth non-null prop.
                if(prop == null) continue;

                // The name index is read as printed text and parsed back, so int.Parse throws
                // unless Print yields a plain integer.
                var nameIndex = simulationMemory.Print(idField.AddOffset(offset));
                // A null subObjects or subObjects0 array gives a null cell rather than a count.
                var values = new List<string> { 
                    PModStrings.GetLocalPropUniqueName(int.Parse(nameIndex)),
                    prop.subObjects?.Length.ToString(),
                    prop.subObjects0?.Length.ToString()
                };

                foreach(var fieldName in fields.Keys) {
                    values.Add(
                        simulationMemory.Print(fields[fieldName].AddOffset(offset))
                    );
                }

                DebugUtil.AppendRecord("control-props.log", values.ToArray());

                offset += 0xBD0;
             }
        }

        public void LogMissionData0x30() {
            var structFields = SimulationValues.MISSION_DATA_0x60;
            var fieldNames = structFields.Keys;
            var printableFieldNames = fieldNames;

            DebugUtil.AppendRecord("mission-data-0x30.txt", printableFieldNames.ToArray());

            for(int i=0; i < 44; i++) {
                // Each of the 44 slots from 0x5F7A0 holds an 8-byte absolute pointer. It is
                // converted to a module offset before the struct it points to is printed.
                var structAddr = BitConverter.ToInt64(simulationMemory.Read(new SimulationValue {
                    bytes = 8,
                    offset = 0x5F7A0 + 8 * i
                }), 0);
                structAddr = simulationMemory.AbsoluteAddrToModuleOffset(structAddr);

                var printedStruct = simulationMemory.PrintStruct(structAddr, structFields);

                // Cells are taken in the key order of the header row written above.
                DebugUtil.AppendRecord("mission-data-0x30.txt", 
                    printableFieldNames.Select(key => printedStruct[key]).ToArray()
                );
            }
        }

        public void LogPropSubobjectOffsets() {
            var indexBytes = simulationMemory.Read(SimulationValues.PROP_SUBOBJECT_OFFSET_INDICES);
            var ptrBytes = simulationMemory.Read(SimulationValues.PROP_SUBOBJECT_OFFSET_PTRS);
            
            for(int i=0; i < Define.MONO_IDX_COUNT; i++) {
                var indicesOffset = BitConverter.ToInt16(indexBytes, i * 2);
                // Negative entries in the index table are skipped.
                if(indicesOffset < 0) continue;
                var loggedIndex = PModStrings.GetLocalPropUniqueName(i);
            }
        }
    }
}
