/*
 * Records one raycast hit for a finger: the hit transform, a distance and the priority of the
 * handler it belongs to. Hits are ordered by priority and then by distance, so an ascending sort
 * puts the highest-priority, nearest hit first.
 */
using UnityEngine;

public struct sTouchHit : System.IComparable<sTouchHit>{
	
	private float m_Distance;
	private Transform m_ColliderTransform;
	private int m_FingerId;
	
	private TouchHandler.Priority m_TouchPriority;
	
	public sTouchHit (int fingerId, TouchHandler.Priority priority, RaycastHit hit)
	{
		m_ColliderTransform = hit.collider.transform;
		m_Distance = hit.distance;
		m_FingerId = fingerId;
		m_TouchPriority = priority;
	}

    public sTouchHit(int fingerId, TouchHandler.Priority priority, Collider2D hit, Camera camera)
    {
        m_ColliderTransform = hit.transform;
        // For 2D colliders the distance is the z gap between the collider's transform and the
        // camera, not a ray length; a collider at z 0 seen by a camera at z -10 gives 10.
        m_Distance = hit.transform.position.z - camera.transform.position.z;
        m_FingerId = fingerId;
        m_TouchPriority = priority;
    }

	public Transform ColliderTransform
	{
		get { return m_ColliderTransform; }
	}
	
	public float Distance
	{
		get { return m_Distance; }
	}
	
	public int FingerId 
	{
		get { return m_FingerId; }
		set { m_FingerId = value; }
	}
	
	public TouchHandler.Priority TouchPriority
	{
		get { return m_TouchPriority; }
		set { m_TouchPriority = value; }
	}
	
	public override string ToString ()
	{
		return string.Format ("[sTouchHit: CT={0}, D={1}, FId={2}]", ColliderTransform, Distance, FingerId);
	}

	public int CompareTo(sTouchHit other)
	{
		// Example: an Interface1 hit sorts before a Lowest one whatever their distances, and two
		// Lowest hits at 3 and 8 put the 3 first.
		int priorityOrder = m_TouchPriority.CompareTo(other.TouchPriority);
		if(priorityOrder == 0) {
			return m_Distance.CompareTo(other.Distance);
		}
		return priorityOrder;
	}
}
