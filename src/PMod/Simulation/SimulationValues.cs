/*
 * Declares where individual simulation values live, as byte offsets from the simulation module's
 * base address, along with how many bytes each spans and how it is printed. SimulationMemory
 * consumes each SimulationValue: Read and Write add its offset to the base, and Print chooses a
 * conversion from its tag and byte count. The field dictionaries describe struct layouts whose
 * offsets are relative to a struct start; ReadStruct and PrintStruct shift each field with
 * AddOffset, and ReadStructArray repeats that for every element. Entries without a tag keep the
 * enum's default value.
 */
using System.Collections.Generic;

namespace PMod.Simulation
{
    /// <summary>
    /// One value in simulation memory: an offset from the module base (or from a struct start in
    /// the field tables), a byte count used for both reads and writes, an optional label, and a tag
    /// that Print uses to choose a conversion.
    /// </summary>
    public struct SimulationValue {
        public long offset;
        public int bytes;
        public string label;
        public SIMULATION_VALUE_TAG tag;
        /// <summary>
        /// Returns a shifted copy and leaves this value unchanged; e.g. the control prop position
        /// field at 0x90, shifted by 0x19b010, lands at 0x19b0a0. The parameter shadows the field,
        /// so this.offset is needed to reach the stored one.
        /// </summary>
        public SimulationValue AddOffset(long offset) { 
            return new SimulationValue{
                offset = this.offset + offset,
                bytes = bytes,
                label = label,
                tag = tag,
            };
        }
    }

    /// <summary>
    /// The fields are static and not readonly, and because SimulationValue is a struct, every
    /// reader gets its own copy; SimulationRng keeps such copies in readonly fields.
    /// </summary>
    public static class SimulationValues {
        /// <summary>
        /// A single value covering 0xcdae2f bytes from 0x7a000, ending before 0xd54e2f. Most single
        /// values below, such as RNG_VALUE at 0x7bc44 and BOOST_GAUGE at 0xd3368e, lie inside it,
        /// while the mission tables at 0x68xxx lie below its start.
        /// </summary>
        public static SimulationValue DATA_SEGMENT = new SimulationValue{ offset=0x7a000, bytes=0xcdae2f, label="data segment" };
        /// <summary>
        /// An array with one entry, with the same offset and length as CONTROL_PROPS_0XBD0 further
        /// down; 0x19b010 plus 0xb89200 ends at 0xd24210, which is inside DATA_SEGMENT.
        /// </summary>
        public static SimulationValue[] DATA_SEGMENT_SERIAL = {
            new SimulationValue{ offset=0x19b010, bytes=0xb89200 },
        };
        /// <summary>
        /// Each byte count here selects Print's INT width, so SIMULATION_TICKS and GAMETIME_MS
        /// print as Int32 and the 2-byte boost, huff and gacha values print as Int16. Changing
        /// bytes also changes how many bytes Write sends.
        /// </summary>
        public static SimulationValue SIMULATION_TICKS = new SimulationValue{ offset=0x10ea50, bytes=4, tag=SIMULATION_VALUE_TAG.INT };
        public static SimulationValue GAMETIME_MS = new SimulationValue{ offset=0xff12c, bytes=4, tag=SIMULATION_VALUE_TAG.INT };
        /// <summary>
        /// The gacha count, boost and huff values sit back to back, 2 bytes each, from 0xd3368c to
        /// 0xd33694, so widening any of them except the last would run into its neighbour.
        /// </summary>
        public static SimulationValue BOOST_GAUGE = new SimulationValue{ offset=0xd3368e, bytes=2, label="boost", tag=SIMULATION_VALUE_TAG.INT };
        public static SimulationValue BOOST_RECHARGE_PROGRESS = new SimulationValue{ offset=0xd33694, bytes=2, label="boost recharge", tag=SIMULATION_VALUE_TAG.INT };
        public static SimulationValue IS_HUFFING = new SimulationValue{ offset=0xd33692, bytes=2, label="huffing", tag=SIMULATION_VALUE_TAG.INT };
        public static SimulationValue HUFF_FRAMES_REMAINING = new SimulationValue{ offset=0xd33690, bytes=2, label="huff frames", tag=SIMULATION_VALUE_TAG.INT };
        /// <summary>
        /// The three counters that SimulationRng reads and writes; each is 4 bytes, matching the
        /// uint and int that BitConverter.GetBytes produces there.
        /// </summary>
        public static SimulationValue RNG_VALUE = new SimulationValue{ offset=0x7bc44, bytes=4, label="rng value", tag=SIMULATION_VALUE_TAG.INT };
        public static SimulationValue RNG_CALLS = new SimulationValue{ offset=0x153140, bytes=4, label="rng calls", tag=SIMULATION_VALUE_TAG.INT };
        public static SimulationValue RNG_CALLS_2 = new SimulationValue{ offset=0x10eb2c, bytes=4, label="rng calls 2", tag=SIMULATION_VALUE_TAG.INT };
        /// <summary>
        /// Eight-byte values tagged SIMULATION_PTR, which Print has no case for, so they print as
        /// hex; ReadAbsolute can follow such bytes as a 64-bit address. The two entries are
        /// adjacent, at 0x1710f8 and 0x171100.
        /// </summary>
        public static SimulationValue FIRST_COLLECTED_PROP_OFFSET = new SimulationValue{ offset=0x1710f8, bytes=8, label="first collected ctrl prop ptr", tag=SIMULATION_VALUE_TAG.SIMULATION_PTR };
        public static SimulationValue LAST_COLLECTED_PROP_OFFSET = new SimulationValue{ offset=0x171100, bytes=8, label="last collected ctrl prop ptr", tag=SIMULATION_VALUE_TAG.SIMULATION_PTR };
        public static SimulationValue GACHA_COUNT = new SimulationValue{ offset=0xd3368c, bytes=2, label="gachas", tag=SIMULATION_VALUE_TAG.INT };
        public static SimulationValue GACHA_WINDOW = new SimulationValue{ offset=0xd33688, bytes=2, label="gacha window", tag=SIMULATION_VALUE_TAG.INT };

