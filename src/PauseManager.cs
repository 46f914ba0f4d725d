/*
 * Pauses and resumes the game through one lazily created instance. Pause first freezes sprites,
 * animations, tweens and audio across the scene and records what it stopped, then calls PauseBegin
 * on every registered PausableComponent. Resume calls PauseEnd on them, clears the flag and
 * restarts only what was recorded. A hidden GameObject that survives scene loads forwards Unity's
 * application pause events, so sending the app to the background pauses the game too. Both calls
 * return early when the game is already in the requested state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseManager
{
  #region Member Variables
  private bool isPaused = false;
  private bool m_IsPausedOnFocusLost = false;

  // private
  private List<PausableComponent> m_ListenersList = new List<PausableComponent>();
  private List<LandanoAnimatedSprite> m_AnimatedSpritesPlaying = new List<LandanoAnimatedSprite>();
  private List<iTween> m_TweensPlaying = new List<iTween>();
  private List<InterpolationAnimation> m_InterpolationAnimationsPlaying = new List<InterpolationAnimation>();
  private List<Animation> m_AnimationsPlaying = new List<Animation>();



  // private static variables
  private static PauseManager m_Instance = null;

  private PauseManager() 
  {
    // Init relies on the constructor setting m_Instance, since it discards the result of new.
    m_Instance = this;
    GameObject forwarderObject = new GameObject("PauseManager");
    // The forwarder object survives scene loads, so application pause events keep arriving after
    // level changes.
    Object.DontDestroyOnLoad(forwarderObject);
    forwarderObject.AddComponent<ApplicationPauseForwarder>();
  }

  private class ApplicationPauseForwarder : MonoBehaviour
  {
    void OnApplicationPause(bool paused)
    {
      if (!PauseManager.IsInstanceNull)
        PauseManager.Instance.OnApplicationPause(paused);
    }
  }
  #endregion Member Variables
  /////////////////////////////////////////////////////////////////////////
  /// PROPERTIES
  /////////////////////////////////////////////////////////////////////////
  #region Properties
  public bool IsPaused
  {
    get { return isPaused; }
  }

  public static PauseManager Instance
  {
    get
    {
      // Reading Instance creates the manager if needed; code that must not create one checks
      // IsInstanceNull first.
      PauseManager.Init();
      return m_Instance;
    }
  }

  public static bool IsInstanceNull
  {
    get { return m_Instance == null; }
  }
  #endregion Properties

  ~PauseManager()
  {
    for (int index = 0; index < m_ListenersList.Count; ++index)
      m_ListenersList[index] = null;

    ClearAll();
    m_ListenersList = null;
    m_Instance = null;
  }

  public static void Init()
  {
    if (null == m_Instance)
    {
      new PauseManager();
    }
  }

  public void ClearAll()
  {
    m_ListenersList.Clear();
  }

  public void Pause()
  {
    if (isPaused)
      return;

    OnPrePause();

    isPaused = true;
    foreach (PausableComponent currListener in m_ListenersList)
    {
      if (currListener != null)
        currListener.PauseBegin();
    }
  }

  void OnApplicationPause(bool paused)
  {
    if (paused)
    {
      // Remembers whether the game was already paused before the app lost focus. Example: the game
      // is paused by a menu and the app is then backgrounded, so the flag is true and Pause
      // returns early; on return Resume is skipped and the game stays paused. If the game was not
      // paused before, the flag is false and returning resumes it.
      m_IsPausedOnFocusLost = isPaused;
      Pause();
    }
    else
    {
      if (!m_IsPausedOnFocusLost)
      {
        Resume();
      }
    }
  }

  
  
  public void Resume()
  {
    if (!isPaused)
      return;

    foreach (PausableComponent currListener in m_ListenersList)
    {
      if (currListener != null)
        currListener.PauseEnd();
    }
    isPaused = false;

    OnPostResume();
  }
  
  public void RegisterListener(PausableComponent listenerObj)
  {
    // Duplicates are not filtered, so a component registered twice gets PauseBegin and PauseEnd
    // twice.
    m_ListenersList.Add(listenerObj);
  }

  public void UnregisterListener(PausableComponent listenerObj)
  {
    m_ListenersList.Remove(listenerObj);
  }

  private void OnPrePause()
  {
    // Find All the animated sprites
    LandanoAnimatedSprite[] AnimatedSprites = Object.FindObjectsOfType(typeof(LandanoAnimatedSprite)) as LandanoAnimatedSprite[];
    foreach (LandanoAnimatedSprite currAnimatedSprite in AnimatedSprites)
    {
      // Only playing sprites are paused and recorded, so resuming does not start sprites that were
      // already stopped before the pause.
      if (currAnimatedSprite.IsPlaying)
      {
        currAnimatedSprite.Pause();
        m_AnimatedSpritesPlaying.Add(currAnimatedSprite);
      }
    }


    Animation[] AnimationsList = Object.FindObjectsOfType(typeof(Animation)) as Animation[];
    foreach (Animation currAnimation in AnimationsList)
    {
      if (currAnimation.isPlaying)
      {
        // Disabling the Animation component freezes it; OnPostResume re-enables the same recorded
        // components.
        currAnimation.enabled = false;
        m_AnimationsPlaying.Add(currAnimation);
      }

    }

    iTween[] tweens = Object.FindObjectsOfType(typeof(iTween)) as iTween[];
    foreach (iTween currTween in tweens)
    {
      if (currTween.isRunning)
      {
        iTween.Pause(currTween.gameObject);
        m_TweensPlaying.Add(currTween);
      }
    }

    InterpolationAnimation[] InterpolationAnims = Object.FindObjectsOfType(typeof(InterpolationAnimation)) as InterpolationAnimation[];
    foreach (InterpolationAnimation currInterpolationAnim in InterpolationAnims)
    {
      // Unlike the other kinds, every InterpolationAnimation found is paused and recorded,
      // whatever its current state.
      currInterpolationAnim.Pause(true);
      m_InterpolationAnimationsPlaying.Add(currInterpolationAnim);
    }

    AudioManager.Instance.PauseSFX();
    AudioManager.Instance.PauseAllLoopingSFX();
    AudioManager.Instance.PauseVOSFX();
  }

  private void OnPostResume()
  {
    // Resume Animations
    foreach (LandanoAnimatedSprite animatedSprites in m_AnimatedSpritesPlaying)
    {
      // Objects destroyed while the game was paused compare equal to null in Unity and are
      // skipped.
      if (animatedSprites != null)
      {
        animatedSprites.Resume();
      }
    }
    m_AnimatedSpritesPlaying.Clear();

    foreach (Animation animations in m_AnimationsPlaying)
    {
      if (animations != null)
      {
        animations.enabled = true;
      }
    }
    m_AnimationsPlaying.Clear();

    foreach (iTween tweens in m_TweensPlaying)
    {
      if (tweens != null)
      {
        iTween.Resume(tweens.gameObject);
      }
    }
    m_TweensPlaying.Clear();

    foreach (InterpolationAnimation animations in m_InterpolationAnimationsPlaying)
    {
      if (animations != null)
      {
        animations.Pause(false);
      }
    }
    m_InterpolationAnimationsPlaying.Clear();

    // Unpause audio
    if (!AudioManager.IsInstanceNull)
    {
      AudioManager.Instance.ResumeSFX();
      AudioManager.Instance.PlayAllLoopingSFX();
      AudioManager.Instance.ResumeVOSFX();
    }
  }
}
