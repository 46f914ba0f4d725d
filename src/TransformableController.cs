/*
 * Lets a touched object be dragged with one finger and scaled and rotated with a second, limited
 * by TransformType. Touches arrive through the ITouchable callbacks from a TouchableComponent
 * registered at the chosen priority. OnTouchBegan claims the first finger from one
 * FingerController shared by all instances. Update then pairs it with any other free finger and
 * turns their distance and angle into scale and z rotation, and OnTouchEnded releases everything
 * through Reset. A static flag lets only one instance run a gesture at a time; observers and an
 * optional m_DraggableObject receive the same start, move and end events.
 */
using TelraTia.Extensions;
using UnityEngine;

public class TransformableController : Subject, ITouchable
{
    public enum TransformType
    {
        Draggable,
        Rotatable,
        Scalable,
        All,
        None
    }

    public enum TouchStates
    {
        TouchStart,
        TouchMove,
        TouchEnd,
        TouchFail
    }

    /// <summary>
    /// Static, so all instances share one controller, created when first needed.
    /// </summary>
    private static FingerController m_FingerController = null;
    
    public float m_MinScaleRatio = 0.5f;
    public float m_MaxScaleRatio = 2.0f;
    public AudioClip m_SFXTouchBegin;
    public AudioClip m_SFXTouchEnd;
    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;
    public bool m_UseLossyScale = false;
    public bool m_SwallowsTouches = true;
    public bool m_HandleMultipleTouch = true;
    public TransformType m_Type = TransformType.All;
    public bool m_IsEnabled = true;
    /// <summary>
    /// Receives the forwarded touch callbacks; returning false from its OnTouchBegan cancels this
    /// object's gesture.
    /// </summary>
    public ITouchable m_DraggableObject;
    public bool m_UseLocalScaleAtStart = true;

    /// <summary>
    /// Object position minus touch position in x and y at touch start, so dragging keeps the grab
    /// point under the finger.
    /// </summary>
    protected Vector3 m_Offset = Vector3.zero;
    protected Vector3 m_CurrentTouchedPosition = Vector3.zero;
    /// <summary>
    /// The ratio before clamping, kept so callers can see how far a pinch went past the limits.
    /// </summary>
    protected float m_UnclampedScaleRatio = 1.0f;
    protected float m_CurrentScaleRatio = 1.0f;
    /// <summary>
    /// The scale that ratio 1 maps to, taken in Awake from lossy or local scale depending on
    /// m_UseLossyScale.
    /// </summary>
    protected Vector3 m_StartingLocalScale = Vector3.one;
    protected Camera m_Camera;
    protected FingerComponent m_FirstFinger = null;
    protected FingerComponent m_SecondFinger = null;

    private TouchableComponent m_TouchComponent;
    private float m_InitialDistance;
    private float m_InitialTheta;
    private float m_OnSecondFingerRotation;
    private float m_InitialScaleRatio = 1.0f;
    /// <summary>
    /// True while any instance runs a gesture; m_HoldsFingerController marks the instance that set
    /// it, so Reset on any other instance leaves the claim in place.
    /// </summary>
    private static bool m_FingerControllerTaken = false;
    private bool m_HoldsFingerController = false;

    public Vector3 CurrentTouchedPosition
    {
        get { return m_CurrentTouchedPosition; }
    }

    public float CurrentScaleRatio
    {
        set
        {
            // Sets the ratio directly, with no clamping, and changes neither the unclamped value
            // nor the transform.
            this.m_CurrentScaleRatio = value;
        }
        get { return this.m_CurrentScaleRatio; }
    }

    public float UnclampedScaleRatio
    {
        get { return this.m_UnclampedScaleRatio; }
    }

    public TouchableComponent TouchComponent
    {
        get { return m_TouchComponent; }
    }

    protected virtual void Awake()
    {
        if (m_UseLocalScaleAtStart)
        {
            m_StartingLocalScale = m_UseLossyScale ? transform.lossyScale : transform.localScale;
        }
    }

    protected virtual void Start()
    {
        m_TouchComponent = new TouchableComponent(this, true);
        m_TouchComponent.RegisterTouchComponent(m_TouchPriority);
        m_TouchComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
        m_TouchComponent.getTouchHandler().m_HandleMultipleTouch = m_HandleMultipleTouch;
        m_Camera = CameraManager.Instance.MainCamera;
        CreateFingerController();
        // Clears claimed touches and any finger state left from earlier use.
        ClearTouches();
    }

