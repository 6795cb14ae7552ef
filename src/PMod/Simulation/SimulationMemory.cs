/*
 * Locates the simulation module inside the running process and reads or writes its memory by
 * module-relative offsets taken from SimulationValues. The constructor subscribes
 * AfterPhysicsStart to the GAME_PHYSICS_START event on the shared EventBus, and that handler scans
 * the process's loaded modules and stores the module's base address. Offset-based reads and writes
 * add their offset to that base and go through ReadProcessMemory and WriteProcessMemory on the
 * current process handle. Read returns null until a base is found, and the struct helpers and
 * Print all build on Read.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PMod.Simulation
{
    class SimulationMemory : SingletonMonoBehaviour<SimulationMemory>
    {
        /// <summary>
        /// Compared with each module's ModuleName, which holds only the file name, not a path.
        /// </summary>
        private const string SIMULATION_MODULE_NAME = "PS2KatamariSimulation.dll";
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, int nSize, out IntPtr lpNumberOfBytesWritten);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, [Out] byte[] lpBuffer, int dwSize, out IntPtr lpNumberOfBytesRead);
        private static EventBus eventBus = EventBus.Instance;
        /// <summary>
        /// Base of the simulation module; IntPtr.Zero means it has not been found yet, which Read
        /// checks.
        /// </summary>
        private IntPtr baseAddress;

        public SimulationMemory() {
            string listenerId = GetType().ToString();
            // Registers under the type's full name as the listener id.
            eventBus.On(VOID_EVENT.GAME_PHYSICS_START, listenerId, 0, AfterPhysicsStart);
        }
        
        private void AfterPhysicsStart() {
            Process proc = Process.GetCurrentProcess();
            // Stops at the first match; if no module matches, baseAddress keeps its previous
            // value.
            foreach (ProcessModule module in proc.Modules)
            {
                if (module?.ModuleName == SIMULATION_MODULE_NAME)
                {
                    baseAddress = module.BaseAddress;
                    break;
                }
            }
        }

        private void AfterPhysicsStop() {
            baseAddress = IntPtr.Zero;
        }

        /// <summary>
        /// Returns null instead of reading when no base is known.
        /// </summary>
        public byte[] Read(SimulationValue value) {
            if (baseAddress == IntPtr.Zero)
                return null;
            return ReadSimulationMemory(value.offset, value.bytes);
        }

        /// <summary>
        /// Decodes three consecutive floats at bytes 0, 4 and 8, so value.bytes must be at least
        /// 12.
        /// </summary>
        public Vector3 ReadVector(SimulationValue value) {
            var data = Read(value);
            Vector3 result = new Vector3(
                BitConverter.ToSingle(data, 0 * 4),
                BitConverter.ToSingle(data, 1 * 4),
                BitConverter.ToSingle(data, 2 * 4)
            );
            return result;
        }

        /// <summary>
        /// Shifts every field by structOffset with AddOffset and reads it; e.g. structOffset
        /// 0x19b010 with field offset 0x90 reads module offset 0x19b0a0. Keys come from
        /// structFields, so an empty table gives an empty result.
        /// </summary>
        public Dictionary<string, byte[]> ReadStruct(long structOffset, Dictionary<string, SimulationValue> structFields) {
            var result = new Dictionary<string, byte[]>();
            foreach (KeyValuePair<string, SimulationValue> entry in structFields)
                result[entry.Key] = Read(entry.Value.AddOffset(structOffset));
            return result;
        }

        public Dictionary<string, string> PrintStruct(long structOffset, Dictionary<string, SimulationValue> structFields) {
            var result = new Dictionary<string, string>();
            foreach (KeyValuePair<string, SimulationValue> entry in structFields)
                result[entry.Key] = Print(entry.Value.AddOffset(structOffset));
            return result;
        }

        /// <summary>
        /// Element i starts at structOffset + i*structSize; e.g. structOffset 0x8a888, size 0x30
        /// and i = 2 give 0x8a8e8. All elements are read at once into a list, and an arrayLength of
        /// 0 or less yields an empty list.
        /// </summary>
        public IEnumerable<Dictionary<string, byte[]>> ReadStructArray(long structOffset, long structSize, int arrayLength, Dictionary<string, SimulationValue> structFields) {
            var results = new List<Dictionary<string, byte[]>>();
            for (int i = 0; i < arrayLength; ++i)
                results.Add(ReadStruct(structOffset + (i*structSize), structFields));
            return results;
        }

        /// <summary>
        /// Sends value.bytes bytes taken from data, so data must hold at least that many.
        /// </summary>
        public void Write(SimulationValue value, byte[] data) => WriteSimulationMemory(value.offset, value.bytes, data);

        /// <summary>
        /// Inverse of the base-plus-offset rule: with base 0x7FF600000000, address 0x7FF600171100
        /// gives offset 0x171100.
        /// </summary>
        public long AbsoluteAddrToModuleOffset(long absoluteAddr) {
            return absoluteAddr - baseAddress.ToInt64();
        }
        /// <summary>
        /// Reads from the absolute address in the first 8 bytes of ptr, such as an 8-byte
        /// SIMULATION_PTR value, without adding the module base.
        /// </summary>
        public byte[] ReadAbsolute(byte[] ptr, int bytes) {
            byte[] buffer = new byte[bytes];
            IntPtr bytesRead;
            IntPtr addr = new IntPtr(BitConverter.ToInt64(ptr, 0));
            ReadProcessMemory(Process.GetCurrentProcess().Handle, addr, buffer, bytes, out bytesRead);
            return buffer;
        }

        /// <summary>
        /// Chooses a conversion from tag and byte count: INT reads 1, 2 or 4 bytes as byte, Int16
        /// or Int32 and any other count as Int64; DECIMAL reads float for 4 bytes and double
        /// otherwise; HEX and every other tag give dash-separated hex pairs such as 0A-FF.
        /// </summary>
        public string Print(SimulationValue value) {
            var bytes = Read(value);
            switch (value.tag) {
            case SIMULATION_VALUE_TAG.INT:
                switch (value.bytes) {
                case 1:
                    return Convert.ToInt32(bytes[0]).ToString();
                case 2:
                    return BitConverter.ToInt16(bytes, 0).ToString();
                case 4:
                    return BitConverter.ToInt32(bytes, 0).ToString();
                default:
                    return BitConverter.ToInt64(bytes, 0).ToString();
                }
            case SIMULATION_VALUE_TAG.HEX:
                return BitConverter.ToString(bytes);
            case SIMULATION_VALUE_TAG.DECIMAL:
                if (value.bytes == 4)
                    return BitConverter.ToSingle(bytes, 0).ToString();
                else
                    return BitConverter.ToDouble(bytes, 0).ToString();
            default:
                return BitConverter.ToString(bytes);
            }
        }

        /// <summary>
        /// The address is base plus offset, and the returned buffer has exactly the requested
        /// length.
        /// </summary>
        byte[] ReadSimulationMemory(long offset, int bytes) {
            byte[] buffer = new byte[bytes];
            IntPtr bytesRead;
            IntPtr addr = new IntPtr(baseAddress.ToInt64() + offset);
            ReadProcessMemory(Process.GetCurrentProcess().Handle, addr, buffer, bytes, out bytesRead);
            return buffer;
        }

        void WriteSimulationMemory(long offset, int bytes, byte[] data) {
            IntPtr bytesWritten;
            IntPtr addr = new IntPtr(baseAddress.ToInt64() + offset);
            WriteProcessMemory(Process.GetCurrentProcess().Handle, addr, data, bytes, out bytesWritten);
        }
    }
}
