/*
 * Turns finger drags on a list into scroll notifications for a BaseItemController and filters out
 * small jitters. Awake registers the controller as an observer. Start resolves the camera and
 * registers a touch component at the controller's priority. OnTouchBegan records where the touch
 * started and asks the controller whether to take it. OnTouchMoved forwards a move only once the
 * finger has gone past the tolerance or has left the collider's strip. OnTouchEnded reports the
 * end and resets both states. Each call passes this object to the controller, whose state is
 * readable through TouchState, TouchSubState and DragPositionOffSet.
 */
using UnityEngine;

public class ScrollTouchController : BaseTouchable, ITouchable
{
    public BaseItemController m_ScrollItemController = null;
    public Camera m_AssignedCamera = null;

    /// <summary>
    /// World-space gap between this object and the touch, projected at the object's depth, so the
    /// drag target keeps that gap instead of snapping the object's pivot to the finger.
    /// </summary>
    protected Vector3 m_OffSet = Vector3.zero;
    /// <summary>
    /// Screen position of the object at touch start; its z (depth) is reused to project later
    /// touches onto the object's plane.
    /// </summary>
    protected Vector3 m_ScreenPoint = Vector3.zero;
    /// <summary>
    /// Set only in OnTouchBegan, so every move measures its displacement from the start of the
    /// touch, not from the previous move.
    /// </summary>
    protected Vector3 m_LastTouchedPosition = Vector3.zero;
    protected TouchableComponent m_TouchComponent = null;

    public bool m_DraggingOutsideCancels  = true;
    public bool m_HandleMutipleTouch      = true;
    [Tooltip ("Functionality only available when HandleMultipleTouch is TRUE.")]
    public bool m_CancelPreviousTouches   = true;
    /// <summary>
    /// Compared against a world-space distance from the start point, so the units follow the
    /// camera's world scale, not pixels.
    /// </summary>
    public Vector2 m_DragDeltaTolerance   = new Vector2 (10.0f, 10.0f);
    /// <summary>
    /// Scales how far the drag target follows the finger: 1 tracks it exactly and 0.5 moves half as
    /// far.
    /// </summary>
    public float m_TouchFactor            = 1.0f;

    protected TouchStates m_TouchState;
    /// <summary>
    /// TouchFail here means that no scroll has been decided yet for the current touch.
    /// </summary>
    protected TouchSubStates m_TouchSubState    = TouchSubStates.TouchFail;

    /// <summary>
    /// Despite its name, this holds an absolute world position: the object's position at touch
    /// start, then the computed drag target.
    /// </summary>
    protected Vector3 m_DragPositionOffset = Vector3.zero;
    public Vector3 DragPositionOffSet
    {
        get { return m_DragPositionOffset; }
        set { m_DragPositionOffset = value; }
    }

    public TouchStates TouchState
    {
        get { return m_TouchState; }
    }

    public TouchSubStates TouchSubState
    {
        get { return m_TouchSubState; }
    }

    protected virtual void Awake ()
    {
        if (m_ScrollItemController != null)
        {
            RegisterObserver (m_ScrollItemController);
        }
    }

    /// <summary>
    /// The camera must be set before any touch arrives, because every projection uses it.
    /// RegisterTouchComponent reads the controller's TouchPriority, so the controller must be
    /// assigned by now.
    /// </summary>
    protected virtual void Start ()
    {
        if (m_AssignedCamera == null)
        {
            m_AssignedCamera = CameraManager.Instance.GUICamera;
        }

        RegisterTouchComponent ();
    }

    protected override void OnDestroy ()
    {
        base.OnDestroy ();

        UnregisterTouchComponent ();
        m_ScrollItemController  = null;
        m_AssignedCamera        = null;
    }

    #region ITouchable implementation 
    
    public bool OnTouchBegan (TouchEvent evt)
    {
        // check if this item can be touched
        if (m_ScrollItemController != null)
        {
            // The touch is refused while the controller is already dragging a container or has no
            // containers to scroll.
            if (m_ScrollItemController.IsItemContainerDragged || m_ScrollItemController.ItemContainers.Count == 0)
            {
                return false;
            }
        }

        m_TouchState    = TouchStates.TouchStart;
        m_TouchSubState = TouchSubStates.TouchFail;

        m_LastTouchedPosition   = m_AssignedCamera.ScreenToWorldPoint (new Vector3 (evt.position.x, evt.position.y, 0f));
        m_DragPositionOffset    = transform.position;
        m_ScreenPoint           = m_AssignedCamera.WorldToScreenPoint (transform.position);
        // Example: the object is at (2,0,0) and the touch projects to (0,0,0), which gives an
        // offset of (2,0,0) that is later added back to each drag target.
        m_OffSet                = transform.position - m_AssignedCamera.ScreenToWorldPoint (new Vector3 (evt.position.x, evt.position.y, m_ScreenPoint.z));

        if (m_ScrollItemController != null)
        {
            return m_ScrollItemController.OnTouchStart (this);
        }
        // Without a controller, the touch is never claimed.
        return false;
    }
       
