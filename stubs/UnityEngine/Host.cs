// Stand-in of the Unity engine: the host loop (frames, fixed steps, messages, coroutines, Invoke) with Time, Input, Debug and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Plays the engine's part: runs frames in the engine's order and keeps the scene. Stand-in only,
    /// the real engine has no such class.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static double Now, FixedNow;

        /// <summary>Every line given to Debug.Log, LogWarning, LogError and print, in order.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>The folder that Application.dataPath names (the editor's Assets folder); null: the working folder.</summary>
        public static string DataPath;
        /// <summary>Raised by Clear, for the other stand-ins to drop their state.</summary>
        public static event Action Cleared;

        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;
        public static void SetKey(KeyCode key, bool down) { if (down) Keys.Add(key); else Keys.Remove(key); }

        /// <summary>Empties the scene and resets time, input and the log.</summary>
        public static void Clear()
        {
            foreach (GameObject g in Objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            Objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Axes.Clear();
            Keys.Clear();
            Log.Clear();
            Now = FixedNow = 0;
            Time.frameCount = 0;
            Time.deltaTime = 0;
            Time.fixedDeltaTime = 0.02f;
            DataPath = null;
            Random.InitState(0);
            Physics.Reset();
            Shader.loaded.Clear();
            AudioListener.volume = 1;
            Cleared?.Invoke();
        }

        /// <summary>Runs one frame the way the engine orders it.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Now += deltaTime;
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            RunStarts();
            while (FixedNow + Time.fixedDeltaTime <= Now + 1e-7)
            {
                FixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEachBehaviour(b => Call(b, "FixedUpdate"));
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Time.deltaTime = deltaTime;
            RunStarts();
            ForEachBehaviour(b => Call(b, "Update"));
            foreach (Invocation inv in invokes.ToList())
            {
                if (inv.at > Now + 1e-7 || !invokes.Contains(inv)) continue;
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method);
            }
            ResumeCoroutines(false);
            ForEachBehaviour(b => Call(b, "LateUpdate"));
            ResumeCoroutines(true);
            foreach (var d in destroys.ToList())
                if (d.Value <= Now + 1e-7)
                {
                    destroys.Remove(d);
                    if (d.Key) d.Key.DestroyNow();
                }
        }

        /// <summary>Runs frames of 0.02 s for the given time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) Frame();
        }

        /// <summary>Sends a message by name to every script of the object, as the engine (or an animation event) does.</summary>
        public static void SendMessage(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>()) Call(b, message, args);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        static void ForEachBehaviour(Action<MonoBehaviour> act)
        {
            foreach (MonoBehaviour b in Live().ToList())
                if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) act(b);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Live().ToList())
                if (!b.destroyed && !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
        }

        /// <summary>Calls a message on the most derived class that declares it, at any access level.</summary>
        internal static object Call(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), message, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMessage(Type type, string name, int argc)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsAbstract && !x.IsGenericMethod).ToArray();
                if (ms.Length == 0) continue;
                found = ms.FirstOrDefault(x => x.GetParameters().Length == argc) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                break;
            }
            return messages[key] = found;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) return m;
            }
            return null;
        }

        internal static void QueueDestroy(Object obj, float delay) =>
            destroys.Add(new KeyValuePair<Object, double>(obj, delay <= 0 ? double.MinValue : Now + delay));

        internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, at = Now + time, rate = rate });

        internal static void CancelInvokes(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        internal static void AddCoroutine(Coroutine c) { coroutines.Add(c); Step(c); }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.Where(match).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                bool ready = c.waitFor != null ? c.waitFor.done
                    : endOfFrame || (Time.frameCount > c.waitFrame && Now + 1e-7 >= c.waitUntil);
                if (ready) Step(c);
            }
        }

        /// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            c.waitFor = null;
            c.endOfFrame = false;
            c.waitUntil = 0;
            c.waitFrame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!moved) { c.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case WaitForSeconds w: c.waitUntil = Now + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine other: c.waitFor = other; return;
                    default: return;
                }
            }
            c.done = true;
            coroutines.Remove(c);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int waitFrame;
        internal double waitUntil;
        internal bool endOfFrame, done;
        internal Coroutine waitFor;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void Activated(bool on)
        {
            if (on)
            {
                if (!awoken) { awoken = true; Host.Call(this, "Awake"); }
                if (enabled && !destroyed && go.activeInHierarchy) Host.Call(this, "OnEnable");
            }
            else
            {
                if (enabled) Host.Call(this, "OnDisable");
                StopAllCoroutines();
            }
        }
        internal override void EnabledChanged(bool on) => Host.Call(this, on ? "OnEnable" : "OnDisable");
        internal override void OnRemoved()
        {
            StopAllCoroutines();
            CancelInvoke();
            if (awoken) Host.Call(this, "OnDestroy");
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Host.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Begin((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string method)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, method = method };
            c.stack.Push(routine);
            Host.AddCoroutine(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(c => c.owner == this && c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(c => c == routine);
        public void StopCoroutine(string methodName) => Host.StopCoroutines(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => Host.StopCoroutines(c => c.owner == this);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Host.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvokes(this, methodName);
    }

    public static class Time
    {
        internal static bool inFixedStep;
        public static float time => (float)(inFixedStep ? Host.FixedNow : Host.Now);
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    /// <summary>Axes and keys are state that the host sets (Host.SetAxis, Host.SetKey).</summary>
    public static class Input
    {
        public static float GetAxis(string axisName) => Host.Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKey(KeyCode key) => Host.Keys.Contains(key);
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Host.Log.Add(text);
            Console.WriteLine(kind + text);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public static class Application
    {
        public static string dataPath => Host.DataPath ?? Environment.CurrentDirectory;
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }
}
