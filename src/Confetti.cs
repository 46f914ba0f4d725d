/*
 * Holds per-piece velocities and a rotation switch; ConfettiMaker sets them on spawn and applies
 * them each frame.
 */
using UnityEngine;

public class Confetti : MonoBehaviour
{
	public bool m_UseRotation = true;

	private float m_RotationVelocity;
	private Vector3 m_PositionVelocity;

	public float RotationVelocity
	{
		get
		{
			return m_RotationVelocity;
		}
		set
		{
			m_RotationVelocity = value;
		}
	}

	public Vector3 PositionVelocity
	{
		get
		{
			return m_PositionVelocity;
		}
		set
		{
			m_PositionVelocity = value;
		}
	}
}
