/*
 * Plays a sprite animation clip frame by frame. Play takes the sprite's current clip and start
 * frame. Update is called each tick and advances a clock counted in frames. It then asks the
 * subclass's GetNextFrame for an index and passes it to SetFrame, which swaps the sprite and fires
 * frame events. When a subclass reports the end, the animation stops and the sprite's completion
 * callback runs.
 */
using UnityEngine;


public abstract class AlriLixAnimationBehaviour
{

	protected LandanoAnimatedSprite m_AnimatedSprite;
	protected AlriLixAnimationClip m_CurrentClip;
	protected float m_ClipTime;
	/// <summary>
	/// -1 means no frame has been shown yet, so the next SetFrame always switches the sprite.
	/// </summary>
	protected int m_PreviousFrame = -1;
	protected bool m_IsPaused = true;
	protected bool m_IsReversed;
	protected string m_BehaviourName = string.Empty;

	public bool IsPlaying
	{
		get { return !m_IsPaused; }
	}


	public bool IsInReverse
	{
		get { return m_IsReversed; }
	}

	public string BehaviourName
	{
		get { return m_BehaviourName; }
	}

	public AlriLixAnimationBehaviour( LandanoAnimatedSprite animatedSprite, string behaviourName )
	{
		m_AnimatedSprite = animatedSprite;
		m_BehaviourName = behaviourName;
	}

	public virtual void Play( int frame, bool playInReverse = false )
	{
		m_CurrentClip = m_AnimatedSprite.CurrentClip;

		if (frame < 0)
		{
			m_ClipTime = 0.0f;
			m_PreviousFrame = -1;
		}
		else
		{
			// Setting the previous frame to one less makes SetFrame treat the start frame as new,
			// so it is shown and its event fires.
			m_ClipTime = frame;
			m_PreviousFrame = frame - 1;
			SetFrame( frame );
		}

		m_IsPaused = false;
		m_IsReversed = playInReverse;
	}

	public void Pause()
	{
		m_IsPaused = true;
	}

	public void Resume()
	{
		m_IsPaused = false;
	}

	public void Stop()
	{
		Pause();
		m_PreviousFrame = -1;
		m_CurrentClip = null;
	}

	public virtual void Update()
	{
		if (m_IsPaused || m_CurrentClip == null)
			return;

		// The clock counts frames rather than seconds: at 24 FPS, half a second adds 12.
		m_ClipTime += Time.deltaTime * m_CurrentClip.FPS;

		var animCompleted = false;
		var nextFrame = GetNextFrame( ref animCompleted );
		SetFrame( nextFrame );

		if (animCompleted)
			OnAnimationEnded();
	}

	abstract protected int GetNextFrame( ref bool animCompleted );

	/// <summary>
	/// Events fire for every frame passed since the last call, not only the one shown, so skipped
	/// frames still trigger.
	/// </summary>
	protected virtual void SetFrame( int nextFrame )
	{
		if (m_PreviousFrame != nextFrame)
		{
			// Let's set the sprite!
			m_AnimatedSprite.SwitchCollectionAndSprite( m_CurrentClip.ClipFrames[nextFrame].SpriteAtlas, m_CurrentClip.ClipFrames[nextFrame].SpriteId );

			// Let's fire the event if required - we may have jumped frames so loop through them all
			int numFramesToCheck = nextFrame - m_PreviousFrame;
			// Forward wrap example: with 8 frames, going from 6 to 1 checks (8-6)+1 = 3 frames,
			// namely 7, 0 and 1.
			if (nextFrame < m_PreviousFrame)
				numFramesToCheck = (m_CurrentClip.ClipFrames.Count - m_PreviousFrame) + nextFrame;

			int frameToCheck = m_PreviousFrame + 1;
			int frameStep = 1;

			if (m_IsReversed)
			{
				// With no previous frame, reverse play counts from one past the end. With 8 frames
				// and next frame 7, that is 8-7 = 1 frame checked.
				int previousFrame = m_PreviousFrame < 0 ? m_CurrentClip.ClipFrames.Count : m_PreviousFrame;
				numFramesToCheck = previousFrame - nextFrame;
				// Reverse wrap example: with 8 frames, going from 1 to 6 checks 1+(8-6) = 3
				// frames, namely 0, 7 and 6.
				if (nextFrame > previousFrame)
					numFramesToCheck = previousFrame + (m_CurrentClip.ClipFrames.Count - nextFrame);
				frameToCheck = previousFrame - 1;
				frameStep = -1;
			}

			for (int i = 0; i < numFramesToCheck; ++i)
			{
				if (frameToCheck >= m_CurrentClip.ClipFrames.Count)
					frameToCheck = 0;
				else if (frameToCheck < 0)
					frameToCheck = m_CurrentClip.ClipFrames.Count - 1;

				if (m_CurrentClip.ClipFrames[frameToCheck].TriggerEvent)
					m_AnimatedSprite.TriggerFrameEvent( frameToCheck );

				frameToCheck += frameStep;
			}

			// Store the current frame
			m_PreviousFrame = nextFrame;
		}
	}

	protected void OnAnimationEnded()
	{
		// Ended
		Stop();

		// Callback
		m_AnimatedSprite.OnAnimationCompleted();
	}
}
