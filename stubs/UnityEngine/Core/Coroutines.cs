// Stand-in for the Unity engine's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitUntil, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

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
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    // An operation that finishes later. Subclasses either call Complete() or override Poll() to check their work;
    // the frame loop polls every live operation each frame so that completed fires.
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        event Action<AsyncOperation> m_Completed;
        protected float m_Progress;

        public AsyncOperation() { EngineLoop.Track(this); }

        public bool isDone { get { if (!m_IsDone) Poll(); return m_IsDone; } }
        public float progress { get { if (!m_IsDone) Poll(); return m_IsDone ? 1f : m_Progress; } }
        /// <summary>
        /// Stored only and never read here; in Unity it sets the order in which pending async
        /// operations are carried out.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        protected internal virtual void Poll() { }
        protected internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Completed?.Invoke(this);
        }
    }

    // A Resources.LoadAsync request: the asset is loaded at once and handed over on the next frame.
    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;
        readonly int m_Frame = Time.frameCount;
        internal ResourceRequest(Object asset) { m_Asset = asset; }
        public Object asset => m_Asset;
        protected internal override void Poll() { if (Time.frameCount > m_Frame) Complete(); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_WaitUntilTime;
        internal bool m_Done;
        int m_LastFrame = -1;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner; m_Routine = routine; m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(owner, routine, methodName);
            owner.m_Coroutines.Add(c);
            EngineLoop.s_Coroutines.Add(c);
            c.Step(false);
            return c;
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        // Whether the current wait is over (endOfFrame: called from the end-of-frame pass).
        bool Ready(bool endOfFrame)
        {
            switch (m_Wait)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= m_WaitUntilTime;
                case Coroutine c: return !endOfFrame && c.m_Done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        // Runs the routine until its next yield when its wait is over.
        internal void Step(bool endOfFrame)
        {
            if (m_Done) return;
            if (m_Stack.Count == 0) { Stop(); return; }
            if (!endOfFrame && m_LastFrame == Time.frameCount) return;
            if (m_Wait != null || endOfFrame) { if (!Ready(endOfFrame)) return; }
            m_Wait = null;
            m_LastFrame = Time.frameCount;
            while (m_Stack.Count > 0)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!more) { m_Stack.Pop(); continue; }
                var yielded = top.Current;
                if (yielded is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (yielded is WaitForSeconds w) m_WaitUntilTime = Time.time + w.m_Seconds;
                m_Wait = yielded as YieldInstruction;
                return;
            }
            Stop();
        }
    }
}
