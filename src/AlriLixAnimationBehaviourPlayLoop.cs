/*
 * Loops a clip endlessly by wrapping the frame clock with modulo, and never reports completion.
 */
using UnityEngine;

public class AlriLixAnimationBehaviourPlayLoop : AlriLixAnimationBehaviour
{

	public AlriLixAnimationBehaviourPlayLoop( LandanoAnimatedSprite animatedSprite ) : base( animatedSprite, AlriLixAnimationClip.eWrapMode.LOOP.ToString() )
	{
	}

	protected override int GetNextFrame( ref bool animCompleted )
	{
		animCompleted = false;
		// Reversed play maps index i to Count-1-i. With 5 frames, clock 6 gives 1, shown as 3.
		int nextFrame = ((int)m_ClipTime) % m_CurrentClip.ClipFrames.Count;
		if (m_IsReversed)
			nextFrame = (m_CurrentClip.ClipFrames.Count - 1) - nextFrame;

		return nextFrame;
	}
}
