// Stand-in for the Unity engine's Time, Input, Debug, Application and PlayerPrefs (UnityEngine).
// It does no rendering or sound. PlayerPrefs live in a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float fixedTime;
        public static float realtimeSinceStartup;
        public static float timeSinceLevelLoad;
        public static float timeScale = 1f;

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = fixedTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            timeScale = 1f;
        }
    }

    /// <summary>The keyboard as the host sets it: key names as InControl names them (A, D, E, Escape, Key1...).</summary>
    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> previous = new HashSet<string>();
        internal static HashSet<string> current = new HashSet<string>();

        public static void SetKey(string key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        internal static void NextFrame()
        {
            previous = current;
            current = new HashSet<string>(held);
        }

        public static bool IsHeld(string key)
        {
            return current.Contains(key);
        }

        public static bool WasHeld(string key)
        {
            return previous.Contains(key);
        }

        public static bool anyKey
        {
            get { return current.Count > 0; }
        }
    }

    public static class Debug
    {
        /// <summary>Every message logged, as Unity's console keeps them.</summary>
        public static List<string> logs = new List<string>();

        /// <summary>Kept, and written to standard error as Unity's player log would hold it.</summary>
        public static void Log(object message)
        {
            logs.Add(message?.ToString());
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool isEditor = false;
        public static bool quitRequested;

        /// <summary>GAME_DATA_DIR if set, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".kingdom-defence");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// This only sets quitRequested, which the host can read. Unity's player closes the
        /// application.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        /// <summary>
        /// Each call rereads the whole file and writes it back at once. Unity keeps changes in
        /// memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}
