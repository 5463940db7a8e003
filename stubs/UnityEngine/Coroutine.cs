// Stand-in for the engine's coroutine types: YieldInstruction, Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil, WaitWhile.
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
        float m_WaitUntil;
        public WaitForSecondsRealtime(float time) { m_WaitUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_WaitUntil;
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

    // A running coroutine: a stack of iterators (nested IEnumerators run inside) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        object m_Wait;
        float m_ResumeTime;
        int m_StepFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines.Remove(this);
        }

        // Whether what it waits for is over in this phase of the frame.
        internal bool Ready(Phase phase)
        {
            object wait = m_Wait;
            if (wait is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (wait is WaitForFixedUpdate) return phase == Phase.FixedUpdate;
            if (phase != Phase.Update || m_StepFrame == Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.time >= m_ResumeTime;
            if (wait is Coroutine other) return other.m_Done;
            if (wait is AsyncOperation operation) return operation.isDone;
            return true;
        }

        internal void Resume(Phase phase)
        {
            if (!m_Done && Ready(phase)) Step();
        }

        // Runs the iterators until the next wait.
        internal void Step()
        {
            m_StepFrame = Time.frameCount;
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.m_Done) continue;
                m_Wait = current;
                if (current is WaitForSeconds seconds) m_ResumeTime = Time.time + seconds.m_Seconds;
                return;
            }
            if (!m_Done) Stop();
        }
    }
}
