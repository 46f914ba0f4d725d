/*
 * Scrolls a content object along one axis inside the viewport defined by this object's
 * BoxCollider, driven by touch drags and a decelerating fling after release. Both objects'
 * colliders supply the extents. MoveWithDelta moves the content and snaps it back when an edge
 * would leave a gap, while Refresh pushes the viewport's edge positions into clip shaders on every
 * renderer under the content. Update runs the fling, refreshes when the viewport moves and
 * reclamps when the content's bounds change. Observers receive a TouchPhase on touch begin and end
 * and on every move.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableView : Subject, ITouchable
{
    /// <summary>
    /// Cap on drag speed in units per second, applied in either direction.
    /// </summary>
    const float kMaxSpeed = 300.0f;
    /// <summary>
    /// Release speed above which the content keeps moving on its own.
    /// </summary>
    const float kAutoMoveSpeedTrigger = 50f;
    /// <summary>
    /// Distance a touch must travel along the scroll axis before dragging starts; smaller moves do
    /// nothing.
    /// </summary>
    const float kMouvementTrigger = 10f;
    /// <summary>
    /// Squared in Update, giving a deceleration of 400 units per second per second during a fling.
    /// </summary>
    const float kAcceleration = 20.0f;
    public GameObject m_ScrollingObject;
    public bool m_IsClipBoxToScreen = false;
    public Transform m_ParentRoot = null;
    /// <summary>
    /// Enabled buttons in this list are cancelled once a touch turns into a drag, so scrolling
    /// across a button does not press it.
    /// </summary>
    public List<UIButton> m_ButtonsToCancelOnMove = new List<UIButton>();
    protected TouchableComponent m_TouchableComponent;
    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;
    public bool m_IsVertical = true;
    public bool m_HandleMultiTouches = true;
    /// <summary>
    /// Names looked up with Shader.Find; when a name is not found, materials keep their existing
    /// shader, though the clip positions are still set.
    /// </summary>
    public string m_VerticalClipShader = "TelraTia/Clip Height Alpha";
    public string m_HorizontalClipShader = "TelraTia/Clip Width Alpha";
    public string m_VerticalTextClipShader = "TelraTia/Clipped Height 3D Text Shader";
    public string m_HoriontalTextClipShader = "TelraTia/Clipped Width 3D Text Shader";
    BoxCollider m_BoxCollider ;
    /// <summary>
    /// World extents of the content's collider and the offset of its bounds centre from the
    /// content's pivot; every content edge position is derived from both.
    /// </summary>
    Vector3 m_ScrollingObjectHalfSize;
    Vector3 m_ScrollingObjectBoundCenter;
    Vector2 m_LastTouchPosition;
    float m_LastTouchTime;
    bool m_IsDragging;
    float m_DragSpeed;
    bool m_IsAutoMoving;
    /// <summary>
    /// Viewport position at the last Refresh, used to detect that it moved and that the clip
    /// positions are stale.
    /// </summary>
    Vector3 m_LastPosition;

    protected virtual void Start()
    {
        m_TouchableComponent = new TouchableComponent(this, true);
        m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = false;
        m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = m_HandleMultiTouches;

        // The cast yields null when the collider is not a BoxCollider; Refresh and the snap
        // methods then return without doing anything.
        m_BoxCollider = GetComponent<Collider>() as BoxCollider;
        // Content bounds must be read before snapping because the snap position is computed from
        // them; the content starts aligned to the top or left edge.
        UpdateBoundingBox();
        SnapTopOrLeft();
        Shader clipShader = Shader.Find(m_IsVertical ? m_VerticalClipShader : m_HorizontalClipShader);
        Shader clipTextShader = Shader.Find(m_IsVertical ? m_VerticalTextClipShader : m_HoriontalTextClipShader);
        float clipPos1 = GetScrollViewTopOrLeft();
        float clipPos2 = GetScrollViewBottomOrRight();
        UpdateClipingShader(m_ScrollingObject.transform, clipPos1, clipPos2, clipShader, clipTextShader);
        m_LastPosition = transform.position;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_TouchableComponent != null)
        {
            m_TouchableComponent.UnregisterTouchComponent();
        }
    }

    protected virtual void Update()
    {
        if (m_IsAutoMoving)
        {
            // Speed moves toward zero by 400 times deltaTime each frame, and the fling ends when
            // its sign flips. Example: 60 with a 0.1 s frame becomes 20 and moves 2 units; next it
            // would become -20, so it stops at zero.
            float previousDragSpeed = m_DragSpeed;
            m_DragSpeed += (m_DragSpeed < 0f ? 1 : -1) * kAcceleration * kAcceleration * Time.deltaTime;
            if (m_DragSpeed * previousDragSpeed < 0f)
            {
                m_IsAutoMoving = false;
                m_DragSpeed = 0f;
            }
            else
            {
                MoveWithDelta(Time.deltaTime * m_DragSpeed);
            }
        }

        // Clip positions are world coordinates, so a moved viewport needs new ones pushed to the
        // shaders.
        if (transform.position != m_LastPosition)
        {
            Refresh();
        }

        // Content bounds are re-read every frame; if the size or centre changed, clip values are
        // refreshed and a zero move reclamps the content against the viewport edges.
        Vector3 old_ScrollingObjectHalfSize = m_ScrollingObjectHalfSize, old_ScrollingObjectBoundCenter = m_ScrollingObjectBoundCenter;
        m_ScrollingObjectHalfSize = (m_ScrollingObject.GetComponent<Collider>() as BoxCollider).bounds.extents;
        m_ScrollingObjectBoundCenter = (m_ScrollingObject.GetComponent<Collider>() as BoxCollider).bounds.center - m_ScrollingObject.transform.position;
        if (m_ScrollingObjectHalfSize != old_ScrollingObjectHalfSize || m_ScrollingObjectBoundCenter != old_ScrollingObjectBoundCenter)
        {
            Refresh();
            MoveWithDelta(0.0f);
        }
    }

/// <summary>
/// Recomputes bounds, then reapplies clip shaders and edge positions to the whole content
/// hierarchy; does nothing without a box collider.
/// </summary>
public virtual void Refresh()
    {

       
        if (m_BoxCollider == null) { return; }
        UpdateBoundingBox();
        float clipPos1 = GetScrollViewTopOrLeft();
        float clipPos2 = GetScrollViewBottomOrRight();
        Shader clipShader = Shader.Find(m_IsVertical ? m_VerticalClipShader : m_HorizontalClipShader);
        Shader clipTextShader = Shader.Find(m_IsVertical ? m_VerticalTextClipShader : m_HoriontalTextClipShader);
        UpdateClipingShader(m_ScrollingObject.transform, clipPos1, clipPos2, clipShader, clipTextShader);
        m_LastPosition = transform.position;
    }

    protected virtual void UpdateBoundingBox()
    {
        if (m_IsClipBoxToScreen)
        {
			ClipBoxToScreen();
        }

        m_ScrollingObjectHalfSize = (m_ScrollingObject.GetComponent<Collider>() as BoxCollider).bounds.extents;
        m_ScrollingObjectBoundCenter = (m_ScrollingObject.GetComponent<Collider>() as BoxCollider).bounds.center - m_ScrollingObject.transform.position;
    }

    /// <summary>
    /// Shrinks the viewport collider so it does not reach past the GUI camera's view, whose
    /// half-height is orthographicSize and half-width that times aspect, measured relative to
    /// m_ParentRoot when set. Only one side per axis is corrected: the overflow is removed from the
    /// size and half of it from the centre. Example with the object at the origin: orthographicSize
    /// 5, centre y 4, size y 4 puts the top at 6, so the size becomes 3 and the centre 3.5,
    /// spanning 2 to 5. Once the box fits, later calls change nothing.
    /// </summary>
    protected virtual void ClipBoxToScreen()
    {
        Vector3 coliderPosInScreenSpace = transform.position;

        if (m_ParentRoot != null)
        {
            coliderPosInScreenSpace -= m_ParentRoot.position;
        }
        coliderPosInScreenSpace += m_BoxCollider.center;

        Vector3 screenSizeOffset = Vector3.zero;
		if (coliderPosInScreenSpace.y - (m_BoxCollider.size.y / 2.0f) < -CameraManager.Instance.GUICamera.orthographicSize)
        {
            screenSizeOffset.y = coliderPosInScreenSpace.y - (m_BoxCollider.size.y / 2.0f) + CameraManager.Instance.GUICamera.orthographicSize;
        }
		else if (coliderPosInScreenSpace.y + (m_BoxCollider.size.y / 2.0f) > CameraManager.Instance.GUICamera.orthographicSize)
        {
            screenSizeOffset.y = coliderPosInScreenSpace.y + (m_BoxCollider.size.y / 2.0f) - CameraManager.Instance.GUICamera.orthographicSize;
        }

		float guiCameraOrthographicSizeByWidth = CameraManager.Instance.GUICamera.orthographicSize * CameraManager.Instance.GUICamera.aspect;
		if (coliderPosInScreenSpace.x - (m_BoxCollider.size.x / 2.0f) < -guiCameraOrthographicSizeByWidth)
        {
            screenSizeOffset.x = coliderPosInScreenSpace.x - (m_BoxCollider.size.x / 2.0f) + guiCameraOrthographicSizeByWidth;
        }
        else if (coliderPosInScreenSpace.x + (m_BoxCollider.size.x / 2.0f) > guiCameraOrthographicSizeByWidth)
        {
            screenSizeOffset.x = coliderPosInScreenSpace.x + (m_BoxCollider.size.x / 2.0f) - guiCameraOrthographicSizeByWidth;
        }


        if (screenSizeOffset.x != 0.0f || screenSizeOffset.y != 0.0f)
        {
			Vector3 newCenter = m_BoxCollider.center;
			newCenter -= screenSizeOffset / 2.0f;
			m_BoxCollider.center = newCenter;
			Vector3 newSize = m_BoxCollider.size;
			newSize -= new Vector3(Mathf.Abs(screenSizeOffset.x), Mathf.Abs(screenSizeOffset.y), 0.0f);
			m_BoxCollider.size = newSize;
        }
    }

    /// <summary>
    /// Walks the hierarchy recursively. Text renderers get the text clip shader and others the
    /// general one. Every renderer gets the viewport's two edge coordinates as _PositionTop and
    /// _PositionBottom, which hold left and right for horizontal views. In Unity, Renderer.material
    /// creates a per-renderer material instance.
    /// </summary>
    protected virtual void UpdateClipingShader(Transform parent, float clipPosTopOrLeft, float clipPosBottomOrRight, Shader clipShader = null, Shader clipTextShader = null)
    {
        if (parent.GetComponent<Renderer>() != null)
        {
            if (parent.GetComponent<TextMesh>() != null && clipTextShader != null)
            {
                parent.GetComponent<Renderer>().material.shader = clipTextShader;
            }
            else if (clipShader != null)
            {
                parent.GetComponent<Renderer>().material.shader = clipShader;
            }
            parent.GetComponent<Renderer>().material.SetFloat("_PositionTop", clipPosTopOrLeft);
            parent.GetComponent<Renderer>().material.SetFloat("_PositionBottom", clipPosBottomOrRight);
        }
        foreach (Transform child in parent)
        {
            UpdateClipingShader(child, clipPosTopOrLeft, clipPosBottomOrRight, clipShader, clipTextShader);
        }
    }

    /// <summary>
    /// Places the content so its top edge (vertical) or left edge (horizontal) lines up with the
    /// viewport's, and sets it to this object's position along the other axis; it also ends any
    /// fling.
    /// </summary>
    protected void SnapTopOrLeft()
    {
        if (m_BoxCollider == null) { return; }
        m_IsAutoMoving = false;
        Vector3 newScrollingObjectPos = m_ScrollingObject.transform.position;
        newScrollingObjectPos.x = transform.position.x + (m_IsVertical ? 0.0f : m_BoxCollider.center.x - m_BoxCollider.bounds.extents.x + m_ScrollingObjectHalfSize.x - m_ScrollingObjectBoundCenter.x);
        newScrollingObjectPos.y = transform.position.y + (m_IsVertical ? m_BoxCollider.center.y + m_BoxCollider.bounds.extents.y - m_ScrollingObjectBoundCenter.y - m_ScrollingObjectHalfSize.y : 0.0f);
        m_ScrollingObject.transform.position = newScrollingObjectPos;
    }

    /// <summary>
    /// Mirror of SnapTopOrLeft for the bottom or right edge.
    /// </summary>
    protected void SnapBottomOrRight()
    {
        if (m_BoxCollider == null) { return; }
        m_IsAutoMoving = false;
        Vector3 newScrollingObjectPos = m_ScrollingObject.transform.position;
        newScrollingObjectPos.x = transform.position.x + (m_IsVertical ? 0.0f : m_BoxCollider.center.x + m_BoxCollider.bounds.extents.x - m_ScrollingObjectHalfSize.x - m_ScrollingObjectBoundCenter.x);
        newScrollingObjectPos.y = transform.position.y + (m_IsVertical ? m_BoxCollider.center.y - m_BoxCollider.bounds.extents.y + m_ScrollingObjectHalfSize.y - m_ScrollingObjectBoundCenter.y : 0.0f);
        m_ScrollingObject.transform.position = newScrollingObjectPos;
    }

    /// <summary>
    /// Edges are world coordinates: pivot plus centre offset plus or minus extents. Vertically the
    /// top is the larger y; horizontally the left is the smaller x.
    /// </summary>
    protected float GetScrollingObjectTopOrLeft()
    {
        float value = 0.0f;
        if (m_IsVertical)
        {
            value = m_ScrollingObject.transform.position.y + m_ScrollingObjectHalfSize.y + m_ScrollingObjectBoundCenter.y;
        }
        else
        {
            value = m_ScrollingObject.transform.position.x - m_ScrollingObjectHalfSize.x + m_ScrollingObjectBoundCenter.x;
        }
        return value;
    }

    protected float GetScrollingObjectBottomOrRight()
    {
        float value = 0.0f;
        if (m_IsVertical)
        {
            value = m_ScrollingObject.transform.position.y - m_ScrollingObjectHalfSize.y + m_ScrollingObjectBoundCenter.y;
        }
        else
        {
            value = m_ScrollingObject.transform.position.x + m_ScrollingObjectHalfSize.x + m_ScrollingObjectBoundCenter.x;
        }
        return value;
    }

    /// <summary>
    /// Viewport edges add the collider's local centre to this object's world position, then add or
    /// subtract the world extents.
    /// </summary>
    protected float GetScrollViewTopOrLeft()
    {
         float value = 0.0f;
        if (m_IsVertical)
        {
            value = transform.position.y + m_BoxCollider.center.y + m_BoxCollider.bounds.extents.y;
        }
        else
        {
            value = transform.position.x + m_BoxCollider.center.x - m_BoxCollider.bounds.extents.x;
        }
        return value;
    }

    protected float GetScrollViewBottomOrRight()
    {
        float value = 0.0f;
        if (m_IsVertical)
        {
            value = transform.position.y + m_BoxCollider.center.y - m_BoxCollider.bounds.extents.y;
        }
        else
        {
            value = transform.position.x + m_BoxCollider.center.x + m_BoxCollider.bounds.extents.x;
        }
        return value;
    }

    /// <summary>
    /// Moves the content, then clamps it: a gap at the top or left snaps to that edge, otherwise a
    /// gap at the bottom or right snaps there. When the content is smaller than the viewport both
    /// gaps can exist, and the top or left test is checked first. Observers get Moved even for a
    /// zero delta.
    /// </summary>
    protected void MoveWithDelta(float delta)
    {
        Vector3 newScrollingObjectPos = m_ScrollingObject.transform.position;
        if (m_IsVertical)
        {
            newScrollingObjectPos.y += delta;
        }
        else
        {
            newScrollingObjectPos.x += delta;
        }
        m_ScrollingObject.transform.position = newScrollingObjectPos;

        if ((m_IsVertical && GetScrollingObjectTopOrLeft() < GetScrollViewTopOrLeft()) || (!m_IsVertical && GetScrollingObjectTopOrLeft() > GetScrollViewTopOrLeft()))
        {
            SnapTopOrLeft();
        }
        else if ((m_IsVertical && GetScrollingObjectBottomOrRight() > GetScrollViewBottomOrRight()) || (!m_IsVertical && GetScrollingObjectBottomOrRight() < GetScrollViewBottomOrRight()))
        {
            SnapBottomOrRight();
        }

        NotifyObservers(TouchPhase.Moved);
    }

    /// <summary>
    /// Stops any fling and resets drag state; returns true only when the content is larger than the
    /// viewport along the scroll axis, meaning there is something to scroll.
    /// </summary>
    public bool OnTouchBegan(TouchEvent evt)
    {
        m_LastTouchPosition = evt.position;
        m_IsDragging = false;
        m_IsAutoMoving = false;
        m_DragSpeed = 0.0f;
        NotifyObservers(TouchPhase.Began);
        return m_IsVertical ? m_ScrollingObjectHalfSize.y > m_BoxCollider.bounds.extents.y : m_ScrollingObjectHalfSize.x > m_BoxCollider.bounds.extents.x;
    }
    public void OnTouchMoved(TouchEvent evt)
    {

        // Measured from the last recorded position, which is only updated once dragging, so small
        // moves add up from the touch start until they pass the trigger distance.
        float mouvement = 0.0f;
        if (m_IsVertical)
        {
            mouvement = evt.position.y - m_LastTouchPosition.y;
        }
        else
        {
            mouvement = evt.position.x - m_LastTouchPosition.x;
        }

        if (HardwareManager.Instance.IsRunning4xResolution())
        {
            mouvement /= 2f;
        }

        if (m_IsDragging)
        {
            // Speed is movement over the time since the previous drag event, capped at ±300; e.g.
            // 6 units in 0.01 s gives 600 and is capped to 300. The movement itself is applied
            // uncapped.
            m_DragSpeed = mouvement / (Time.time - m_LastTouchTime);
            if (Mathf.Abs(m_DragSpeed) > kMaxSpeed)
            {
                if (m_DragSpeed > kMaxSpeed)
                {
                    m_DragSpeed = kMaxSpeed;
                }
                else
                {
                    m_DragSpeed = -kMaxSpeed;
                }
            }
            m_LastTouchPosition = evt.position;
            m_LastTouchTime = Time.time;
            MoveWithDelta(mouvement);
        }
        else if (Mathf.Abs(mouvement) > kMouvementTrigger)
        {
            // The event that starts the drag only records position and time and cancels buttons;
            // its movement is not applied to the content.
            m_IsDragging = true;
            m_LastTouchPosition = evt.position;
            m_LastTouchTime = Time.time;
            m_DragSpeed = 0.0f;
            for (int i = 0; i < m_ButtonsToCancelOnMove.Count; ++i)
            {
                if (m_ButtonsToCancelOnMove[i].m_IsEnabled)
                {
                    m_ButtonsToCancelOnMove[i].CancelButton();
                }
            }

        }
    }
    public void OnTouchEnded(TouchEvent evt)
    {
        // The last measured drag speed decides whether a fling starts; Update then decelerates it
        // to a stop.
        if (Mathf.Abs(m_DragSpeed) > kAutoMoveSpeedTrigger)
        {
            m_IsAutoMoving = true;
        }
        m_IsDragging = false;
        NotifyObservers(TouchPhase.Ended);
    }
}
