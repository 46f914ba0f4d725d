/*
 * Replays an Animation, LandanoAnimatedSprite or ParticleSystem, as chosen by m_AnimationType,
 * after random delays. Three Timers drive it, and Update advances them unless the game or this
 * behaviour is paused. m_Delay fires PlayAnimation, m_DelayedPlay replays after a requested delay,
 * and m_DelayedSFXPlay plays the sticker sound. Each PlayAnimation call with a target restarts
 * m_Delay with a random wait, although m_Delay only counts down when m_PlayRandomIdleAnimation is
 * set. Start freezes a named clip on its first frame until the first play.
 */
using UnityEngine;

public class PlayAnimationRandomly : MonoBehaviour
{
    public enum eAnimationType
    {
        ANIMATION,
        LANDANO_ANIMATED_SPRITE,
        PARTICLE_SYSTEM,
    };

    // Inspector variables.
    public float m_MinDelay = 10;
    /// <summary>
    /// Together with m_MinDelay, this bounds the random wait after each play; the first wait after
    /// Awake is drawn between 0 and m_RandomStartOffset instead.
    /// </summary>
    public float m_MaxDelay = 15;
    public float m_RandomStartOffset = 10;
    public eAnimationType m_AnimationType;
    public Animation m_Animation;
    public LandanoAnimatedSprite m_LandanoAnimatedSprite;
    public ParticleSystem m_ParticleSystem;
    /// <summary>
    /// Clip index played on a LandanoAnimatedSprite, both for a play and when stopping.
    /// </summary>
    public int m_IdleClipId = 0;
    public int m_TapClipId = 1;
    public AudioClip m_StickerSFX;
    public bool m_PlayRandomIdleAnimation;
    /// <summary>
    /// When set, Update activates the sprite's GameObject while it plays and deactivates it once
    /// playback ends.
    /// </summary>
    public bool m_SetLandanoAnimatedSpriteInactiveWhenNotPlaying;
    /// <summary>
    /// Name of the Animation's default clip. It is found in Awake only when the Animation itself
    /// was looked up there; when empty, plain Play and Stop are used.
    /// </summary>
    protected string m_ClipName;

	/// <summary>
	/// If set, Awake starts m_DelayedPlay so a play happens m_PlayDelayedOnAwakeTime after load,
	/// independent of the random timer.
	/// </summary>
	[SerializeField] private bool m_PlayDelayedOnAwake = false;
	[SerializeField] private float m_PlayDelayedOnAwakeTime = 1f;

    private Timer m_Delay;
    private Timer m_DelayedPlay;
    private Timer m_DelayedSFXPlay;
    /// <summary>
    /// While true, Update advances no timer, so pending plays and sounds wait.
    /// </summary>
    private bool m_IsPaused;
    /// <summary>
    /// Holds whether the sprite was playing at the last check, so its GameObject is toggled only
    /// when that changes.
    /// </summary>
    private bool m_IsAnimating;

    /// <summary>
    /// Gets or sets whether this behaviour is paused.
    /// </summary>
    public bool IsPaused
    {
        get
        {
            return m_IsPaused;
        }

        set
        {
            m_IsPaused = value;
        }
    }

