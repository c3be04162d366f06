// Stand-in for UnityEngine's coroutines and yield instructions (WaitForSeconds, WaitUntil, AsyncOperation, ...) and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntilTime = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) m_WaitUntilTime = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool m_Done;

        public bool isDone => m_Done;
        /// <summary>
        /// Progress jumps straight from 0 to 1, whereas Unity's progress moves between them while
        /// loading.
        /// </summary>
        public float progress => m_Done ? 1f : 0f;

        internal void Complete() { m_Done = true; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, Fixed, EndOfFrame, Routine, Async }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal Wait m_Wait;
        internal float m_Until;
        internal object m_WaitOn;
        internal bool m_Done;
        internal int m_StepFrame = -1;

        internal Coroutine() { }

        // Runs the routine until its next yield; false when it has finished.
        internal bool Step()
        {
            m_StepFrame = Time.frameCount;
            while (true)
            {
                if (m_Done) return false;
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    m_Done = true;
                    return false;
                }
                if (m_Done) return false;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { m_Done = true; return false; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case null:
                        m_Wait = Wait.NextFrame; return true;
                    case WaitForSeconds ws:
                        m_Wait = Wait.Seconds; m_Until = Time.time + ws.m_Seconds; return true;
                    case WaitForFixedUpdate _:
                        m_Wait = Wait.Fixed; return true;
                    case WaitForEndOfFrame _:
                        m_Wait = Wait.EndOfFrame; return true;
                    case Coroutine c:
                        m_Wait = Wait.Routine; m_WaitOn = c; return true;
                    case AsyncOperation op:
                        m_Wait = Wait.Async; m_WaitOn = op; return true;
                    case IEnumerator nested:
                        m_Stack.Push(nested); continue;
                    default:
                        m_Wait = Wait.NextFrame; return true;
                }
            }
        }

        internal bool Ready(Wait phase)
        {
            switch (m_Wait)
            {
                case Wait.NextFrame: return phase == Wait.NextFrame && m_StepFrame != Time.frameCount;
                case Wait.Seconds: return phase == Wait.NextFrame && m_StepFrame != Time.frameCount && Time.time >= m_Until - 1E-5f;
                case Wait.Fixed: return phase == Wait.Fixed;
                case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
                case Wait.Routine: return phase == Wait.NextFrame && m_StepFrame != Time.frameCount && ((Coroutine)m_WaitOn).m_Done;
                case Wait.Async: return phase == Wait.NextFrame && m_StepFrame != Time.frameCount && ((AsyncOperation)m_WaitOn).isDone;
            }
            return false;
        }
    }

    // The engine's list of running coroutines and Invoke timers, resumed by the frame loop.
    internal static class Scheduler
    {
        private static readonly List<Coroutine> routines = new List<Coroutine>();

        private sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
            public bool cancelled;
        }
        private static readonly List<Timer> timers = new List<Timer>();

        internal static void Reset()
        {
            foreach (var c in routines) c.m_Done = true;
            routines.Clear();
            timers.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            routines.Add(c);
            if (!c.Step()) routines.Remove(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in routines.ToArray())
                if (c.m_Owner == (object)owner && !c.m_Done && match(c))
                {
                    c.m_Done = true;
                    routines.Remove(c);
                }
        }

        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

        internal static void Resume(Coroutine.Wait phase)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.m_Done) { routines.Remove(c); continue; }
                if (c.m_Owner == null) { c.m_Done = true; routines.Remove(c); continue; }
                if (!c.Ready(phase)) continue;
                if (!c.Step()) routines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (Messages.Find(owner.GetType(), method, 0) == null)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{method} couldn't be called.");
                return;
            }
            timers.Add(new Timer { owner = owner, method = method, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var t in timers)
                if (t.owner == (object)owner && (method == null || t.method == method)) t.cancelled = true;
            timers.RemoveAll(t => t.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var t in timers)
                if (!t.cancelled && t.owner == (object)owner && (method == null || t.method == method)) return true;
            return false;
        }

        internal static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                if (t.cancelled) continue;
                if (t.owner == null) { t.cancelled = true; continue; }
                if (Time.time < t.time - 1E-5f) continue;
                if (t.repeat > 0f) t.time += t.repeat; else t.cancelled = true;
                Messages.Call(t.owner, t.method);
            }
            timers.RemoveAll(t => t.cancelled);
        }
    }
}
