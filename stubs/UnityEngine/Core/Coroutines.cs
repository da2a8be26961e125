// Stand-in for Unity's coroutine scheduler, yield instructions, AsyncOperation and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
        internal bool m_done;
        internal object m_wait;
        internal int m_waitFrame;
        internal float m_waitUntil;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_until;
                if (!wait) m_until = -1f;
                return wait;
            }
        }
    }

    /// <summary>
    /// Only the done flag exists here, with no progress, priority or completed event as Unity's
    /// AsyncOperation has.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone => m_done;
        internal void Complete() => m_done = true;
    }

    internal static class Coroutines
    {
        internal enum Phase { Update, EndOfFrame }
        static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static void Clear()
        {
            foreach (Coroutine c in s_all) c.m_done = true;
            s_all.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
            co.m_stack.Push(routine);
            s_all.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.m_wait = null;
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                if (y is Coroutine child)
                {
                    if (child.m_done) continue;
                    co.m_wait = child;
                    child.m_waiters.Add(co);
                    return;
                }
                co.m_wait = y;
                co.m_waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_waitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_all.Remove(co);
            foreach (Coroutine w in co.m_waiters.ToArray())
                if (!w.m_done && ReferenceEquals(w.m_wait, co)) Advance(w);
            co.m_waiters.Clear();
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine co in s_all.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { Kill(co); continue; }
                object w = co.m_wait;
                bool later = Time.frameCount > co.m_waitFrame;
                bool ready;
                switch (phase)
                {
                    case Phase.EndOfFrame: ready = w is WaitForEndOfFrame; break;
                    default:
                        if (w is Coroutine || w is WaitForEndOfFrame) ready = false;
                        else if (w is WaitForSeconds) ready = later && Time.time >= co.m_waitUntil;
                        else if (w is AsyncOperation op) ready = later && op.isDone;
                        else ready = later;
                        break;
                }
                if (ready) Advance(co);
            }
        }

        static void Kill(Coroutine co)
        {
            co.m_done = true;
            s_all.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_all.ToArray())
                if (ReferenceEquals(co.m_owner, owner) && match(co)) Kill(co);
        }

        internal static void StopAllOf(MonoBehaviour owner) => Stop(owner, c => true);
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour mb; public string method; public float time; public float repeat; }
        static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Clear() => s_entries.Clear();

        internal static void Add(MonoBehaviour mb, string method, float delay, float repeat)
        {
            s_entries.Add(new Entry { mb = mb, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour mb, string method) =>
            s_entries.RemoveAll(e => ReferenceEquals(e.mb, mb) && (method == null || e.method == method));

        internal static void Run()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (!s_entries.Contains(e) || e.time > Time.time) continue;
                if (e.mb.m_destroyed) { s_entries.Remove(e); continue; }
                if (e.repeat > 0f) e.time += e.repeat; else s_entries.Remove(e);
                var m = Messages.FindForArg(e.mb.GetType(), e.method, null, false);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.method + " couldn't be called."); continue; }
                Messages.Invoke(e.mb, m, null);
            }
        }
    }
}
