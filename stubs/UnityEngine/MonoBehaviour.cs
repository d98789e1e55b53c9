// Stand-in for UnityEngine's MonoBehaviour, its messages, coroutines and Invoke (Unity engine is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableSent;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            methods[(type, name, args)] = found;
            return found;
        }

        /// <summary>Calls a message method by name if the script has one; an exception is logged as Unity does.</summary>
        internal bool Send(string message, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), message, args.Length);
            if (m == null) return false;
            try { m.Invoke(this, args); }
            catch (TargetInvocationException e) { EngineLoop.Log(e.InnerException.ToString()); }
            return true;
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (isEnabled && !onEnableSent && !destroyed && gameObject.activeInHierarchy)
            {
                onEnableSent = true;
                Send("OnEnable");
            }
        }

        /// <summary>OnDisable (only after an OnEnable); stopCoroutines when the object goes inactive.</summary>
        internal void Disable(bool stopCoroutines)
        {
            if (onEnableSent)
            {
                onEnableSent = false;
                Send("OnDisable");
            }
            if (stopCoroutines) StopAllCoroutines();
        }

        internal void Kill()
        {
            if (destroyed) return;
            if (awoken) Send("OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
            destroyed = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                EngineLoop.Log("StartCoroutine on '" + name + "', which is switched off: the coroutine does not run");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineLoop.coroutines) if (co.owner == this) co.finished = true;
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Timer { owner = this, method = methodName, due = Time.now + time, seq = EngineLoop.seq++ });
        }

        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(t => t.owner == this); }

        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Exists(t => t.owner == this && t.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator, with MoveNext returning keepWaiting;
    /// this one is no enumerator and is only polled through keepWaiting in Coroutine.Ready.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledNow + time; }
        public override bool keepWaiting { get { return !EngineLoop.Due(until, Time.unscaledNow); } }
    }

    /// <summary>A running coroutine: resumes when what it yielded is over, from a later frame on.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object wait;
        private int frame;
        private double resumeAt;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready()
        {
            if (finished || Time.frameCount <= frame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return EngineLoop.Due(resumeAt, Time.now);
                case CustomYieldInstruction cy: Net.Await(cy); return !cy.keepWaiting;
                case Networking.UnityWebRequestAsyncOperation op: Net.Await(op); return op.webRequest.isDone;
                case Coroutine co: return co.finished;
                // Null and any other yielded value, an IEnumerator included, resumes the routine
                // on a later frame; Unity would run a yielded IEnumerator as a nested coroutine
                // and wait for it, which does not happen here.
                default: return true;
            }
        }

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                EngineLoop.Log(e.ToString());
                more = false;
            }
            if (!more) { finished = true; return; }
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds w) resumeAt = Time.now + w.seconds;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
