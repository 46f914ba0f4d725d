/*
 * Component that is both a Subject and an observer of other Subjects, so it can take notifications
 * in OnNotify and send its own to its observers. When Start runs, it registers with every non-null
 * entry in m_SubjectsList.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubjectObserver : Subject, IObserver {

  #region Member variables.
  /// <summary>
  /// Initialized at declaration, and public so that Unity serializes it for the Inspector.
  /// </summary>
  public List<Subject> m_SubjectsList = new List<Subject>();
  #endregion

  /////////////////////////////////////////////////////////////////////////
  /// MONOBEHAVIOUR FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region MonoBehaviour functions.
  protected virtual void Start()
  {
    RegisterSubjectsList();
  }

  protected override void OnDestroy()
  {
    // The base call drops this object's own observer list before its subject list is cleared.
    base.OnDestroy();

    if (m_SubjectsList != null)
    {
      m_SubjectsList.Clear();
      m_SubjectsList = null;
    }
  }
  #endregion
  /////////////////////////////////////////////////////////////////////////
  /// PUBLIC INTERFACE FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region Public Interface functions.
  public virtual void OnNotify(ISubject subject, object args)
  {
  }
  #endregion
  /////////////////////////////////////////////////////////////////////////
  /// PRIVATE FUNCTIONS.
  /////////////////////////////////////////////////////////////////////////
  #region Private functions.
  protected virtual void RegisterSubjectsList()
  {
    foreach (Subject currSubject in m_SubjectsList)
    {
      if (null != currSubject)
      {
        currSubject.RegisterObserver(this);
      }
    }
  }

  #endregion
}
