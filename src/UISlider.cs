/*
 * Maps touches and min/max button presses onto a ratio clamped to 0..1 between two bound
 * transforms, moves the slider handle to match, and notifies observers with the value interpolated
 * between m_MinValue and m_MaxValue. Awake registers the touch component, wires the button
 * responses, caches the bounds in this object's local space and applies the initial ratio. Every
 * change, whether from Ratio, CurrentValue, the buttons or touches, goes through SetRatio, which
 * depends on the bounds cached in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UISlider : SubjectObserver, ITouchable
{
    public UIButton m_MinButton;

    public Transform m_MinBound;

    public float m_MinValue = 0.0f;

    public UIButton m_MaxButton;

    public Transform m_MaxBound;

    public float m_MaxValue = 1.0f;

    public float m_ValueVelocity = 0.4f;

    public Transform m_Slider;

    public Camera m_Camera;

    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;

    public bool m_SwallowsTouches = true;

    public float m_InitialRatio = 0.5f;

    public bool m_IsHorizontal = true;

    /// <summary>
    /// Handle multiple touches?
    /// </summary>
    public bool m_UseMultiTouches = true;

    protected float m_Ratio = 0.5f;

    public float Ratio
    {
        get
        {
            return m_Ratio;
        }
        set
        {
            SetRatio(value);
        }
    }

    protected float m_CurrentValue = 0.5f;

    public float CurrentValue
    {
        get
        {
            return m_CurrentValue;
        }
        set
        {
            // Inverts the lerp in SetRatio: with min 0 and max 10, a value of 2.5 gives a ratio of
            // 0.25.
            SetRatio((value - m_MinValue) / (m_MaxValue - m_MinValue));
        }
    }

    protected TouchableComponent m_TouchableComponent = null;

    protected Vector3 m_MinLocalPosition;

    protected Vector3 m_MaxLocalPosition;

    protected float m_DistanceBetweenMinMax;

    protected virtual void Awake()
    {
        m_TouchableComponent = new TouchableComponent(this, true);

        m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
        m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = m_UseMultiTouches;

        if (m_Camera == null)
        {
            m_Camera = CameraManager.Instance.GUICamera;
        }

        if (m_MinButton != null && m_MaxButton != null)
        {
            // Each down response nudges the ratio by m_ValueVelocity scaled by frame time, e.g.
            // 0.4 * 0.016 = 0.0064 per call.
            m_MinButton.ButtonDownResponse += () =>
            {
                SetRatio(Ratio - (m_ValueVelocity * Time.deltaTime));
            };
            m_MaxButton.ButtonDownResponse += () =>
            {
                SetRatio(Ratio + (m_ValueVelocity * Time.deltaTime));
            };
            m_SubjectsList.Add(m_MinButton);
            m_SubjectsList.Add(m_MaxButton);
        }

        // Bounds are stored in this object's local space so they compare directly with touches
        // converted the same way in UpdateRatio; only the x or y axis counts towards the distance.
        m_MinLocalPosition = transform.InverseTransformPoint(m_MinBound.transform.position);
        m_MaxLocalPosition = transform.InverseTransformPoint(m_MaxBound.transform.position);
        m_DistanceBetweenMinMax = m_IsHorizontal ? Mathf.Abs(m_MinLocalPosition.x - m_MaxLocalPosition.x) : Mathf.Abs(m_MinLocalPosition.y - m_MaxLocalPosition.y);

        SetRatio(m_InitialRatio);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy(); if (m_TouchableComponent != null)
        {
            m_TouchableComponent.UnregisterTouchComponent();
            m_TouchableComponent = null;
        }
    }

    protected virtual void SetRatio(float ratio)
    {
        // Clamping pins out-of-range input at an end, e.g. 1.3 becomes 1 and the value becomes
        // m_MaxValue.
        m_Ratio = Mathf.Clamp01(ratio);
        m_CurrentValue = Mathf.Lerp(m_MinValue, m_MaxValue, m_Ratio);
        Vector3 newLocalPosition;
        if (m_IsHorizontal)
        {
            // The off-axis coordinate is zeroed and the handle's local z kept, then the point is
            // taken back to world space below.
            newLocalPosition = new Vector3(Mathf.Lerp(m_MinLocalPosition.x, m_MaxLocalPosition.x, m_Ratio), 0, m_Slider.transform.localPosition.z);
        }
        else
        {
            newLocalPosition = new Vector3(0, Mathf.Lerp(m_MinLocalPosition.y, m_MaxLocalPosition.y, m_Ratio), m_Slider.transform.localPosition.z);
        }

        Vector3 newWorldPosition = transform.TransformPoint(newLocalPosition);
        m_Slider.transform.position = newWorldPosition;
        NotifyObservers(m_CurrentValue);
    }

    #region TOUCH EVENTS

    public virtual bool OnTouchBegan(TouchEvent evt)
    {
        UpdateRatio(evt);
        return true;
    }

    public virtual void OnTouchMoved(TouchEvent evt)
    {
        UpdateRatio(evt);
    }

    /// <summary>
    /// Ending a touch leaves the ratio where the last touch put it.
    /// </summary>
    public virtual void OnTouchEnded(TouchEvent evt)
    {
    }

    protected virtual void UpdateRatio(TouchEvent evt)
    {
        Vector3 worldTouchPos = m_Camera.ScreenToWorldPoint(evt.position);
        Vector3 localTouchPos = transform.InverseTransformPoint(worldTouchPos);
        if (m_IsHorizontal)
        {
            // Measured from the min bound: with min x -2 and distance 4, a touch at x 1 gives (1 +
            // 2) / 4 = 0.75; touches on the far side of the min bound give negative ratios that
            // SetRatio clamps to 0.
            SetRatio((localTouchPos.x - m_MinLocalPosition.x) / m_DistanceBetweenMinMax);
        }
        else
        {
            SetRatio((localTouchPos.y - m_MinLocalPosition.y) / m_DistanceBetweenMinMax);
        }
    }

    #endregion
}
