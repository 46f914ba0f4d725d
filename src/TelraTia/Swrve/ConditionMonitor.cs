/*
 * Polls a set of boolean evaluators on an interval until all return true, a timeout elapses or
 * Cancel is called. Each outcome raises its own event. The evaluation timer's completion runs
 * RefreshStatus, and the timeout timer's completion stops both timers before raising
 * TimeoutElapsed. Timers advance only while UpdateTimers is subscribed to
 * UpdateRunner.UpdateCallback; Start subscribes it, and any ending unsubscribes it.
 * EvaluationInterval and TimeoutDuration are read when Start is called.
 */
using System;

namespace TelraTia.Swrve
{
  public class ConditionMonitor
  {
    public event Action Cancelled { add { m_Cancelled += value; } remove { m_Cancelled -= value; } }
    public event Action Completed { add { m_Completed += value; } remove { m_Completed -= value; } }
    public event Action TimeoutElapsed { add { m_TimeoutElapsed += value; } remove { m_TimeoutElapsed -= value; } }

    public float EvaluationInterval { get { return m_EvaluationInterval; } set { m_EvaluationInterval = value; } }
    public float TimeoutDuration { get { return m_TimeoutDuration; } set { m_TimeoutDuration = value; } }

    private event Action m_Cancelled;
    private event Action m_Completed;
    private event Action m_TimeoutElapsed;

    private Func<bool>[] m_Evaluators;

    private float m_EvaluationInterval = 0;

    private Timer m_EvaluationTimer = new Timer(0, false);
    private Timer m_TimeoutTimer = new Timer(0, false);

    /// <summary>
    /// Defaults to Single.MaxValue, so without setting TimeoutDuration the monitor effectively
    /// never times out.
    /// </summary>
    private float m_TimeoutDuration = Single.MaxValue;

    public ConditionMonitor(params Func<bool>[] evaluators)
    {
      m_Evaluators = evaluators;

      if (m_EvaluationTimer != null)
      {
        m_EvaluationTimer.m_OnDone = RefreshStatus;
      }

      if (m_TimeoutTimer != null)
      {
        // The order matters: timers stop before TimeoutElapsed handlers run, so a handler can call
        // Start again.
        m_TimeoutTimer.m_OnDone = StopTimers;
        m_TimeoutTimer.m_OnDone += OnTimeoutElapsed;
      }
    }

    ~ConditionMonitor()
    {
      m_Cancelled = null;
      m_Completed = null;
      m_Evaluators = null;
      m_TimeoutElapsed = null;
    }

    public void Start()
    {
      StartTimers();
    }

    public void Cancel()
    {
      StopTimers();
      OnCancelled();
    }

    private bool AreConditionsSatisfied()
    {
      // A null array, no evaluators or only null entries count as satisfied.
      bool result = true;

      if (m_Evaluators != null)
      {
        for (int i = 0; i < m_Evaluators.Length; i++)
        {
          var currentCondition = m_Evaluators[i];
          if (currentCondition != null)
          {
            // Uses &= rather than &&, so every evaluator runs each time. Example: true, false,
            // true gives false after all three calls.
            result &= currentCondition();
          }
        }
      }

      return result;
    }

    private void OnCancelled()
    {
      if (m_Cancelled != null)
      {
        m_Cancelled();
      }
    }

    private void OnConditionsSatisfied()
    {
      if (m_Completed != null)
      {
        m_Completed();
      }
    }

    private void OnTimeoutElapsed()
    {
      if (m_TimeoutElapsed != null)
      {
        m_TimeoutElapsed();
      }
    }

    private void RefreshStatus()
    {
      if (AreConditionsSatisfied())
      {
        // Timers stop before Completed is raised, so no further evaluation runs after completion.
        StopTimers();
        OnConditionsSatisfied();
      }
      else
      {
        if (m_EvaluationTimer != null)
        {
          // Restart the timer as m_Length could've been modified within call chain between timer's
          // start and stop
          m_EvaluationTimer.Restart();
        }
      }
    }

    private void StartTimers()
    {
      // Removing the callback manually to prevent calling it multiple times adding it again
      UpdateRunner.UpdateCallback -= UpdateTimers;
      // Update the subscribed observers on the main thread
      UpdateRunner.UpdateCallback += UpdateTimers;

      if (m_EvaluationTimer != null)
      {
        m_EvaluationTimer.Start(m_EvaluationInterval);
      }

      if (m_TimeoutTimer != null)
      {
        m_TimeoutTimer.Start(m_TimeoutDuration);
      }
    }

    private void StopTimers()
    {
      UpdateRunner.UpdateCallback -= UpdateTimers;

      if (m_EvaluationTimer != null)
      {
        m_EvaluationTimer.Stop();
      }

      if (m_TimeoutTimer != null)
      {
        m_TimeoutTimer.Stop();
      }
    }

    private void UpdateTimers()
    {
      if (m_EvaluationTimer != null)
      {
        m_EvaluationTimer.Update();
      }

      if (m_TimeoutTimer != null)
      {
        m_TimeoutTimer.Update();
      }
    }
  }

}
