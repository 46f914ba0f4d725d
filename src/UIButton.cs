using TelraTia.PackDefinitionModule;
using TelraTia.Telemetry;
using System.Collections.Generic;
using UnityEngine;

public interface IButton
{
    bool OnButtonDown();
    void OnButtonUp();
    void OnButtonFire();
    void OnButtonCancel();
}

public delegate void UIButtonResponse();

public class UIButton : BaseTouchable, IButton
{
    protected ButtonComponent buttonCtrl;

    /// <summary>
    /// The button's sprite used when calling SwitchSprite
    /// </summary>
    public AlriLix m_Sprite;

    public AlriLix m_IconSprite;

    public Transform m_IconObject;

    public bool m_IsPlaySFXOneShot = true;

    /// <summary>
    /// The ID of the UI button.
    /// </summary>
    public int m_UIButtonID;

    /// <summary>
    /// The sound effect that is played when the button is clicked.
    /// </summary>
    public AudioClip m_ButtonFireSFX;

    /// <summary>
    /// The sound effect that is played when the button is pressed down
    /// </summary>
    public AudioClip m_ButtonDownSFX;

    /// <summary>
    /// The button's sprite name.
    /// </summary>
    public string m_ButtonUpSpriteName = string.Empty;

    /// <summary>
    /// The button's sprite down name.
    /// </summary>
    public string m_ButtonDownSpriteName = string.Empty;

    /// <summary>
    /// The button's sprite disable name.
    /// </summary>
    public string m_ButtonDisableSpriteName = string.Empty;

    /// <summary>
    /// The sprite to enable if the button is enalbed
    /// </summary>
    public string m_IconEnableSpriteName = string.Empty;

    /// <summary>
    /// The sprite to enable if the button is disabled
    /// </summary>
    public string m_IconDisableSpriteName = string.Empty;

    [SerializeField]
    protected Vector3 m_IconObjectDownOffset = Vector3.zero;

    protected Vector3 m_IconObjectInitialPosition;

    /// <summary>
    /// The priority of the button's touches
    /// </summary>
    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;

    /// <summary>
    /// Swallow the touches to lower priority GUI widgets or game components
    /// </summary>
    public bool m_SwallowsTouches = true;

    /// <summary>
    /// Handle multiple touches?
    /// </summary>
    public bool m_UseMultiTouches = true;

    /// <summary>
    /// Cancels the previous touches on pending buttons
    /// </summary>
    public bool m_CancelPreviousTouches;

    /// <summary>
    /// If we have cancel previous touches then we need to cancel the button when the touch travels too far
    /// </summary>
    public float m_CancelThreshold;

    /// <summary>
    /// The action key associated with this button.
    /// </summary>
    public string m_ActionKey;

    public bool m_TelemetryEnabled;

    public bool m_MuteSFX;

    public bool m_IsEnabled = true;

    /// <summary>
    /// Gets the state of the button.
    /// </summary>
    public ButtonComponent.ButtonState State
    {
        get
        {
            if (buttonCtrl != null)
            {
                return buttonCtrl.m_ButtonState;
            }
            else
            {
                return ButtonComponent.ButtonState.ButtonIdle;
            }
        }
    }

    public TouchHandler.Priority TouchPriority
    {
        get { return m_TouchPriority; }
        set { SetTouchPriority(value); }
    }

    public TouchHandler TouchHandler
    {
        get
        {
            return buttonCtrl.getTouchHandler();
        }
    }

    public float CancelThreshold
    {
        get
        {
            return m_CancelThreshold;
        }
        set
        {
            m_CancelThreshold = value;
            buttonCtrl.m_CancelThreshold = m_CancelThreshold;
        }
    }

    /// <summary>
    /// Delegate to handle the button down event
    /// </summary>
    public event UIButtonResponse ButtonDownResponse;

    /// <summary>
    /// Delegate to handle the button up event
    /// </summary>
    public event UIButtonResponse ButtonUpResponse;

    /// <summary>
    /// Delegate to handle the button fired event
    /// </summary>
    public event UIButtonResponse ButtonFiredResponse;

    /// <summary>
    /// Delegate to handle the button cancel event
    /// </summary>
    public event UIButtonResponse ButtonCancelResponse;

    /// <summary>
    /// Awake method
    /// </summary>
    protected virtual void Awake()
    {
        buttonCtrl = new ButtonComponent(this);
        buttonCtrl.RegisterTouchComponent(m_TouchPriority);
        buttonCtrl.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
        buttonCtrl.getTouchHandler().m_HandleMultipleTouch = m_UseMultiTouches;
        buttonCtrl.getTouchHandler().m_CancelPreviousTouches = m_CancelPreviousTouches;
        buttonCtrl.m_CancelThreshold = m_CancelThreshold;
    }

