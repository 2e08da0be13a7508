// Stand-in for the engine: the frame loop, life cycle, coroutines, destroying and scene loading; Engine is the part the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> comps = new List<Component>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static int building, suspended, counter;
        static int? sceneRequest;
        static float fixedTime;

        public static TextWriter Output = Console.Out;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static int ScreenWidth = 1920, ScreenHeight = 1080;
        public static float ScreenDpi = 400;

        public static void Write(string line)
        {
            Output.WriteLine(line);
            Output.Flush();
        }

        public static IEnumerable<GameObject> AllGameObjects => objects.Where(g => !g.destroyed).ToList();

        internal static IEnumerable<Component> LiveComponents() => comps.Where(c => !c.destroyed && c.go != null && !c.go.destroyed);

        internal static int Register(GameObject go)
        {
            objects.Add(go);
            return counter++;
        }

        internal static void RegisterComponent(Component c)
        {
            comps.Add(c);
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            ScreenWidth = width;
            ScreenHeight = height;
            ScreenDpi = dpi;
        }

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void SetAxis(string axis, float value) => axes[axis] = value;
        internal static bool KeyDown(KeyCode key) => keys.Contains(key);
        internal static float Axis(string axis) => axes.TryGetValue(axis, out var v) ? v : 0f;

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods of the given assemblies once, as the engine does at start.</summary>
        public static void CallStartupMethods(params Assembly[] assemblies)
        {
            // Every such method runs in one pass, in reflection order, and any load type the
            // attribute carries is ignored. Unity runs each one at the load stage its attribute
            // asks for, by default after the first scene has loaded.
            foreach (var m in assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false).Length > 0)
                    Guard(() => m.Invoke(null, null));
            }
        }

        // ---- life cycle ----

        sealed class Suspension : IDisposable
        {
            public void Dispose() => suspended--;
        }

        internal static IDisposable Suspend()
        {
            suspended++;
            return new Suspension();
        }

        static bool Deferred => building > 0 || suspended > 0;

        internal static void Activate(GameObject root)
        {
            if (!Deferred && root.activeInHierarchy)
                ActiveChanged(root, true);
        }

        internal static void ActivateComponent(Component c)
        {
            if (Deferred || !(c is Behaviour b))
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.go.activeInHierarchy)
                Send(b, "OnEnable");
        }

        static IEnumerable<GameObject> Tree(GameObject root, bool onlyActive)
        {
            yield return root;
            foreach (var ch in root.transform.children.ToList())
            {
                if (onlyActive && !ch.gameObject.activeSelf)
                    continue;
                foreach (var g in Tree(ch.gameObject, onlyActive))
                    yield return g;
            }
        }

        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            if (Deferred)
                return;
            foreach (var g in Tree(root, true).ToList())
            {
                foreach (var c in g.components.ToList())
                {
                    if (nowActive)
                    {
                        if (g.activeInHierarchy)
                            ActivateComponent(c);
                    }
                    else if (c is Behaviour b && b.awoken && b.enabled && !b.destroyed)
                        Send(b, "OnDisable");
                }
            }
        }

        static MethodInfo Find(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            if (messages.TryGetValue(key, out var m))
                return m;
            for (var tt = t; tt != null && tt != typeof(MonoBehaviour) && m == null; tt = tt.BaseType)
                m = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsAbstract);
            messages[key] = m;
            return m;
        }

        internal static bool Has(Component c, string name) => c is MonoBehaviour && Find(c.GetType(), name) != null;

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour))
                return;
            var m = Find(c.GetType(), name);
            if (m != null)
                Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : args));
        }

        /// <summary>Runs an action as the engine runs a script's message: an exception is logged as an error and the frame goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                var at = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
                Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
            }
        }

        static List<Behaviour> Running() => LiveComponents().OfType<Behaviour>().Where(b => b.awoken && b.isActiveAndEnabled).ToList();

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner))
                co.done = true;
        }

        static void Advance(Coroutine co)
        {
            Guard(() =>
            {
                while (co.stack.Count > 0)
                {
                    var top = co.stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        co.stack.Push(nested);
                        continue;
                    }
                    return;
                }
                co.done = true;
            });
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
                destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                kept.Add(go.transform.root.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (var g in Tree(go, false).Reverse().ToList())
                {
                    foreach (var c in g.components.ToList())
                        DestroyComponent(c);
                    g.destroyed = true;
                }
                go.transform.AttachRaw(null);
                kept.Remove(go);
            }
            else if (obj is Component comp)
                DestroyComponent(comp);
            else
                obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is Behaviour b && b.awoken)
            {
                if (b.enabled && c.go.activeInHierarchy)
                    Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Drops destroyed objects from the registry, so each frame's walks skip them.</summary>
        static void Prune()
        {
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
        }

        // ---- scenes ----

        internal static void RequestScene(int index)
        {
            sceneRequest = index;
        }

        /// <summary>Destroys what DontDestroyOnLoad does not keep and builds the registered scene; its objects wake after the build, in creation order.</summary>
        public static void LoadScene(int index)
        {
            foreach (var go in objects.Where(g => !g.destroyed && g.transform.parent == null && !kept.Contains(g)).ToList())
                DestroyNow(go);
            Prune();
            int first = objects.Count;
            building++;
            try
            {
                Guard(scenes[index]);
            }
            finally
            {
                building--;
            }
            foreach (var go in objects.Skip(first).ToList())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (var c in go.components.ToList())
                {
                    if (go.activeInHierarchy)
                        ActivateComponent(c);
                }
            }
        }

        // ---- the frame ----

        /// <summary>Runs one frame of the given length: fixed steps and triggers, Start, Update, agents, coroutines, animators, LateUpdate, then destroys and scene loads.</summary>
        public static void Step(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;
            Time.frameCount++;

            fixedTime += Time.deltaTime;
            // This loop has no cap, so a long frame runs as many fixed steps as fit; Unity limits
            // a frame's fixed steps by Time.maximumDeltaTime. Fixed steps also come before Start
            // here, so a behaviour woken this frame gets FixedUpdate before its Start, whereas
            // Unity calls Start first.
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (var b in Running())
                    Send(b, "FixedUpdate");
                Physics.Step();
            }

            foreach (var b in Running().Where(b => !b.started))
            {
                if (!b.isActiveAndEnabled)
                    continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in Running().Where(b => b.started))
            {
                if (b.isActiveAndEnabled)
                    Send(b, "Update");
            }
            foreach (var b in Running())
                Guard(() => b.EngineUpdate(Time.deltaTime));
            foreach (var co in coroutines.ToList())
            {
                if (co.done)
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                else
                    Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var a in Running().OfType<Animator>())
                Guard(() => a.Tick(Time.deltaTime));
            foreach (var b in Running().Where(b => b.started))
            {
                if (b.isActiveAndEnabled)
                    Send(b, "LateUpdate");
            }

            keys.Clear();
            axes.Clear();
            var due = destroyQueue.Where(p => p.Value <= Time.time + 1e-5f).ToList();
            foreach (var p in due)
            {
                destroyQueue.Remove(p);
                DestroyNow(p.Key);
            }
            if (due.Count > 0)
                Prune();
            if (sceneRequest.HasValue)
            {
                int s = sceneRequest.Value;
                sceneRequest = null;
                destroyQueue.Clear();
                LoadScene(s);
            }
        }

        public static void Focus(bool focus)
        {
            foreach (var b in Running())
                Send(b, "OnApplicationFocus", focus);
        }

        /// <summary>
        /// Only PlayerPrefs are saved here. On quit, Unity also sends OnApplicationQuit to every
        /// game object and then disables and destroys them.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
        }

        /// <summary>Destroys everything at once and sets time back, for a fresh start in the same process (tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects)
                go.destroyed = true;
            foreach (var c in comps)
                c.destroyed = true;
            objects.Clear();
            comps.Clear();
            kept.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            keys.Clear();
            axes.Clear();
            sceneRequest = null;
            Time.timeScale = 1f;
            Time.time = Time.unscaledTime = 0;
            fixedTime = 0;
            Physics.Clear();
            PlayerPrefs.Reload();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Inside FixedUpdate this still holds the frame's delta here; Unity returns fixedDeltaTime
        /// there.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
