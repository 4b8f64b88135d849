// Stand-in for the Unity engine's sprites, sound, particles, camera, screen and animator (UnityEngine).
// It does no rendering or sound: each component holds its values (clip, isPlaying, sprite, colour) to be read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// length is a fixed second unless a caller sets it. In Unity it is read-only and comes
        /// from the clip's audio data.
        /// </summary>
        public float length = 1f;

        public AudioClip()
        {
        }

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// AudioSource.isPlaying reflects only Play and Stop. PlayOneShot adds the clip's name to
    /// played but leaves isPlaying unchanged.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        internal float playingUntil = -1f;
        /// <summary>Every clip played, in order: what a listener would have heard.</summary>
        public List<string> played = new List<string>();

        public bool isPlaying
        {
            get { return playingUntil >= 0f && (loop || Time.time < playingUntil); }
        }

        public void Play()
        {
            playingUntil = Time.time + (clip == null ? 0f : clip.length);
            played.Add(clip?.name);
        }

        public void Stop()
        {
            playingUntil = -1f;
        }

        public void PlayOneShot(AudioClip c)
        {
            played.Add(c?.name);
        }

        /// <summary>
        /// volumeScale is ignored in this stub. Unity scales the shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            played.Add(c?.name);
        }

        internal override void AfterClone()
        {
            played = new List<string>();
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string property, Color c)
        {
            colors[property] = c;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material own;

        /// <summary>As in Unity, each renderer has its own material once it is read.</summary>
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = new Material();
                }
                return own;
            }
        }

        internal override void AfterClone()
        {
            own = own == null ? null : new Material(own);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public float rateOverTimeValue = 10f;

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve(system.rateOverTimeValue); }
                set { system.rateOverTimeValue = value.constant; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float f)
            {
                return new MinMaxCurve(f);
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            // Disabled cameras are not skipped here. Unity's Camera.main returns only the first
            // enabled camera tagged MainCamera.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;

        public override string ToString()
        {
            return width + " x " + height;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        /// <summary>
        /// This is a fixed list of three sizes. Unity lists the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };

        /// <summary>As in Unity's player, the size and mode set here are kept for the next start (in PlayerPrefs).</summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
            PlayerPrefs.SetInt("screen_width", w);
            PlayerPrefs.SetInt("screen_height", h);
            PlayerPrefs.SetInt("screen_fullscreen", full ? 1 : 0);
        }

        /// <summary>The size and mode last set, else 1920 x 1080 fullscreen.</summary>
        internal static void Load()
        {
            width = PlayerPrefs.GetInt("screen_width", 1920);
            height = PlayerPrefs.GetInt("screen_height", 1080);
            fullScreen = PlayerPrefs.GetInt("screen_fullscreen", 1) == 1;
        }
    }

    public static class QualitySettings
    {
        public static int level;

        /// <summary>As in Unity's player, the level set here is kept for the next start (in PlayerPrefs).</summary>
        public static void SetQualityLevel(int index)
        {
            level = index;
            PlayerPrefs.SetInt("quality_level", index);
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>The level last set, else the project's default: 4, the level the settings menu starts at.</summary>
        internal static void Load()
        {
            level = PlayerPrefs.GetInt("quality_level", 4);
        }
    }

    public static class GL
    {
        /// <summary>
        /// The body is empty, so nothing is cleared. In Unity this clears the current render
        /// target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private List<ClipEvent> events = new List<ClipEvent>();
        /// <summary>The state last started with Play.</summary>
        public string state;

        private class ClipEvent
        {
            public string when;
            public float length;
            public float time;
            public string method;
            public object arg;
            public float t;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is bool b && b;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        }

        public void Play(string stateName)
        {
            state = stateName;
            foreach (ClipEvent e in events)
            {
                if (e.when == stateName)
                {
                    e.t = 0f;
                }
            }
        }

        /// <summary>The scene's part of an animation clip: while `when` holds (a bool parameter that is true,
        /// "name=value" for an int parameter, or the state last played), the method is sent to this object's
        /// scripts at `time` into a clip of `length` seconds, again each loop.</summary>
        public void AddEvent(string when, float length, float time, string method, object arg = null)
        {
            events.Add(new ClipEvent { when = when, length = length, time = time, method = method, arg = arg });
        }

        private bool Holds(string when)
        {
            int eq = when.IndexOf('=');
            if (eq > 0)
            {
                return GetInteger(when.Substring(0, eq)).ToString() == when.Substring(eq + 1);
            }
            return GetBool(when) || state == when;
        }

        /// <summary>An animator starts its clips again when its object is enabled.</summary>
        internal void Rewind()
        {
            foreach (ClipEvent e in events)
            {
                e.t = 0f;
            }
        }

        internal void Tick(float dt)
        {
            if (!enabled)
            {
                return;
            }
            foreach (ClipEvent e in events.ToArray())
            {
                if (!Holds(e.when))
                {
                    e.t = 0f;
                    continue;
                }
                float before = e.t;
                e.t += dt * speed;
                if (Crossings(before, e) < Crossings(e.t, e) && !destroyed && gameObject.activeInHierarchy)
                {
                    gameObject.SendMessage(e.method, e.arg);
                }
            }
        }

        private static int Crossings(float t, ClipEvent e)
        {
            return t <= e.time ? 0 : (int)Math.Floor((t - e.time) / e.length) + 1;
        }

        internal override void AfterClone()
        {
            parameters = new Dictionary<string, object>(parameters);
            events = events.Select(e => new ClipEvent { when = e.when, length = e.length, time = e.time, method = e.method, arg = e.arg }).ToList();
        }
    }
}
