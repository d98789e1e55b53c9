// Stand-in for Unity's player loop and UnityEngine.Time; EngineLoop is the stand-in's driver, not Unity API.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        internal static double now, unscaledNow;
        public static float time { get { return (float)now; } }
        /// <summary>The loop's unscaled clock (simulated, so runs are repeatable).</summary>
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Stand-in driver for the Unity player loop; not part of Unity's API.</summary>
    public static class EngineLoop
    {
        internal sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public Action action;
            public bool realtime;
            public double due;
            public long seq;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        private static readonly List<Timer> timers = new List<Timer>();
        internal static long seq;

        /// <summary>Every line a stand-in prints.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Root objects in creation order.</summary>
        public static List<GameObject> Roots { get { return roots; } }

        /// <summary>One frame: time, pending Start, Update, coroutines, Invokes, timers.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.unscaledNow += deltaTime;
            Time.now += Time.deltaTime;

            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && !b.destroyed && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in live)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) b.Send("Update");

            coroutines.RemoveAll(c => c.finished);
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready()) co.Step();

            invokes.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (Timer t in invokes.FindAll(t => Due(t.due, Time.now)))
            {
                if (!invokes.Remove(t)) continue;
                if (!t.owner.Send(t.method))
                    Log("Invoke: " + t.owner.GetType().Name + " has no method " + t.method + " to call");
            }

            timers.Sort((a, b) => a.seq.CompareTo(b.seq));
            foreach (Timer t in timers.FindAll(t => Due(t.due, t.realtime ? Time.unscaledNow : Time.now)))
            {
                timers.Remove(t);
                try { t.action(); }
                catch (Exception e) { Log(e.ToString()); }
            }
        }

        /// <summary>True when a clock has reached a due time (a hair of slack for summed frame times).</summary>
        internal static bool Due(double due, double clock) { return clock >= due - 1e-5; }

        /// <summary>Frames of at most step seconds until that much unscaled time has passed.</summary>
        public static void Run(float seconds, float step = 0.1f)
        {
            double left = seconds;
            while (left > 1e-5)
            {
                float dt = (float)Math.Min(step, left);
                Frame(dt);
                left -= dt;
            }
        }

        /// <summary>Calls action once after that many seconds of scaled (or, if realtime, unscaled) time.</summary>
        public static void After(float seconds, bool realtime, Action action)
        {
            double now = realtime ? Time.unscaledNow : Time.now;
            timers.Add(new Timer { action = action, realtime = realtime, due = now + seconds, seq = seq++ });
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script, as when the app goes to or leaves the background.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken) b.Send("OnApplicationPause", paused);
        }

        /// <summary>Forgets every object, timer and coroutine; Time back to 0, timeScale 1.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots) go.Forget();
            foreach (MonoBehaviour b in behaviours) b.destroyed = true;
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            timers.Clear();
            Time.deltaTime = 0;
            Time.now = Time.unscaledNow = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
        }

        /// <summary>First object with that name, active or not, depth-first over Roots.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in roots)
            {
                GameObject found = GameObject.Search(root, name, false);
                if (found != null) return found;
            }
            return null;
        }
    }
}
