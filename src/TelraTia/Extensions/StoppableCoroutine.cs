/*
 * Runs an IEnumerator inside a wrapper coroutine started on the owner, so a handle can stop it and
 * pausing can hold it. Run steps the inner routine itself, yields each of its values to Unity and
 * sets m_IsFinished when the routine ends. Stop sets m_IsStopped, stops the stored coroutine and
 * drops both references.
 */
using System.Collections;
using UnityEngine;

namespace TelraTia.Extensions
{
    /// <summary>
    /// A coroutine run on its owner that can be stopped from outside through this handle. A pausable
    /// one does not step while PauseManager is paused. Started by MonoBehaviour.StartStoppableCoroutine.
    /// </summary>
    public class StoppableCoroutine
    {
        private MonoBehaviour m_Owner;
        private IEnumerator m_Routine;
        private Coroutine m_Coroutine;
        private bool m_IsPausable;
        private bool m_IsStopped;
        private bool m_IsFinished;

        public StoppableCoroutine(MonoBehaviour owner, IEnumerator routine, bool isPausable)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_IsPausable = isPausable;

            Coroutine coroutine = owner.StartCoroutine(Run());
            // Unity runs Run up to its first yield inside StartCoroutine, so a routine that has
            // already ended or been stopped keeps no handle.
            if (!m_IsStopped && !m_IsFinished)
            {
                m_Coroutine = coroutine;
            }
        }

        public void Stop()
        {
            m_IsStopped = true;

            if (m_Owner != null && m_Coroutine != null)
            {
                m_Owner.StopCoroutine(m_Coroutine);
            }

            m_Coroutine = null;
            m_Routine = null;
        }

        private IEnumerator Run()
        {
            while (!m_IsStopped && m_Routine != null)
            {
                // While paused, the inner routine is not advanced; the wrapper waits a frame and
                // checks again.
                if (m_IsPausable && !PauseManager.IsInstanceNull && PauseManager.Instance.IsPaused)
                {
                    yield return null;
                    continue;
                }

                if (!m_Routine.MoveNext())
                {
                    break;
                }

                yield return m_Routine.Current;
            }

            m_IsFinished = true;
            m_Coroutine = null;
        }
    }
}
