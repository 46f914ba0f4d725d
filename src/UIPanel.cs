using UnityEngine;

public class UIPanel : Observer
{
    public delegate void PanelAnimationCompleteDelegate(bool isHidden);

    private const string HIDDEN_AT_START = "m_HiddenAtStart";
    private const string HIDE_ON_START = "m_HideOnStart";
    [ConditionalHide(HIDDEN_AT_START)]
    public bool m_HideOnStart = false;

    [SerializeField]
    [ConditionalHide(HIDE_ON_START)]
    protected bool m_HiddenAtStart = false;

    public Vector3 m_HiddenPositionDiff = Vector3.zero;
    public AudioClip m_SFXShow;
    public AudioClip m_SFXHide;
    public float m_AnimationDuration = 0.3f;
    public bool m_IsLocal = true;

    #region PRIVATE MEMBERS

    [SerializeField]
    InterpolationAnimation.EaseInOutType m_EaseType = InterpolationAnimation.EaseInOutType.Quad;

    // Displayed position of the panel.
    protected Vector3 m_DisplayedPosition = Vector3.zero;

    protected PanelAnimationCompleteDelegate m_PanelAnimationCompleteDelegate;

    // Interpolation Animations
    protected InterpolationAnimation m_CurrentAnimation = null;

    // Is the panel initialized?
    protected bool m_IsInitialized = false;

    // Is the panel hidden?
    protected bool m_IsHidden = false;

    #endregion

    public PanelAnimationCompleteDelegate PanelAnimationComplete
    {
        get { return m_PanelAnimationCompleteDelegate; }
        set { m_PanelAnimationCompleteDelegate = value; }
    }

    public bool IsHidden
    {
        get
        {
            return m_IsHidden;
        }
    }

    protected override void Start()
    {
        base.Start();
        Initialize();
    }

    /// <summary>	
    /// Toggles the the panel's visibility based on the bool values.
    /// </summary>
    /// <param name="display">Display the panel?</param>
    public void Toggle(bool display)
    {
        Initialize();

        if (display)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>	
    /// Shows the UIPanel and plays the show SFX
    /// </summary>	
    public virtual void Show(bool playSFX = true, bool canPause = true, bool useUnscaledTime = false)
    {
        // Initialize the panel.
        Initialize();

        // Play the show SFX if set.
        if (playSFX)
        {
            AudioManager.Instance.PlaySFX(m_SFXShow);
        }

        // Set the flag that the panel is displayed.
        m_IsHidden = false;

        Animate(m_DisplayedPosition, m_AnimationDuration, canPause, useUnscaledTime);
    }

    /// <summary>
    /// Hides the UIPanel and plays the hide SFX.
    /// </summary>
    public virtual void Hide(bool playSFX = true, bool canPause = true, bool useUnscaledTime = false)
    {
        // Initialize the panel.
        Initialize();

        // Use the animation duration as the default & do the hide.
        Hide(m_AnimationDuration, playSFX, canPause, useUnscaledTime);
    }

    /// <summary>
    /// Moves the UIPanel to its hidden position at once.
    /// </summary>
    public virtual void HideImmediate(bool stopAnimation = false)
    {
        // Initialize the panel.
        Initialize();

        if (stopAnimation
            && m_CurrentAnimation != null)
        {
            m_CurrentAnimation.StopAnimation(true);
            m_CurrentAnimation = null;
        }

        if (m_IsLocal)
        {
            gameObject.transform.localPosition = m_DisplayedPosition + m_HiddenPositionDiff;
        }
        else
        {
            gameObject.transform.position = m_DisplayedPosition + m_HiddenPositionDiff;
        }

        // Set the flag that the panel is hidden.
        m_IsHidden = true;
    }

    /// <summary>	
    /// Hides the UIPanel and plays the hide SFX
    /// </summary>	
    /// <param name="duration">The duration of the hide</param>
    public virtual void Hide(float duration, bool playSFX = true, bool canPause = true, bool useUnscaledTime = false)
    {
        // Initialize the panel.
        Initialize();

        // Play the hide SFX if set
        if (playSFX)
        {
            AudioManager.Instance.PlaySFX(m_SFXHide);
        }

        // Set the flag that the panel is hidden.
        m_IsHidden = true;

        Animate(m_DisplayedPosition + m_HiddenPositionDiff, duration, canPause, useUnscaledTime);
    }

    /// <summary>
    /// Initializes the panel positions and sets up values.
    /// </summary>
    public virtual void Initialize()
    {
        if (!m_IsInitialized)
        {
            // Set the flag that the panel is initialized.
            m_IsInitialized = true;

            // Get the displayed position depending if the panel is set to be hidden at the start.
            if (m_IsLocal)
            {
                m_DisplayedPosition = m_HiddenAtStart ? transform.localPosition - m_HiddenPositionDiff : transform.localPosition;
            }
            else
            {
                m_DisplayedPosition = m_HiddenAtStart ? transform.position - m_HiddenPositionDiff : transform.position;
            }

            // If the panel should hide on start.
            if (m_HideOnStart && !m_HiddenAtStart)
            {
                Hide(0.0f, false);
            }
            // If the panel is hidden at the start, set the flag.
            else if (m_HiddenAtStart)
            {
                m_IsHidden = true;
            }
        }
    }

    /// <summary>
    /// Animates the panel to a new position using interpolation animation.
    /// </summary>
    /// <param name="newPosition">The new position</param>
    /// <param name="duration">The duration of the animation</param>
    protected void Animate(Vector3 newPosition, float duration, bool canPause = true, bool useUnscaledTime = false)
    {
        // Stop the current animation if it is not null.
        if (m_CurrentAnimation != null)
        {
            m_CurrentAnimation.StopAnimation(true);
            m_CurrentAnimation = null;
        }

        // If the duration is not 0 and above, start the interpolation animation.
        if (duration > 0.0f)
        {
            if (m_IsLocal)
            {
                m_CurrentAnimation = InterpolationAnimation.InterpolateObject(gameObject, newPosition, transform.localEulerAngles, transform.localScale, duration, m_EaseType, InterpolationCompleteDelegate, canPause, useUnscaledTime);
            }
            else
            {
                m_CurrentAnimation = InterpolationAnimation.InterpolateObject(gameObject, newPosition, transform.eulerAngles, transform.localScale, duration, m_EaseType, InterpolationCompleteDelegate, canPause, useUnscaledTime);
            }

            m_CurrentAnimation._IsLocal = m_IsLocal;
            m_CurrentAnimation.StartAnimation();
        }
        // If the duration is 0, set the position of the panel to the new position.
        else
        {
            if (m_IsLocal)
            {
                gameObject.transform.localPosition = newPosition;
            }
            else
            {
                gameObject.transform.position = newPosition;
            }
        }
    }

    protected virtual void InterpolationCompleteDelegate(GameObject animatedObject)
    {
        m_CurrentAnimation = null;

        if (m_PanelAnimationCompleteDelegate != null)
        {
            m_PanelAnimationCompleteDelegate(m_IsHidden);
        }
    }
}
