/*
 * Moves the owner's transform so it follows one finger in world space, optionally along only some
 * axes. FingerBegin stores the owner's screen depth and the offset between its position and the
 * touch point projected at that depth. FingerMove projects each new touch at the same depth and
 * adds that offset back, so the object keeps the point where it was grabbed instead of snapping
 * its centre to the finger. The ITouchable owner is told of begin, move and end, and cancels are
 * reported as ends.
 */
using UnityEngine;

public class DraggableComponent : BaseTouchComponent, ITouchHandler {
	public enum eDragAxis {
		X_AXIS,
		Y_AXIS,
		Z_AXIS,
		XY_AXIS,
		XZ_AXIS,
		YZ_AXIS,
		ALL_AXIS,
	}
	
	public Camera m_AssignedCamera;
	protected ITouchable m_DraggableObj;
	private eDragAxis m_Axis = eDragAxis.ALL_AXIS;
	
	private Vector3 offSet;
	private Vector3 screenPoint;
	
	public DraggableComponent (ITouchable owner) : base(owner)
	{
		m_DraggableObj = owner as ITouchable;
		m_TouchHandler.m_swallowsTouches = true;
		m_TouchHandler.m_delegate = this;

		m_AssignedCamera = Camera.main;
	}
	
	public DraggableComponent (ITouchable owner, Camera ownerCamera ) : this(owner)
	{
		m_AssignedCamera = ownerCamera;
	}

	public eDragAxis Axis
	{
		get { return m_Axis; }
		set { m_Axis = value; }
	}
	
	~DraggableComponent ()
	{
		m_DraggableObj = null;
		m_AssignedCamera = null;
	}
	
	public bool FingerBegin(TouchEvent evt)
	{
		// A drag starts only while no touch is claimed and the owner accepts this one; returning
		// false leaves the finger unclaimed.
		if(m_TouchHandler.m_claimedTouches.Count == 0 && m_DraggableObj.OnTouchBegan(evt)) {
			screenPoint = m_AssignedCamera.WorldToScreenPoint(m_Owner.transform.position);
			
			offSet = m_Owner.transform.position;
			
			// Example: for ALL_AXIS, with the owner at (2,1,0) and the touch projecting to
			// (3,1,0), offSet becomes (-1,0,0). For the other modes only the listed components are
			// subtracted, so the locked components keep the owner's own coordinates.
			Vector3 currentPosition = m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, screenPoint.z));
			if(m_Axis == eDragAxis.ALL_AXIS) {
				offSet -= currentPosition;
			} else {
				switch(m_Axis) {
				case eDragAxis.X_AXIS:
					offSet.x -= currentPosition.x;
					break;
				case eDragAxis.Y_AXIS:
					offSet.y -= currentPosition.y;
					break;
				case eDragAxis.Z_AXIS:
					offSet.z -= currentPosition.z;
					break;
				case eDragAxis.XY_AXIS:
					offSet.x -= currentPosition.x;
					offSet.y -= currentPosition.y;
					break;
				case eDragAxis.XZ_AXIS:
					offSet.x -= currentPosition.x;
					offSet.z -= currentPosition.z;
					break;
				case eDragAxis.YZ_AXIS:
					offSet.y -= currentPosition.y;
					offSet.z -= currentPosition.z;
					break;
				}
			}

			return true;
		}
		return false;
	}
	
	public void FingerMove(TouchEvent evt)
	{
		// This local hides the field; only the field's z, the depth saved at begin, is reused, so
		// the object stays at its original screen depth.
		Vector3 screenPoint = new Vector3(evt.position.x, evt.position.y, this.screenPoint.z);
		
		Vector3 destination = offSet;
		Vector3 currentPosition = m_AssignedCamera.ScreenToWorldPoint(screenPoint);
		
		// Continuing the example, a touch projecting to (5,1,0) gives a destination of (4,1,0).
		// Locked components are not added to, so they stay at the values offSet took from the
		// start position.
		if(m_Axis == eDragAxis.ALL_AXIS) {
			destination += currentPosition;
		} else {
			switch(m_Axis) {
			case eDragAxis.X_AXIS:
				destination.x += currentPosition.x;
				break;
			case eDragAxis.Y_AXIS:
				destination.y += currentPosition.y;
				break;
			case eDragAxis.Z_AXIS:
				destination.z += currentPosition.z;
				break;
			case eDragAxis.XY_AXIS:
				destination.x += currentPosition.x;
				destination.y += currentPosition.y;
				break;
			case eDragAxis.XZ_AXIS:
				destination.x += currentPosition.x;
				destination.z += currentPosition.z;
				break;
			case eDragAxis.YZ_AXIS:
				destination.y += currentPosition.y;
				destination.z += currentPosition.z;
				break;
			}
		}
		
		m_Owner.transform.position = destination;
		
		m_DraggableObj.OnTouchMoved(evt);
	}
	
	public void FingerEnd(TouchEvent evt)
	{
		m_DraggableObj.OnTouchEnded(evt);
	}
	
	public void FingerCancel(TouchEvent evt)
	{
		m_DraggableObj.OnTouchEnded(evt);
	}
}
