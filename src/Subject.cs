/*
 * MonoBehaviour subject that hands observer bookkeeping to a BaseSubject, created on first use
 * with this component as the sender, so observers receive the Subject component itself in
 * OnNotify.
 */
using UnityEngine;


public  class Subject : MonoBehaviour,ISubject {

  #region Member variables.
  protected BaseSubject m_BaseSubject = null;
  #endregion

  protected BaseSubject BaseSubject
  {
    get
    {
      if (m_BaseSubject == null)
      {
        m_BaseSubject = new BaseSubject(this);
      }
      return m_BaseSubject;
    }
  }

  protected virtual void OnDestroy()
  {
    // After destruction the observer list is dropped; any later call through BaseSubject builds a
    // new, empty one.
    m_BaseSubject = null;
  }


/////////////////////////////////////////////////////////////////////////
/// PUBLIC INTERFACE FUNCTIONS.
/////////////////////////////////////////////////////////////////////////
    #region Public Interface functions.
  public void RegisterObserver(IObserver observer)
  {
    BaseSubject.RegisterObserver(observer);
  }

  public void UnregisterObserver(IObserver observer)
  {
    BaseSubject.UnregisterObserver(observer);
  }

  public virtual void NotifyObservers(object args = null)
  {
    BaseSubject.NotifyObservers(args);
  }
  #endregion
/////////////////////////////////////////////////////////////////////////
/// End of PUBLIC INTERFACE FUNCTIONS.
/////////////////////////////////////////////////////////////////////////
}
