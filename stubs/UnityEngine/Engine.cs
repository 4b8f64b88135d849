// Stand-in for the Unity engine's player loop (UnityEngine): scenes, messages, Invoke, coroutines,
// Instantiate and Destroy. It does no rendering or sound. Game time advances as fast as Step is called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's part of the engine: the start registers scene builders and steps the loop.</summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<string> errors = new List<string>();
        public static float frameTime = 1f / 60f;
        public static int frameCount;
        internal static bool building;
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static string pendingScene;
        private static AsyncOperation pendingOp;
        private static float fixedAccum;
        private static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
        }

        /// <summary>Forgets every object and all game time: a fresh engine, as at the program's start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
            }
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            errors.Clear();
            Debug.logs.Clear();
            pendingScene = null;
            Physics2D.touching.Clear();
            Physics2D.ignored = new bool[32, 32];
            Time.Reset();
            Screen.Load();
            QualitySettings.Load();
            Application.quitRequested = false;
            Input.held.Clear();
            Input.previous.Clear();
            SceneManagement.SceneManager.activeName = null;
            EventSystems.EventSystem.current = null;
            frameCount = 0;
            fixedAccum = 0f;
        }

        /// <summary>Builds a scene's objects with the builder registered under its name, then wakes them.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept)
                {
                    DestroyNow(go);
                }
            }
            SceneManagement.SceneManager.activeName = name;
            Time.timeSinceLevelLoad = 0f;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && go.activeInHierarchy)
                {
                    ActivateHierarchy(go);
                }
            }
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOp = op;
        }

        /// <summary>Marks a built object as a prefab: a template outside the scene that only Instantiate uses.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        /// <summary>Runs the loop for that much game time (scaled by Time.timeScale), frame by frame.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end - 1e-5f)
            {
                Step();
            }
        }

        /// <summary>One frame: fixed steps with physics, Start, Update, Invoke, coroutines, animation events,
        /// LateUpdate, then the end of frame (destroys and scene loads).</summary>
        public static void Step()
        {
            frameCount++;
            Input.NextFrame();
            Time.unscaledDeltaTime = frameTime;
            Time.realtimeSinceStartup += frameTime;
            float dt = frameTime * Time.timeScale;
            fixedAccum += dt;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
            {
                a.Tick(dt);
            }
            Broadcast("LateUpdate");
            EndOfFrame();
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOp;
                pendingScene = null;
                LoadScene(name);
                if (op != null)
                {
                    op.isDone = true;
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                // FixedUpdate is the one message that reaches scripts whose Start has not run yet.
                // Because the fixed steps come before the Start pass in Step, a new script gets
                // FixedUpdate before Start in its first frame. Unity instead calls Start before a
                // script's first FixedUpdate.
                if (mb.isActiveAndEnabled && !mb.destroyed && (mb.started || message == "FixedUpdate"))
                {
                    Call(mb, message, null);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i))
                {
                    continue;
                }
                if (i.target.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.due <= Time.time + 1e-5f)
                {
                    if (i.repeat > 0f)
                    {
                        i.due += i.repeat;
                    }
                    else
                    {
                        invokes.Remove(i);
                    }
                    Call(i.target, i.method, null);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    continue;
                }
                bool ready;
                if (c.waitFor != null)
                {
                    ready = c.waitFor.done;
                }
                else if (c.waitOp != null)
                {
                    ready = c.waitOp.isDone;
                }
                else
                {
                    ready = Time.time >= c.waitUntil - 1e-5f;
                }
                if (ready && c.startFrame < frameCount)
                {
                    Advance(c);
                }
            }
        }

        internal static void Advance(Coroutine c)
        {
            c.waitFor = null;
            c.waitOp = null;
            c.waitUntil = -1f;
            c.startFrame = frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    c.waitUntil = Time.time + w.seconds;
                }
                else if (y is Coroutine other)
                {
                    c.waitFor = other;
                }
                else if (y is AsyncOperation op)
                {
                    c.waitOp = op;
                }
                return;
            }
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                Physics2D.Forget(go);
                if (go.activeInHierarchy)
                {
                    DeactivateHierarchy(go);
                }
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        Call(mb, "OnDestroy", null);
                    }
                    c.destroyed = true;
                }
                go.transform.parentValue?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component comp)
            {
                // Destroying a single component here calls only OnDisable, never OnDestroy. Unity
                // also sends OnDestroy to a destroyed script that has been awoken.
                if (comp is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled)
                {
                    Call(mb, "OnDisable", null);
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                o.destroyed = true;
            }
        }

        internal static void Activate(Component c)
        {
            if (c is Animator animator)
            {
                animator.Rewind();
            }
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake", null);
                }
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "OnEnable", null);
                }
            }
        }

        internal static void ActivateHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Activate(c);
            }
            // Any object with an enabled Renderer gets OnBecameVisible as soon as it wakes, with
            // no camera or view check. Unity sends it only when a camera comes to see the
            // renderer.
            if (go.GetComponent<Renderer>() is Renderer r && r.enabled)
            {
                go.SendMessage("OnBecameVisible");
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                ActivateHierarchy(child.gameObject);
            }
        }

        internal static void DeactivateHierarchy(GameObject go)
        {
            if (!go.activeSelf)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled)
                {
                    Call(mb, "OnDisable", null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DeactivateHierarchy(child.gameObject);
            }
        }

        /// <summary>Calls a script's method by name as Unity's messages do: private ones too, with or without one argument.</summary>
        public static bool Call(MonoBehaviour target, string method, object arg)
        {
            MethodInfo m = Find(target.GetType(), method, arg != null);
            if (m == null)
            {
                return false;
            }
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine)
                {
                    target.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        private static object Convert(object arg, Type type)
        {
            if (arg == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(arg))
            {
                return arg;
            }
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static MethodInfo Find(Type type, string method, bool withArg)
        {
            string key = type.FullName + "." + method;
            if (!methodCache.TryGetValue(key, out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length <= 1 && !list.Any(x => x.GetParameters().Length == m.GetParameters().Length))
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                methodCache[key] = found;
            }
            MethodInfo exact = found.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0));
            return exact ?? found.FirstOrDefault();
        }

        /// <summary>What Unity's console shows for an exception in a script: logged, and play goes on.</summary>
        public static void Report(Exception e)
        {
            errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        /// <summary>Unity's Instantiate: clones the hierarchy with its components' fields and re-points inner references.</summary>
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CloneObject(source, map);
            building = wasBuilding;
            copy.name = source.name + "(Clone)";
            Rebind(map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!building)
            {
                ActivateHierarchy(copy);
            }
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source.transform] = t;
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneObject(child.gameObject, map);
                cc.transform.parentValue = t;
                t.children.Add(cc.transform);
            }
            return copy;
        }

        private static void Rebind(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                    ((Component)pair.Value).AfterClone();
                }
            }
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // In the clone, any field whose name contains "gameObject" keeps the value the
                    // new instance was created with, even a script's own public or
                    // [SerializeField] field. Unity would copy such a field and re-point it if it
                    // refers to something inside the clone.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.Name.Contains("gameObject") || f.Name == "awoken" || f.Name == "started")
                    {
                        continue;
                    }
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(Remap(a.GetValue(i), map), i);
                }
                return n;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    n.Add(Remap(e, map));
                }
                return n;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.Assembly != typeof(Engine).Assembly && type.Assembly != typeof(object).Assembly)
            {
                object n = Activator.CreateInstance(type, true);
                CopyFields(v, n, map);
                return n;
            }
            // A public or [SerializeField] field can hold a type that none of the cases above
            // match, such as a Dictionary or a class without [Serializable]. Such a field lands
            // here, and the clone shares that very object with the original. Unity does not
            // serialize such a field and leaves the clone with its own initial value.
            return v;
        }
    }
}
