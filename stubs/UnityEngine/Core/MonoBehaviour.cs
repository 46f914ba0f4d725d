// Stand-in for UnityEngine.MonoBehaviour (Unity engine, not available here): coroutines (by IEnumerator and by
// name, nested IEnumerators, yield instructions) and Invoke / InvokeRepeating / CancelInvoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_AwakeCalled;
        internal bool m_StartCalled;
        internal readonly List<Coroutine> m_RunningCoroutines = new List<Coroutine>();
        internal readonly List<InvokeCall> m_PendingInvokes = new List<InvokeCall>();

        public bool useGUILayout { get; set; } = true;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, value == null ? -1 : 1) ?? Messages.Find(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] arguments = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
            IEnumerator routine = Messages.Call(this, method, arguments) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            m_RunningCoroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in m_RunningCoroutines.Where(c => c.m_Routine == routine).ToArray())
            {
                coroutine.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in m_RunningCoroutines.Where(c => c.m_MethodName == methodName).ToArray())
            {
                coroutine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_RunningCoroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        // Invoke

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, -1f);
        }

        /// <summary>
        /// A repeatRate of zero or below gives a single call here, unlike Unity, which rejects such
        /// a rate for InvokeRepeating.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            m_PendingInvokes.Add(new InvokeCall { m_Method = method, m_Time = Time.time + time, m_RepeatRate = repeatRate });
        }

        public void CancelInvoke()
        {
            m_PendingInvokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_PendingInvokes.RemoveAll(i => i.m_Method.Name == methodName);
        }

        public bool IsInvoking()
        {
            return m_PendingInvokes.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return m_PendingInvokes.Any(i => i.m_Method.Name == methodName);
        }

        internal void RunDueInvokes()
        {
            foreach (InvokeCall call in m_PendingInvokes.ToArray())
            {
                if (m_Destroyed || !m_PendingInvokes.Contains(call) || call.m_Time > Time.time)
                {
                    continue;
                }
                if (call.m_RepeatRate > 0f)
                {
                    call.m_Time += call.m_RepeatRate;
                }
                else
                {
                    m_PendingInvokes.Remove(call);
                }
                Messages.Call(this, call.m_Method);
            }
        }

        internal sealed class InvokeCall
        {
            internal MethodInfo m_Method;
            internal float m_Time;
            internal float m_RepeatRate;
        }
    }
}
