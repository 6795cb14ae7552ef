namespace PMod.Debug
{
    public class DebugEnvValues
    {
        public int testInt = 0;
        public string testStr = "";
        public float testNum = 0;
    }

    internal class DebugConfig
    {
#if DEBUG
        public const bool IS_DEBUG = true;
#else
        public const bool IS_DEBUG = false;
#endif

        public static DebugSettings settings = new() {
            debugLogPath = "debug.log",
            forceJapanese = false,
            overrideInitialSizeCm = -1f,
            overrideMissionTimer = -1,
            openConsole = false,
            logModEvents = false,
            logSimulationSfxEvents = false,
            logSimulationVfxEvents = false,
            logSimulationHitEvents = false
        };
    }
}
