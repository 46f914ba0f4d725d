/*
 * Only one behaviour object holds playback state at a time. Play replaces it, and Update drives it
 * each frame. When a clip that ends reaches its end, OnAnimationCompleted drops the behaviour, may
 * hide the renderer, and tells the completion delegate. Pause and Resume only forward to the live
 * behaviour.
 */
using UnityEngine;

/*
 * An AlriLix that plays the clips of an AlriLixAnimationData. Each clip is played by the
 * AlriLixAnimationBehaviour of its wrap mode (once, loop, ping-pong, ping-pong once, single frame),
 * which advances with the frame time and calls back TriggerFrameEvent for each frame that carries
 * an event and OnAnimationCompleted when a clip that ends has ended.
 */
public class LandanoAnimatedSprite : AlriLix
{
	public delegate void AnimationEventDelegate(LandanoAnimatedSprite sprite, AlriLixAnimationClip clip, AlriLixAnimationFrame frame, int frameIndex);
	public delegate void AnimationCompleteDelegate(LandanoAnimatedSprite sprite, AlriLixAnimationClip clip);

	#region Inspector

	[SerializeField]
	protected AlriLixAnimationData m_AnimationData;
	[SerializeField]
	protected int m_DefaultClipId;
	[SerializeField]
	protected bool m_PlayAutomatically;

	public AnimationEventDelegate m_AnimationEventDelegate;
	public AnimationCompleteDelegate m_AnimationCompleteDelegate;

	#endregion

	#region Fields

	protected AlriLixAnimationClip m_CurrentClip;
	protected AlriLixAnimationBehaviour m_Behaviour;
	/// <summary>
	/// Set by each Play call and read when the clip completes; true turns the renderer off at the
	/// end.
	/// </summary>
	protected bool m_HideOnFinish;

	#endregion

	#region Properties

	public AlriLixAnimationClip CurrentClip
	{
		get { return m_CurrentClip; }
	}

	public bool IsPlaying
	{
		// False both before any Play and after a clip is stopped or completes, since both clear
		// m_Behaviour.
		get { return m_Behaviour != null && m_Behaviour.IsPlaying; }
	}

	#endregion

	#region MonoBehaviour

	protected override void Awake()
	{
		if (m_AnimationData == null)
		{
			// Falls back on an AlriLixAnimationData on the same object when none is set in the
			// inspector.
			m_AnimationData = GetComponent<AlriLixAnimationData>();
		}
		base.Awake();
	}

	protected virtual void Start()
	{
		if (m_PlayAutomatically)
		{
			// An out-of-range default id only logs a warning through the range check in Play.
			Play(m_DefaultClipId);
		}
	}

	protected virtual void Update()
	{
		if (m_Behaviour != null)
		{
			m_Behaviour.Update();
		}
	}

	#endregion

	#region Methods

	public void Play(int clipId, bool hideOnFinish = false)
	{
		if (m_AnimationData == null || clipId < 0 || clipId >= m_AnimationData.AnimationClips.Count)
		{
			Debug.LogWarning("LandanoAnimatedSprite: no clip " + clipId + " on " + name);
			return;
		}

		// Stopping and dropping the old behaviour first means a clip started over another never
		// leaves two behaviours calling back.
		Stop();

		m_CurrentClip = m_AnimationData.AnimationClips[clipId];
		m_HideOnFinish = hideOnFinish;

		Renderer spriteRenderer = GetComponent<Renderer>();
		if (spriteRenderer != null)
		{
			// Re-enabled so that a sprite hidden by an earlier hideOnFinish play shows again.
			spriteRenderer.enabled = true;
		}

		// A clip with no frames becomes the current clip but gets no behaviour, so IsPlaying stays
		// false and the completion delegate never fires.
		if (m_CurrentClip.ClipFrames.Count == 0)
		{
			return;
		}

		m_Behaviour = CreateBehaviour(m_CurrentClip.WrapMode);
		m_Behaviour.Play(0);
	}

	public void Stop()
	{
		if (m_Behaviour != null)
		{
			m_Behaviour.Stop();
			m_Behaviour = null;
		}
	}

	public void Pause()
	{
		if (m_Behaviour != null)
		{
			m_Behaviour.Pause();
		}
	}

	public void Resume()
	{
		if (m_Behaviour != null)
		{
			m_Behaviour.Resume();
		}
	}

	public void TriggerFrameEvent(int frame)
	{
		if (m_AnimationEventDelegate != null && m_CurrentClip != null)
		{
			m_AnimationEventDelegate(this, m_CurrentClip, m_CurrentClip.ClipFrames[frame], frame);
		}
	}

	public void OnAnimationCompleted()
	{
		AlriLixAnimationClip clip = m_CurrentClip;
		// Clearing the behaviour before the delegate runs lets the delegate call Play for a next
		// clip without that new behaviour being wiped here.
		m_Behaviour = null;

		if (m_HideOnFinish)
		{
			Renderer spriteRenderer = GetComponent<Renderer>();
			if (spriteRenderer != null)
			{
				spriteRenderer.enabled = false;
			}
		}

		if (m_AnimationCompleteDelegate != null)
		{
			m_AnimationCompleteDelegate(this, clip);
		}
	}

	protected AlriLixAnimationBehaviour CreateBehaviour(AlriLixAnimationClip.eWrapMode wrapMode)
	{
		switch (wrapMode)
		{
			case AlriLixAnimationClip.eWrapMode.ONCE:
				return new AlriLixAnimationBehaviourPlayOnce(this);
			case AlriLixAnimationClip.eWrapMode.PING_PONG:
				return new AlriLixAnimationBehaviourPingPong(this, true);
			case AlriLixAnimationClip.eWrapMode.PING_PONG_ONCE:
				return new AlriLixAnimationBehaviourPingPong(this, false);
			case AlriLixAnimationClip.eWrapMode.SINGLE:
				return new AlriLixAnimationBehaviourSingleFrame(this);
			// LOOP and any unlisted wrap mode fall through to looping.
			default:
				return new AlriLixAnimationBehaviourPlayLoop(this);
		}
	}

	#endregion
}
