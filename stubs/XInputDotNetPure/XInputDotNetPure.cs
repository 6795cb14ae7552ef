// Stand-in for XInputDotNetPure (not here): there is no pad, so vibration does nothing.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One = 0, Two = 1, Three = 2, Four = 3 }

    public static class GamePad
    {
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) { }
    }
}
