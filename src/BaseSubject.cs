/*
 * Keeps a list of observers and calls OnNotify on each in registration order, passing m_Subject as
 * the sender so that a wrapping component can stand in for this object; an observer that is
 * already registered is not added again.
 */
using System;
using System.Collections.Generic;

public class BaseSubject : ISubject
{
  #region Member variables.
  /// <summary>
  /// The sender handed to observers: this object by default, or the wrapper given to the second
  /// constructor.
  /// </summary>
  protected ISubject m_Subject;
  protected List<IObserver> m_ObserverList = new List<IObserver>();
  #endregion

  /////////////////////////////////////////////////////////////////////////
  /// PUBLIC MEMBER FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region Public functions.
  public BaseSubject()
  {
    m_Subject = this;
  }

  public BaseSubject(ISubject subject)
  {
    m_Subject = subject;
  }


  ~BaseSubject()
  {
    m_Subject = null;
    m_ObserverList.Clear();
    m_ObserverList = null;
  }
  #endregion

  /////////////////////////////////////////////////////////////////////////
  /// PUBLIC INTERFACE FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region Public Interface functions.
  public void RegisterObserver(IObserver observer)
  {
    if (!m_ObserverList.Contains(observer))
    {
      m_ObserverList.Add(observer);
    }
  }

  public void UnregisterObserver(IObserver observer)
  {
    if (m_ObserverList != null && m_ObserverList.Contains(observer))
    {
      m_ObserverList.Remove(observer);
    }
  }

  public virtual void NotifyObservers(object args = null)
  {
    // Walks the list by index instead of enumerating it, and checks the list for null on every
    // step.
    for (var obsIdx = 0; m_ObserverList != null && obsIdx < m_ObserverList.Count; ++obsIdx)
    {
      m_ObserverList[obsIdx].OnNotify(m_Subject, args);
    }
  }
  #endregion
}