    /// <summary>
    /// Unity method called when a script instance is being loaded.
    /// </summary>
    public void Awake()
    {
        // Timers are built before the component lookups, so StartTimer at the end of Awake can use
        // m_Delay.
        m_Delay = new Timer(0);
        m_Delay.m_OnDone += PlayAnimation;

        m_DelayedPlay = new Timer(0);
        m_DelayedPlay.m_OnDone += PlayAnimationDelayed;

        if (m_PlayDelayedOnAwake)
        {
            m_DelayedPlay.Start(m_PlayDelayedOnAwakeTime);
        }

        m_DelayedSFXPlay = new Timer(0);
        m_DelayedSFXPlay.m_OnDone += PlaySound;

        // Only the type chosen by m_AnimationType is searched for, and only if its field is empty;
        // an inspector-assigned Animation leaves m_ClipName unset.
        if (m_Animation == null && m_AnimationType.Equals(eAnimationType.ANIMATION))
        {
            m_Animation = GetComponentInChildren<Animation>();
            if (m_Animation != null && m_Animation.clip != null)
            {
                m_ClipName = m_Animation.clip.name;
            }
        }
        else if (m_LandanoAnimatedSprite == null && m_AnimationType.Equals(eAnimationType.LANDANO_ANIMATED_SPRITE))
        {
            m_LandanoAnimatedSprite = GetComponentInChildren<LandanoAnimatedSprite>();
        }
        else if (m_ParticleSystem == null && m_AnimationType.Equals(eAnimationType.PARTICLE_SYSTEM))
        {
            m_ParticleSystem = GetComponentInChildren<ParticleSystem>();
        }

        // Initialize the timer.
        if (m_Animation != null || m_LandanoAnimatedSprite != null || m_ParticleSystem != null)
        {
            // The first play comes after a random wait between 0 and m_RandomStartOffset; with no
            // target found, m_Delay is never started.
            StartTimer(0, m_RandomStartOffset);
        }
    }

    /// <summary>
    /// Unity method set the initial state of the script after all normal Awake methods have been called.
    /// </summary>
    public virtual void Start()
    {
        // Playing at time 0 with speed 0 shows the first frame frozen; PlayAnimation later
        // restores speed 1.
        if (m_Animation != null && !string.IsNullOrEmpty(m_ClipName))
        {
            m_Animation.Play(m_ClipName);
            m_Animation[m_ClipName].time = 0;
            m_Animation[m_ClipName].speed = 0;
        }
    }

