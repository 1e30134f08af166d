// Stand-in for the Steamworks API: no Steam client runs here. Init reports that the stand-in client
// started, and achievements set are kept and can be read back.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        static SteamAPI() { UnityEngine.Host.onReset += Shutdown; }
        public static bool IsRunning { get; private set; }
        public static bool Init() => IsRunning = true;
        public static void Shutdown() => IsRunning = false;
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> unlocked = new HashSet<string>();
        static SteamUserStats() { UnityEngine.Host.onReset += () => { unlocked.Clear(); }; }
        public static bool SetAchievement(string name) => SteamAPI.IsRunning && unlocked.Add(name) | true;
        public static bool GetAchievement(string name, out bool achieved) { achieved = unlocked.Contains(name); return SteamAPI.IsRunning; }
        public static bool ClearAchievement(string name) => unlocked.Remove(name);
        public static bool StoreStats() { return SteamAPI.IsRunning; }
    }
}