    protected virtual void Update()
    {
        if (m_FirstFinger != null && m_IsEnabled)
        {
            CheckForSecondFinger();

            if (IsTransformable() && m_SecondFinger != null)
            {
                float distanceBetweenFingers =
                    Vector3.Distance(m_FirstFinger.Position, m_SecondFinger.Position);
                // The ratio follows the finger spread relative to when the second finger arrived:
                // spread 2 at ratio 1, now spread 3, gives 1.5; spread 5 gives 2.5 unclamped,
                // clamped to 2 with the default limits. It is computed even when the object is not
                // scalable.
                SetClampedScaleRatio(distanceBetweenFingers / m_InitialDistance * m_InitialScaleRatio);
                if (IsScalable())
                {
                    SetTransformableScale();
                }

                if (m_FirstFinger.IsMoving(false) || m_SecondFinger.IsMoving(false))
                {
                    if (IsRotatable())
                    {
                        Vector3 direction = (m_SecondFinger.Position - m_FirstFinger.Position).normalized;
                        float theta = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                        // DeltaAngle gives the signed shortest difference, so turning the finger
                        // pair from pointing right (0) to pointing up (90) adds 90 degrees to the
                        // rotation saved when the second finger arrived.
                        float currentAngle = Mathf.DeltaAngle(m_InitialTheta, theta);
                        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,
                            transform.localEulerAngles.y, m_OnSecondFingerRotation + currentAngle);
                    }
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_TouchComponent != null)
        {
            m_TouchComponent.UnregisterTouchComponent();
            m_TouchComponent = null;
        }
    }

    public void UpdateTouchHandlerProperties()
    {
        if (m_TouchComponent != null)
        {
            m_TouchComponent.UnregisterTouchComponent();
            // Re-registering applies a changed priority; before Start there is no component yet,
            // and Start applies the fields instead.
            m_TouchComponent.RegisterTouchComponent(m_TouchPriority);
            m_TouchComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
            m_TouchComponent.getTouchHandler().m_HandleMultipleTouch = m_HandleMultipleTouch;
        }
    }

    public bool IsUsingTwoFingers()
    {
        return m_SecondFinger != null;
    }

    public void ClearTouches()
    {
        if (m_TouchComponent != null)
        {
            m_TouchComponent.getTouchHandler().m_claimedTouches.Clear();
            Reset();
        }
    }

    public void SetClampedScaleRatio(float unclampedRatio)
    {
        m_UnclampedScaleRatio = unclampedRatio;
        // With the defaults 0.5 and 2, an input of 0.3 is stored as 0.3 unclamped and 0.5 current.
        m_CurrentScaleRatio = Mathf.Clamp(m_UnclampedScaleRatio, m_MinScaleRatio, m_MaxScaleRatio);
    }

    public void SetTransformableScale()
    {
        if (m_UseLossyScale)
        {
            transform.SetLossyScale(new Vector3(m_StartingLocalScale.x * m_CurrentScaleRatio,
                m_StartingLocalScale.y * m_CurrentScaleRatio, m_StartingLocalScale.z * m_CurrentScaleRatio));
        }
        else
        {
            transform.localScale = new Vector3(m_StartingLocalScale.x * m_CurrentScaleRatio,
                m_StartingLocalScale.y * m_CurrentScaleRatio, m_StartingLocalScale.z * m_CurrentScaleRatio);
        }
    }

    public void SetTransformableScale(float unclampedRatio)
    {
        SetClampedScaleRatio(unclampedRatio);
        SetTransformableScale();
    }

    protected virtual bool IsRotatable()
    {
        return m_Type == TransformType.Rotatable || m_Type == TransformType.All;
    }

    protected virtual bool IsScalable()
    {
        return m_Type == TransformType.Scalable || m_Type == TransformType.All;
    }

    protected virtual bool IsDraggable()
    {
        return m_Type == TransformType.Draggable || m_Type == TransformType.All;
    }

    protected virtual bool IsTransformable()
    {
        return m_Type != TransformType.None;
    }

    private void Reset()
    {
        // Only the second finger is handed back here; the first finger returns to the pool when
        // FingerController sees its touch end.
        if (m_SecondFinger != null)
        {
            m_FingerController.SetFingerAvailable(m_SecondFinger);
            m_SecondFinger = null;
        }

        m_FirstFinger = null;

        if (m_HoldsFingerController)
        {
            m_FingerControllerTaken = false;
            m_HoldsFingerController = false;
        }
    }

    private void CheckForSecondFinger()
    {
        // Any free finger becomes the second, whatever touch it belongs to; its starting distance,
        // angle, scale ratio and z rotation are the baseline that Update measures against.
        if (m_FirstFinger != null && m_SecondFinger == null && m_FingerController != null && m_FingerController.FingerIsAvailable)
        {
            m_SecondFinger = m_FingerController.GetAvailableFinger();

            if (m_SecondFinger != null)
            {
                // When that touch ends, OnFingerEnded drops back to one-finger mode and the first
                // finger stays.
                m_SecondFinger.SetOnFingerEnded(OnFingerEnded);

                // Snapping first makes the baseline use the touch's current spot, not the finger's
                // last position.
                m_SecondFinger.InitPosition();

                m_InitialDistance = Vector3.Distance(m_FirstFinger.Position, m_SecondFinger.Position);
                m_InitialScaleRatio = this.m_CurrentScaleRatio;
                m_OnSecondFingerRotation = transform.localEulerAngles.z;

                Vector3 direction = (m_SecondFinger.Position - m_FirstFinger.Position).normalized;
                m_InitialTheta = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            }
        }
    }

    private void OnFingerEnded()
    {
        m_FingerController.SetFingerAvailable(m_SecondFinger);
        m_SecondFinger = null;
    }

    public bool IsTryingToScale()
    {
        return m_FirstFinger != null && m_SecondFinger != null;
    }

    #region touch callbacks

    public virtual bool OnTouchBegan(TouchEvent evt)
    {
        // Refuses when this instance already has a gesture, is disabled, or any instance holds the
        // shared flag.
        if (m_FirstFinger != null || m_IsEnabled == false || m_FingerControllerTaken)
        {
            return false;
        }

        m_FingerControllerTaken = true;
        m_HoldsFingerController = true;

        // Only x and y of this point feed the offset and the drag.
        m_CurrentTouchedPosition = m_Camera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0.0f));
        m_Offset = new Vector3(transform.position.x, transform.position.y, 0) - new Vector3(m_CurrentTouchedPosition.x, m_CurrentTouchedPosition.y, 0);

