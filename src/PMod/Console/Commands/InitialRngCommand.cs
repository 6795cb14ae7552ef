/*
 * Answers "initialrng" by asking the SimulationRng singleton to reset its random numbers, then
 * confirms it in the output.
 */
using PMod.Simulation;

namespace PMod.Console.Commands
{
    class InitialRngCommand : ConsoleCommand
    {
        private static SimulationRng simulationRng = SingletonMonoBehaviour<SimulationRng>.Instance;

        public string GetName()
        {
            return "initialrng";
        }

        public string GetHelp()
        {
            return C.Hi("initialrng") + ": Sets the game's random numbers back to their state at power-on.";
        }

        /// <summary>
        /// Any argument is ignored.
        /// </summary>
        public void Run(ConsoleOutput output, string argument)
        {
            simulationRng.ResetSimulationRng();
            output.WriteLine("RNG reset to its initial state.");
        }
    }
}
