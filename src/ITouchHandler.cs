using UnityEngine;

/// <summary>
/// The delegate of a TouchHandler: receives the touches the TouchManager dispatches to its owner.
/// FingerBegin answers whether the touch is claimed.
/// </summary>
public interface ITouchHandler
{
	GameObject Owner { get; }

	bool FingerBegin(TouchEvent evt);
	void FingerMove(TouchEvent evt);
	void FingerEnd(TouchEvent evt);
	void FingerCancel(TouchEvent evt);
}
