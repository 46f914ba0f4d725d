/*
 * Turns a screen-sized tappable collider into the control surface for a playing movie: while a
 * movie plays, a tap either toggles an optional button's visibility or, with no button assigned,
 * stops the movie. Awake registers with the touch system, Start sizes the collider and applies the
 * start visibility, Update forces the button on every frame when it is always visible, and
 * OnDestroy unregisters. Subclasses override OnTapped and reuse SetButtonVisiblility.
 */
using UnityEngine;

/// <summary>
/// A simple component to play a movie from a resource.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class NativeMoviePlayerComponent : Observer, ITappable
{
  #region Public Properties

  /// <summary>
  /// Set to true to keep the button visible all of the time.
  /// </summary>
  public bool IsButtonAlwaysVisible
  {
    get { return m_IsButtonAlwaysVisible; }
    set { m_IsButtonAlwaysVisible = value; }
  }

  /// <summary>
  /// Set to true to show the button at start.
  /// </summary>
  public bool ShowButtonAtStart
  {
    get { return m_ShowButtonAtStart; }
    set
    {
      m_ShowButtonAtStart = value;
      
      // Update button view state
      if (m_Button != null)
      {
        // Applies the change at once when set after Start; a value set earlier is applied by Start
        // instead.
        SetButtonVisiblility(m_ShowButtonAtStart);
      }
    }
  }

  /// <summary>
  /// Setting this to true will platform dependently switch on the skip button.
  /// </summary>
  public bool UseSkipButton
  {
    get { return m_UseSkipButton; }
    set { m_UseSkipButton = value; }
  }

  /// <summary>
  /// Setting this to true will platform dependently switch on the touch anywhere to skip option.
  /// </summary>
  public bool UseFullScreenTransparentButton
  {
    get { return m_UseFullScreenTransparentButton; }
    set { m_UseFullScreenTransparentButton = value; }
  }

  #endregion Public Properties
  #region Unity

  /// <summary>
  /// Setup is guarded by a null check on the tappable, so calling it again never registers the
  /// component twice.
  /// </summary>
  protected virtual void Awake()
  {
    // Setup the tappable.
    Setup();
  }
  
  protected override void Start()
  {
    base.Start();
    
    // Setup the background collider
    ResizeCollider();

    // Set the native UI view 
    if (m_Button != null)
    {
      SetButtonVisiblility(m_ShowButtonAtStart);
    }
  }

  /// <summary>
  /// Re-applied every frame, so anything that hides an always-visible button is undone on the next
  /// frame.
  /// </summary>
  protected virtual void Update()
  {
    if (m_IsButtonAlwaysVisible)
    {
      // Set the native UI view 
      SetButtonVisiblility(true);
    }
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    // Unregistering also clears the field, so a second call does nothing.
    UnregisterTouches();
  }

  #endregion Unity
  #region Interface

  /// <summary>
  /// Inits the skip button.
  /// </summary>
  public void InitSkipButton()
  {
    // The is-check guarantees the following as-cast is non-null; Init receives the always-visible
    // flag.
    if ((m_Button != null) && (m_Button is NativeMoviePlayerSkipButton))
    {
      (m_Button as NativeMoviePlayerSkipButton).Init(m_IsButtonAlwaysVisible);
    }
  }

  /// <summary>
  /// Sets the visibility of both the button and its parent.
  /// </summary>
  /// <remarks>
  /// <para>Abstracted out here so that child implementations can skip the base vvisibility set.</para>
  /// </remarks>
  /// <param name="state">If set to <c>true</c> state.</param>
  protected void SetButtonVisiblility(bool state)
  {
    if (m_Button != null)
    {
      // Only the button's own GameObject is switched; its activeSelf is what OnTapped reads to
      // pick the next state.
      m_Button.gameObject.SetActiveRecursivelyPre4(state);
    }
  }

  #endregion Interface
  #region Private Members

  /// <summary>
  /// Setup this instance, Notifier comopnents and button states.
  /// </summary>
  private void Setup()
  {
    if (m_TappableComponent == null)
    {
      // Register with TouchHandler
      m_TappableComponent = new TappableComponent(this);
      // Registers at the serialized priority, which defaults to Lowest.
      m_TappableComponent.RegisterTouchComponent(m_TouchPriority);
      TouchHandler touchHandler = m_TappableComponent.getTouchHandler();
      touchHandler.m_swallowsTouches = true;
    }
  }

  /// <summary>
  /// Unregisters touchable component to touch tracker.
  /// </summary>
  private void UnregisterTouches()
  {
    if (m_TappableComponent != null)
    {
      m_TappableComponent.UnregisterTouchComponent();
      m_TappableComponent = null;
    }
  }

  /// <summary>
  /// Resizes the collider based on current screen dimensions.
  /// </summary>
  private void ResizeCollider()
  {
    BoxCollider boxCollider = gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
    if (boxCollider != null)
    {
      // Sized in pixels, once, in Start; for example, a 1080x1920 screen gives a 1080x1920x1 box,
      // and later screen changes do not resize it.
      boxCollider.size = new Vector3(Screen.width, Screen.height, 1);
    }
  }

  #endregion Private Members 
  #region Protected Members

  /// <summary>
  /// Button to present playback controls.
  /// </summary>
  [SerializeField]
  protected UIButton m_Button;

  /// <summary>
  /// Button is always visible.
  /// </summary>
  [SerializeField]
  protected bool m_IsButtonAlwaysVisible;

  /// <summary>
  /// Show button at start.
  /// </summary>
  [SerializeField]
  protected bool m_ShowButtonAtStart;
  
  /// <summary>
  /// Show the skip button.
  /// </summary>
  [SerializeField]
  protected bool m_UseSkipButton;
  
  /// <summary>
  /// Use a transparent full screen button.
  /// </summary>
  [SerializeField]
  protected bool m_UseFullScreenTransparentButton;

  /// <summary>
  /// Touch tracker.
  /// </summary>
  protected TappableComponent m_TappableComponent;

  /// <summary>
  /// The touch priority for this component.
  /// </summary>
  [SerializeField]
  protected TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;

  #endregion Protected Members
  #region Observer

  /// <summary>
  /// Called by Notifiers when they wish to notify observers.
  /// </summary>
  /// <param name="subject">Subject.</param>
  /// <param name="args">Arguments.</param>
  public override void OnNotify(ISubject subject, object args)
  {
  }

  #endregion Observer
  #region Interactable

  /// <summary>
  /// Called when a component has been tapped.
  /// </summary>
  /// <returns>Return true if input was handled otherwise false.</returns>
  /// <param name="evt">Touch event.</param>
  public virtual bool OnTapped(TouchEvent evt)
  {
    // Returns false when disabled or when no movie view is current, leaving the tap to other
    // handlers; while a movie plays the tap is always reported as handled.
    if (enabled)
    {
      if (NativeMoviePlayer.IsPlaying)
      {
        if (m_Button != null)
        {
          if (!m_IsButtonAlwaysVisible)
          {
            // Toggles the button: a visible button is hidden, and the next tap shows it again.
            SetButtonVisiblility(!m_Button.gameObject.activeSelf);
          }
        }
        else
        {
          // End movie playback if the skip button and fullscreen button is not used. 
          NativeMoviePlayer.Stop();
        }
        // Reported as handled even when an always-visible button made the tap change nothing.
        return true;
      }
    }

    return false;
  }

  #endregion Interactable
}
