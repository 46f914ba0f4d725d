/*
 * Counts Time.deltaTime while running and, once the count reaches the length, invokes the callback
 * and stops. The owner must call Update every frame.
 */
using System;
using UnityEngine;

namespace TelraTia.Swrve
{
  [Serializable]
  public class CallbackTimer
  {
    float m_Length, m_TimerCounter;
    System.Action m_Callback;
    bool m_IsRunning;

    public CallbackTimer(float length, Action callback = null)
    {
      m_Length = length;
      m_Callback = callback;
    }

    ~CallbackTimer()
    {
      m_Callback = null;
    }

    public void Update()
    {
      if (m_IsRunning)
      {
        // Example: length 1 with deltas of 0.4 gives counts of 0.4, 0.8 and 1.2. The fourth Update
        // fires, one frame after reaching the length.
        if (m_TimerCounter < m_Length)
        {
          m_TimerCounter += Time.deltaTime;
        }
        else
        {
          if (m_Callback != null)
          {
            m_Callback();
          }

          // Runs after the callback, so the timer always ends paused with a zero count.
          Stop();
        }
      }
    }

    public void Start()
    {
      m_IsRunning = true;
    }

    public void Pause()
    {
      m_IsRunning = false;
    }

    public void Reset()
    {
      m_TimerCounter = 0;
    }

    public void Stop()
    {
      Pause();
      Reset();
    }

    public void Restart()
    {
      Reset();
      Start();
    }
  }
}
