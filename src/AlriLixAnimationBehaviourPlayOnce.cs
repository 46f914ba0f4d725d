/*
 * Plays a clip through once. It stops on the last frame going forward, or on frame 0 in reverse,
 * and reports completion there.
 */
using UnityEngine;

public class AlriLixAnimationBehaviourPlayOnce : AlriLixAnimationBehaviour
{
	public AlriLixAnimationBehaviourPlayOnce( LandanoAnimatedSprite animatedSprite ) : base( animatedSprite, AlriLixAnimationClip.eWrapMode.ONCE.ToString() )
	{
	}

	protected override int GetNextFrame( ref bool animCompleted )
	{
		animCompleted = false;
		int nextFrame = (int)m_ClipTime;
		if (m_IsReversed)
		{
			nextFrame = (m_CurrentClip.ClipFrames.Count - 1) - nextFrame;
			// With 4 frames, clock 4 gives 3-4 = -1, so the index clamps to 0 and the animation
			// ends.
			if (nextFrame < 0)
			{
				animCompleted = true;
				nextFrame = 0;
			}
		}
		else if (nextFrame >= m_CurrentClip.ClipFrames.Count)
		{
			nextFrame = m_CurrentClip.ClipFrames.Count - 1;
			animCompleted = true;
		}

		return nextFrame;
	}
}
