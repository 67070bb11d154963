// Stand-in for Steamworks' achievements (not the real Steamworks.NET): no Steam client runs here,
// so unlocking only records the achievement's name.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> unlocked = new HashSet<string>();
        static readonly HashSet<string> stored = new HashSet<string>();

        public static bool SetAchievement(string name) { unlocked.Add(name); return true; }

        /// <summary>Stores what was unlocked so far.</summary>
        public static bool StoreStats() { stored.UnionWith(unlocked); return true; }

        /// <summary>Whether the achievement was unlocked and stored.</summary>
        public static bool GetAchievement(string name, out bool achieved) { achieved = stored.Contains(name); return true; }

        public static bool ResetAllStats(bool achievementsToo) { unlocked.Clear(); stored.Clear(); return true; }
    }
}
