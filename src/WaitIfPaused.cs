using System;
using System.Collections;
using UnityEngine;

public class WaitIfPaused : IEnumerator
{
  private Func<bool> m_Predicate;

  private bool m_WaitForEndOfFrame;

  /// <summary>
  /// Initializes a new instance of <see cref="WaitIfPaused"/> class.
  /// </summary>
  /// <param name="waitForEndOfFrame">Wait until the end of each frame while paused</param>
  public WaitIfPaused(bool waitForEndOfFrame = false)
  {
    m_WaitForEndOfFrame = waitForEndOfFrame;
    Reset();
  }

  /// <summary>
  /// Gets the current object to wait on
  /// </summary>
  public object Current { get { return GetCurrentObject(); } }

  /// <summary>
  /// Performs an application defined action.  Called by coroutine runtime management code.
  /// </summary>
  /// <returns>Result of call to predicate function</returns>
  public bool MoveNext()
  {
    return m_Predicate();
  }

  /// <summary>
  /// Resets the predicate function
  /// </summary>
  public void Reset()
  {
    m_Predicate = ShouldKeepWaiting;
  }

  private object GetCurrentObject()
  {
    return m_WaitForEndOfFrame ? new WaitForEndOfFrame() : null;
  }

  /// <summary>
  /// Should I keep waiting because the game is paused?
  /// </summary>
  /// <returns>True while the game is paused</returns>
  private bool ShouldKeepWaiting()
  {
    return (!PauseManager.IsInstanceNull && PauseManager.Instance.IsPaused);
  }
}
