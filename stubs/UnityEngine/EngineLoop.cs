// Stand-in for the Unity engine's player loop: a fixed 30-frames-a-second step that calls the
// script messages, resumes coroutines, runs the frame hooks of the other stand-ins, and applies
// destroys and scene loads at the end of the frame. The start program and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();

        /// <summary>Runs once a frame after the scripts' Update and the coroutines (tweens, animations, ads).</summary>
        public static event Action FrameUpdate;
        /// <summary>Runs at the very end of a frame (one-frame input states are cleared here).</summary>
        public static event Action FrameEnd;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed).ToList();
        public static IEnumerable<GameObject> RootObjects() => SceneObjects().Where(o => o.transform.parent == null);

        /// <summary>Destroys every object and clears time, scenes and the stand-ins' state, for a fresh boot.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            Time.Reset();
            QuitRequested = false;
            SceneManagement.SceneManager.Reset();
            Resources.ClearCache();
            Input.Reset();
            ResetHooks?.Invoke();
        }
        /// <summary>The other stand-ins clear their own state here.</summary>
        public static event Action ResetHooks;

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.Advance();
            foreach (var mb in Behaviours().Where(b => !b.started).ToList())
            {
                if (!Live(mb) || mb.started) continue;
                mb.started = true;
                Messages.Send(mb, "Start");
            }
            foreach (var mb in Behaviours().ToList())
                if (Live(mb) && mb.started) Messages.Send(mb, "Update");
            ResumeCoroutines(false);
            FrameUpdate?.Invoke();
            ResumeCoroutines(true);
            SceneManagement.SceneManager.ProcessPendingLoad();
            ProcessDestroyQueue();
            FrameEnd?.Invoke();
        }

        /// <summary>True while something is about to happen: a scene load, a tween, or a coroutine that waits a frame or a short time.</summary>
        /// <summary>With only given, just the coroutines of those scripts and a scene load count.</summary>
        public static bool Busy(float horizon, Func<MonoBehaviour, bool> only = null)
        {
            if (SceneManagement.SceneManager.LoadPending) return true;
            if (only == null && BusyHooks != null && BusyHooks.GetInvocationList().Any(h => ((Func<bool>)h)())) return true;
            return Behaviours().Where(b => only == null || only(b)).Any(b => b.coroutines.Any(c => c.IsWaitingShort(horizon) && !(c.waitingOn is CustomYieldInstruction)));
        }
        public static event Func<bool> BusyHooks;

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        internal static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(o => !o.destroyed).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(m => !m.destroyed);

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var mb in Behaviours().ToList())
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && !mb.destroyed && mb.gameObject.activeInHierarchy && co.Ready(endOfFrame)) co.Resume();
        }

        /// <summary>Awake and OnEnable for a component that has just become part of an active object.</summary>
        internal static void Activate(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Awaken(mb);
                if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnEnable");
            }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Messages.Send(mb, "Awake");
        }

        internal static void PropagateActive(GameObject go, bool active)
        {
            if (go.isAsset) return;
            foreach (var c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active) Activate(mb);
                else
                {
                    if (mb.enabled && mb.awoken) Messages.Send(mb, "OnDisable");
                    foreach (var co in mb.coroutines.ToList()) co.Stop();
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) PropagateActive(child.gameObject, active);
        }

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        static void ProcessDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time + 1e-5f).ToList();
            foreach (var d in due) { destroyQueue.Remove(d); if (!d.obj.destroyed) DestroyNow(d.obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) PropagateActive(go, false);
                    DestroyTree(go);
                    go.transform.DetachForDestroy();
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnDisable");
                        foreach (var co in mb.coroutines.ToList()) co.Stop();
                        if (mb.awoken) Messages.Send(mb, "OnDestroy");
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.awoken) Messages.Send(mb, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationQuit...) to every live script that defines it.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in Behaviours().ToList())
                if (Live(mb)) Messages.Send(mb, message, args);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime => EngineLoop.FrameTime;

        internal static void Advance()
        {
            unscaledDeltaTime = EngineLoop.FrameTime;
            deltaTime = EngineLoop.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
