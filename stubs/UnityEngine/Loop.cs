// Stands in for the Unity engine's player loop: frames, script messages, coroutines, Time, Input and the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class HostLoop
    {
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();

        internal static void Register(MonoBehaviour mb) => _behaviours.Add(mb);
        internal static void QueueDestroy(Object obj, float delay) => _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        public static void RunFrame()
        {
            Time.Advance();
            Input.Advance();
            var list = _behaviours.ToArray();
            foreach (var mb in list)
            {
                if (mb._started || !mb._live || mb._destroyed) continue;
                mb._started = true;
                Messages.Send(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame here, before Update. Unity runs it as many
            // times as whole fixed steps fit into the elapsed time, which may be zero or several.
            Each(list, "FixedUpdate");
            Physics2D.Step();
            Each(list, "Update");
            Coroutines.Resume();
            Each(list, "LateUpdate");
            for (int guard = 0; guard < 100; guard++)
            {
                var ready = _destroyQueue.FindAll(p => p.Value <= Time.time);
                if (ready.Count == 0) break;
                _destroyQueue.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in ready) Lifecycle.DestroyNow(p.Key);
            }
            _behaviours.RemoveAll(b => b._destroyed);
        }

        public static void RunSeconds(float s)
        {
            int n = (int)Math.Round(s * 60f);
            for (int i = 0; i < n; i++) RunFrame();
        }

        public static void SetPointer(bool down) => Input.SetPointer(down);

        static void Each(MonoBehaviour[] list, string message)
        {
            foreach (var mb in list)
                if (mb._started && mb._live && !mb._destroyed) Messages.Send(mb, message);
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), (MethodInfo method, bool hasArg)> _cache = new Dictionary<(Type, string), (MethodInfo, bool)>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static (MethodInfo method, bool hasArg) Find(Type type, string name)
        {
            if (_cache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found.method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethod && n <= 1) { found = (m, n == 1); break; }
                }
            return _cache[(type, name)] = found;
        }

        internal static void Send(MonoBehaviour mb, string name) => Send(mb, name, null);
        internal static void Send(MonoBehaviour mb, string name, object arg)
        {
            var (m, hasArg) = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, hasArg ? new[] { arg } : null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    static class Lifecycle
    {
        // Activate and Deactivate are idempotent: they wake what is not yet awake, disable what is still enabled.
        internal static void Changed(GameObject go)
        {
            if (go.live) Activate(go);
            else Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (!go.live) return;
                if (c is MonoBehaviour mb && !mb._destroyed) mb.Wake();
            }
            foreach (var ch in go.transform._children.ToArray())
                if (go.live && ch._gameObject._activeSelf) Activate(ch._gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Coroutines.Stop(co => co._owner == mb);
                if (!mb._live) continue;
                mb._live = false;
                Messages.Send(mb, "OnDisable");
            }
            foreach (var ch in go.transform._children.ToArray()) Deactivate(ch._gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go.live) Deactivate(go);
                SendDestroy(go);
                var t = go.transform;
                if (t._parent is null) SceneManager.roots.Remove(go);
                else t._parent._children.Remove(t);
                t._parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(co => co._owner == mb);
                    if (mb._live) { mb._live = false; Messages.Send(mb, "OnDisable"); }
                    if (mb._awoken) Messages.Send(mb, "OnDestroy");
                }
                c._gameObject?._components.Remove(c);
                c._destroyed = true;
            }
            else obj._destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Messages.Send(mb, "OnDestroy");
            foreach (var ch in go.transform._children.ToArray()) SendDestroy(ch._gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            foreach (var c in go._components) c._destroyed = true;
            foreach (var ch in go.transform._children) MarkDestroyed(ch._gameObject);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _resumeAt;
        internal int _frame;
        internal bool _done;
    }

    static class Coroutines
    {
        static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _owner = owner };
            co._stack.Push(routine);
            _running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (var co in _running) if (match(co)) co._done = true;
        }

        internal static void Resume()
        {
            foreach (var co in _running.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy) { co._done = true; continue; }
                if (Time.frameCount <= co._frame) continue;
                bool ready = co._wait is WaitForSeconds ? Time.time >= co._resumeAt
                    : co._wait is Coroutine other ? other._done : true;
                if (ready) Step(co);
            }
            _running.RemoveAll(c => c._done);
        }

        static void Step(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0) { co._done = true; return; }
                var top = co._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co._done = true; return; }
                if (!moved) { co._stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = top.Current;
                co._frame = Time.frameCount;
                if (co._wait is WaitForSeconds w) co._resumeAt = Time.time + w._seconds;
                return;
            }
        }
    }

    public static class Time
    {
        const float Step = 1f / 60f;
        static float _timeScale = 1f;
        /// <summary>
        /// This defaults to 1/60 here, the same step every frame uses, while Unity's default fixed
        /// timestep is 0.02 seconds.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Step;
        public static float timeScale { get => _timeScale; set => _timeScale = Math.Max(0f, value); }
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            // Each frame lasts exactly fixedDeltaTime scaled by timeScale, so with the defaults
            // deltaTime is 1/60 and 60 frames add one second to time. In Unity, deltaTime is the
            // measured length of the previous frame.
            deltaTime = fixedDeltaTime * _timeScale;
            time += deltaTime;
            unscaledTime += Step;
            // This copies the simulated unscaled clock rather than the real wall clock that Unity
            // reads.
            realtimeSinceStartup = unscaledTime;
            frameCount++;
        }
    }

    public static class Input
    {
        static bool _want, _held;

        internal static void SetPointer(bool down) => _want = down;

        internal static void Advance() => _held = _want;

        /// <summary>
        /// Only button 0 can ever read as held, and a change made through SetPointer shows only
        /// from the next frame, because Advance copies it at frame start. Unity reports the other
        /// mouse buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _held;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Every Scene value shares the one static root list here, so any Scene returns the same
        /// objects.
        /// </summary>
        public GameObject[] GetRootGameObjects() => SceneManager.roots.FindAll(g => !g._destroyed).ToArray();
    }

    public static class SceneManager
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        public static Scene GetActiveScene() => new Scene();
    }
}
