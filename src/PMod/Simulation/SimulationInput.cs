/*
 * Converts input to and from a 40-byte input-state block in simulation memory. The block's address
 * is read from a pointer on every access, so each read or write uses the current location.
 * WriteSinglePlayerInput fills only player 0's slots and zeroes the others. ReadInput decodes
 * either slot by shifting the offsets by the player index.
 */
using System;

using UnityEngine;


using PMod.Recording;

namespace PMod.Simulation
{
    // Writes recorded/supplied input into the input buffer, making the game think it is what is polling input
    class SimulationInput : SingletonMonoBehaviour<SimulationInput>
    {
        private SimulationMemory simulationMemory = SingletonMonoBehaviour<SimulationMemory>.Instance;

        public void WriteSinglePlayerInput(RecordingInput input)
        {
            // Layout: 4 pad bytes, then four analog axes with one byte per player (player 0 at the
            // even index), then groups of four bytes per button pair. Each group holds player 0's
            // two flags and then zeroes for the other slots. The total is 40 bytes.
            var bytes = new byte[]
            {
                // Pad 4 bytes
                0, 0, 0, 0,

                // Analogs
                input.analog.lsX,
                0,
                input.analog.lsY,
                0,
                input.analog.rsX,
                0,
                input.analog.rsY,
                0,
                B(input.analog.l3Press),
                B(input.analog.l3),
                0, 0,
                B(input.analog.r3Press),
                B(input.analog.r3),
                0, 0,

                // Triggers
                B(input.trigger.l1Press),
                B(input.trigger.l1),
                0, 0,
                B(input.trigger.l2Press),
                B(input.trigger.l2),
                0, 0,
                B(input.trigger.r1Press),
                B(input.trigger.r1),
                0, 0,
                B(input.trigger.r2Press),
                B(input.trigger.r2),
                0, 0,
                B(input.trigger.b),
                B(input.trigger.b),
                0, 0,
            };
            this.simulationMemory.Write(this.GetInputStateSimulationValue(), bytes);
        }

        /// <summary>
        /// Eight bytes at this offset are read as an absolute address pointing to the input block.
        /// </summary>
        private readonly SimulationValue inputStatePtr = new SimulationValue
        {
            offset = 1655272L,
            bytes = 8,
        };

        /// <summary>
        /// Analog bytes are offset by player, and button bytes by player times 2. For player 1, lsX
        /// comes from byte 5 and l3Press from byte 14. Any nonzero button byte counts as true.
        /// </summary>
        public RecordingInput ReadInput(int player = 0)
        {
            var bytes = this.simulationMemory.Read(this.GetInputStateSimulationValue());

            return new RecordingInput
            {
                analog = new AnalogInput
                {
                    lsX = bytes[4 + player],
                    lsY = bytes[6 + player],
                    rsX = bytes[8 + player],
                    rsY = bytes[10 + player],
                    l3Press = bytes[12 + (player * 2)] > 0,
                    l3 = bytes[13 + (player * 2)] > 0,
                    r3Press = bytes[16 + (player * 2)] > 0,
                    r3 = bytes[17 + (player * 2)] > 0,
                },
                trigger = new TriggerInput
                {
                    l1Press = bytes[20 + (player * 2)] > 0,
                    l1 = bytes[21 + (player * 2)] > 0,
                    l2Press = bytes[24 + (player * 2)] > 0,
                    l2 = bytes[25 + (player * 2)] > 0,
                    r1Press = bytes[28 + (player * 2)] > 0,
                    r1 = bytes[29 + (player * 2)] > 0,
                    r2Press = bytes[32 + (player * 2)] > 0,
                    r2 = bytes[33 + (player * 2)] > 0,
                    b = bytes[36 + (player * 2)] > 0,
                },
            };
        }

        private SimulationValue GetInputStateSimulationValue()
        {
            // The absolute address is converted back to a module offset, because SimulationValue
            // reads are expressed as offsets.
            var addr = BitConverter.ToInt64(this.simulationMemory.Read(this.inputStatePtr), 0);
            var off = this.simulationMemory.AbsoluteAddrToModuleOffset(addr);
            return new SimulationValue
            {
                offset = off,
                bytes = 40,
            };
        }

        private byte B(bool b) { return b ? (byte)1 : (byte)0; }
    }
}
