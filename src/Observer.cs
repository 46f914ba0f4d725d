/*
 * MonoBehaviour observer that, when Start runs, registers itself with every non-null Subject in
 * m_SubjectsList; subclasses override OnNotify to react to what those subjects send.
 */
using UnityEngine;
using System.Collections.Generic;

public class Observer : MonoBehaviour, IObserver
{

  #region Member variables.
  /// <summary>
  /// Public, so Unity serializes it and it can be filled in the Inspector; it may be null, and
  /// RegisterSubjectsList allows for that.
  /// </summary>
  public List<Subject> m_SubjectsList;
  #endregion

  /////////////////////////////////////////////////////////////////////////
  /// MONOBEHAVIOUR FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region MonoBehaviour functions.
  protected virtual void Start()
  {
    RegisterSubjectsList();
  }
  protected virtual void OnDestroy()
  {
    if (m_SubjectsList != null)
    {
      // Registration happens once, in Start, so subjects added to this list later are not
      // registered by this class.
      m_SubjectsList.Clear();
      m_SubjectsList = null;
    }
  }
  #endregion
  /////////////////////////////////////////////////////////////////////////
  /// PUBLIC INTERFACE FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region Public Interface functions.
  public virtual void OnNotify(ISubject aSubject, object aArgs)
  {
  }
  #endregion
  /////////////////////////////////////////////////////////////////////////
  /// PRIVATE FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region Private functions.
  protected virtual void RegisterSubjectsList()
  {
    if (m_SubjectsList != null)
    {
      foreach (Subject currSubject in m_SubjectsList)
      {
        if (null != currSubject)
        {
          currSubject.RegisterObserver(this);
        }
      }
    }
  }
  #endregion

}
