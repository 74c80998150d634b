// Stand-in for the Unity engine: the player loop (life cycle, frames, 2D trigger contacts, coroutines,
// invokes, scene loads) and the calls a host program uses to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // What a host program calls to stand in for the Unity player.
    public static class Engine
    {
        public static void RegisterScene(int buildIndex, string name, Action build) => World.scenes[buildIndex] = (name, build);
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;
        public static void SetSaveFolder(string folder) => PlayerPrefs.Open(folder);
        public static void PressKey(KeyCode key) => Input.pending.Add(key);
        public static bool QuitRequested => Application.quitRequested;

        // A fresh world: earlier objects are destroyed, BeforeSceneLoad methods of the game run, then
        // scene 0 loads.
        public static void Boot(Assembly game)
        {
            World.Reset();
            // Only BeforeSceneLoad methods run here, while Unity also runs
            // RuntimeInitializeOnLoadMethod methods of the other load types, including the default
            // AfterSceneLoad, which this stub never calls.
            var hooks = game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == RuntimeInitializeLoadType.BeforeSceneLoad);
            foreach (var hook in hooks) hook.Invoke(null, null);
            World.LoadPending();
            World.Load(0, LoadSceneMode.Additive);
            World.activeScene = 0;
        }

        // One frame: time, Start, trigger contacts, Update, coroutines and invokes, then scene loads.
        public static void Step(float deltaTime) => World.Step(deltaTime);
    }

    internal static class World
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float time; }

        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static int activeScene;
        static readonly List<(int index, string name, LoadSceneMode mode)> pendingLoads = new List<(int, string, LoadSceneMode)>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> building;
        internal static int frame;

        internal static void Reset()
        {
            foreach (var go in objects) Destroy(go);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); coroutines.Clear(); invokes.Clear();
            loadedScenes.Clear(); pendingLoads.Clear(); contacts.Clear();
            frame = 0; Time.time = 0f; Time.deltaTime = Time.smoothDeltaTime = 0f;
            // The random generator starts from the same seed on every boot, whereas Unity seeds it
            // differently on each run.
            Random.InitState(0);
            Input.pending.Clear(); Input.down.Clear();
            Application.quitRequested = false;
        }

        internal static void Added(Component c)
        {
            if (c is Collider2D col) colliders.Add(col);
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (building != null) building.Add(b);
            else if (b.gameObject.activeInHierarchy) Awake(b);
        }

        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            if (building != null) return;
            foreach (var b in behaviours.ToArray())
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy && IsWithin(b.transform, go.transform)) Awake(b);
        }

        static bool IsWithin(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        internal static Object Find(Type type)
        {
            foreach (var go in objects)
                if (!go.destroyed && go.activeInHierarchy && go.GetComponent(type) is Object found) return found;
            return null;
        }

        internal static void Destroy(Object target)
        {
            if (target is GameObject go)
            {
                foreach (var child in objects.Where(o => o != go && !o.destroyed && IsWithin(o.transform, go.transform)).ToList()) Destroy(child);
                go.components.ForEach(c => c.destroyed = true);
            }
            target.destroyed = true;
        }

        // Finds a message method by name on the type or any base, private ones included.
        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (name == "OnTriggerEnter2D" ? 1 : 0));
            return messages[(type, name)] = found;
        }

        /// <summary>
        /// Only Awake, Start, Update and OnTriggerEnter2D are ever sent, while Unity also sends
        /// OnEnable, OnDisable, FixedUpdate, LateUpdate, OnDestroy and others.
        /// </summary>
        static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = Message(b.GetType(), name);
            if (m == null) return;
            // A message declared as an iterator, such as an IEnumerator Start, is invoked but its
            // returned enumerator is dropped, so none of its body runs, whereas Unity runs such a
            // Start as a coroutine.
            try { m.Invoke(b, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void Step(float deltaTime)
        {
            frame++;
            // smoothDeltaTime is just this frame's delta, with none of Unity's smoothing.
            Time.deltaTime = Time.smoothDeltaTime = deltaTime;
            Time.time += deltaTime;
            Input.down.Clear();
            Input.down.UnionWith(Input.pending);
            Input.pending.Clear();

            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.awoken && !b.started && b.enabled && Live(b)) { b.started = true; Send(b, "Start"); }
            }
            Contacts();
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabled && Live(b)) Send(b, "Update");
            RunCoroutines();
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                MethodInfo m = null;
                for (var t = inv.owner.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(inv.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                m?.Invoke(inv.owner, null);
            }
            LoadPending();
            Input.down.Clear();
        }

        static void Contacts()
        {
            colliders.RemoveAll(c => c.destroyed);
            var live = colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy)
                .Select(c => (c, body: c.attachedRigidbody, box: c.Box()))
                .Where(x => (x.body == null || x.body.simulated) && x.box.size.x > 0f && x.box.size.y > 0f).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var begun = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i]; var b = live[j];
                    if ((a.body == null && b.body == null) || (a.body != null && a.body == b.body)) continue;
                    // Overlap is tested on axis-aligned boxes, and edges that only touch count as
                    // apart. Only entering is reported, so Unity's OnTriggerStay2D and
                    // OnTriggerExit2D are never sent.
                    if (a.box.min.x >= b.box.max.x || b.box.min.x >= a.box.max.x || a.box.min.y >= b.box.max.y || b.box.min.y >= a.box.max.y) continue;
                    now.Add((a.c, b.c));
                    if (!contacts.Contains((a.c, b.c))) begun.Add((a.c, b.c));
                }
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var (a, b) in begun)
            {
                foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter2D", b);
                foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter2D", a);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (c.routine.MoveNext()) { c.waiting = c.routine.Current; c.since = Time.time; c.frame = frame; }
            else c.done = true;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.stopped || c.done) continue;
                if (!Live(c.owner)) { c.stopped = true; continue; }
                bool ready = c.waiting switch
                {
                    WaitForSeconds w => Time.time - c.since >= w.seconds,
                    WaitUntil u => u.predicate(),
                    Coroutine inner => inner.done || inner.stopped,
                    _ => c.frame < frame,
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.stopped || c.done);
        }

        internal static void Queue(int index, string name, LoadSceneMode mode) => pendingLoads.Add((index, name, mode));

        internal static void LoadPending()
        {
            while (pendingLoads.Count > 0)
            {
                var (index, name, mode) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                if (name != null) index = scenes.First(s => s.Value.name == name).Key;
                Load(index, mode);
            }
        }

        internal static void Load(int index, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(index, out var scene)) throw new ArgumentException("scene " + index + " is not in the build");
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.keep).ToList()) Destroy(go);
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                loadedScenes.Clear();
                contacts.Clear();
            }
            if (mode == LoadSceneMode.Single) activeScene = index;
            loadedScenes.Add(scene.name);
            building = new List<MonoBehaviour>();
            scene.build();
            var built = building;
            building = null;
            foreach (var b in built)
                if (!b.awoken && Live(b)) Awake(b);
        }
    }
}
