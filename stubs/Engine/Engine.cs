// Stand-in for the engine's player loop (not the engine): life-cycle messages, frames, coroutines and scenes.
// Engine is the stand-in-only driver that the host and tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal string scene;
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame, stamp;
        internal bool done;
    }

    public static class Engine
    {
        public static int Frame { get; private set; }
        public static readonly List<string> Errors = new List<string>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int hold, tick;
        internal static bool inFixed;
        static float fixedAcc;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) { Error("Scene '" + name + "' couldn't be loaded: it is not registered", null); return; }
            foreach (GameObject g in GameObject.AllObjects.ToArray())
                if (g.transform.parent == null && !g.keep) Kill(g);
            Sweep();
            hold++;
            try { build(); }
            catch (Exception e) { Report(e, null); }
            finally { hold--; }
            Sync(all.ToList());
        }

        public static void Reset()
        {
            foreach (GameObject g in GameObject.AllObjects) g.destroyed = true;
            foreach (Component c in all) c.destroyed = true;
            GameObject.AllObjects.Clear(); all.Clear(); routines.Clear(); destroys.Clear(); invokes.Clear(); loads.Clear();
            Errors.Clear();
            Frame = 0; hold = 0; inFixed = false; fixedAcc = 0;
            Time.now = Time.unscaledNow = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
            Input.Reset(); Screen.Reset();
            Application.QuitRequested = false;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) RunFrame();
        }

        static void RunFrame()
        {
            Frame++;
            Input.NextFrame();
            Time.unscaledNow += Time.unscaledDeltaTime;
            Time.now += Time.deltaTime;
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.3f); continue; }
                loads.RemoveAll(l => ReferenceEquals(l, op));
                LoadScene(op.scene);
                op.progress = 1; op.isDone = true;
            }
            Starts();
            for (fixedAcc += Time.deltaTime; fixedAcc >= Time.fixedDeltaTime - 1e-5f; fixedAcc -= Time.fixedDeltaTime)
            {
                inFixed = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    Resume(c => c.wait is WaitForFixedUpdate);
                }
                finally { inFixed = false; }
            }
            Starts();
            Broadcast("Update");
            Resume(c => c.frame < Frame && c.wait switch
            {
                WaitForFixedUpdate or WaitForEndOfFrame => false,
                WaitForSeconds => Time.time >= c.until,
                AsyncOperation op => op.isDone,
                Coroutine co => co.done,
                _ => true
            });
            var due = invokes.Where(i => i.at <= Time.time).ToList();
            invokes.RemoveAll(i => i.at <= Time.time);
            foreach (var inv in due)
                if (!inv.owner.destroyed && Method(inv.owner.GetType(), inv.method, 0) is MethodInfo m) Call(inv.owner, m, null);
            Broadcast("LateUpdate");
            // End-of-frame coroutines resume here before this frame's Destroy calls take effect.
            // The engine destroys objects before rendering, and so before WaitForEndOfFrame
            // resumes, so such a coroutine can still see an object destroyed this frame.
            Resume(c => c.wait is WaitForEndOfFrame);
            var dying = destroys.Where(d => d.at <= Time.time).ToList();
            destroys.RemoveAll(d => d.at <= Time.time);
            foreach (var d in dying) Kill(d.obj);
            Sweep();
        }

        // Life cycle: Awake once an object is live, then OnEnable/OnDisable on each change of active-and-enabled.
        internal static void Sync(List<Component> list)
        {
            if (hold > 0) return;
            foreach (Component c in list)
                if (!c.awoken && !c.destroyed && c.go.Live) { c.awoken = true; Send(c, "Awake"); }
            foreach (Component c in list)
            {
                bool want = c.awoken && !c.destroyed && c.go.Live && c.Enabled;
                if (want == c.on) continue;
                c.on = want;
                if (!want && !c.go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb, r => true);
                Send(c, want ? "OnEnable" : "OnDisable");
            }
        }
        static void Starts()
        {
            foreach (Component c in all.ToArray())
                if (c.on && !c.started) { c.started = true; Send(c, "Start"); }
        }
        static void Broadcast(string message)
        {
            foreach (Component c in all.ToArray())
                if (c.on && c.started) Send(c, message);
        }

        internal static void Kill(Object o)
        {
            if (o == null) return;
            if (o is Transform) { Error("Destroying the transform component is not permitted.", o); return; }
            List<Component> list = o is GameObject g ? g.SubtreeComponents() : o is Component one ? new List<Component> { one } : new List<Component>();
            foreach (Component c in list)
                if (c.on) { c.on = false; if (c is MonoBehaviour mb) StopCoroutines(mb, r => true); Send(c, "OnDisable"); }
            foreach (Component c in list)
                if (c.awoken) Send(c, "OnDestroy");
            foreach (Component c in list) { c.destroyed = true; c.go.destroyed |= o is GameObject; }
            o.destroyed = true;
            if (o is GameObject go) go.transform.parent?.kids.RemoveAll(k => ReferenceEquals(k, go.transform));
            else if (o is Component comp) comp.go.comps.RemoveAll(k => ReferenceEquals(k, comp));
        }
        internal static void Sweep()
        {
            all.RemoveAll(c => c.destroyed);
            GameObject.AllObjects.RemoveAll(g => g.destroyed);
            routines.RemoveAll(r => r.done);
        }

        // Messages are found by name, any access, in the class or its bases; cached per type.
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                MethodInfo[] found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToArray();
                m = found.FirstOrDefault(x => x.GetParameters().Length == argc) ?? found.FirstOrDefault();
            }
            return methods[(type, name, argc)] = m;
        }
        static readonly Dictionary<MethodInfo, ParameterInfo[]> parameters = new Dictionary<MethodInfo, ParameterInfo[]>();
        static void Send(Component c, string message) { if (Method(c.GetType(), message, 0) is MethodInfo m) Call(c, m, null); }
        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            if (!parameters.TryGetValue(m, out ParameterInfo[] ps)) parameters[m] = ps = m.GetParameters();
            object[] a = ps.Length == 0 ? null : ps.Select((p, i) => args != null && i < args.Length ? args[i]
                : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            try
            {
                if (m.Invoke(c, a) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException, c); }
            catch (ArgumentException e) { Report(e, c); }
        }
        internal static void Report(Exception e, Object context)
        {
            // Keeps only the first stack-trace line, whereas the engine's console logs an
            // exception with its full trace.
            string where = e.StackTrace?.Split('\n')[0].Trim();
            Error(e.GetType().Name + ": " + e.Message + (where != null ? "\n" + where : ""), context);
        }
        internal static void Error(string message, Object context)
        {
            Errors.Add(message);
            Debug.LogError(message, context);
        }

        // Coroutines run at once up to their first yield, then resume in the phase their yield asks for.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Error("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in routines) if (ReferenceEquals(c.owner, owner) && which(c)) c.done = true;
        }
        static void Resume(Func<Coroutine, bool> ready)
        {
            int now = ++tick;
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && c.owner.destroyed) c.done = true;
                if (!c.done && c.stamp < now && ready(c)) Advance(c);
            }
            routines.RemoveAll(r => r.done);
        }
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex, c.owner); c.done = true; break; }
                if (c.done) break;
                if (!more) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
                if (e.Current is IEnumerator sub) { c.stack.Push(sub); continue; }
                c.wait = e.Current; c.frame = Frame; c.stamp = tick;
                if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
                break;
            }
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Unlike the engine, this has no allowSceneActivation. RunFrame raises progress by 0.3 a
        /// frame, capped at 0.9, giving 0.3, 0.6 and 0.9 over three frames. On the fourth frame it
        /// destroys the old root objects, builds the scene and marks the operation done.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadAsync(sceneName);
    }
}