    public void OnTouchMoved (TouchEvent evt)
    {
        // Once the controller is dragging a container, every move goes straight to it. Resetting
        // the sub state keeps scroll detection from deciding anything more for this touch.
        if (m_ScrollItemController != null && m_ScrollItemController.IsItemContainerDragged)
        {
            m_TouchSubState = TouchSubStates.TouchFail;
            m_ScrollItemController.OnTouchMoved (this);
            return;
        }
        
        Vector3 cursorPoint                 = new Vector3(evt.position.x, evt.position.y, m_ScreenPoint.z);
        Vector3 touchPoint                  = m_AssignedCamera.ScreenToWorldPoint (new Vector3 (evt.position.x, evt.position.y, 0.0f));
        Vector3 cursorPosition              = m_AssignedCamera.ScreenToWorldPoint (cursorPoint);
        // Example: the start is (0,0), the cursor is at (4,0), the factor is 0.5 and the offset is
        // (1,0), so the target is 0+(4-0)*0.5+1 = (3,0). The object's z is kept on the next line.
        Vector3 newPosition                 = m_LastTouchedPosition + (cursorPosition - m_LastTouchedPosition) * m_TouchFactor + m_OffSet;
        newPosition.z                       = transform.position.z;
        m_DragPositionOffset                = newPosition;
        
        bool insideCollider                 = false;

        if (m_ScrollItemController != null)
        {
            // Only touches that are undecided or already scrolling are evaluated. After
            // TouchOutside, later moves are ignored until the touch ends.
            if (m_TouchSubState == TouchSubStates.TouchFail || m_TouchSubState == TouchSubStates.TouchScroll)
            {
                insideCollider = IsTouchInsideCollider (evt);
                if (insideCollider || !m_DraggingOutsideCancels)
                {
                    bool isValidDelta   = false;
                    // This is the straight-line distance from the start, not the distance along
                    // the scroll axis. The axis check below only requires a nonzero component.
                    // Example: a vertical list with tolerance 10 and a move to (8,8) gives about
                    // 11.3 > 10, so it scrolls.
                    float dragDirection = Vector2.Distance (touchPoint, m_LastTouchedPosition);
                    Vector2 normal      = (Vector2) (touchPoint - m_LastTouchedPosition).normalized;
                    if (m_ScrollItemController.IsVertical)
                    {
                        if (normal.y > 0 || normal.y < 0)
                        {
                            isValidDelta = Mathf.Abs (dragDirection) > m_DragDeltaTolerance.y ? true : false;
                        }
                    }
                    else
                    {
                        if (normal.x > 0 || normal.x < 0)
                        {
                            isValidDelta = Mathf.Abs (dragDirection) > m_DragDeltaTolerance.x ? true : false;
                        }
                    }

                    // Below the tolerance nothing is forwarded and the state stays at TouchStart.
                    if (isValidDelta)
                    {
                        m_TouchState            = TouchStates.TouchMove;
                        m_TouchSubState         = TouchSubStates.TouchScroll;
                        m_ScrollItemController.OnTouchMoved (this);
                    }
                }
                else
                {
                    // A drag outside the strip is reported once. The sub state then blocks any
                    // further evaluation.
                    m_TouchSubState = TouchSubStates.TouchOutside;
                    m_ScrollItemController.OnTouchMoved (this);
                }
            }
        } 
    }

    public void OnTouchEnded (TouchEvent evt)
    {
        // TouchEnd lasts only for the controller's OnTouchEnd call. Both states are reset to
        // TouchFail right after it.
        m_TouchState = TouchStates.TouchEnd;
        if (m_ScrollItemController != null)
        {
            m_ScrollItemController.OnTouchEnd (this);
        }

        m_TouchState    = TouchStates.TouchFail;
        m_TouchSubState = TouchSubStates.TouchFail;
    }

    public void CancelTouches()
    {
        if (m_TouchComponent != null)
        {
            m_TouchComponent.getTouchHandler().CancelAllTouches();
        }
    }
    #endregion

    #region  touch_methods 
    public enum TouchStates
    {
        TouchStart,
        TouchMove,
        TouchEnd,
        TouchFail
    }

    public enum TouchSubStates
    {
        TouchFail,
        TouchScroll,
        TouchOutside
    }
    #endregion

    #region mutator_methods

    /// <summary>
    /// Setting m_swallowsTouches to false lets other handlers receive the same touch as well.
    /// </summary>
    protected virtual void RegisterTouchComponent()
    {
        m_TouchComponent = new TouchableComponent(this, true);
        m_TouchComponent.RegisterTouchComponent (m_ScrollItemController.TouchPriority);
        m_TouchComponent.getTouchHandler().m_swallowsTouches        = false;
        m_TouchComponent.getTouchHandler().m_HandleMultipleTouch    = m_HandleMutipleTouch;
        m_TouchComponent.getTouchHandler().m_CancelPreviousTouches  = m_CancelPreviousTouches;
    }

    protected virtual void UnregisterTouchComponent()
    {
        if (m_TouchComponent != null)
        {
            m_TouchComponent.UnregisterTouchComponent();
            m_TouchComponent = null;
        }
    }
    #endregion

    /// <summary>
    /// Only the axis across the scroll direction is tested: a vertical list checks x against the
    /// collider's screen bounds, so dragging past its top or bottom still counts as inside. A
    /// Collider is required on this object.
    /// </summary>
    protected virtual bool IsTouchInsideCollider (TouchEvent evt)
    {
        Collider cachedCollider         = GetComponent <Collider>();
        
        Vector3 maxPoint                = m_AssignedCamera.WorldToScreenPoint (cachedCollider.bounds.max);
        Vector3 minPoint                = m_AssignedCamera.WorldToScreenPoint (cachedCollider.bounds.min);

        if (m_ScrollItemController.IsVertical)
        {
            return evt.position.x >= minPoint.x && evt.position.x <= maxPoint.x ? true : false;
        }
        else
        {
            return evt.position.y >= minPoint.y && evt.position.y <= maxPoint.y ? true : false;
        }
    }
}
