using UnityEngine;

public class AlriLixAnimationBehaviourPingPong : AlriLixAnimationBehaviour
{
	private bool m_IsGoingForward = true;
	private bool m_HasChangedDirection;
	private bool m_Looping;

	public AlriLixAnimationBehaviourPingPong( LandanoAnimatedSprite animatedSprite, bool loop = true ) : base( animatedSprite, loop ? AlriLixAnimationClip.eWrapMode.PING_PONG.ToString() : AlriLixAnimationClip.eWrapMode.PING_PONG_ONCE.ToString() )
	{
		m_Looping = loop;
	}

	public override void Play( int frame, bool playInReverse )
	{
		base.Play( frame, playInReverse );

		m_IsGoingForward = !playInReverse;
		m_HasChangedDirection = false;
	}

	protected override int GetNextFrame( ref bool animCompleted )
	{
		animCompleted = false;

		int numFrames = m_CurrentClip.ClipFrames.Count;

		// Are we at the end or start of our playthrough?
		if (m_ClipTime >= numFrames)
		{
			// Let's go the other way now
			m_IsGoingForward = !m_IsGoingForward;
			m_IsReversed = !m_IsGoingForward;

			// Check whether we're going to end now
			if (!m_Looping && m_HasChangedDirection)
			{
				animCompleted = true;
			}
			else
			{
				// Loopback by restarting clip time walking backwards with 1 frame repeated at the end
				m_ClipTime = (m_ClipTime - numFrames) + 1.0f;
			}

			// Store that we are going the other way now
			m_HasChangedDirection = true;
		}

		// Select the correct frame
		int nextFrame = ((int)m_ClipTime) % numFrames;

		// Either go forward from the start point or backwards from the endpoint
		if (!m_IsGoingForward)
			nextFrame = (numFrames - 1) - nextFrame;

		return nextFrame;
	}
}
