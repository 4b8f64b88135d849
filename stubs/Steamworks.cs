// Stand-in for Steamworks.NET (Steamworks): stats and achievements kept in memory. It never reaches a
// server, and does no rendering or sound.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static Dictionary<string, int> stats = new Dictionary<string, int>();
        public static HashSet<string> achievements = new HashSet<string>();

        public static bool SetStat(string name, int value)
        {
            stats[name] = value;
            return true;
        }

        public static bool SetAchievement(string name)
        {
            achievements.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }
    }
}