        // Unity's overloaded null check treats a destroyed controller as null, so a new one is
        // built here.
        if (m_FingerController == null)
        {
            CreateFingerController();
        }

        // Binds this touch to a finger now, because Update order across objects is not fixed and
        // the controller may not have run yet this frame.
        m_FingerController.UpdateFingers();

        // Null if the pool had no finger for this touch; dragging then follows the event position
        // instead.
        m_FirstFinger = m_FingerController.GetFinger(evt.fingerId);
        if (m_FirstFinger != null)
        {
            m_FirstFinger.InitPosition();
            CheckForSecondFinger();
        }

        bool shouldTouchesPass = true;
        if (m_DraggableObject != null)
        {
            shouldTouchesPass = m_DraggableObject.OnTouchBegan(evt);
        }

        if (!shouldTouchesPass)
        {
            // Releases the shared flag and any second finger taken above, so other objects can
            // take the touch.
            Reset();
            return false;
        }

        AudioManager.Instance.PlaySFX(m_SFXTouchBegin);
        NotifyObservers(TouchStates.TouchStart);

        return shouldTouchesPass;
    }

    public virtual void OnTouchMoved(TouchEvent evt)
    {
        if (m_IsEnabled)
        {
            var touchPoint = new Vector3(evt.position.x, evt.position.y, 0.0f);
            if (IsDraggable())
            {
                // Without a finger, the event's screen position is converted; with one, the
                // finger's tracked world position is used and the touched position is derived back
                // from it.
                if (m_FirstFinger == null)
                {
                    m_CurrentTouchedPosition = m_Camera.ScreenToWorldPoint(touchPoint);
                    transform.position = new Vector3(m_CurrentTouchedPosition.x, m_CurrentTouchedPosition.y, transform.position.z) + m_Offset;
                }
                else
                {
                    transform.position = new Vector3(m_FirstFinger.Position.x, m_FirstFinger.Position.y, transform.position.z) + m_Offset;
                    m_CurrentTouchedPosition = transform.position - m_Offset;
                }
            }

            if (IsDraggable() && m_FirstFinger == null)
            {
                m_CurrentTouchedPosition = m_Camera.ScreenToWorldPoint(touchPoint);
                transform.position = new Vector3(m_CurrentTouchedPosition.x, m_CurrentTouchedPosition.y, transform.position.z) + m_Offset;
            }

            if (m_DraggableObject != null)
            {
                m_DraggableObject.OnTouchMoved(evt);
            }

            NotifyObservers(TouchStates.TouchMove);
        }
    }

    public virtual void OnTouchEnded(TouchEvent evt)
    {
        // Recorded before Reset so the observers notified below can read where the touch ended.
        m_CurrentTouchedPosition = m_Camera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0.0f));

        if (m_SFXTouchEnd != null)
        {
            AudioManager.Instance.PlaySFX(m_SFXTouchEnd);
        }

        Reset();
        
        if (m_DraggableObject != null)
        {
            // Forwarded after Reset, so by then this object holds no fingers.
            m_DraggableObject.OnTouchEnded(evt);
        }

        NotifyObservers(TouchStates.TouchEnd);
    }

    private void CreateFingerController()
    {
        if (m_FingerController == null)
        {
            var obj = new GameObject("FingerController");
            // Parented to this object's parent, so it sits beside this object in the hierarchy and
            // goes away with that parent if the parent is destroyed.
            obj.transform.parent = transform.parent;
            m_FingerController = obj.AddComponent<FingerController>();
            // A new controller starts with no gesture claimed.
            m_FingerControllerTaken = false;
        }
    }
    #endregion
}
