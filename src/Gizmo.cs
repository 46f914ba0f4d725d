/*
 * Base component for temporary debug shapes drawn through Unity's gizmo callbacks; subclasses
 * override Draw and supply only the geometry. Start wires up a hide timer and, when auto-destroy
 * is on, starts a timer whose completion destroys the whole GameObject. Update ticks both timers.
 * OnDrawGizmos calls Draw unless the gizmo is hidden or the current camera is in the ignored list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gizmo : MonoBehaviour
{
    protected bool m_IsHidden = false;
    protected Color m_Color;
    protected Timer m_HideTimer = new Timer(0, false);

    protected Timer m_AutoDestroyTimer = new Timer(0, false);
    protected bool m_IsAutoDestroy = true;
    protected float m_AutoDestroyDelay = 1.0f;

    /// <summary>
    /// Static, so a camera added here suppresses every gizmo of every subclass for that camera.
    /// </summary>
    protected static List<Camera> m_IgnoredCameras = new List<Camera>();

    #region Getters/Setters
    public bool IsAutoDestroy
    {
        get { return m_IsAutoDestroy; }
        set { m_IsAutoDestroy = value; }
    }

    public float AutoDestroyDelay
    {
        get { return m_AutoDestroyDelay; }
        set { m_AutoDestroyDelay = value; }
    }

    public Color Color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }

    public static List<Camera> IgnoredCameras
    {
        get { return m_IgnoredCameras; }
    }
    #endregion

    #region Unity's functions

    protected virtual void Start ()
    {
        m_HideTimer.IsHandlingPauseManager = true;
        m_HideTimer.m_OnDone = delegate()
            {
                m_IsHidden = false;
            };

        // The flag and the delay are read here once, so set them before Start runs; the delay is
        // passed by value, so later changes don't reach the running timer.
        if(m_IsAutoDestroy)
        {
            m_AutoDestroyTimer.IsHandlingPauseManager = true;
            m_AutoDestroyTimer.m_OnDone = delegate()
                {
                    DestroyGizmo();
                };
            m_AutoDestroyTimer.Start(m_AutoDestroyDelay);
        }
    }

    protected virtual void Update ()
    {
        if(m_IsAutoDestroy)
        {
            m_AutoDestroyTimer.Update();
        }

        m_HideTimer.Update();
    }

    /// <summary>
    /// Clears the done callbacks so they no longer reference this component, then drops both
    /// timers.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if(m_AutoDestroyTimer != null)
        {
            m_AutoDestroyTimer.m_OnDone = null;
            m_AutoDestroyTimer = null;
        }

        if(m_HideTimer != null)
        {
            m_HideTimer.m_OnDone = null;
            m_HideTimer = null;
        }
    }

    protected virtual void OnDrawGizmos()
    {
        if(m_IsHidden == false && m_IgnoredCameras.Contains(Camera.current) == false)
        {
            Draw();
        }
    }

    #endregion

    /// <summary>
    /// Drawing resumes only when the hide timer's done callback clears the flag.
    /// </summary>
    public void Hide(float hiddenTime = 0.5f)
    {
        m_IsHidden = true;
        m_HideTimer.Start(hiddenTime);
    }

    public void DestroyGizmo()
    {
        Destroy(gameObject);
    }

    protected virtual void Draw() { }
}
