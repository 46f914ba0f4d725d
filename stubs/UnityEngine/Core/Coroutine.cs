// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine, not available here):
// WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile,
// CustomYieldInstruction and AsyncOperation, resumed by the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Waiting;
        private float m_WaitStart;
        internal bool m_Done;
        internal int m_StepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_RunningCoroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame
        {
            get { return m_Waiting is WaitForEndOfFrame; }
        }

        internal bool IsReady()
        {
            object waiting = m_Waiting;
            if (waiting is WaitForSeconds)
            {
                return Time.time - m_WaitStart >= ((WaitForSeconds)waiting).m_Seconds;
            }
            if (waiting is WaitForSecondsRealtime)
            {
                return !((WaitForSecondsRealtime)waiting).keepWaiting;
            }
            if (waiting is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)waiting).keepWaiting;
            }
            if (waiting is Coroutine)
            {
                return ((Coroutine)waiting).m_Done;
            }
            if (waiting is AsyncOperation)
            {
                return ((AsyncOperation)waiting).isDone;
            }
            return true;
        }

        // Runs the routine to its next yield (nested IEnumerators run in place).
        internal void Step()
        {
            m_StepFrame = Time.frameCount;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    StandInEngine.ReportException(exception);
                    Stop();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push((IEnumerator)current);
                    continue;
                }
                m_Waiting = current;
                m_WaitStart = Time.time;
                if (current is WaitForSecondsRealtime)
                {
                    ((WaitForSecondsRealtime)current).Begin();
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_End = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        internal void Begin()
        {
            m_End = Time.realtimeSinceStartup + waitTime;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_End < 0f)
                {
                    Begin();
                }
                return Time.realtimeSinceStartup < m_End;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;

        public event Action<AsyncOperation> completed;

        public virtual bool isDone
        {
            get { return m_IsDone; }
        }

        /// <summary>
        /// Only 0 or 1 here, unlike Unity, which reports loading progress in between and stops at
        /// 0.9 while allowSceneActivation is false.
        /// </summary>
        public virtual float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        internal void SetDone()
        {
            m_IsDone = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
