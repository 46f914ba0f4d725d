/*
 * Ties an IPausable owner to PauseManager: the constructor checks the owner and registers this
 * component with the manager, whose Pause and Resume then call PauseBegin and PauseEnd, which
 * forward to the owner's OnPause and OnResume and record the paused state.
 */
using UnityEngine;

public class PausableComponent
{
  protected IPausable m_PausableObj;
  protected bool      m_isPaused = false;
  protected string    m_identifier = string.Empty;

  public PausableComponent(object owner)
  {
    CreatePauseComponent(owner);
  }

  public PausableComponent(object aOwner, string aIdentifier)
  {
    m_identifier = aIdentifier;
    CreatePauseComponent(aOwner);
  }

  ~PausableComponent()
  {
    m_PausableObj = null;
  }
  
  public void Unregister()
  {
    // Checking IsInstanceNull first avoids creating a PauseManager just to unregister from it,
    // because Instance creates one on demand.
    if (!PauseManager.IsInstanceNull)
    {
      PauseManager.Instance.UnregisterListener(this);
    }

    if(null != m_PausableObj)
    {
      m_PausableObj = null;
    }
  }

  public void PauseBegin()
  {
    m_PausableObj.OnPause();
    m_isPaused = true;
  }

  public void PauseEnd()
  {
    m_PausableObj.OnResume();
    m_isPaused = false;
  }

  public bool IsPaused()
  {
    return m_isPaused;
  }
  

  public string GetIdentifier()
  {
    return m_identifier;
  }

  protected void CreatePauseComponent(object owner)
  {
    if (!(owner is IPausable))
    {
      throw new UnityException("GameObject must implement a PausableInterface to use a PausableComponent.");
    }
    m_PausableObj = owner as IPausable;
    m_isPaused = false;
    PauseManager.Instance.RegisterListener(this);
  }

  public override string ToString()
  {
    return m_PausableObj.ToString();
  }
};
