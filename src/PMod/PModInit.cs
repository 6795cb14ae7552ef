using PMod.Console;
using PMod.Debug;
using PMod.Gameplay;
using PMod.Overworld;
using PMod.Overworld.UI;
using PMod.Recording;
using PMod.Save;
using PMod.Splits;

namespace PMod
{
    /// <summary>
    /// Starts the mod's objects that nothing else references, before the overworld starts, so that
    /// they hear its events. Each is a singleton, so a later visit starts nothing again.
    /// </summary>
    public class PModInit : SingletonMonoBehaviour<PModInit>
    {
        public void InitModObjects()
        {
            _ = SingletonMonoBehaviour<GameOptionsSave>.Instance;
            _ = SingletonMonoBehaviour<ModOptionsSave>.Instance;
            // The saved options apply as a change does (run in background, a category group).
            SingletonMonoBehaviour<XmlSaveFile>.Instance.UpdateModOptions();
            _ = SingletonMonoBehaviour<PModGlobalHotkeys>.Instance;
            _ = SingletonMonoBehaviour<DebugGlobalHotkeys>.Instance;
            _ = SingletonMonoBehaviour<DebugOverlay>.Instance;
            _ = SingletonMonoBehaviour<BoostEnergyDisplay>.Instance;
            _ = SingletonMonoBehaviour<MissionTitlePreview>.Instance;
            _ = SingletonMonoBehaviour<SumOfIlsDisplay>.Instance;
            _ = SingletonMonoBehaviour<RecordingManager>.Instance;
            _ = SingletonMonoBehaviour<SplitTimer>.Instance;
        }
    }
}
