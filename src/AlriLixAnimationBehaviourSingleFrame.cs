/*
 * Shows frame 0 on the first Update and reports completion at once, which stops playback.
 */
using UnityEngine;

public class AlriLixAnimationBehaviourSingleFrame : AlriLixAnimationBehaviour
{
	public AlriLixAnimationBehaviourSingleFrame( LandanoAnimatedSprite animatedSprite ) : base( animatedSprite, AlriLixAnimationClip.eWrapMode.SINGLE.ToString() )
	{
	}

	protected override int GetNextFrame( ref bool animCompleted )
	{
		animCompleted = true;
		return 0;
	}
}
