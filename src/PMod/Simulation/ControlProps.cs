/*
 * Reads the order in which control props were collected by walking a linked list kept in
 * simulation memory. The head index comes from a pointer at a fixed value. Each prop's record is
 * found by index at a fixed stride from a base offset and holds the link to the next collected
 * index.
 */
using System;
using System.Collections.Generic;

namespace PMod.Simulation
{
    internal static class ControlProps
    {
        private const int CONTROL_PROPS_OFFSET = 0x19B010;
        private const int CONTROL_PROP_SIZE = 0xBD0;

        private static SimulationMemory memory = SimulationMemory.Instance;

        // get all the collected props from the collected control index list
        public static List<int> CollectedControlIndexOrder()
        {
            List<int> indices = new List<int>();

            int ctrlIndex;
            // Any exception while reading ends the walk and keeps the indices gathered so far.
            try
            {
                byte[] arr = memory.Read(SimulationValues.FIRST_COLLECTED_PROP_OFFSET);
                ctrlIndex = BitConverter.ToInt16(memory.ReadAbsolute(arr, 2), 0);

                // An index of 0 marks an empty list.
                if (ctrlIndex == 0)
                {
                    return indices;
                }

                // The walk stops on 0 or on any negative 16-bit value.
                while (ctrlIndex > 0)
                {
                    indices.Add(ctrlIndex);
                    ctrlIndex = NextCollectedControlIndex(ctrlIndex);
                }
            }
            catch
            {
                // ignored
            }

            return indices;
        }

        private static int NextCollectedControlIndex(int ctrlIndex)
        {
            // The 8 bytes at the record offset + 0xA30 are passed to ReadAbsolute for 4 bytes, and
            // the first two of those become the next index.
            SimulationValue nextCollectedCtrlIdxPtr = new SimulationValue
            {
                offset = ControlIndexOffset(ctrlIndex) + 0xA30,
                bytes = 8
            };
            byte[] arr = memory.Read(nextCollectedCtrlIdxPtr);
            int nextCtrlIdx = BitConverter.ToInt16(memory.ReadAbsolute(arr, 4), 0);
            return nextCtrlIdx;
        }

        private static int ControlIndexOffset(int ctrlIndex)
        {
            // For example, index 2 gives 0x19B010 + 2 * 0xBD0 = 0x19C7B0.
            int offset = CONTROL_PROPS_OFFSET + ctrlIndex * CONTROL_PROP_SIZE;
            return offset;
        }

        private static int ControlIndexAtOffset(int offset)
        {
            // Integer division maps any offset inside a record to that record's index, so 0x19C7B0
            // + 0x10 still gives 2.
            int ctrlIndex = (offset - CONTROL_PROPS_OFFSET) / CONTROL_PROP_SIZE;
            return ctrlIndex;
        }
    }
}