    /// <summary>
    /// Unity method called once per frame.
    /// </summary>
    public void Update()
    {
        // Returning here freezes every timer, so delays resume where they stopped once both pauses
        // clear.
        if (PauseManager.Instance.IsPaused || m_IsPaused)
        {
            return;
        }

        // Without m_PlayRandomIdleAnimation the random timer never counts down, so only
        // m_DelayedPlay plays happen.
        if (m_PlayRandomIdleAnimation && m_Delay != null)
        {
            m_Delay.Update();
        }

        if (m_DelayedPlay != null)
        {
            m_DelayedPlay.Update();
        }

        if (m_DelayedSFXPlay != null)
        {
            m_DelayedSFXPlay.Update();
        }

        if (m_SetLandanoAnimatedSpriteInactiveWhenNotPlaying && m_LandanoAnimatedSprite != null && m_AnimationType.Equals(eAnimationType.LANDANO_ANIMATED_SPRITE))
        {
            if (m_IsAnimating && !m_LandanoAnimatedSprite.IsPlaying)
            {
                m_IsAnimating = false;
                m_LandanoAnimatedSprite.gameObject.SetActive(false);
            }
            else if (!m_IsAnimating && m_LandanoAnimatedSprite.IsPlaying)
            {
                m_IsAnimating = true;
                m_LandanoAnimatedSprite.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unity method called when the behaviour is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        m_Delay = null;
    }

    /// <summary>
    /// Plays the animation with the given animation type.
    /// </summary>
    public virtual void PlayAnimation()
    {
        // Zero-argument overload used as the m_Delay callback; it plays at once.
        PlayAnimation(0);
    }

    /// <summary>
    /// Plays the animation with the given animation type.
    /// </summary>
    /// <param name="delayedPlayTime">Delayed play time.</param>
    public virtual void PlayAnimation(float delayedPlayTime = 0)
    {
        // Whether the play happens now or is deferred, m_Delay is restarted afterwards, so each
        // call pushes the next random play to a fresh wait between m_MinDelay and m_MaxDelay.
        if (m_Animation != null || m_LandanoAnimatedSprite != null || m_ParticleSystem != null)
        {
            // A positive delay starts m_DelayedPlay, whose callback re-enters here with zero
            // delay. An unnamed clip plays the default Animation clip or the sprite's idle clip. A
            // named clip restarts at time 0 and speed 1, undoing the freeze from Start.
            if (string.IsNullOrEmpty(m_ClipName))
            {
                if (m_AnimationType.Equals(eAnimationType.ANIMATION))
                {
                    if (delayedPlayTime > 0)
                    {
                        m_DelayedPlay.Start(delayedPlayTime);
                    }
                    else
                    {
                        m_Animation.Play();
                    }
                }
                else if (m_AnimationType.Equals(eAnimationType.LANDANO_ANIMATED_SPRITE))
                {
                    if (delayedPlayTime > 0)
                    {
                        m_DelayedPlay.Start(delayedPlayTime);
                    }
                    else
                    {
                        m_LandanoAnimatedSprite.Play(m_IdleClipId);
                    }
                }
            }
            else if (m_AnimationType.Equals(eAnimationType.ANIMATION))
            {
                if (delayedPlayTime > 0)
                {
                    m_DelayedPlay.Start(delayedPlayTime);
                }
                else
                {
                    m_Animation[m_ClipName].time = 0f;
                    m_Animation[m_ClipName].speed = 1.0f;
                    m_Animation.Play(m_ClipName);
                }
            }

            // Checked separately from the branches above, so a particle target plays whether or
            // not a clip name is set.
            if (m_AnimationType.Equals(eAnimationType.PARTICLE_SYSTEM))
            {
                if (delayedPlayTime > 0)
                {
                    m_DelayedPlay.Start(delayedPlayTime);
                }
                else
                {
                    m_ParticleSystem.Play();
                }
            }

            // Start another random timer.
            StartTimer(m_MinDelay, m_MaxDelay);
        }
    }

    /// <summary>
    /// Stops the animation with the given animation type.
    /// </summary>
    public virtual void StopAnimation()
    {
        if (m_Animation != null || m_LandanoAnimatedSprite != null || m_ParticleSystem != null)
        {
            // A named clip is rewound to time 0 and sampled before stopping, so the object shows
            // its first frame. Sprites return to the idle clip rather than stopping.
            if (m_AnimationType.Equals(eAnimationType.ANIMATION) && string.IsNullOrEmpty(m_ClipName))
            {
                m_Animation.Stop();
            }
            else if (m_AnimationType.Equals(eAnimationType.ANIMATION))
            {
                m_Animation.GetComponent<Animation>()[m_ClipName].time = 0f;
                m_Animation.GetComponent<Animation>().Sample();
                m_Animation.GetComponent<Animation>().Stop(m_ClipName);
            }
            else if (m_AnimationType.Equals(eAnimationType.LANDANO_ANIMATED_SPRITE))
            {
                m_LandanoAnimatedSprite.Play(m_IdleClipId);
            }
            else if (m_AnimationType.Equals(eAnimationType.PARTICLE_SYSTEM))
            {
                m_ParticleSystem.Stop();
            }
        }
    }

    /// <summary>
    /// Plays a sound effect.
    /// </summary>
    public void PlaySound()
    {
        // Zero-argument overload used as the m_DelayedSFXPlay callback, so the sound plays
        // immediately.
        PlaySound(0);
    }

    /// <summary>
    /// Plays a sound effect.
    /// </summary>
    /// <param name="delayedPlayTime">Delayed play time.</param>
    public void PlaySound(float delayedPlayTime = 0)
    {
        // A positive delay defers the sound to m_DelayedSFXPlay; zero or a negative value plays
        // m_StickerSFX at once.
        if (delayedPlayTime > 0)
        {
            m_DelayedSFXPlay.Start(delayedPlayTime);
        }
        else
        {
            AudioManager.Instance.PlaySFX(m_StickerSFX);
        }
    }

    /// <summary>
    /// Plays delayed animation.
    /// </summary>
    private void PlayAnimationDelayed()
    {
        PlayAnimation();
    }

    /// <summary>
    /// Starts the timer with a random delay between the given delays.
    /// </summary>
    /// <param name="minDelay">Minimum delay.</param>
    /// <param name="maxDelay">Maximum delay.</param>
    private void StartTimer(float minDelay, float maxDelay)
    {
        // Unity's float Random.Range includes both bounds; for example, (10, 15) might give 12.3.
        float randomDelay = Random.Range(minDelay, maxDelay);
        m_Delay.Start(randomDelay);
    }
}
