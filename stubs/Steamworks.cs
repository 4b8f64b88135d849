// Stand-in for Steamworks.NET (Steamworks): stats and achievements are kept for the player as Steam keeps them,
// in the file steam_stats.txt in the data folder (Application.persistentDataPath), and read back at the next start.
// It never reaches a server, and does no rendering or sound.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static Dictionary<string, int> stats = new Dictionary<string, int>();
        public static HashSet<string> achievements = new HashSet<string>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "steam_stats.txt"); }
        }

        /// <summary>Reads the player's stored stats and achievements, as the Steam client hands them over at the start.</summary>
        public static bool RequestCurrentStats()
        {
            stats.Clear();
            achievements.Clear();
            if (File.Exists(FilePath))
            {
                foreach (string[] line in File.ReadAllLines(FilePath).Select(l => l.Split(' ')))
                {
                    if (line[0] == "stat")
                    {
                        stats[line[1]] = int.Parse(line[2]);
                    }
                    else
                    {
                        achievements.Add(line[1]);
                    }
                }
            }
            return true;
        }

        public static bool GetStat(string name, out int value)
        {
            return stats.TryGetValue(name, out value);
        }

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
            File.WriteAllLines(FilePath, stats.Select(s => "stat " + s.Key + " " + s.Value).Concat(achievements.Select(a => "achievement " + a)));
            return true;
        }
    }
}