    /// <summary>
    /// Start function
    /// </summary>
    protected virtual void Start()
    {
        if (m_IconObject != null)
        {
            m_IconObjectInitialPosition = m_IconObject.gameObject.transform.localPosition;
        }

        RefreshVisualStartState();
    }

    /// <summary>
    /// Destroy func
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (buttonCtrl != null)
        {
            buttonCtrl.UnregisterTouchComponent();
            buttonCtrl = null;
        }
    }

    /// <summary>
    /// Sets the swallow touches for the button control.
    /// </summary>
    /// <param name="swallowsTouches">Whether or not to swallow touches</param>
    public void SetSwallowsTouches(bool swallowsTouches)
    {
        if (buttonCtrl != null)
        {
            m_SwallowsTouches = swallowsTouches;
            buttonCtrl.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
        }
    }

    /// <summary>
    /// Switch the sprite of the UI Button given the name
    /// </summary>
    /// <param name="name">The name of the sprite to switch to</param>
    public virtual void SwitchSprite(string name)
    {
        if (m_Sprite != null && !string.IsNullOrEmpty(name))
        {
            m_Sprite.SwitchSprite(name);
        }
    }

    public virtual void SwitchIconSprite(string name)
    {
        // Setting the icon sprite on the button for enable/disable
        if (m_IconSprite != null && !string.IsNullOrEmpty(name))
        {
            m_IconSprite.SwitchSprite(name);
        }
    }

    /// <summary>
    /// Sets whether or not the ui button can be pressed
    /// </summary>
    /// <param name="isEnabled">Whether or not the button can be pressed</param>
    public virtual void SetEnabled(bool isEnabled)
    {
        m_IsEnabled = isEnabled;

        // Using this incase the button is enabled/disabled after it is started
        // This is an end set function for anything that happens since the start stage
        if (m_IsEnabled)
        {
            SwitchSprite(m_ButtonUpSpriteName);
            SwitchIconSprite(m_IconEnableSpriteName);
        }
        else
        {
            SwitchSprite(m_ButtonDisableSpriteName);
            SwitchIconSprite(m_IconDisableSpriteName);
        }
    }

    public virtual void RefreshVisualStartState()
    {
        // Setting the sprite here to make sure that it utilizes it if it can or switches sprites.
        if (m_Sprite == null)
        {
            m_Sprite = gameObject.GetComponentInChildren<AlriLix>();
        }

        // No point to looking to see if the button is on or off as they are defaulted to on
        if (!m_IsEnabled)
        {
            SwitchSprite(m_ButtonDisableSpriteName);
            SwitchIconSprite(m_IconDisableSpriteName);
        }
        else
        {
            SwitchSprite(m_ButtonUpSpriteName);
            SwitchIconSprite(m_IconEnableSpriteName);
        }
    }

    /// <summary>
    /// Event issued when the button is down
    /// </summary>
    /// <returns>Whether or not the UI button is ready to handle the touches</returns>
    public virtual bool OnButtonDown()
    {
        if (IsActive() && m_IsEnabled)
        {
            // Notify any Observer objects.
            buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonDown;
            m_State = BaseTouchableState.isActive;

            SwitchSprite(m_ButtonDownSpriteName);

            if (m_ButtonDownSFX != null && !m_MuteSFX)
            {
                AudioManager.Instance.PlayUISFX(m_ButtonDownSFX, m_IsPlaySFXOneShot);
            }

            if (ButtonDownResponse != null)
                ButtonDownResponse();

            NotifyObservers();

            if (m_IconObject != null)
            {
                m_IconObject.gameObject.transform.localPosition = m_IconObjectInitialPosition + m_IconObjectDownOffset;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Event issued when the button is up
    /// </summary>
    public virtual void OnButtonUp()
    {
        if (buttonCtrl != null)
        {
            // Notify any Observer objects.
            buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonUp;
        }

        if(m_IsEnabled)
            SwitchSprite(m_ButtonUpSpriteName);

        if (ButtonUpResponse != null)
            ButtonUpResponse();

        if (m_IconObject != null)
        {
            m_IconObject.gameObject.transform.localPosition = m_IconObjectInitialPosition;
        }

        NotifyObservers();
    }

    /// <summary>
    /// Event issued when the button is fired
    /// </summary>
    public virtual void OnButtonFire()
    {
        SwitchSprite(m_ButtonUpSpriteName);

        if (m_TelemetryEnabled)
        {
            string actionName = string.Empty;
            
            var telemetryContext = EllaRix.GetCurrentContext();
            if (telemetryContext != null)
            {
                actionName = telemetryContext.ContextName + ".";
            }

            actionName += name + "_Tapped";

            var lockable = GetComponent<LockableItem>();
            if (lockable != null 
                && !lockable.IsItemPackUnlocked)
            {
                var actionParams = new Dictionary<string, string>();
                actionParams["LockedItemSelected"] = lockable.ItemName;
                EllaRix.LogEvent(actionName, actionParams, false);
            }
            else
            {
                EllaRix.LogEvent(actionName, null, false);
            }
        }

        if (buttonCtrl != null)
        {
            // Notify any Observer objects.
            buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonFire;
            m_State = BaseTouchableState.isDeactive;

            if (ButtonFiredResponse != null)
                ButtonFiredResponse();

            NotifyObservers();
        }

        if (m_ButtonFireSFX != null && !m_MuteSFX)
        {
            AudioManager.Instance.PlayUISFX(m_ButtonFireSFX, m_IsPlaySFXOneShot);
        }

        if (m_IconObject != null)
        {
            m_IconObject.gameObject.transform.localPosition = m_IconObjectInitialPosition;
        }
    }

    /// <summary>
    /// Event issued when the touch has stopped
    /// </summary>
    public virtual void OnButtonCancel()
    {
        if (buttonCtrl != null)
        {
            // Notify any Observer objects.
            buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonCancel;
        }

        m_State = BaseTouchableState.isDeactive;

        if(m_IsEnabled)
            SwitchSprite(m_ButtonUpSpriteName);

        if (ButtonCancelResponse != null)
            ButtonCancelResponse();

        if (m_IconObject != null)
        {
            m_IconObject.gameObject.transform.localPosition = m_IconObjectInitialPosition;
        }

        NotifyObservers();
    }

    /// <summary>
    /// Event issued when the subject gives a notification
    /// </summary>
    /// <param name="args">Arguments</param>
    public override void NotifyObservers(object args = null)
    {
        // Notify the observers
        if (args == null || args is ButtonComponent.ButtonState)
        {
            if (buttonCtrl != null)
            {
                base.NotifyObservers(buttonCtrl.m_ButtonState);

                if (buttonCtrl != null)
                {
                    buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonIdle;
                }
            }
        }
        else
        {
            base.NotifyObservers(args);
        }
    }

    /// <summary>
    /// Cancel this button and let go of all the touches claimed.
    /// </summary>
    public void CancelButton()
    {
        if (buttonCtrl != null)
        {
            buttonCtrl.getTouchHandler().m_claimedTouches.Clear();
            OnButtonCancel();
        }
    }

    /// <summary>
    /// Whether this button has been fired
    /// </summary>
    public bool IsFired(ISubject subject, object args)
    {
        return (subject as UIButton) == this && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonFire;
    }

    /// <summary>
    /// Whether this button has been pressed down
    /// </summary>
    public bool IsDown(ISubject subject, object args)
    {
        return (subject as UIButton) == this && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonDown;
    }

    /// <summary>
    /// Whether this button has been released
    /// </summary>
    public bool IsUp(ISubject subject, object args)
    {
        return (subject as UIButton) == this && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonUp;
    }

    /// <summary>
    /// Event issued when the touch to this button has 
    /// been cancelled
    /// </summary>
    public bool IsCanceled(ISubject subject, object args)
    {
        return (subject as UIButton) == this && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonCancel;
    }

    private void SetTouchPriority(TouchHandler.Priority priority)
    {
        m_TouchPriority = priority;

        if (buttonCtrl != null)
        {
            TouchHandler th = buttonCtrl.getTouchHandler();
            if (th != null)
            {
                th.priority = priority;
            }
        }
    }
}

/// <summary>
/// Handy extension methods for UIButton
/// </summary>
public static class UIButtonExtensions
{
    /// <summary>
    /// Whether the button has been fired
    /// </summary>
    public static bool IsFired(this UIButton self, ISubject subject, object args)
    {
        return (subject as UIButton) == self && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonFire;
    }

    /// <summary>
    /// Whether the button has been pressed down
    /// </summary>
    public static bool IsDown(this UIButton self, ISubject subject, object args)
    {
        return (subject as UIButton) == self && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonDown;
    }

    /// <summary>
    /// Whether the button has been released
    /// </summary>
    public static bool IsUp(this UIButton self, ISubject subject, object args)
    {
        return (subject as UIButton) == self && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonUp;
    }

    /// <summary>
    /// Event issued when the touch to this button has 
    /// been cancelled
    /// </summary>
    public static bool IsCanceled(this UIButton self, ISubject subject, object args)
    {
        return (subject as UIButton) == self && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonCancel;
    }
}
