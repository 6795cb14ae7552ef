// Stand-in for Steamworks.NET and its SteamManager helper script (the Steam sign-in service is not
// here): Steam is not initialised; there is one local account, and the language is "english".
namespace Steamworks
{
    public struct AccountID_t
    {
        public uint m_AccountID;
        public AccountID_t(uint value) { m_AccountID = value; }
        public override string ToString() { return m_AccountID.ToString(); }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public AccountID_t GetAccountID() { return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFul)); }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public static class SteamUser
    {
        /// <summary>The one local account of this machine.</summary>
        public static CSteamID GetSteamID() { return new CSteamID(76561197960265729ul); }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() { return "english"; }
    }

    public struct ControllerHandle_t { }
    public struct ControllerActionSetHandle_t { }
    public struct ControllerAnalogActionHandle_t { }
    public struct ControllerDigitalActionHandle_t { }
}

/// <summary>The helper script that Steamworks.NET games copy in: it starts the Steam API.</summary>
public class SteamManager : UnityEngine.MonoBehaviour
{
    public static bool Initialized { get { return false; } }
}

namespace Steamworks
{
    /// <summary>The user's stats and achievements; with no Steam, they are kept here only.</summary>
    public static class SteamUserStats
    {
        static readonly System.Collections.Generic.HashSet<string> achieved = new System.Collections.Generic.HashSet<string>();
        public static bool SetAchievement(string name) { return achieved.Add(name) || true; }
        public static bool StoreStats() { return true; }
    }
}
