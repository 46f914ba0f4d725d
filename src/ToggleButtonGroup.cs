using System.Collections.Generic;
using UnityEngine;

public class ToggleButtonGroup : Subject, IObserver
{
    /// <summary>
    /// The priority
    /// </summary>
    int m_Priority;

    /// <summary>
    /// Public property for setting and getting the priority
    /// </summary>
    public int Priority
    {
        get { return m_Priority; }
        set { m_Priority = value; }
    }

    /// <summary>
    /// The toggle button list to use
    /// </summary>
    public List<UIToggleButton> m_ToggleBtnList = new List<UIToggleButton>();

    /// <summary>
    /// Start function
    /// </summary>
    void Start()
    {
        RegisterToggleBtnList();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_ToggleBtnList != null)
        {
            // Clear the toggle button list
            m_ToggleBtnList.Clear();
            m_ToggleBtnList = null;
        }
    }

    /// <summary>
    /// Sets the active button given the button id.
    /// </summary>
    /// <param name="btnId">The button ID</param>
    public virtual void SetActiveButton(int btnId)
    {
        foreach (UIToggleButton btn in m_ToggleBtnList)
        {
            if (btn != null)
            {
                btn.SetButtonOn(btn.m_UIButtonID == btnId ? true : false);
            }
        }
    }

    //============================================================================================//
    //======================================= PRIVATE AND PROTECTED FUNCTIONS ====================//
    //============================================================================================//

    /// <summary>
    /// Registers this group as observer of each toggle button.
    /// </summary>
    void RegisterToggleBtnList()
    {
        foreach (UIToggleButton btn in m_ToggleBtnList)
        {
            if (btn != null)
            {
                btn.RegisterObserver(this);
            }
        }
    }

    //============================================================================================//
    //======================================= PUBLIC FUNCTIONS ==================================//
    //============================================================================================//

    /// <summary>
    /// Event issued when the subject gives a notification
    /// </summary>
    /// <param name="aSubject">Subject that has passed the notification</param>
    /// <param name="aArgs">Arguments</param>
    public virtual void OnNotify(ISubject aSubject, object aArgs)
    {
        if (aSubject is UIToggleButton && (ButtonComponent.ButtonState)aArgs == ButtonComponent.ButtonState.ButtonFire)
        {
            UIToggleButton btn = aSubject as UIToggleButton;

            SetActiveButton(btn.m_UIButtonID);

            NotifyObservers(btn.m_UIButtonID);
        }
    }
}
