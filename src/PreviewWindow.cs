using UnityEngine;
using System.Collections;
using TelraTia.Extensions;

public class PreviewWindow : SubjectObserver
{    
    protected const float MAXIMIZE_MINIMIZE_DURATION = 0.5f;

    // INITIAL DISPLAY CONSTANTS
    protected const float MAXIMUM_AWAKE_OPEN_WINDOW_DURATION = 5f;
    protected const float MINIMUM_AWAKE_OPEN_WINDOW_DURATION = 3f;    

    ////////////////////////////////////////////////////////////////////////////////
    // PUBLIC MEMBERS

    public UIButton m_MaxMinButton;

    // Where the Nail will be moved to if this window is maximized.
    public Transform m_MaximizedAnchor;

    // Where the Nail will be moved to if this window is minimized.
    public Transform m_MinimizedAnchor;

    public Transform m_OpenButtonAnchor;
    public Transform m_CloseButtonAnchor;

    public Transform m_ObjectToTransform;
    public Transform m_ScalingContainer;

    public AudioClip m_MaximizeAudio;
    public AudioClip m_MinimizeAudio;
    
    ////////////////////////////////////////////////////////////////////////////////
    
    protected bool m_DisableMinMaxButton;
    
    ////////////////////////////////////////////////////////////////////////////////
    // PROTECTED MEMBERS

    // Reference to the currently active Hand Controller in the scene.
    protected HandController m_HandController;

    // Current maximize/minimize state of this window.
    protected bool m_Maximized;

    ////////////////////////////////////////////////////////////////////////////////
    // PRIVATE MEMBERS

    // Determines what kind of window this is, determined by the current Hand Controller's view state.
    private enum eWindowMode
    {
        NONE,
        HAND,
        FINGER,
    }

    // Current window mode of this window.
    private eWindowMode m_CurrentWindowMode;

    // Determines if this window is maximizing or minimizing.
    private bool m_InTransition;

    // A timer used to automatically minimize this window after a few moments if window was opened automatically.
    private Timer m_MaximizeTimer;

    // Determines if we've opened this window the first time automatically.
    private bool m_MaximizedSequenceStarted;

    // A reference to the coroutine that continuously checks if VO is playing and once the VO is over, the window will minimize.
    private TelraTia.Extensions.StoppableCoroutine m_WaitForVOToFinishToMinimizeCoroutine;

    // Need to store the most recent feedback data and to queue a feedback icon update because we want it to happen in our LateUpdate
    // because this observer may have been notified of the data before the ProgressFeedbackIcon instance has finished setting up its data due
    // the the update order uncertainty between monobehaviors - this might be an issue on lower end devices only though
    private ProgressFeedbackIcon.FeedbackData m_FeedbackArgs;
    private bool m_ShouldUpdateFeedbackIcon;

    public bool IsMaximizeTimerRunning
    {
        get { return m_MaximizeTimer.IsStarted; }
    }

    public bool IsWindowMaximized
    {
        get { return m_Maximized; }
    }

    //
    // Unity Methods
    //

