/*
 * Turns a touchable into a two-state toggle. Initialize registers a ButtonComponent with the touch
 * system, which then drives OnButtonDown, OnButtonUp and either OnButtonFire or OnButtonCancel.
 * SetButtonOn records m_ButtonOn and shows the matching visuals, preferring an animation on a
 * LandanoAnimatedSprite over switching a AlriLix by name, and it can swap an icon sprite as
 * well. A fire plays a sound chosen by the state before the flip, inverts m_ButtonOn and redraws.
 * Each callback stores a ButtonState on buttonCtrl, notifies observers and then resets that state
 * to Idle.
 */
using UnityEngine;

/// <summary>
/// Every touchable to respond to input must implement the <touchPublic>IButton</touchPublic> interface. Any class that implements this <touchPublic>IButton</touchPublic> interface will be notified of changes when the button is touched.
/// </summary>
public class UIToggleButton : BaseTouchable, IButton
{
    public int m_UIButtonID = 0;
    
    /// <summary>
    /// Optional - SFX to play when the button is pressed (clicked) or Toggled. m_ButtonIsDownSFX will overide this SFX while the button is down.
    /// </summary>
    public AudioClip  m_ButtonFireSFX;
    /// <summary>
    /// Optional - SFX to play when the button is down. This overrides the SFX played when the button is pressed (clicked) or toggled.
    /// </summary>
    public AudioClip  m_ButtonIsDownSFX;
    /// <summary>
    /// Clip indices passed to LandanoAnimatedSprite.Play; when that component exists they are used
    /// instead of the sprite names below.
    /// </summary>
    public int        			m_ButtonOffAnimationId = 1;
	public int        			m_ButtonOnAnimationId = 0;
	public string        		m_ButtonOnSpriteName = string.Empty;
	public string        		m_ButtonOffSpriteName = string.Empty;
    
    /// <summary>
    /// The touch priority of this IButton. Note that there is no default touch lock so if the priority is not high enough it might not be the only button touched.
    /// </summary>
    public TouchHandler.Priority    m_TouchPriority = TouchHandler.Priority.Lowest;
    /// <summary>
    /// These are copied onto the touch handler once, in Initialize; changing them afterwards has no
    /// effect on the registered handler.
    /// </summary>
    public bool m_SwallowsTouches = true;
    public bool m_UseMultiTouches = true;
    // m_ButtonOn = true denotes this button starts with button on initially
    // m_ButtonOn = false denotes this button starts will button off initially
    public bool m_ButtonOn = true;
    
    /// <summary>
    /// Secondary sprite swapped to the on or off icon name; an empty name leaves the icon
    /// unchanged.
    /// </summary>
    public AlriLix	m_IconSprite;
    public string m_ButtonOnIconSpriteName = string.Empty;
    public string m_ButtonOffIconSpriteName = string.Empty;

    /// <summary>
    /// m_UseButtonPressState enables the press preview at all, and it applies only while the button
    /// is off; m_SwitchIconOnButtonPress lets that preview swap the icon too.
    /// </summary>
    public bool m_SwitchIconOnButtonPress = false;
    public bool m_UseButtonPressState = true;

    /// <summary>
    /// Created and registered in Initialize and cleared in OnDestroy; the touch callbacks read and
    /// write its m_ButtonState.
    /// </summary>
    protected ButtonComponent       buttonCtrl;
    protected LandanoAnimatedSprite     m_AnimatedSprite;
    /// <summary>
    /// Serialized so a sprite can be assigned in the Inspector; Initialize falls back to the
    /// AlriLix on this GameObject only when this is left null.
    /// </summary>
    [SerializeField]
    protected AlriLix     m_Sprite;
    /// <summary>
    /// Guards Initialize so each instance registers with the touch system at most once.
    /// </summary>
    protected bool m_Initialized;

    protected virtual void Start()
    {
        // The check is skipped when Initialize already ran, for example through an earlier
        // SetButtonOn call from another script, so that state is not redrawn; the Initialize call
        // that follows then does nothing.
        if(!m_Initialized)
        {
            //make sure the button is set to the proper state
            SetButtonOn(m_ButtonOn);
        }
        
        Initialize();
    }

    /*!
        \BRIEF      Unregisters touch components and releases references when the object is destroyed.
     */
    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        // Unregistering stops the touch processor from calling back into a destroyed object.
        // Nulling buttonCtrl also makes CancelButton and OnButtonFire skip their ButtonComponent
        // work afterwards.
        if(buttonCtrl != null)
        {
            //if we are the [sub]component of the top most scene, unregister
            //self from the touch processor
           buttonCtrl.UnregisterTouchComponent();
           buttonCtrl = null;
        }

