// Stand-in for the Rewired input library (not here): no controllers are connected and ReInput is not
// ready, so the game's input takes its keyboard path. Players exist and answer "nothing pressed".
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

    public class Controller
    {
        public int id { get; internal set; }
        public string name { get; internal set; } = "";
        public bool enabled { get; set; } = true;
        public ControllerType type { get; internal set; }
    }

    public class Joystick : Controller
    {
        public bool supportsVibration { get { return vibrationMotorCount > 0; } }
        public int vibrationMotorCount { get { return 2; } }
        public float vibrationLeftMotor { get; set; }
        public float vibrationRightMotor { get; set; }
    }

    public class Player
    {
        internal Player(int id, string name) { this.id = id; this.name = name; controllers = new ControllerHelper(); }
        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }
        public bool GetButton(string actionName) { return false; }
        public float GetAxis(string actionName) { return 0f; }

        public class ControllerHelper
        {
            readonly List<Joystick> joysticks = new List<Joystick>();
            public int joystickCount { get { return joysticks.Count; } }
            public IList<Joystick> Joysticks { get { return joysticks; } }
            public void AddController(ControllerType type, int id, bool removeFromOtherPlayers)
            {
                // ReInput.controllers is never filled here, so this adds nothing.
                var j = ReInput.controllers.Joysticks.FirstOrDefault(x => x.id == id);
                if (type == ControllerType.Joystick && j != null && !joysticks.Contains(j)) joysticks.Add(j);
            }
            public void RemoveController(ControllerType type, int id) { if (type == ControllerType.Joystick) joysticks.RemoveAll(j => j.id == id); }
            public bool ContainsController(ControllerType type, int id) { return type == ControllerType.Joystick && joysticks.Any(j => j.id == id); }
            public void ClearControllersOfType(ControllerType type) { if (type == ControllerType.Joystick) joysticks.Clear(); }
        }
    }

    public static class ReInput
    {
        public static bool isReady { get { return false; } }
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public class PlayerHelper
        {
            readonly List<Player> all = new List<Player> { new Player(0, "Player0"), new Player(1, "Player1") };
            /// <summary>
            /// Counts a System player on top of the two listed, as Rewired's count does, so it
            /// gives 3 though GetPlayer finds only ids 0 and 1.
            /// </summary>
            public int allPlayerCount { get { return all.Count + 1; } }
            public Player GetPlayer(int playerId) { return all.FirstOrDefault(p => p.id == playerId); }
            public Player GetPlayer(string name) { return all.FirstOrDefault(p => p.name == name); }
            /// <summary>
            /// includeSystemPlayer is ignored: only 0 and 1 come back, with no System player id
            /// even when it is true.
            /// </summary>
            public int[] GetPlayerIds(bool includeSystemPlayer) { return all.Select(p => p.id).ToArray(); }
        }

        public class ControllerHelper
        {
            readonly List<Joystick> joysticks = new List<Joystick>();
            public int joystickCount { get { return joysticks.Count; } }
            public IList<Joystick> Joysticks { get { return joysticks; } }
        }
    }

    public interface IControllerTemplateElement { string name { get; } }

    public interface IControllerTemplateAxis : IControllerTemplateElement { float value { get; } }

    public interface IControllerTemplate { string name { get; } }
}

namespace Rewired.Data
{
    /// <summary>The base of a game's store of its input settings.</summary>
    public abstract class UserDataStore : UnityEngine.MonoBehaviour
    {
        public abstract void Save();
        public abstract void Load();
    }
}
