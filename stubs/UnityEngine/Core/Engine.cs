// The host side of the engine stand-in (not a Unity API): the frame loop that the example and the tests
// drive. One Step is one frame: pending scene load, Start, FixedUpdate, Update, coroutines and invokes
// due, LateUpdate, end-of-frame coroutines, deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Start, Update, Fixed, EndOfFrame }

        internal class PendingInvoke
        {
            public string method;
            public float due;
            public float rate;
        }

        private static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
        private static readonly HashSet<MonoBehaviour> s_Invokers = new HashSet<MonoBehaviour>();
        private static string s_PendingScene;
        private static int s_FixedSteps;
        internal static string ActiveSceneName = "";

        /// <summary>The frame length Run uses.</summary>
        public static float DefaultDeltaTime = 0.02f;

        internal static void Register(MonoBehaviour mb) => s_Invokers.Add(mb);

        internal static void ScheduleDestroy(Object obj, float delay) => s_Destroys.Add((obj, Time.time + delay));

        internal static void RequestScene(string name) => s_PendingScene = name;

        /// <summary>Runs frames until the given number of seconds has passed (unscaled, so a paused game still ends).</summary>
        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - 1e-4f;
            while (Time.unscaledTime < end) Step(DefaultDeltaTime);
        }

        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.unscaledTime += deltaTime;
            // realtimeSinceStartup moves only by each step's deltaTime here, not by the wall clock
            // as in Unity, so WaitForSecondsRealtime follows the simulated frames.
            Time.realtimeSinceStartup += deltaTime;
            Time.time += Time.deltaTime;

            if (s_PendingScene != null) LoadPendingScene();

            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!mb || mb.m_Started || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Lifecycle.Call(mb, "Start");
            }

            // All fixed steps that fit in the elapsed scaled time run, with no cap; Unity limits a
            // frame's catch-up through Time.maximumDeltaTime, so one long Step here can run many
            // more FixedUpdate calls than Unity would.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                s_FixedSteps++;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
                Time.inFixedTimeStep = false;
                Time.deltaTime = dt;
            }

            Call("Update");
            RunCoroutines(Phase.Update);
            RunInvokes();
            Call("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            RunDestroys();
        }

        /// <summary>Destroys every object and forgets the scene, pending work and game time (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.All.ToList())
                if (go && go.transform.parent == null) go.DestroyNow();
            GameObject.All.Clear();
            s_Destroys.Clear();
            s_Invokers.Clear();
            s_PendingScene = null;
            ActiveSceneName = "";
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            Time.ResetClock();
        }

        private static void Call(string message)
        {
            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
                if (mb && mb.m_Started && mb.isActiveAndEnabled) Lifecycle.Call(mb, message);
        }

        private static void LoadPendingScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            var old = SceneManagement.SceneManager.GetActiveScene();
            foreach (var go in GameObject.All.ToList())
                if (go && go.transform.parent == null && !go.m_DontDestroy) go.DestroyNow();
            ActiveSceneName = name;
            var scene = SceneManagement.SceneManager.GetActiveScene();
            SceneManagement.SceneManager.RaiseLoaded(old, scene);
        }

        private static void RunDestroys()
        {
            var due = s_Destroys.Where(d => d.due <= Time.time).ToList();
            foreach (var d in due)
            {
                s_Destroys.Remove(d);
                if (d.obj) d.obj.DestroyNow();
            }
        }

        private static void RunInvokes()
        {
            foreach (var mb in s_Invokers.ToList())
            {
                if (!mb) { s_Invokers.Remove(mb); continue; }
                foreach (var inv in mb.m_Invokes.Where(i => i.due <= Time.time).ToList())
                {
                    if (!mb || !mb.m_Invokes.Contains(inv)) continue;
                    if (inv.rate < 0) mb.m_Invokes.Remove(inv);
                    else inv.due += Math.Max(inv.rate, 1e-4f);
                    if (inv.rate >= 0 && !mb.isActiveAndEnabled) continue;
                    Lifecycle.Invoke(mb, Lifecycle.Find(mb.GetType(), inv.method, 0), null);
                }
            }
        }

        private static void RunCoroutines(Phase phase)
        {
            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
                foreach (var co in mb.m_Coroutines.ToList())
                    if (mb && !co.m_Stopped && !co.m_Done) RunCoroutineStep(co, phase);
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            // A yield waits at least until the next frame (or the next fixed step), as in Unity.
            bool nextFrame = Time.frameCount > co.m_WaitFrame;
            switch (co.m_Wait)
            {
                case null: return phase == Phase.Update && nextFrame;
                case WaitForSeconds _: return phase == Phase.Update && nextFrame && Time.time >= co.m_WaitUntil - 1e-5f;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed && s_FixedSteps > co.m_WaitFixedStep;
                case Coroutine other: return phase == Phase.Update && (other.m_Done || other.m_Stopped);
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                case IEnumerator _: return true;
                default: return phase == Phase.Update && nextFrame;
            }
        }

        internal static void RunCoroutineStep(Coroutine co, Phase phase)
        {
            if (phase != Phase.Start && !Ready(co, phase)) return;
            co.m_Wait = null;
            while (co.m_Stack.Count > 0 && !co.m_Stopped)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex, co.m_Owner);
                    co.m_Done = true;
                    break;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting) continue;
                    co.m_Stack.Push(cy);
                    co.m_Wait = null;
                    co.m_WaitFrame = Time.frameCount;
                    return;
                }
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                co.m_WaitFixedStep = s_FixedSteps;
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            co.m_Done = true;
            co.m_Owner?.m_Coroutines.Remove(co);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static bool inFixedTimeStep { get; internal set; }

        internal static void ResetClock()
        {
            // realtimeSinceStartup keeps running: it counts since the process started.
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