        m_AnimatedSprite = null;
        m_Sprite = null;
        m_ButtonFireSFX = null;
        m_ButtonIsDownSFX = null;
    }

	/// <summary>
	/// Drops every touch the handler has claimed so the current press ends without a fire, then
	/// runs the cancel visuals and notification; before Initialize it does nothing.
	/// </summary>
	public virtual void CancelButton()
	{
		if(buttonCtrl != null)
		{
			buttonCtrl.getTouchHandler().m_claimedTouches.Clear();
			OnButtonCancel ();
		}
	}
	
	public virtual void SetButtonOn(bool buttonOn)
	{
        // Resolves m_AnimatedSprite and m_Sprite before they are used, so SetButtonOn may be
        // called before Start.
        Initialize();

		//keep a record of what state we should be in
		m_ButtonOn = buttonOn;
		
        if(m_ButtonOn)
        {
            // The animated sprite takes priority. The named sprite switch is tried only when no
            // LandanoAnimatedSprite was found, and an empty name leaves the sprite as it is.
            if (m_AnimatedSprite!=null)
            {
		        m_AnimatedSprite.Play(m_ButtonOnAnimationId, false); // hide on finish = false
		    }
            else if(m_Sprite != null && m_ButtonOnSpriteName != string.Empty)
            {
                m_Sprite.SwitchSprite(m_ButtonOnSpriteName);
            }
            
            if(m_IconSprite  != null && m_ButtonOnIconSpriteName != string.Empty)
            {
                m_IconSprite.SwitchSprite(m_ButtonOnIconSpriteName);
            }
        }
        else
        {
            if (m_AnimatedSprite!=null)
            {
		        m_AnimatedSprite.Play(m_ButtonOffAnimationId, false); // hide on finish = false
		    }
            else if(m_Sprite != null && m_ButtonOffSpriteName != string.Empty)
            {
                m_Sprite.SwitchSprite(m_ButtonOffSpriteName);
            }
            
            if(m_IconSprite  != null && m_ButtonOffIconSpriteName != string.Empty)
            {
                m_IconSprite.SwitchSprite(m_ButtonOffIconSpriteName);
            }
        }
	}

    protected virtual void Initialize()
    {
        if(!m_Initialized)
        {
            m_Initialized = true;

            //register the touch component so we can respond to touches
            buttonCtrl = new ButtonComponent(this);
            buttonCtrl.RegisterTouchComponent(m_TouchPriority);
            //by default, a button swallows touches so no move handlers below us can be touched
            buttonCtrl.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
            buttonCtrl.getTouchHandler().m_HandleMultipleTouch = m_UseMultiTouches;

            // GetComponent returns null when no LandanoAnimatedSprite is attached, which makes every
            // visual update fall back to m_Sprite.
            m_AnimatedSprite = GetComponent<LandanoAnimatedSprite>();
            if(m_Sprite == null)
            {
                m_Sprite = GetComponent<AlriLix>();
            }
        }
    }

    #region IButton Members

    /*!
        \BRIEF      Called when the left mouse button is pressed down while the mouse is over the button.
    */
    public virtual bool OnButtonDown()
    {
        // When IsActive() is false, nothing changes, no observer is notified and false is
        // returned.
        if(IsActive())
        {
            // Press preview: an off button shows its on visuals while held, and OnButtonUp or
            // OnButtonCancel switch back to the off look. An on button keeps its current visuals.
            if(m_UseButtonPressState && !m_ButtonOn)
            {
                if (m_AnimatedSprite != null)
                {
                    m_AnimatedSprite.Play(m_ButtonOnAnimationId, false); // hide on finish = false
                }
                else if(m_Sprite != null && m_ButtonOnSpriteName != string.Empty)
                {
                    m_Sprite.SwitchSprite(m_ButtonOnSpriteName);
                }
                
                if(m_SwitchIconOnButtonPress && m_IconSprite  != null && m_ButtonOnIconSpriteName != string.Empty)
                {
                    m_IconSprite.SwitchSprite(m_ButtonOnIconSpriteName);
                }
            }
            
            buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonDown;
            // The lock is set on press and cleared only by OnButtonFire or OnButtonCancel;
            // OnButtonUp leaves it in place.
            IsTouchLocked = true;
            NotifyObservers(buttonCtrl.m_ButtonState);
            return true;
        }
        
        return false;
    }

    /*!
        \BRIEF      Called when the left mouse button is let up while the mouse is over the button. If 
                    the mouse was not pressed down over the button it will still recieve this message!
    */
    public virtual void OnButtonUp()
    {
        // Reverses the press preview from OnButtonDown with the off animation or sprite; an on
        // button had no preview, so nothing is switched.
        if(m_UseButtonPressState && !m_ButtonOn)
        {
            if (m_AnimatedSprite!=null)
            {
                m_AnimatedSprite.Play(m_ButtonOffAnimationId, false); // hide on finish = false
            }
            else if(m_Sprite != null && m_ButtonOffSpriteName != string.Empty)
            {
                m_Sprite.SwitchSprite(m_ButtonOffSpriteName);
            }
            
            if(m_SwitchIconOnButtonPress && m_IconSprite  != null && m_ButtonOffIconSpriteName != string.Empty)
            {
                m_IconSprite.SwitchSprite(m_ButtonOffIconSpriteName);
            }
        }
        
        buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonUp;
        NotifyObservers(buttonCtrl.m_ButtonState);
    }

    /*!
        \BRIEF      Called after the button has recieved both a <b>OnButtonDown</b> and <b>OnButtonUp</b>
                    callback. This is considered a <i>click</i> and should cause some major event or action to happen.
    */
    public virtual void OnButtonFire()
    {
        //play the FIRE SFX
        if(m_ButtonOn)
        {
            // play m_ButtonIsDownSFX or m_ButtonFireSFX (depending on whether the toggle button state is currently ocn or off.
            if(m_ButtonIsDownSFX != null)
                AudioManager.Instance.PlayUISFX(m_ButtonIsDownSFX, true);
        }
        else
        {
            // This branch runs when the button was off and is about to turn on, so only
            // m_ButtonFireSFX is considered. The on-to-off path above uses only m_ButtonIsDownSFX,
            // and a null clip plays nothing.
            if(m_ButtonFireSFX != null)
                AudioManager.Instance.PlayUISFX(m_ButtonFireSFX, true);
        }



        //toggle the m_ButtonOn bool
        m_ButtonOn = !m_ButtonOn;
		// set the button state visuals accordingly
		SetButtonOn (m_ButtonOn);
		
        // SetButtonOn has already applied the new state before observers are notified, so a
        // handler reading m_ButtonOn sees the toggled value; for example, a button that was on
        // reads false here.
        if(buttonCtrl != null)
        {
            buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonFire;
            IsTouchLocked = false;
            NotifyObservers(buttonCtrl.m_ButtonState);
        }
    }

    /*!
        \BRIEF      Called after the button has recieved a <b>OnButtonDown</b> and no other button fired, this and the <b>OnButtonUp</b>
                    callback is considered a <i>click</i> and should cause some major event or action to happen.
    */
    public virtual void OnButtonCancel()
    {
        // Applies the same off-preview rollback as OnButtonUp, followed by a Cancel notification
        // that also clears the touch lock.
        if(m_UseButtonPressState && !m_ButtonOn)
        {
            if (m_AnimatedSprite!=null)
            {
                m_AnimatedSprite.Play(m_ButtonOffAnimationId, false); // hide on finish = false
            }
            else if(m_Sprite != null && m_ButtonOffSpriteName != string.Empty)
            {
                m_Sprite.SwitchSprite(m_ButtonOffSpriteName);
            }
            
            if(m_SwitchIconOnButtonPress && m_IconSprite  != null && m_ButtonOffIconSpriteName != string.Empty)
            {
                m_IconSprite.SwitchSprite(m_ButtonOffIconSpriteName);
            }
        }
        
        buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonCancel;
        IsTouchLocked = false;
        NotifyObservers(buttonCtrl.m_ButtonState);
    }
    
    /*!
        \BRIEF  Defined by BaseTouchable so observers can be notified with a touch happens and they are the target,
                overriden here so the ButtonState can be properly set to Idle after notifying observers.
     */
    public override void NotifyObservers(object aArgs)
    {
        // Observers run while m_ButtonState still holds the event's state; after the reset, any
        // later read sees ButtonIdle until the next callback.
        base.NotifyObservers (aArgs);
        buttonCtrl.m_ButtonState = ButtonComponent.ButtonState.ButtonIdle;
    }

    #endregion
}
