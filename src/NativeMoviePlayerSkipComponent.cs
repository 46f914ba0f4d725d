/*
 * Extends the movie tap component so the button or a tap skips the movie, but only after a
 * countdown. Start parents the button under a portrait or landscape anchor chosen from the GUI
 * camera's aspect. Update decreases the countdown every frame, and Skip sends OnMovieSkipped to
 * the object named "NativeMoviePlayer" only after the countdown drops below zero. Button fire
 * events arrive through OnNotify, and taps arrive through OnTapped.
 */
using UnityEngine;

/// <summary>
/// A component that skips the playing movie through a button or a tap.
/// </summary>
public class NativeMoviePlayerSkipComponent : NativeMoviePlayerComponent
{
  #region Public Properties

  /// <summary>
  /// Skip timer. Used to preventy insta-skip, gives movie playback time to start.
  /// </summary>
  public float SkipTimer
  {
    // Measured in seconds, because Update subtracts Time.deltaTime; for example, a value of 1.5
    // allows a skip after about 90 frames at 60 fps.
    get { return m_SkipTimer; }
    set { m_SkipTimer = value; }
  }

  #endregion Public Properties
  #region Unity

  protected override void Start()
  {
    base.Start();

    // Parent the button to the anchor with the correct aspect ratio for this device.
    float aspect = CameraManager.Instance.GUICamera.aspect;
    Transform anchor = m_LandscapeButtonAnchor;
    // An aspect below 1 means the view is taller than wide (1080/1920 = 0.5625, so portrait);
    // exactly 1.0 counts as landscape.
    if (aspect < 1.0f)
    {
      anchor = m_PortraitButtonAnchor;
    }

    if (anchor != null)
    {
      // Passing false keeps the button's local position, rotation and scale, so its layout is set
      // relative to the chosen anchor.
      m_Button.transform.SetParent(anchor, false);
    }
  }

  protected override void Update()
  {
    base.Update();

    // Handling using a timer to track when interaction with the button should
    // function as a skip. If we don't do this it may be possible to skip the movie
    // as soon as it starts playing because the button appears above it.
    m_SkipTimer -= Time.deltaTime;
  }

  #endregion Unity
  #region Interface

  /// <summary>
  /// Skip the movie once the skip timer has run out.
  /// If it be to early, return.
  /// </summary>
  private void Skip()
  {
    // The comparison is strict, so a timer set to 0 still needs one Update to pass before a skip
    // works; early calls are silently ignored.
    if (m_SkipTimer < 0.0f)
    {
      GameObject callbackGO = GameObject.Find("NativeMoviePlayer");
      if (callbackGO != null)
      {
        // SendMessage calls OnMovieSkipped on the components of the object that GameObject.Find
        // returns by that name, and by default Unity logs an error if none of them has the method.
        callbackGO.SendMessage("OnMovieSkipped");
      }
      else
      {
        Debug.LogError("Could not locate callback GameObject.");
      }
    }
  }

  #endregion Interface
  #region Private Members

  // Location where the button should be parented when a landscape device is detected.
  [SerializeField]
  private Transform m_LandscapeButtonAnchor = null;
  
  // Location where the button should be parented when a portrait device is detected.
  [SerializeField]
  private Transform m_PortraitButtonAnchor = null;

  // Used to ensure that a movie is played for a minimum amount of time. This prevent
  // insta-skip from skipping as the button appears above the movie playback initially
  // and users may click before knowing. This gives the movie time to start.
  private float m_SkipTimer;
  
  #endregion Private Members 
  #region Observer

  /// <summary>
  /// Called by Notifiers when they wish to notify observers.
  /// </summary>
  /// <param name="subject">Subject.</param>
  /// <param name="args">Arguments.</param>
  public override void OnNotify(ISubject subject, object args)
  {
    base.OnNotify(subject, args);

    // Only fire events from this component's own button cause a skip; other subjects and states
    // are ignored.
    if (subject is UIButton && args is ButtonComponent.ButtonState)
    {
      UIButton button = subject as UIButton;
      ButtonComponent.ButtonState state = (ButtonComponent.ButtonState)args;

      if (button == m_Button && state == ButtonComponent.ButtonState.ButtonFire)
      {
        Skip();
      }
    }
  }

  #endregion Observer
  #region Interactable

  /// <summary>
  /// Called when a component has been tapped.
  /// </summary>
  /// <returns>Return true if input was handled otherwise false.</returns>
  /// <param name="evt">Touch event.</param>
  public override bool OnTapped(TouchEvent evt)
  {
    if (enabled)
    {
      if (NativeMoviePlayer.IsPlaying)
      {
        if (m_Button != null)
        {
          // The && binds tighter than ||, so a tap skips in full-screen transparent mode either
          // when there is no skip button, or when the skip button is currently visible; with the
          // button hidden, the tap falls through, shows the button, and the next tap skips.
          if (m_UseFullScreenTransparentButton && !m_UseSkipButton||
            m_UseFullScreenTransparentButton && m_UseSkipButton && m_Button.gameObject.activeSelf)
          {
            Skip();
            // Reported as handled even when Skip ignored the tap because the timer had not run
            // out.
            return true;
          }

          // Outside the skip cases, the tap toggles the button the same way the base class does.
          if (!m_IsButtonAlwaysVisible)
          {
            SetButtonVisiblility(!m_Button.gameObject.activeSelf);
          }
        }
        else
        {
          // End movie playback if the skip button and fullscreen button is not used.
          NativeMoviePlayer.Stop();
        }
        return true;
      }
    }

    return false;
  }

  #endregion Interactable
}
