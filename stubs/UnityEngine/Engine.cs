// Stand-in for the Unity engine (UnityEngine): the player loop, coroutines and the yield instructions.
// Engine is not Unity's: it is what the host (example/ and the tests) calls to run frames. As in Unity, an
// exception thrown by a script message or a coroutine is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;

        /// <summary>Runs one frame of deltaTime seconds: FixedUpdate steps, Start, Update, coroutines, LateUpdate.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            fixedAccumulator += deltaTime;
            // Nothing caps the number of fixed steps in this stub. A Frame of one second runs 50
            // FixedUpdate steps at the default 0.02 step, whereas Unity limits a frame's time by
            // Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime; // as in Unity, deltaTime read in FixedUpdate is the fixed step
                foreach (var b in Live()) { StartIfNeeded(b); if (Active(b)) Send(b, "FixedUpdate"); }
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var live = Live();
            foreach (var b in live) { StartIfNeeded(b); if (Active(b)) Send(b, "Update"); }
            foreach (var b in live)
                if (b.coroutines.Count > 0)
                    foreach (var co in b.coroutines.ToArray())
                        if (!b.destroyed && b.gameObject.activeInHierarchy) co.Step(); else b.StopCoroutine(co);
            foreach (var b in live) if (Active(b)) Send(b, "LateUpdate");
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of game time; in real time, each frame waits for the clock, as on a phone.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f, bool realTime = false)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0; t < seconds - 1e-4f && !Application.quitting; t += deltaTime)
            {
                Frame(deltaTime);
                int wait = (int)((t + deltaTime) * 1000 - clock.ElapsedMilliseconds);
                if (realTime && wait > 0) System.Threading.Thread.Sleep(wait);
            }
        }

        /// <summary>Sends OnApplicationPause to every script, as a phone does when the game goes to the background and back.</summary>
        public static void Pause(bool pause) { foreach (var b in Live()) Send(b, "OnApplicationPause", pause); }

        /// <summary>Empties the scene and resets the clock, so that a new game can start.</summary>
        public static void Reset()
        {
            foreach (var root in Roots.ToList()) Object.DestroyImmediate(root.gameObject);
            Roots.Clear();
            behaviours.Clear();
            Time.time = Time.fixedTime = 0;
            Time.frameCount = 0;
            fixedAccumulator = 0;
            Application.quitting = false;
        }

        internal static List<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed && b.gameObject.inScene).ToList();
        static bool Active(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void StartIfNeeded(MonoBehaviour b)
        {
            if (b.started || !Active(b) || !b.awoken) return;
            b.started = true;
            object result = Send(b, "Start");
            if (result is IEnumerator routine) b.StartCoroutine(routine);
        }

        internal static void Add(Component comp) { if (comp is MonoBehaviour b) behaviours.Add(b); }
        internal static void Remove(Component comp)
        {
            if (comp is MonoBehaviour b)
            {
                if (b.awoken && b.gameObject.inScene) Send(b, "OnDestroy");
                b.StopAllCoroutines();
                behaviours.Remove(b);
            }
            comp.destroyed = true;
        }

        internal static void Awaken(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy) return;
            foreach (var comp in go.GetComponentsInChildren<Component>()) Awaken(comp);
        }
        internal static void Awaken(Component comp)
        {
            if (!(comp is MonoBehaviour b) || b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); Send(b, "OnApplicationPause", false); } // as in Unity: after Awake, as the object starts
            if (b.enabled) Send(b, "OnEnable");
        }
        internal static void Disable(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) { if (b.awoken && b.enabled) Send(b, "OnDisable"); b.StopAllCoroutines(); }
        }

        static readonly object[] none = new object[0];

        internal static object Send(MonoBehaviour b, string message) => Send(b, message, none);

        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = b.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float resumeTime;
        object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Step()
        {
            if (done) return;
            if (Time.time < resumeTime) return;
            if (waitFor is Coroutine co && !co.done) return;
            if (waitFor is CustomYieldInstruction custom && custom.keepWaiting) return;
            if (waitFor is AsyncOperation op && !op.isDone) return;
            waitFor = null;
            while (stack.Count > 0)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (!moved) { stack.Pop(); continue; }
                object current = stack.Peek().Current;
                if (current is WaitForSeconds wait) { resumeTime = Time.time + wait.seconds; return; }
                if (current is CustomYieldInstruction || current is Coroutine || current is AsyncOperation) { waitFor = current; return; }
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                // Any other yielded value, WaitForEndOfFrame included, resumes at the next Step,
                // in the next Frame's coroutine pass. Unity resumes after WaitForEndOfFrame at the
                // end of the same frame.
                return;
            }
            Finish();
        }

        void Finish() { done = true; owner.coroutines.Remove(this); }
    }
}
