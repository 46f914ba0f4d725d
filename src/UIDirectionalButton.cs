using UnityEngine;

public class UIDirectionalButton : BaseTouchable, ITouchable
{
    public bool m_SwallowsTouches = true;

    /// <summary>
    /// Handle multiple touches?
    /// </summary>
    public bool m_UseMultiTouches = true;

    public enum eDirection
    {
        NONE,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// The priority of the touches.
    /// </summary>
    public TouchHandler.Priority m_TouchPriority;

    /// <summary>
    /// The left direction button
    /// </summary>
    public UIButton m_ButtonLeft;

    /// <summary>
    /// The right direction button
    /// </summary>
    public UIButton m_ButtonRight;

    /// <summary>
    /// The touchable component.
    /// </summary>
    private TouchableComponent m_TouchableComponent;

    /// <summary>
    /// Gets the direction.
    /// </summary>
    public eDirection Direction
    {
        get
        {
            return m_CurrentDirection;
        }
    }

    /// <summary>
    /// Current direction.
    /// </summary>
    private eDirection m_CurrentDirection;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        m_TouchableComponent = new TouchableComponent(this, true);

        m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
        m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = m_UseMultiTouches;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unregister the touch component for this instance.
        if (m_TouchableComponent != null)
        {
            m_TouchableComponent.UnregisterTouchComponent();
        }
        m_TouchableComponent = null;
    }

    /// <summary>
    /// Updates the direction given the finger position.
    /// </summary>
    /// <param name="fingerPos">Finger position.</param>
    private void UpdateDirection(Vector3 fingerPos)
    {
        // Set the direction to the current
        eDirection direction = m_CurrentDirection;

        // Need to fiddle with the z value to have the default direction work correctly with the collider's bounds.
        fingerPos.z = GetComponent<Collider>().bounds.center.z;

        // If the touch is no longer in the bounds of the directional button then notify to go neutral
        if (!GetComponent<Collider>().bounds.Contains(fingerPos))
        {
            direction = eDirection.NONE;
        }
        else if (fingerPos.x < GetComponent<Collider>().bounds.center.x)
        {
            direction = eDirection.LEFT;
        }
        else
        {
            direction = eDirection.RIGHT;
        }

        Debug.Log("Dir: " + direction.ToString());

        if (direction != m_CurrentDirection)
        {
            if (direction == eDirection.LEFT)
            {
                // Setting the button down on the left direction and cancel the right direction touches
                m_ButtonLeft.OnButtonDown();
                m_ButtonRight.OnButtonCancel();
            }
            else if (direction == eDirection.RIGHT)
            {
                // Setting the button down on the right direction and cancel the left direction touches
                m_ButtonLeft.OnButtonCancel();
                m_ButtonRight.OnButtonDown();
            }
            else
            {
                m_ButtonLeft.OnButtonCancel();
                m_ButtonRight.OnButtonCancel();
            }

            m_CurrentDirection = direction;
            NotifyObservers(m_CurrentDirection);
        }
    }

    //----------------------------------------------------------//
    //                   Touch Event Functions                  //
    //----------------------------------------------------------//

    //---------------------------------------
    // OnTouchBegan()
    //---------------------------------------
    public bool OnTouchBegan(TouchEvent evt)
    {
        Vector3 worldTouchPos = CameraManager.Instance.GUICamera.ScreenToWorldPoint(evt.position);
        UpdateDirection(worldTouchPos);

        return true;
    }

    //---------------------------------------
    // OnTouchMoved()
    //---------------------------------------
    public void OnTouchMoved(TouchEvent evt)
    {
        Vector3 worldTouchPos = CameraManager.Instance.GUICamera.ScreenToWorldPoint(evt.position);
        UpdateDirection(worldTouchPos);
    }

    //---------------------------------------
    // OnTouchEnded()
    //---------------------------------------
    public void OnTouchEnded(TouchEvent evt)
    {
        if (m_CurrentDirection == eDirection.LEFT)
        {
            m_ButtonLeft.OnButtonCancel();
        }
        else if (m_CurrentDirection == eDirection.RIGHT)
        {
            m_ButtonRight.OnButtonCancel();
        }

        m_CurrentDirection = eDirection.NONE;
        NotifyObservers(m_CurrentDirection);
    }
}