    protected virtual void Awake()
    {
        SetBackgroundSprite();

        // If the object to transform is unassigned, use this object.
        if (m_ObjectToTransform == null)
        {
            m_ObjectToTransform = this.transform;
        }

        m_MaximizeTimer = new Timer(0f, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        if (m_HandController != null)
        {
            m_HandController.UnregisterObserver(this);
        }     

        if (m_MaximizeTimer != null)
        {
            m_MaximizeTimer.m_OnDone = null;
            m_MaximizeTimer = null;
        }

        if (m_WaitForVOToFinishToMinimizeCoroutine != null)
        {
            m_WaitForVOToFinishToMinimizeCoroutine.Stop();
            m_WaitForVOToFinishToMinimizeCoroutine = null;
        }

        m_FeedbackArgs = null;
    }

    protected virtual void Update()
    {
        if (m_MaximizeTimer != null)
        {
            m_MaximizeTimer.Update();
        }        
    }

    private void LateUpdate()
    {
        if (m_ShouldUpdateFeedbackIcon && m_FeedbackArgs != null)
        {
            UpdateFeedbackIcon(m_FeedbackArgs);
            m_ShouldUpdateFeedbackIcon = false;
            m_FeedbackArgs = null;
        }
    }

    //
    // Methods
    //

    /*
     * Sets the hand controller and also register this object to it for notifications.
     */
    public void SetHandController(HandController handController)
    {
        if (m_HandController != null)
        {
            m_HandController.UnregisterObserver(this);
        }         

        m_HandController = handController;

        if (m_HandController != null)
        {
            m_HandController.RegisterObserver(this);

            UpdatePreviewWindow();
        }         
    }
    
    public void StartMaximizeSequence()
    {
        if (!m_MaximizedSequenceStarted)
        {
            m_MaximizedSequenceStarted = true;

            Maximize();

            m_MaximizeTimer.StartTime = Random.Range(MINIMUM_AWAKE_OPEN_WINDOW_DURATION, MAXIMUM_AWAKE_OPEN_WINDOW_DURATION) + MAXIMIZE_MINIMIZE_DURATION;
            m_MaximizeTimer.m_OnDone = Minimize;
            m_MaximizeTimer.Start();
        }        
    }

    /*
     * Moves this object from the minimized to the maximized anchor.
     */
    public virtual void Maximize()
    {        
        if (!m_Maximized)
        {
            m_Maximized = true;
            
            // For the smooth transformation, set the parents to this Game Object run transition and during the Progress Icon Canvas.
            m_MaximizedAnchor.parent = this.transform.parent;
            m_MinimizedAnchor.parent = this.transform.parent;
            m_CloseButtonAnchor.parent = this.transform.parent; 
            m_OpenButtonAnchor.parent = this.transform.parent;

            // Set the minimize/maximize button to follow the close button. 
            PersistantObjectManager.Instance.TransitionController.Reposition(m_MaxMinButton.transform, m_OpenButtonAnchor, m_CloseButtonAnchor, 0f, null, null);

            // Setup for quad in/quad out transition.  
            PersistantObjectManager.Instance.TransitionController.Reposition(m_ObjectToTransform, 
                m_MinimizedAnchor, m_MaximizedAnchor, MAXIMIZE_MINIMIZE_DURATION, null, MaximizeCompleted, 
                InterpolationAnimation.EaseInOutType.Quad);

            AudioManager.Instance.PlaySFX(m_MaximizeAudio);
        }
    }

    public virtual void MaximizeWaitForVOToMinimize()
    {
        // If VO is playing, start coroutine to wait for VO to finish and then minimize again
        if (VOController.Instance.IsVOPlaying)
        {
            Maximize();
            m_WaitForVOToFinishToMinimizeCoroutine = this.StartStoppableCoroutine(WaitForVOToFinishToMinimize(), true);
        }
    }

    /*
     * Moves this object from the maximized to the minimized anchor.
     */
    public virtual void Minimize()
    {
        if (m_Maximized)
        {
            if (m_MaximizeTimer != null)
            {
                m_MaximizeTimer.m_OnDone = null;
                m_MaximizeTimer.Stop();
            }                

            // For the smooth transformation, set the parents to this Game Object run transition and during then Progress Icon Canvas.
            m_MaximizedAnchor.parent = this.transform.parent;
            m_MinimizedAnchor.parent = this.transform.parent;
            m_CloseButtonAnchor.parent = this.transform.parent;
            m_OpenButtonAnchor.parent = this.transform.parent;

            // Set the minimize/maximize button to follow the close button. 
            PersistantObjectManager.Instance.TransitionController.Reposition(m_MaxMinButton.transform, m_CloseButtonAnchor, m_OpenButtonAnchor, MAXIMIZE_MINIMIZE_DURATION, null, null);

            // Setup for quad in/quad out transition.  
            PersistantObjectManager.Instance.TransitionController.Reposition(m_ObjectToTransform, 
                m_MaximizedAnchor, m_MinimizedAnchor, MAXIMIZE_MINIMIZE_DURATION, null, MinimizeCompleted, 
                InterpolationAnimation.EaseInOutType.Quad);

            AudioManager.Instance.PlaySFX(m_MinimizeAudio);
        }
    }
    
    /*
     * Updates the preview window based on the current hand controller's view state.
     */
    public virtual void UpdatePreviewWindow()
    {
        // Change window mode if we are not already it.
        if (m_HandController.ViewState == HandController.eViewState.HAND_VIEW)
        {
            if (m_CurrentWindowMode != eWindowMode.HAND)
            {
                ChangeToHandMode();
            }
        }
        else if (m_HandController.ViewState == HandController.eViewState.NAIL_VIEW)
        {
            if (m_CurrentWindowMode != eWindowMode.FINGER)
            {
                ChangeToFingerMode();
            }
        }        
    }

    public virtual void ResetProgressIconState(GameEnums.eNailViewActivity activityView)
    {
    }

    /// <summary>
    /// Updates the feedback icon.
    /// </summary>
    /// <param name="feedbackData">Feedback data.</param>
    /// <param name="playVOs">Should feedback play VO clues.</param>
    public virtual void UpdateFeedbackIcon(ProgressFeedbackIcon.FeedbackData feedbackData, bool playVOs = true)
    {

    }

    /// <summary>
    /// Updates the heart icons.
    /// </summary>
    /// <param name="nailActivity">Nail activity.</param>
    public virtual void UpdateHeartIcons(GameEnums.eNailViewActivity nailActivity = GameEnums.eNailViewActivity.POLISH)
    {

    }

    public virtual void ChangeNailMode(GameEnums.eNailViewActivity nailMode)
    {

    }

    public virtual Transform GetIcon(string itemID, GameEnums.eNailViewActivity activityView)
    {
        return null;
    }

    ////////////////////////////////////////////////////////////////////////////////
    // OBSERVER METHODS

    /*
     * Event that is fired when this observer is notified.
     */
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Needed because the Preview Window does not have a hard connection to the hand controller.
        if (m_HandController != null)
        {
            UpdatePreviewWindow();
        }
        
        // When button clicked.
        if (subject is UIButton && !m_DisableMinMaxButton)
        {
            if (m_MaxMinButton.IsFired(subject, args) && !m_InTransition)
            {
                m_InTransition = true;

                if (m_Maximized)
                {
                    Minimize();
                }
                else
                {
                    Maximize();    
                }
            }
        }

        if (args is ProgressFeedbackIcon.FeedbackData)
        {
            m_FeedbackArgs = (ProgressFeedbackIcon.FeedbackData)args;
            m_ShouldUpdateFeedbackIcon = true;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // PROTECTED METHODS                

    /*
     * Event that is fired when the window has completely maximized to its full rect transform size.
     */                    
    protected virtual void MaximizeCompleted()
    {
        // Check if we are still active.
        if (gameObject != null)
        {
            if (m_MaximizedAnchor != null)
            {
                // Re-parent.
                m_MaximizedAnchor.parent = this.transform;
            }

            if (m_MinimizedAnchor != null)
            {
                // Re-parent.
                m_MinimizedAnchor.parent = this.transform;
            }

            if (m_CloseButtonAnchor != null)
            {
                // Re-parent.
                m_CloseButtonAnchor.parent = this.transform;
            }

            if (m_OpenButtonAnchor != null)
            {
                // Re-parent.
                m_OpenButtonAnchor.parent = this.transform;
            }            
        }
        
        m_InTransition = false;
    }

    /*
     * Event that is fired when the window has completely minimized to its minimized rect transform size.
     */                    
    protected virtual void MinimizeCompleted()
    {
        // Set maximized state.
        m_Maximized = false;

        m_MaximizedAnchor.parent = this.transform;
        m_MinimizedAnchor.parent = this.transform;
        m_CloseButtonAnchor.parent = this.transform;
        m_OpenButtonAnchor.parent = this.transform;
        
        m_InTransition = false;
    }

    protected virtual void ChangeToHandMode()
    {
        m_CurrentWindowMode = eWindowMode.HAND;
    }

    protected virtual void ChangeToFingerMode()
    {
        m_CurrentWindowMode = eWindowMode.FINGER;
    }

    protected virtual void SetBackgroundSprite()
    {

    }

    /*
     * Coroutine to wait for VO to finish its announcement and then minimize Preview window
     */ 
    private IEnumerator WaitForVOToFinishToMinimize()
    {
        while (VOController.Instance.IsVOPlaying)
        {
            if(!m_Maximized)
            {
                break;
            }

            yield return null;
        }

        Minimize();
    }
}