        // struct _PlayerObject
        public const long PLAYER_0x3BD0_OFFSET = 0x16d720;
        /// <summary>
        /// Fields listed under the _PlayerObject note, next to the PLAYER_0x3BD0_OFFSET constant
        /// (0x16d720). The three 16-byte fields print as hex, and if one is passed to ReadVector
        /// only its first 12 bytes are used, as three floats.
        /// </summary>
        public static Dictionary<string, SimulationValue> PLAYER_0x3BD0_FIELDS = new Dictionary<string, SimulationValue>{
            { "numKatamariBoundaryPoints", new SimulationValue{ offset=0x170ff0, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "wallNormal_unit", new SimulationValue{ offset=0x16debc, bytes=0x10, tag=SIMULATION_VALUE_TAG.HEX }},
            { "otherWallNormal_unit", new SimulationValue{ offset=0x16defc, bytes=0x10, tag=SIMULATION_VALUE_TAG.HEX }},
            { "wallContactPoint", new SimulationValue{ offset=0x16dfc8, bytes=0x10, tag=SIMULATION_VALUE_TAG.HEX }},
        };

        // array? struct _ControlProp
        public static SimulationValue CONTROL_PROPS_0XBD0 = new SimulationValue{ offset=0x19b010, bytes=0xb89200 };
        /// <summary>
        /// Fields of one control prop, at small offsets relative to a struct start that ReadStruct
        /// adds. flags_updateState reads the same byte at 0x585 as motionID but prints it as hex.
        /// boundingBox is 160 bytes and untagged, and eleven 8-byte monoData entries run from 0xab8
        /// to 0xb08. distanceToPlayer0 is the only DECIMAL field, and because it is 4 bytes it
        /// prints as a float.
        /// </summary>
        public static Dictionary<string, SimulationValue> CONTROL_PROP_0xBD0_FIELDS = new Dictionary<string, SimulationValue>{
            { "ctrlIndex", new SimulationValue{ offset=0x0, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "nameIndex", new SimulationValue{ offset=0x2, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "trueNameIndex??", new SimulationValue{ offset=0x4, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "subObjNum", new SimulationValue{ offset=0xf, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "monoMoveTypeNo", new SimulationValue{ offset=0x18, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "position", new SimulationValue{ offset=0x90, bytes=12, tag=SIMULATION_VALUE_TAG.HEX }},
            { "motionAction", new SimulationValue{ offset=0x584, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "motionID", new SimulationValue{ offset=0x585, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "altMotionAction", new SimulationValue{ offset=0x586, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "boundingBox", new SimulationValue{ offset=0x870, bytes=160 }},
            { "distanceToPlayer0", new SimulationValue{ offset=0xa10, bytes=4, tag=SIMULATION_VALUE_TAG.DECIMAL }},
            { "flags_updateState", new SimulationValue{ offset=0x585, bytes=1, tag=SIMULATION_VALUE_TAG.HEX }},
            { "objectTreeGroupId", new SimulationValue{ offset=0x58c, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "monoDataPtr0", new SimulationValue{ offset=0xab8, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr1", new SimulationValue{ offset=0xac0, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr2", new SimulationValue{ offset=0xac8, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr3", new SimulationValue{ offset=0xad0, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr4", new SimulationValue{ offset=0xad8, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr5", new SimulationValue{ offset=0xae0, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr6", new SimulationValue{ offset=0xae8, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr7", new SimulationValue{ offset=0xaf0, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataVaultPoints", new SimulationValue{ offset=0xaf8, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr9", new SimulationValue{ offset=0xb00, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "monoDataPtr10", new SimulationValue{ offset=0xb08, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
        };

        // array struct _NameProps
        public const int NAME_PROPS_0x30_OFFSET = 0x8a888;
        /// <summary>
        /// Layout for one entry of the _NameProps array that starts at NAME_PROPS_0x30_OFFSET
        /// (0x8a888). The fields run from 0x0 to 0x27: two 4-byte floats, twenty-four single bytes
        /// from 0x8 to 0x1f, and two 4-byte ints at 0x20 and 0x24.
        /// </summary>
        public static Dictionary<string, SimulationValue> NAME_PROPS_0x30 = new Dictionary<string, SimulationValue>{
            { "compareVolumePenalty", new SimulationValue{ offset=0x0, bytes=4, tag=SIMULATION_VALUE_TAG.DECIMAL }},
            { "katVolumePenalty", new SimulationValue{ offset=0x4, bytes=4, tag=SIMULATION_VALUE_TAG.DECIMAL }},
            { "0x8", new SimulationValue{ offset=0x8, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x9", new SimulationValue{ offset=0x9, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0xa", new SimulationValue{ offset=0xa, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0xb", new SimulationValue{ offset=0xb, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0xc", new SimulationValue{ offset=0xc, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "numVaultPoints", new SimulationValue{ offset=0xd, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0xe", new SimulationValue{ offset=0xe, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0xf", new SimulationValue{ offset=0xf, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "callback2_index", new SimulationValue{ offset=0x10, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x11", new SimulationValue{ offset=0x11, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x12", new SimulationValue{ offset=0x12, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x13", new SimulationValue{ offset=0x13, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x14", new SimulationValue{ offset=0x14, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x15", new SimulationValue{ offset=0x15, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x16", new SimulationValue{ offset=0x16, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x17", new SimulationValue{ offset=0x17, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x18", new SimulationValue{ offset=0x18, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x19", new SimulationValue{ offset=0x19, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x1a", new SimulationValue{ offset=0x1a, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x1b", new SimulationValue{ offset=0x1b, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x1c", new SimulationValue{ offset=0x1c, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x1d", new SimulationValue{ offset=0x1d, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x1e", new SimulationValue{ offset=0x1e, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x1f", new SimulationValue{ offset=0x1f, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x20", new SimulationValue{ offset=0x20, bytes=4, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x24", new SimulationValue{ offset=0x24, bytes=4, tag=SIMULATION_VALUE_TAG.INT }},
        };

        // struct _MissionRandomGroup
        public static SimulationValue MISSION_RANDOM_GROUPS = new SimulationValue{ offset=0x68b90, bytes=8, tag=SIMULATION_VALUE_TAG.SIMULATION_PTR };
        /// <summary>
        /// Layout of one 8-byte group record: four 2-byte ints at 0, 2, 4 and 6.
        /// MISSION_RANDOM_GROUPS above holds an 8-byte pointer rather than records, and
        /// AbsoluteAddrToModuleOffset turns such a pointer into a module offset that ReadStruct
        /// accepts.
        /// </summary>
        public static Dictionary<string, SimulationValue> RANDOM_GROUP_OBJ_0x8 = new Dictionary<string, SimulationValue>{
            { "objectTypesInGroup", new SimulationValue{ offset=0x0, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "quantity", new SimulationValue{ offset=0x2, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "nameIndex", new SimulationValue{ offset=0x4, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "spawnChance", new SimulationValue{ offset=0x6, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
        };

        // struct _MissionData
        public static Dictionary<string, SimulationValue> MISSION_DATA_0x60 = new Dictionary<string, SimulationValue>{
            { "stage", new SimulationValue{ offset=0x0, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x1", new SimulationValue{ offset=0x1, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "numAreas", new SimulationValue{ offset=0x2, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x4", new SimulationValue{ offset=0x4, bytes=4, tag=SIMULATION_VALUE_TAG.INT }},
            { "initDiam_cm", new SimulationValue{ offset=0x30, bytes=4, tag=SIMULATION_VALUE_TAG.DECIMAL }},
            { "goalDiam_cm", new SimulationValue{ offset=0x34, bytes=4, tag=SIMULATION_VALUE_TAG.DECIMAL }},
            { "maxDiam_cm", new SimulationValue{ offset=0x38, bytes=4, tag=SIMULATION_VALUE_TAG.DECIMAL }},
            { "0x3c", new SimulationValue{ offset=0x3c, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x3d", new SimulationValue{ offset=0x3d, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x3e", new SimulationValue{ offset=0x3e, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "0x3f", new SimulationValue{ offset=0x3f, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "gameType", new SimulationValue{ offset=0x40, bytes=1, tag=SIMULATION_VALUE_TAG.HEX }},
            { "0x41", new SimulationValue{ offset=0x41, bytes=1, tag=SIMULATION_VALUE_TAG.INT }},
            { "themeObjectNameIndices", new SimulationValue{ offset=0x48, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "clearObjectRelated??", new SimulationValue{ offset=0x50, bytes=8, tag=SIMULATION_VALUE_TAG.HEX }},
            { "collectedPropsForClear", new SimulationValue{ offset=0x58, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
        };

        // array of values
        public static SimulationValue PROP_SUBOBJECT_OFFSET_INDICES = new SimulationValue{ offset=0x68f70, bytes=0xd6c };

        // array of pointers
        public static SimulationValue PROP_SUBOBJECT_OFFSET_PTRS = new SimulationValue{ offset=0x68d90, bytes=400 };

        // array of structs _MissionMoveTypeData
        public static SimulationValue MISSION_MOVE_TYPE_DATA = new SimulationValue{ offset=0x68460, bytes=360 };
        /// <summary>
        /// Layout of a 6-byte move type entry: three 2-byte ints at 0, 2 and 4.
        /// MISSION_MOVE_TYPE_DATA spans 360 bytes from 0x68460 and ends at 0x685c8.
        /// MISSION_DATA_0x60 before it ends with a 2-byte field at 0x58 and prints gameType and the
        /// 8-byte fields at 0x48 and 0x50 as hex.
        /// </summary>
        public static Dictionary<string, SimulationValue> MOVE_TYPE_DATA_0x6 = new Dictionary<string, SimulationValue>{
            { "backupIndex", new SimulationValue{ offset=0x0, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "pathIndex", new SimulationValue{ offset=0x2, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
            { "motionID", new SimulationValue{ offset=0x4, bytes=2, tag=SIMULATION_VALUE_TAG.INT }},
        };

        /// <summary>
        /// A raw 184-byte block with no tag and no field table, ending at 0x68898; Read returns it
        /// as one byte array. The two PROP_SUBOBJECT blocks above are raw in the same way, 400
        /// bytes from 0x68d90 and 0xd6c bytes from 0x68f70.
        /// </summary>
        public static SimulationValue MOTION_ID_ACTIONS = new SimulationValue{ offset=0x687e0, bytes=0xB8 };

        /// <summary>
        /// Layout of a 0x10-byte record: an 8-byte points field at 0, then two 4-byte fields at 0x8
        /// and 0xc. None of them has a tag, so Print treats them according to the enum's default
        /// value.
        /// </summary>
        public static Dictionary<string, SimulationValue> PROP_MOTION_PATH_0x10_FIELDS = new Dictionary<string, SimulationValue>{
            { "points", new SimulationValue{ offset=0x0, bytes=8 }},
            { "speed", new SimulationValue{ offset=0x8, bytes=4 }},
            { "field_0xc", new SimulationValue{ offset=0xc, bytes=4 }},
        };
    }
}
