using UnityEngine;

/// <summary>
/// One touch (or the mouse) as the TouchManager hands it to the touch handlers. A struct, like
/// UnityEngine.Touch, so handlers keep their own copies.
/// </summary>
public struct TouchEvent
{
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;
	public int fingerId;
	public int tapCount;
	public TouchPhase phase;
}
