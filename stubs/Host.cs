// The host's side of the Unity stand-in; not Unity's API. It holds the scenes the host registers
// and runs the frames: messages, fixed steps with their triggers, coroutines and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        /// <summary>Every frame, and every fixed step, lasts this long in game time at timeScale 1.</summary>
        public const float FrameTime = 0.02f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static List<MonoBehaviour> building;
        static string nextScene;
        internal static string activeScene = "";
        internal static int frame;
        internal static double time;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Clears the engine and loads the first scene.</summary>
        public static void Start(string firstScene)
        {
            kept.Clear();
            Load(null);
            routines.Clear();
            doomed.Clear();
            nextScene = null;
            frame = 0;
            time = 0;
            Time.timeScale = 1;
            Cursor.lockState = CursorLockMode.None;
            Input.Clear();
            Physics.Clear();
            Load(firstScene);
        }

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            foreach (var b in behaviours.ToArray())
                if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0) {
                // Exactly one FixedUpdate and one physics step run each frame, each FrameTime
                // long, and none while timeScale is 0. Unity instead runs as many fixed steps as
                // the elapsed time calls for, which may be none or several in one frame.
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            Broadcast("Update");
            foreach (var r in routines.ToArray())
                if (!r.done && frame >= r.readyFrame && time >= r.resumeAt - 1e-6) Step(r);
            routines.RemoveAll(r => r.done);
            Input.EndFrame();
            foreach (var o in doomed.ToArray()) DestroyNow(o);
            doomed.Clear();
            if (nextScene != null) {
                var name = nextScene;
                nextScene = null;
                Load(name);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        /// <summary>The key goes down for one frame, then up.</summary>
        public static void Press(KeyCode key) => Hold(FrameTime, key);

        public static void Hold(float seconds, params KeyCode[] keys)
        {
            foreach (var k in keys) Input.Set(k, true);
            Run(seconds);
            foreach (var k in keys) Input.Set(k, false);
        }

        internal static void LoadAtEndOfFrame(string name)
        {
            if (scenes.ContainsKey(name)) nextScene = name;
            else Console.Error.WriteLine($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>Destroys the old scene but what is kept, then builds the new one and wakes it.</summary>
        static void Load(string name)
        {
            foreach (var o in objects.ToList())
                if (o.transform.parent == null && !kept.Contains(o)) DestroyNow(o);
            if (name == null) return;
            activeScene = name;
            building = new List<MonoBehaviour>();
            scenes[name]();
            var built = building;
            building = null;
            foreach (var b in built)
                if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Created(GameObject o) => objects.Add(o);

        internal static void Added(Component c)
        {
            if (c is Collider collider) colliders.Add(collider);
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (building != null) building.Add(b);
            else if (b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled) Send(b, "OnEnable");
        }

        internal static void Activated(MonoBehaviour b, bool active)
        {
            if (building != null || b.destroyed) return;
            if (active) {
                if (!b.awoken) Wake(b);
                else if (b.enabled) Send(b, "OnEnable");
            }
            else {
                if (b.awoken && b.enabled) Send(b, "OnDisable");
                StopRoutines(b, null);
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object o) => doomed.Add(o);

        internal static void KeepOnLoad(Object o)
        {
            var t = o is GameObject g ? g.transform : ((Component)o).transform;
            while (t.parent != null) t = t.parent;
            kept.Add(t.gameObject);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c && !(c is Transform)) {
                Retire(c);
                c.gameObject.components.Remove(c);
                return;
            }
            var root = o as GameObject ?? ((Component)o).gameObject;
            foreach (var t in root.transform.Subtree().ToList()) {
                foreach (var component in t.gameObject.components) Retire(component);
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
                kept.Remove(t.gameObject);
            }
            root.transform.parent?.children.Remove(root.transform);
        }

        static void Retire(Component c)
        {
            // A destroyed behaviour gets OnDisable here but never OnDestroy, unlike Unity, which
            // sends OnDestroy to each awoken behaviour it destroys.
            if (c is MonoBehaviour b) {
                if (Live(b)) Send(b, "OnDisable");
                StopRoutines(b, null);
                behaviours.Remove(b);
            }
            if (c is Collider collider) colliders.Remove(collider);
            c.destroyed = true;
        }

        static bool Live(MonoBehaviour b) => b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && Live(b)) Send(b, message);
        }

        /// <summary>Calls the behaviour's method of that name, if it has one, as Unity sends a message.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var method = FindMethod(b.GetType(), message);
            if (method == null) return;
            try {
                method.Invoke(b, args.Take(method.GetParameters().Length).ToArray());
            }
            catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var r = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(r);
            Step(r);
            return r;
        }

        /// <summary>Stops the owner's coroutines started under that name, or all of them for null.</summary>
        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (var r in routines)
                if (r.owner == owner && (name == null || r.name == name)) r.done = true;
        }

        /// <summary>Runs the coroutine to its next yield: null waits a frame, WaitForSeconds game time.</summary>
        static void Step(Coroutine r)
        {
            try {
                if (!r.routine.MoveNext()) {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e) {
                r.done = true;
                Console.Error.WriteLine(e);
                return;
            }
            r.readyFrame = frame + 1;
            // Any yielded value other than WaitForSeconds only waits one frame here, and that
            // includes a nested coroutine or enumerator. Unity instead waits for a nested
            // coroutine to finish.
            r.resumeAt = r.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }
    }
}
