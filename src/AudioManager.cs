/*
 * Drives every sound source in the game from one persistent component, which Instance finds or
 * creates and keeps across scene loads. Music runs on two child sources that take turns, so a new
 * track can fade in while the old one fades out. A third child source holds looping interface
 * music. Pooled effects reuse up to ten sources in turn, while voice-overs, interface effects,
 * narration and video audio each own a single source. Tagged looping effects keep begin, loop and
 * end sources plus one coroutine per tag. A separate drum and instrument pair plays beat-aligned
 * tracks, and Update asks that pair to play whenever both main music sources are silent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TelraTia.Extensions;

/// <summary>
/// Audio manager, SFX, VO, Narrator and Music.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// The m_ narrator audio source.
    /// </summary>
    public AudioSource m_NarratorAudioSource;

    /// <summary>
    /// The m_ ui SFX audio source.
    /// </summary>
    private AudioSource m_UISFXAudioSource;
    /// <summary>
    /// The m_ vo SFX audio source.
    /// </summary>
    private AudioSource m_VOSFXAudioSource;
    /// <summary>
    /// The m_ ui music audio source.
    /// </summary>
    private AudioSource m_UIMusicAudioSource;
    /// <summary>
    /// The m_ video audio source.
    /// </summary>
    private AudioSource m_VideoAudioSource;

    /// <summary>
    /// Duck existing music params. Param used to animate a ducking event
    /// </summary>
    private struct DuckMusicParams
    {
        /// <summary>
        /// InitialVolume is the music level read when ducking began and is restored at the end.
        /// TransitionTime is the number of seconds taken to fade down, and again to fade back up.
        /// DuckedTime is how long the music holds at DuckedVolume between the two fades.
        /// </summary>
        public float InitialVolume { get; set; }
        public float TransitionTime { get; set; }
        public float DuckedTime { get; set; }
        public float DuckedVolume { get; set; }
        public float VolumeChangePerSecond { get; set; } // In "volume" per second.
    }
    /// <summary>
    /// The duck music params.
    /// </summary>
    private DuckMusicParams sDuckingParams;
    /// <summary>
    /// The did start ducking.
    /// </summary>
    private bool sDuckingActive = false;

    /// <summary>
    /// The m_ music audio source1.
    /// </summary>
    private AudioSource m_MusicAudioSource1;
    /// <summary>
    /// The m_ music audio source2.
    /// </summary>
    private AudioSource m_MusicAudioSource2;
    /// <summary>
    /// The m_ custom music volume.
    /// </summary>
    private float m_CustomMusicVolume;
    /// <summary>
    /// The m_ is playing custom music volume.
    /// </summary>
    private bool m_IsPlayingCustomMusicVolume = false;

    // File Path Constants
    /// <summary>
    /// The DEFAU l_ SF X_ PATH.
    /// </summary>
    public const string DEFAULT_SFX_PATH = "Audio/SFX/";
    /// <summary>
    /// The DEFAU l_ V o_ PATH.
    /// </summary>
    public const string DEFAULT_VO_PATH = "Audio/VO/";
    /// <summary>
    /// The DEFAU l_ MUSI c_ PATH.
    /// </summary>
    public const string DEFAULT_MUSIC_PATH = "Audio/Music/";
    /// <summary>
    /// The m_ looping SF xs.
    /// </summary>

    private Dictionary<string, LoopingSFX> m_LoopingSFXs;
    /// <summary>
    /// The is pause music.
    /// </summary>
    private bool m_IsMusicPaused = false;
    /// <summary>
    /// The is pause looping SF x.
    /// </summary>
    private bool m_IsPausedLoopingSFX = false;
    /// <summary>
    /// The is pause SF x.
    /// </summary>
    private bool m_IsPausedSFX = false;
    /// <summary>
    /// The is pause ui SF x.
    /// </summary>
    private bool m_IsPausedUISFX = false;
    /// <summary>
    /// The is pause vo SF x.
    /// </summary>
    private bool m_IsPausedVOSFX = false;

    /// <summary>
    /// The m_ is destroyed.
    /// </summary>
    private static bool m_IsDestroyed = false;

    /// <summary>
    /// The m_ is mute music.
    /// </summary>
    private bool m_IsMusicMuted = false;
    /// <summary>
    /// The m_ is mute SF x.
    /// </summary>
    private bool m_IsSFXMuted = false;

    /// <summary>
    /// Container for the music audio sources.
    /// </summary>
    private GameObject m_MusicChild;

    /// <summary>
    /// Each fade slot pairs the running coroutine with the parameters it was started with.
    /// FadeMusic stops the coroutine already in a slot before starting a new one, so each slot runs
    /// at most one fade at a time.
    /// </summary>
    private Coroutine m_MusicFadeInCoroutine;
    private AudioFadeParams m_MusicFadeInParams;

    private Coroutine m_UIMusicFadeInCoroutine;
    private AudioFadeParams m_UIMusicFadeInParams;

    private Coroutine m_MusicFadeOutCoroutine;
    private AudioFadeParams m_MusicFadeOutParams;

    private Coroutine m_UIMusicFadeOutCoroutine;
    private AudioFadeParams m_UIMusicFadeOutParams;
    /// <summary>
    /// Simple struct for fading audio params
    /// </summary>
    private struct AudioFadeParams
    {
        /// <summary>
        /// Tag is set only for looping effects. The fade routines use it to mark the effect in
        /// m_FadingSFXs and to drop its entry from the per-tag coroutine table. Music fades leave
        /// it null.
        /// </summary>
        public string Tag { get; set; }
        public AudioSource Source { get; set; }

        public float InitialVolume { get; set; }

        public float EndVolume { get; set; }

        /// <summary>
        /// In a fade-out, true stops the source and clears its clip at the end, while false pauses
        /// it at the end level instead. In a fade-in, true starts the clip with PlayOneShot rather
        /// than Play.
        /// </summary>
        public bool StopOnEnd { get; set; }
    }


    /// <summary>
    /// Parameterless callback type, used both for the public hook that StopVOSFX invokes and for
    /// the callback that VOSFXOver raises when a scheduled voice-over ends.
    /// </summary>
    public delegate void VOSFXCompleteDelegate();

    /// <summary>
    /// Invoked on every StopVOSFX call, including the one PlayVOSFX makes before starting a new
    /// clip, so it fires when a voice-over is replaced as well as when it is stopped.
    /// </summary>
    public VOSFXCompleteDelegate voSFXCompleteDelegate;
    /// <summary>
    /// Set only when losing focus triggered PauseAll. Regaining focus then resumes only the audio
    /// that this component paused itself, and leaves audio alone when the game's own pause state
    /// was already on.
    /// </summary>
    private bool m_IsHandlingApplicationPause;
    #region Audio Settings
    //Amount of AudioSources for SFX
    /// <summary>
    /// The M a x_ s f x_ audio source.
    /// </summary>
    private int m_MaxSFXAudioSource = 10;

    //Index of the current AudioSource which play a SFX sound
    /// <summary>
    /// The m_ current s f x_ audio source.
    /// </summary>
    private int m_CurrentSFXAudioSource = -1;

    //Audio Settings
    /// <summary>
    /// The m_ M u s i c_ VOLUME.
    /// </summary>

    private float m_defaultFadeTime = 1f;
    /// <summary>
    /// Duration in seconds of every FadeIn and FadeOut. The FadeTime setter ignores values of zero
    /// or less, which keeps the lerp divisor in those routines above zero. ResetFadeTime restores
    /// m_defaultFadeTime.
    /// </summary>
    private float m_FadeTime = 1f;
    /// <summary>
    /// Baseline level for the two main music sources. PlayMusic compares its volume argument with
    /// this value to decide whether a custom level is in force.
    /// </summary>
    private float m_MusicVolume = 1.0f;

    private float m_UIMusicVolume = 1.0f;
    /// <summary>
    /// Kept equal to the music baseline by the MusicVolume setter and by ResetVolume, but only
    /// Awake writes it onto the video source.
    /// </summary>
    private float m_VideoAudioVolume = 1.0f;
    /// <summary>
    /// Base level that the PlayBackgroundMusic family starts from before any percentage adjustment
    /// is applied.
    /// </summary>
    private float m_BackgroundMusicVolume = 1.0f;
    private float m_SFXVolume = 1.0f;
    private float m_VOSFXVolume = 1.0f;
    /// <summary>
    /// Level given back to the interface effect source when effects are unmuted.
    /// </summary>
    private float m_CurrentUISFXVolume = 1.0f;
    private bool m_IsVOEnabled = true;
    /// <summary>
    /// When true, FindVO and the localized PlaySFX path insert the current language folder into the
    /// resource path. Initialize turns it on.
    /// </summary>
    protected bool m_UseLocalizedVO = false;
    /// <summary>
    /// Holds at most one coroutine per looping-effect tag. StartLoopingSFXCoroutine stops the
    /// previous coroutine before adding the new one, which keeps Dictionary.Add from throwing on a
    /// duplicate key.
    /// </summary>
    private Dictionary<string, StoppableCoroutine> m_LoopingSFXCoroutines = new Dictionary<string, StoppableCoroutine>();
    /// <summary>
    /// Tags whose fade-out is in progress. StopLoopingSFX returns early for these, so a second stop
    /// request cannot start the fade again.
    /// </summary>
    private List<string> m_FadingSFXs = new List<string>();
    /// <summary>
    /// Pool of effect sources, grown lazily by PlaySFXOnAudioSource up to m_MaxSFXAudioSource
    /// entries.
    /// </summary>
    private List<AudioSource> m_SFXAudioSourceList = new List<AudioSource>();

    private static AudioManager m_Instance = null;
    /// <summary>
    /// Reads the backing field directly, so callers can test for the manager without the Instance
    /// getter creating one.
    /// </summary>
    public static bool IsInstanceNull
    {
        get { return m_Instance == null; }
    }

    //=====================================

    /// <summary>
    /// Gets the get instance.
    /// </summary>
    /// <value>The get instance.</value>
    public static AudioManager Instance
    {
        get
        {
            // Once the manager is destroyed, or the application is quitting, the getter returns
            // null instead of building a new object. This keeps teardown code from bringing the
            // manager back.
            if (m_IsDestroyed)
                return null;

            // Prefers an existing scene object named AudioManager and its component, and creates
            // each only when it is missing. AddComponent runs Awake at once, so the sources exist
            // before the getter returns.
            if (m_Instance == null)
            {
                // Makes the object not be destroyed automatically when loading a new scene.
                GameObject audioManager = GameObject.Find("AudioManager");
                if (audioManager == null)
                    audioManager = new GameObject("AudioManager");

                m_Instance = audioManager.GetComponent<AudioManager>();
                if (m_Instance == null)
                    m_Instance = audioManager.AddComponent<AudioManager>();
                DontDestroyOnLoad(audioManager);
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// The setter only changes the flag; no source is paused or resumed. While the flag is true,
    /// PlayMusic skips cross-fades and assigns a new clip to the first source without starting it.
    /// </summary>
    public bool MusicPaused
    {
        get { return m_IsMusicPaused; }
        set { m_IsMusicPaused = value; }
    }

    public bool UseLocalizedVO
    {
        get { return m_UseLocalizedVO; }
        set { m_UseLocalizedVO = value; }
    }

    public bool IsMusicMuted
    {
        get { return m_IsMusicMuted; }
    }

    public bool IsSFXMuted
    {
        get { return m_IsSFXMuted; }
    }

    public bool IsVOEnabled
    {
        get { return m_IsVOEnabled; }
    }

    public bool IsVOSFXPaused
    {
        get { return m_IsPausedVOSFX; }
    }

    public float VOSFXVolume
    {
        get { return m_VOSFXVolume; }
        // Clamped to 0..1, so 1.5 is stored as 1. The new level reaches the source only on the
        // next PlayVOSFX, EnableVO(true), effect unmute or ResetVolume.
        set { m_VOSFXVolume = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Awake sets this to true. When it is false, OnApplicationFocus ignores focus changes
    /// entirely.
    /// </summary>
    public bool ShouldHandleFocusChange
    {
        get; set;
    }

    private void Awake()
    {
        // A second component returns here without creating anything, so only the first one owns
        // sources and sets the static instance.
        if (m_Instance != null)
            return;

        m_Instance = this;
        // Starting the custom level equal to the baseline means an unmute before any custom track
        // restores the baseline level.
        m_CustomMusicVolume = m_MusicVolume;
        m_LoopingSFXs = new Dictionary<string, LoopingSFX>();
        ShouldHandleFocusChange = true;

        // Finding the whole childs used as gameobjects containers
        SetupMusicAudioSources();

        // Voice-over, interface effect, narrator and video sources are added to this object
        // itself, while the music sources live on child objects built by SetupMusicAudioSources.
        m_VOSFXAudioSource = gameObject.AddComponent<AudioSource>();
        m_VOSFXAudioSource.playOnAwake = false;
        m_VOSFXAudioSource.volume = m_VOSFXVolume;

        m_UISFXAudioSource = gameObject.AddComponent<AudioSource>();
        m_UISFXAudioSource.playOnAwake = false;
        m_UISFXAudioSource.volume = m_SFXVolume;

        m_NarratorAudioSource = gameObject.AddComponent<AudioSource>();
        m_NarratorAudioSource.playOnAwake = false;
        // The narrator starts at the effects level. ResetVolume also sets it, but MuteSFX does not
        // include it.
        m_NarratorAudioSource.volume = m_SFXVolume;

        m_VideoAudioSource = gameObject.AddComponent<AudioSource>();
        m_VideoAudioSource.playOnAwake = false;
        m_VideoAudioSource.volume = m_VideoAudioVolume;

        DontDestroyOnLoad(transform.gameObject);

        // Runs last because it calls EnableVO, MuteMusic and MuteSFX, which write to the sources
        // created above.
        OnPostAwake();

    }

    /// <summary>
    /// Stops coroutines and looping effects before dropping references. It then sets the static
    /// destroyed flag, so later Instance calls return null rather than rebuilding the object.
    /// IsInstanceNull is checked first so the script manager's Instance getter is not reached when
    /// no script manager exists.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();

        StopAllLoopingSFX();

        if (!ScriptManager.IsInstanceNull)
            ScriptManager.Instance.UnregisterListener("AudioManager");

        m_IsDestroyed = true;
        m_Instance = null;

        m_NarratorAudioSource = null;
        m_SFXAudioSourceList.Clear();
        m_UISFXAudioSource = null;
        m_VOSFXAudioSource = null;

        m_UIMusicAudioSource = null;

        m_MusicAudioSource1 = null;
        m_MusicAudioSource2 = null;
        m_VideoAudioSource = null;

        // The collections end up null. The looping-effect loops in PauseAllLoopingSFX,
        // ResumeAllLoopingSFX, StopAllLoopingSFX and RemoveAllLoopingSFX test for null before
        // iterating.
        if (m_LoopingSFXs != null)
        {
            m_LoopingSFXs.Clear();
            m_LoopingSFXs = null;
        }

        if (m_FadingSFXs != null)
        {
            m_FadingSFXs.Clear();
            m_FadingSFXs = null;
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus pauses everything only if the game is not already paused, and records that
        // it did so. Regaining focus resumes only in that case. Example: if the game is paused,
        // then the app loses and regains focus, audio stays paused, because the flag was never
        // set.
        if (!ShouldHandleFocusChange)
            return;

        if (focusStatus)
        {
            if (m_IsHandlingApplicationPause)
            {
                m_IsHandlingApplicationPause = false;
                ResumeAll();
            }
        }
        else
        {
            if (PauseManager.Instance.IsPaused == false)
            {
                m_IsHandlingApplicationPause = true;
                PauseAll();
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Marks the manager destroyed before scene objects are torn down, so later Instance calls
        // return null. It then destroys every looping-effect source.
        m_IsDestroyed = true;
        m_Instance = null;

        RemoveAllLoopingSFX();
    }

    /// <summary>
    /// Initialize with the default values.
    /// </summary>
    public void Initialize()
    {
        // Writes the flags directly, without going through MuteMusic, MuteSFX and EnableVO, so no
        // source volume changes here. Those methods act only when the requested state differs from
        // the flag, so a later call with the value set here does nothing.
        m_IsMusicMuted = !TelraTia.Settings.Configurations.UserPreferences.MusicEnabled;
        m_IsSFXMuted = !TelraTia.Settings.Configurations.UserPreferences.SoundEffectsEnabled;
        m_IsVOEnabled = TelraTia.Settings.Configurations.UserPreferences.VoiceoversEnabled;
        m_UseLocalizedVO = true;
    }

    /// <summary>
    /// Stop all sfx and music.
    /// </summary>
    public void StopAllAudio()
    {
        // Stops without fades and leaves voice-over, video and the beat-aligned sources alone.
        // StopMusic(false) and StopUIMusic(false) also clear their clips, so a later resume has
        // nothing to play.
        StopAllLoopingSFX();
        StopSFX();
        StopMusic(false);
        StopUIMusic( false );
    }

    public float FadeTime
    {
        get { return m_FadeTime; }
        set { if(value > 0.0f) m_FadeTime = value; }
    }


    /// <summary>
    /// Gets the playing music audio source.
    /// </summary>
    /// <value>The playing music audio source.</value>
    private AudioSource PlayingMusicAudioSource
    {
        get
        {
            // Returns the second music source only while it is audibly playing, and otherwise the
            // first, even when neither plays. Volume changes made while both are stopped therefore
            // go to the first source.
            AudioSource source = m_MusicAudioSource1;
            if (m_MusicAudioSource2.isPlaying)
                source = m_MusicAudioSource2;

            return source;
        }
    }

    public AudioSource NarratorAudioSource
    {
        get { return m_NarratorAudioSource; }
    }

    public AudioSource VideoAudioSource
    {
        get { return m_VideoAudioSource; }
    }

    /// <summary>
    /// Gets the playing music clip.
    /// </summary>
    /// <value>The playing music clip.</value>
    public AudioClip PlayingMusicClip
    {
        // Can return null when no clip is loaded. PlayingMusicClipName guards that case and
        // returns an empty string.
        get { return PlayingMusicAudioSource.clip; }
    }

    /// <summary>
    /// Gets the name of the playing music clip.
    /// </summary>
    /// <value>The name of the playing music clip.</value>
    public string PlayingMusicClipName
    {
        get
        {
            string clipName = string.Empty;
            if (PlayingMusicAudioSource.clip != null)
                clipName = PlayingMusicAudioSource.clip.name;

            return clipName;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is playing music.
    /// </summary>
    /// <value><c>true</c> if this instance is playing music; otherwise, <c>false</c>.</value>
    public bool IsPlayingMusic
    {
        // Only the two main music sources count. Interface music and the beat-aligned pair are
        // ignored, which is why Update treats the pair as filling silence.
        get { return m_MusicAudioSource1.isPlaying || m_MusicAudioSource2.isPlaying; }
    }

    /// <summary>
    /// Gets or sets the volume of the music.
    /// </summary>
    /// <value>The volume of the music.</value>
    public float MusicVolume
    {
        get { return m_MusicVolume; }
        set
        {
            // Values outside 0..1 are dropped rather than clamped, unlike VOSFXVolume. No source
            // changes here; the new level is picked up by the next PlayMusic, unmute or
            // ResetVolume, and the stored video level follows it.
            if (value >= 0.0f && value <= 1.0f)
            {
                m_MusicVolume = value;
                m_VideoAudioVolume = m_MusicVolume;
            }
        }
    }

    /// <summary>
    /// Mutes the music.
    /// </summary>
    /// <param name="mute">Turns on to mute, turn off to unmute.</param>
    public void MuteMusic(bool mute = true)
    {
        // Acts only when the requested state differs from the current one, so repeated calls
        // change nothing. Muting zeroes the three music sources. Unmuting restores the custom
        // level if the last PlayMusic set one, and the baseline otherwise, and gives interface
        // music that same level rather than m_UIMusicVolume.
        if (mute != m_IsMusicMuted)
        {
            if (mute)
            {
                m_IsMusicMuted = true;

                m_MusicAudioSource1.volume = 0.0f;
                m_MusicAudioSource2.volume = 0.0f;
                m_UIMusicAudioSource.volume = 0.0f;
            }
            else
            {
                m_IsMusicMuted = false;

                // Update the volume of the playing music audio source
                float targetVolume = m_MusicVolume;
                if (m_IsPlayingCustomMusicVolume)
                {
                    targetVolume = m_CustomMusicVolume;
                }
                m_MusicAudioSource1.volume = targetVolume;
                m_MusicAudioSource2.volume = targetVolume;
                m_UIMusicAudioSource.volume = targetVolume;
            }
        }
    }

    private void FadeInMusic(ref Coroutine targetCoroutine, ref AudioFadeParams oldAudioParams, AudioFadeParams newAudioParams)
    {
        // Both wrappers differ only in the coroutine name they hand to FadeMusic, which starts the
        // FadeIn or FadeOut routine by that name.
        FadeMusic("FadeIn", ref targetCoroutine, ref oldAudioParams, newAudioParams);
    }

    private void FadeOutMusic(ref Coroutine targetCoroutine, ref AudioFadeParams oldAudioParams, AudioFadeParams newAudioParams)
    {
        FadeMusic("FadeOut", ref targetCoroutine, ref oldAudioParams, newAudioParams);

    }

    private void FadeMusic(string coroutine, ref Coroutine targetCoroutine, ref AudioFadeParams oldAudioParams, AudioFadeParams newAudioParams)
    {
        // Stops whatever coroutine the slot holds, stores the new parameters in the slot's params
        // field, and starts the named routine with them. Because the slot fields are passed by
        // ref, the caller's fields are updated. Separate slots can still fade the same source at
        // the same time.
        if (targetCoroutine != null)
        {
            StopCoroutine(targetCoroutine);
        }
        oldAudioParams = newAudioParams;
        targetCoroutine = StartCoroutine(coroutine, newAudioParams);
    }

    /// <summary>
    /// Fades the playing music audio source from initialVolume to fadeVolume over the fade time.
    /// </summary>
    /// <param name="initialVolume">The volume the fade starts from.</param>
    /// <param name="fadeVolume">The volume the fade ends at.</param>
    public void FadeMusicVolume(float initialVolume, float fadeVolume)
    {
        // Skipped while music is muted, so a fade cannot raise a zeroed source. StopOnEnd stays
        // false, so FadeIn starts the source with Play, if it is not playing, before lerping. The call shares the fade-in
        // slot with PlayMusic cross-fades and cancels one in progress.
        if (!m_IsMusicMuted)
        {
            AudioFadeParams fadeParams = new AudioFadeParams();
            fadeParams.Source = PlayingMusicAudioSource;
            fadeParams.InitialVolume = initialVolume;
            fadeParams.EndVolume = fadeVolume;

            FadeInMusic(ref m_MusicFadeInCoroutine, ref m_MusicFadeInParams, fadeParams);
        }
    }

    /// <summary>
    /// Pause the music and sfx.
    /// </summary>
    public void PauseAll()
    {
        // Covers music, interface music, pooled, interface and voice-over effects, and looping
        // effects. Video audio and the beat-aligned pair are not included.
        PauseAllLoopingSFX();
        PauseMusic();
        PauseSFX();
        PauseUIMusic();
        PauseUISFX();
        PauseVOSFX();
    }

    /// <summary>
    /// Resume the music and sfx.
    /// </summary>
    public void ResumeAll()
    {
        ResumeAllLoopingSFX();
        // The parameterless PlayMusic and PlayUIMusic resume paused clips. Each resume step also
        // clears the paused flag that PauseAll set.
        PlayMusic();
        ResumeSFX();
        PlayUIMusic();
        ResumeUISFX();
        ResumeVOSFX();
    }

    /// <summary>
    /// Sets the music as looping.
    /// </summary>
    /// <param name="loop">Turn on/off for looping.</param>
    public void SetMusicAsLooping(bool loop)
    {
        // Applies to both music sources, so whichever one a later cross-fade picks keeps the
        // setting. It also decides whether the parameterless PlayMusic restarts a source.
        m_MusicAudioSource1.loop = loop;
        m_MusicAudioSource2.loop = loop;
    }

    /// <summary>
    /// Play the music.
    /// </summary>
    public void PlayMusic()
    {
        AudioSource source;

        // Chooses the audio source which has an audio clip loaded
        if (m_MusicAudioSource2.clip != null)
            source = m_MusicAudioSource2;
        else
            source = m_MusicAudioSource1;

        // Play it (works like a resume when called after a pause)
        if (source.clip != null)
        {
            // A paused source resumes where it stopped, and a stopped looping source starts again.
            // The paused flag below is cleared in every case.
            if (!source.isPlaying)
            {
                if (IsAudioSourcePlaying(source))
                    source.UnPause();
                else if (source.loop)
                    source.Play();
            }
        }

        m_IsMusicPaused = false;
    }

    /// <summary>
    /// Play music from a path with default music pool path relative to Audio/Music/
    /// </summary>
    /// <param name="path">Path.</param>
    public void PlayMusic(string path)
    {
        PlayMusic(path, true, m_MusicVolume);
    }

    public void PlayMusic(string path, float volume)
    {
        PlayMusic(path, true, volume);
    }

    /// <summary>
    /// Plays music with cross fade option from a given path
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="crossFade">True or False.</param>
    public void PlayMusic(string path, bool crossFade)
    {
        PlayMusic(path, crossFade, m_MusicVolume);
    }

    public void PlayMusic(string path, bool crossFade, float volume)
    {
        // Looks under the music folder first, then treats the argument as a full resource path. A
        // clip found in neither place makes the final overload return without changing anything.
        AudioClip audioClip = (AudioClip)Resources.Load(DEFAULT_MUSIC_PATH + path);
        if (audioClip == null)
            audioClip = (AudioClip)Resources.Load(path);

        PlayMusic(audioClip, crossFade, volume, false, 0);
    }

    /// <summary>
    /// Play music from a given audio clip.
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    public void PlayMusic(AudioClip audioClip)
    {
        PlayMusic(audioClip, true, m_MusicVolume, false, 0);
    }

    /// <summary>
    /// Plays music with cross fade option from a given audio clip
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    /// <param name="crossFade">True or False.</param>
    public void PlayMusic(AudioClip audioClip, bool crossFade)
    {
        PlayMusic(audioClip, crossFade, m_MusicVolume, false, 0);
    }

    public void PlayMusic(AudioClip audioClip, float volume)
    {
        PlayMusic(audioClip, true, volume, false, 0);
    }

    public void PlayMusicAtTime(string path, float time)
    {
        AudioClip audioClip = (AudioClip)Resources.Load(DEFAULT_MUSIC_PATH + path);
        if (audioClip == null)
            audioClip = (AudioClip)Resources.Load(path);

        // Converts seconds to a sample offset with the clip's sample rate: 2.5 s at 44100 Hz gives
        // 110250 samples. Playback then goes through the hard switch at volume 1, because
        // cross-fading is off.
        int samples = (int)(time * audioClip.frequency); //number of samples at which the track should start.

        PlayMusic(audioClip, false, 1, false, samples);
    }

    /// <summary>
    /// CrossFade the specified two audio clips (one plays fade(0->1) and the other fade(1->0))
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    /// <param name="crossFade">If set to <c>true</c> cross fade.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="playOneShot">If set to <c>true</c> crossfading will fade 1 song.</param>
    /// <param name="timeSamples">Time samples is where you want the new song to start playing.</param>
    /// 
    public void PlayMusic(AudioClip audioClip, bool crossFade, float volume, bool playOneShot, int timeSamples = 0)
    {
        // Main music entry point. It first settles the custom-level bookkeeping, then ignores a
        // clip already audibly playing on either source, and then either cross-fades between the
        // two sources or hard-switches onto the first.
        if (audioClip == null)
            return;

        // targetVolume is the level the outgoing track is assumed to be at: the previous custom
        // level if one was in force, and the baseline otherwise. Example: baseline 1, previous
        // call at 0.4, this call at 1. The old track fades from 0.4, and the custom flag ends
        // false.
        float targetVolume = m_MusicVolume;

        // Play specific sound volume
        if (m_IsPlayingCustomMusicVolume)
        {
            // Restore music volume
            targetVolume = m_CustomMusicVolume;
            m_IsPlayingCustomMusicVolume = false;
        }

        // Store the music volume
        if (volume != m_MusicVolume)
        {
            // Play with a specific sound volume
            m_IsPlayingCustomMusicVolume = true;
            m_CustomMusicVolume = volume;
        }

        // A request for the clip already playing stops here, after the volume bookkeeping above
        // has already run.
        if ((m_MusicAudioSource1.isPlaying && m_MusicAudioSource1.clip == audioClip) ||
            (m_MusicAudioSource2.isPlaying && m_MusicAudioSource2.clip == audioClip))
        {
            return;
        }
        // Cross-fading needs music that is neither paused nor muted. Otherwise the hard switch
        // below runs, and it may assign a clip without starting it.
        if (crossFade && !m_IsMusicPaused && !m_IsMusicMuted)
        {
            AudioSource sourceToPlay = m_MusicAudioSource1;
            // If first audio source is playing and the second audio source is not: use the second audio source, else use the second one
            if (m_MusicAudioSource1.isPlaying && !m_MusicAudioSource2.isPlaying)
                sourceToPlay = m_MusicAudioSource2;

            sourceToPlay.clip = audioClip;

            AudioSource sourceToFadeOut = m_MusicAudioSource2;
            // If first audio source is playing and the second audio source is not: use the second audio source, else use the second one
            if (m_MusicAudioSource1.isPlaying && !m_MusicAudioSource2.isPlaying)
                sourceToFadeOut = m_MusicAudioSource1;
            // The old track is faded only when something plays. Otherwise the other source's clip
            // is cleared, so the parameterless PlayMusic and PlayingMusicClipName find the new
            // clip. Example: with nothing playing, the first source gets the clip and the second
            // is emptied.
            if(IsPlayingMusic)
            {
                AudioFadeParams FadeOut = new AudioFadeParams();
                FadeOut.Source = sourceToFadeOut;
                FadeOut.InitialVolume = targetVolume;
                FadeOut.EndVolume = 0.00f;
                FadeOut.StopOnEnd = true;
                FadeOutMusic(ref m_MusicFadeOutCoroutine, ref m_MusicFadeOutParams, FadeOut);
            }else{
                sourceToFadeOut.clip = null;
            }


            // The new track rises from 0 to the requested volume over m_FadeTime. With playOneShot
            // set, FadeIn starts it with PlayOneShot, so it plays once.
            AudioFadeParams fadeIn = new AudioFadeParams();
            fadeIn.Source = sourceToPlay;
            fadeIn.InitialVolume = 0.0f;
            fadeIn.EndVolume = volume;
            fadeIn.StopOnEnd = playOneShot;
            FadeInMusic(ref m_MusicFadeInCoroutine, ref m_MusicFadeInParams, fadeIn);
        }
        else
        {
            // if the music is muted do not update the volume, just keep the volume info in m_MusicVolume
            if (!m_IsMusicMuted)
                m_MusicAudioSource1.volume = volume;

            // The hard switch always loads the first source and empties the second. With
            // playOneShot, the clip is both assigned and passed to PlayOneShot, and timeSamples is
            // applied only on the Play path.
            m_MusicAudioSource1.Stop();
            m_MusicAudioSource1.clip = audioClip;
            if (!m_IsMusicPaused)
            {
                if (!playOneShot)
                {
                    m_MusicAudioSource1.timeSamples = timeSamples;
                    m_MusicAudioSource1.Play();
                }
                else
                    m_MusicAudioSource1.PlayOneShot(audioClip);
            }
            m_MusicAudioSource2.Stop();
            m_MusicAudioSource2.clip = null;
        }
    }

    public void PlayMusicInSync(AudioClip audioClip, bool crossFade)
    {
        // Captures the position of whichever music source plays and switches clips. It then seeks
        // every source holding a clip to that position, if that clip is at least that long.
        // Example: old track at 12.3 s and a 60 s new clip: the new source starts at 12.3 s. A 10
        // s clip keeps its start.
        float time = 0.0f;

        if (m_MusicAudioSource1.isPlaying)
            time = m_MusicAudioSource1.time;
        else if (m_MusicAudioSource2.isPlaying)
            time = m_MusicAudioSource2.time;

        PlayMusic(audioClip, crossFade, m_MusicVolume, false, 0);

        if (m_MusicAudioSource1.clip != null && time <= m_MusicAudioSource1.clip.length)
            m_MusicAudioSource1.time = time;

        if (m_MusicAudioSource2.clip != null && time <= m_MusicAudioSource2.clip.length)
            m_MusicAudioSource2.time = time;
    }

    /// <summary>
    /// Pause the music.
    /// </summary>
    public void PauseMusic()
    {
        // Pauses the second source if it plays, and otherwise the first. The paused flag is set
        // even when nothing played, so later PlayMusic calls skip cross-fades and load without
        // starting until the parameterless PlayMusic clears it.
        if (IsPlayingMusic)
        {
            // Get the audio source which has an audio clip playing
            AudioSource source = m_MusicAudioSource1;
            if (m_MusicAudioSource2.isPlaying)
                source = m_MusicAudioSource2;

            // If the audio source have a clip loaded, paused it
            if (source.clip != null)
                source.Pause();
        }

        m_IsMusicPaused = true;
    }

    /// <summary>
    /// Stop the music.
    /// </summary>
    public void StopMusic()
    {
        // Defaults to a fade-out.
        StopMusic(true);
    }

    /// <summary>
    /// Stop the specified fadeOut.
    /// </summary>
    /// <param name="fadeOut">If set to <c>true</c> fade out.</param>
    public void StopMusic(bool fadeOut)
    {
        // If need to fade out the audio
        if (fadeOut && !m_IsMusicMuted)
        {
            // Chooses the audio source to stop and fade-out the volume
            AudioSource source = m_MusicAudioSource2;

            // If first audio source is playing and the second audio source is not: use the second audio source,
            // Otherwise: use the second one
            if (m_MusicAudioSource1.isPlaying && !m_MusicAudioSource2.isPlaying)
            {
                // The clip of the source not being faded is cleared. The fade targets the first
                // source only when it plays alone.
                source = m_MusicAudioSource1;
                m_MusicAudioSource2.clip = null;
            }
            else
                m_MusicAudioSource1.clip = null;

            // The fade starts from the source's current level and ends with Stop and the clip
            // cleared. Muted music skips the fade and takes the immediate stop below.
            if (IsPlayingMusic)
            {
                AudioFadeParams fadeOutParams = new AudioFadeParams();
                fadeOutParams.Source = source;
                fadeOutParams.InitialVolume = source.volume;
                fadeOutParams.EndVolume = 0.0f;
                fadeOutParams.StopOnEnd = true;

                FadeOutMusic(ref m_MusicFadeOutCoroutine, ref m_MusicFadeOutParams, fadeOutParams);
            }
        }
        else
        {
            // Otherwise, all audio sources to stop and remove its clips loaded
            m_MusicAudioSource1.Stop();
            // Stopping both sources and clearing both clips leaves nothing for the parameterless
            // PlayMusic to resume.
            m_MusicAudioSource2.Stop();
            m_MusicAudioSource1.clip = null;
            m_MusicAudioSource2.clip = null;
        }
    }

    /// <summary>
    /// Play the music.
    /// </summary>
    public void PlayUIMusic()
    {
        // Starts or resumes the interface source only when it holds a clip and is not already
        // playing, so repeated calls change nothing.
        if (m_UIMusicAudioSource.clip != null &&
            !m_UIMusicAudioSource.isPlaying)
        {
            m_UIMusicAudioSource.Play();
        }
    }

    public void PlayUIMusic(string path)
    {
        PlayUIMusic(path, true);
    }

    /// <summary>
    /// Play music from a path with default music pool path relative to Audio/Music/
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="fadeIn">If set to <c>true</c> fade in.</param>
    public void PlayUIMusic(string path, bool fadeIn)
    {
        // Loads the new sound
        AudioClip audioClip = (AudioClip)Resources.Load(DEFAULT_MUSIC_PATH + path);
        if (audioClip == null)
            audioClip = (AudioClip)Resources.Load(path);

        PlayUIMusic(audioClip, fadeIn);
    }

    /// <summary>
    /// Play music from a given audio clip.
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    public void PlayUIMusic(AudioClip audioClip)
    {
        PlayUIMusic(audioClip, true);
    }

    /// <summary>
    /// Plays music with cross fade from a given audio clip
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    /// <param name="fadeIn"> If set to true after stopping sounds after that </param>
    public void PlayUIMusic(AudioClip audioClip, bool fadeIn)
    {
        // Clips are compared by name, so a different asset with the same name counts as already
        // loaded and is only resumed. A new clip either fades in from 0 to m_UIMusicVolume, or
        // starts at once at the source's current level, which is 0 while muted.
        if (audioClip == null)
            return;

        // Check the ui music audio clip playing
        if (m_UIMusicAudioSource.clip == null ||
            (m_UIMusicAudioSource.clip != null &&
            m_UIMusicAudioSource.clip.name != audioClip.name))
        {
            m_UIMusicAudioSource.clip = audioClip;
            //Update the UI clip;
            if (fadeIn && !m_IsMusicMuted)
            {
                AudioFadeParams fadeInParams = new AudioFadeParams();
                fadeInParams.Source = m_UIMusicAudioSource;
                fadeInParams.InitialVolume = 0;
                fadeInParams.EndVolume = m_UIMusicVolume;
                fadeInParams.StopOnEnd = false;

                FadeInMusic(ref m_UIMusicFadeInCoroutine, ref m_UIMusicFadeInParams, fadeInParams);
            }
            else
            {
                m_UIMusicAudioSource.Play();
            }
        }
        else if (!m_UIMusicAudioSource.isPlaying)
            m_UIMusicAudioSource.Play();
    }

    public void SetUIMusicVolume(float aVolume)
    {
        // Ignored while muted, so the zeroed level stays at zero. Only the source is changed;
        // m_UIMusicVolume keeps its value.
        if (!m_IsMusicMuted)
        {
            m_UIMusicAudioSource.volume = aVolume;
        }
    }

    public void SetMusicVolume(float aVolume)
    {
        // Writes to whichever main source PlayingMusicAudioSource returns. The ducking coroutine
        // drives its fades through this method, so ducking never raises muted music.
        if (!m_IsMusicMuted)
        {
            PlayingMusicAudioSource.volume = aVolume;
        }
    }
    /// <summary>
    /// Pause the music.
    /// </summary>
    public void PauseUIMusic()
    {
        m_UIMusicAudioSource.Pause();
    }

    /// <summary>
    /// Stop the music.
    /// </summary>
    public void StopUIMusic()
    {
        StopUIMusic(true);
    }

    /// <summary>
    /// Stop the specified fadeOut.
    /// </summary>
    /// <param name="fadeOut">If set to <c>true</c> fade out.</param>
    public void StopUIMusic(bool fadeOut)
    {
        // If need to fade out the audio
        if (fadeOut)
        {
            // Stopping the named wrapper before restarting it keeps repeated stop requests from
            // stacking. The wrapper itself uses the interface fade-out slot.
            StopCoroutine("StopUIMusicFadeOutCoroutine");
            StartCoroutine("StopUIMusicFadeOutCoroutine");
        }
        else
        {
            // Otherwise, to stop and remove its clips loaded
            m_UIMusicAudioSource.Stop();
            m_UIMusicAudioSource.clip = null;
        }
    }

    /// <summary>
    /// Stops the UI music fade out coroutine.
    /// </summary>
    /// <returns>The UI music fade out coroutine.</returns>
    IEnumerator StopUIMusicFadeOutCoroutine()
    {
        // Stop the music after a fade-out effect
        AudioFadeParams fadeOutParams = new AudioFadeParams();
        // Fades from the current interface level to 0 and then stops the source and clears its
        // clip. Yielding on the started routine makes the wrapper end when the fade ends.
        fadeOutParams.Source = m_UIMusicAudioSource;
        fadeOutParams.InitialVolume = m_UIMusicAudioSource.volume;
        fadeOutParams.EndVolume = 0.0f;
        fadeOutParams.StopOnEnd = true;

        FadeOutMusic(ref m_UIMusicFadeOutCoroutine, ref m_UIMusicFadeOutParams, fadeOutParams);
        yield return m_UIMusicFadeOutCoroutine;
    }

    /// <summary>
    /// Plays the video source.
    /// </summary>
    /// <param name="clip">Clip.</param>
    public void PlayVideoSource(AudioClip clip, bool looping = false)
    {
        // Rewinds to zero before Play, so calling it again restarts the clip. The null check
        // covers calls made after OnDestroy dropped the reference.
        if (m_VideoAudioSource != null)
        {
            m_VideoAudioSource.clip = clip;
            m_VideoAudioSource.loop = looping;
            m_VideoAudioSource.time = 0;
            m_VideoAudioSource.Play();
        }
    }

    public void StopVideoSource()
    {
        if (m_VideoAudioSource != null)
            m_VideoAudioSource.Stop();
    }

    public void PauseVideoSource()
    {
        if (m_VideoAudioSource != null && m_VideoAudioSource.isPlaying)
            m_VideoAudioSource.Pause();
    }

    public void ResumeVideoSource()
    {
        // UnPause continues from the paused position. It is skipped while the source is already
        // playing.
        if (m_VideoAudioSource != null && !m_VideoAudioSource.isPlaying)
            m_VideoAudioSource.UnPause();
    }

    /// <summary>
    /// Gets or sets the volume of the music.
    /// </summary>
    /// <value>The volume of the SFX.</value>
    public float SFXVolume
    {
        get { return m_SFXVolume; }
        set
        {
            // Out-of-range values are dropped. The level applies to clips started afterwards
            // through the PlaySFX overloads that take no volume, and reaches pooled sources on
            // unmute or ResetVolume.
            if (value >= 0.0f && value <= 1.0f)
            {
                m_SFXVolume = value;
            }
        }
    }

    /// <summary>
    /// Mutes the music.
    /// </summary>
    /// <param name="mute">Turns on to mute, turn off to unmute.</param>
    public void MuteSFX(bool mute = true)
    {
        // Acts only on a change. Muting zeroes the voice-over, interface and pooled sources and
        // every looping effect. Unmuting gives each one back its own stored level: m_VOSFXVolume,
        // m_CurrentUISFXVolume, m_SFXVolume, and each looping effect's Volume. The narrator is in
        // neither branch.
        if (mute != m_IsSFXMuted)
        {
            if (mute)
            {
                m_IsSFXMuted = true;

                // Update the volume of all sources as zero
                m_VOSFXAudioSource.volume = 0.0f;
                m_UISFXAudioSource.volume = 0.0f;

                foreach (AudioSource audioSource in m_SFXAudioSourceList)
                    audioSource.volume = 0.0f;

                foreach (LoopingSFX loopingSFX in m_LoopingSFXs.Values)
                    loopingSFX.Mute();
            }
            else
            {
                m_IsSFXMuted = false;

                // Update the volume of all sources as zero
                m_VOSFXAudioSource.volume = m_VOSFXVolume;
                m_UISFXAudioSource.volume = m_CurrentUISFXVolume;

                foreach (AudioSource audioSource in m_SFXAudioSourceList)
                    audioSource.volume = m_SFXVolume;

                foreach (LoopingSFX loopingSFX in m_LoopingSFXs.Values)
                    loopingSFX.RestoreVolume();
            }
        }
    }

    /// <summary>
    /// Pauses the SFX.
    /// </summary>
    public void PauseSFX()
    {
        // The flag prevents pausing twice and also blocks new effects: the PlaySFX overloads drop
        // requests while it is set instead of queuing them.
        if (!m_IsPausedSFX)
        {
            m_IsPausedSFX = true;

            // Pause all audio sources used by SFXs
            foreach (AudioSource audioSource in m_SFXAudioSourceList)
            {
                audioSource.Pause();
            }
        }

    }

    /// <summary>
    /// Resume the SFX.
    /// </summary>
    public void ResumeSFX()
    {
        // Restarts only pool sources that IsAudioSourcePlaying still treats as in use, meaning
        // playing or paused part way through a clip. The flag is cleared even when it was not set.
        if (m_IsPausedSFX)
        {
            // Resume (paly) all audio sources used by SFXs
            foreach (AudioSource audioSource in m_SFXAudioSourceList)
            {
                if (IsAudioSourcePlaying(audioSource))
                {
                    audioSource.Play();
                }
            }
        }

        m_IsPausedSFX = false;
    }

    /// <summary>
    /// Plays the SFX.
    /// </summary>
    public void PlaySFX()
    {
        if (m_IsPausedSFX)
        {
            // Same restart as ResumeSFX, except the flag is cleared first and only when it was
            // set.
            m_IsPausedSFX = false;

            // Pause all audio sources used by SFXs
            foreach (AudioSource audioSource in m_SFXAudioSourceList)
            {
                if (IsAudioSourcePlaying(audioSource))
                {
                    audioSource.Play();
                }
            }
        }
    }

    public void PlaySFX(string path, bool localized = false, float delay = 0.0f, float volume = 1.0f )
    {
        if (!m_IsPausedSFX)
        {
            // Builds the effects folder, then a language subfolder when localized loading is on
            // and a language is set, then the name. Example: Pop with language fr gives
            // Audio/SFX/fr/Pop. If that fails, the bare name is tried as a full resource path. The
            // volume defaults to 1, not m_SFXVolume.
            string fullPath = DEFAULT_SFX_PATH;
            if (localized)
            {
                fullPath += m_UseLocalizedVO && LocalizationManager.Instance.Language != string.Empty ? LocalizationManager.Instance.Language + "/" : string.Empty;
            }

            fullPath += path;

            AudioClip sfx = (AudioClip)Resources.Load(fullPath);
            if (sfx == null)
                sfx = (AudioClip)Resources.Load(path);

            PlaySFX(sfx, delay, volume);
        }
    }

    public void PlayRandomSFX(AudioClip[] audioClips )
    {
        if (audioClips.Length == 0 )
            return;

        // Random.Range with integer bounds excludes the upper bound, so the index lies in
        // 0..Length-1. An empty array returns early.
        int index = Random.Range(0, audioClips.Length);
        PlaySFX(audioClips[index]);
    }

    public void PlayRandomSFX(string[] paths, bool localized = false, float delay = 0.0f)
    {
        if (paths.Length == 0)
            return;

        int index = Random.Range(0, paths.Length);
        // Passes the delay but no volume, so the path overload's default level of 1 applies rather
        // than m_SFXVolume.
        PlaySFX(paths[index] , localized , delay );
    }
    /// <summary>
    /// Plays a SFX audio clip.
    /// </summary>
    /// <param name="SFX">SFX.</param>
    public void PlaySFX(AudioClip audioClip)
    {
        // Plays with no delay at the current effects level.
        PlaySFX(audioClip, 0.0f);
    }

    public void PlaySFXatVolume(AudioClip audioClip, float volume)
    {
        PlaySFX(audioClip, 0.0f, volume);
    }

    /// <summary>
    /// Plays a SFX audio clip with delay (in seconds).
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    /// <param name="delay">Delay.</param>
    public void PlaySFX(AudioClip audioClip, float delay)
    {
        PlaySFX(audioClip, delay, m_SFXVolume);
    }

    /// <summary>
    /// if delay > 0, Plays a SFX audio clip with delay, otherwise plays SFX audio clip.
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    /// <param name="delay">Delay.</param>
    /// <param name="volume">Volume . How loud you want the effect to play</param>
    public void PlaySFX(AudioClip audioClip, float delay, float volume)
    {
        // A null clip, or a request while effects are paused, is dropped. A positive delay goes
        // through a named coroutine, and StopCoroutine by name stops every waiting copy first.
        // Example: two 0.5 s delayed calls made 0.1 s apart play only the second clip.
        if (audioClip == null)
            return;

        if (!m_IsPausedSFX)
        {
            if (delay > 0.0f)
            {
                object[] arg = new object[3];
                arg[0] = audioClip;
                arg[1] = delay;
                arg[2] = volume;

                StopCoroutine("PlaySFXWithDelay");
                StartCoroutine("PlaySFXWithDelay", arg);
            }
            else
                PlaySFXOnAudioSource(audioClip, volume);
        }
    }

    private IEnumerator PlaySFXWithDelay(object[] arg)
    {
        // Unpacks the array in the fixed order clip, delay, volume that PlaySFX builds. The casts
        // throw if that order or those types change.
        AudioClip audioClip = (AudioClip)arg[0];
        float delay = (float)arg[1];
        float volume = (float)arg[2];

        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);

        PlaySFXOnAudioSource(audioClip, volume);
    }

    /// <summary>
    /// Stops the sfx.
    /// </summary>
    public void StopSFX()
    {
        // Stop all audio sources used by SFXs
        foreach (AudioSource audioSource in m_SFXAudioSourceList)
        {
            // Stops every pooled source. Clips stay assigned and the pool index is unchanged.
            audioSource.Stop();
        }
    }

    public bool IsSFXPlaying(AudioClip audioClip)
    {
        // Stop all audio sources used by SFXs
        foreach (AudioSource audioSource in m_SFXAudioSourceList)
        {
            // Compares clip references across the pool only, so interface, voice-over and looping
            // effects are not found here.
            if (audioSource.clip == audioClip && audioSource.isPlaying)
            {
                return true;
            }
        }

        return false;
    }

    public void StopSFX(AudioClip audioClip)
    {
        // Stop all audio sources used by SFXs
        foreach (AudioSource audioSource in m_SFXAudioSourceList)
        {
            // Stops every pooled source playing that clip, not just the first one found.
            if (audioSource.clip == audioClip && audioSource.isPlaying)
            {
                audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// Plays a UI SFX without pooling options.
    /// </summary>
    /// <param name="path">Path.</param>
    public void PlayUISFX(string path)
    {
        // Tries the effects folder first, then the raw path. A clip missing from both is ignored
        // by the overload below.
        AudioClip audioClip = (AudioClip)Resources.Load(DEFAULT_SFX_PATH + path);
        if (audioClip == null)
            audioClip = (AudioClip)Resources.Load(path);

        PlayUISFX(audioClip);
    }

    /// <summary>
    /// Plays a UI SFX audio clip.
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    /// <param name="playOneShot">Plays the sound only once.</param>
    public void PlayUISFX(AudioClip audioClip, bool playOneShot = true)
    {
        if (audioClip == null)
            return;

        // Plays the ligth weight UI SFX audio source with the new SFX
        if (playOneShot)
        {
            m_UISFXAudioSource.clip = audioClip;
            m_UISFXAudioSource.PlayOneShot(audioClip);
        }
        else //Can b stopped at runtime
        {
            m_UISFXAudioSource.clip = audioClip;
            m_UISFXAudioSource.Play();
        }
    }

    /// <summary>
    /// Pauses the UI SFX.
    /// </summary>
    public void PauseUISFX()
    {
        if (!m_IsPausedUISFX)
        {
            // The flag prevents pausing twice. It does not block new interface effects.
            m_IsPausedUISFX = true;

            // Pause the light weight sources used by UI SFXs
            m_UISFXAudioSource.Pause();
        }
    }

    /// <summary>
    /// Resume the light weight UI SFXs.
    /// </summary>
    public void ResumeUISFX()
    {
        if (m_IsPausedUISFX)
        {
            // Resume (paly) the light weight audio sources if its has a clip loaded
            if (IsAudioSourcePlaying(m_UISFXAudioSource))
                m_UISFXAudioSource.Play();
        }

        m_IsPausedUISFX = false;
    }

    /// <summary>
    /// Determines whether this instance is UI SFX playing.
    /// </summary>
    /// <returns>true if this instance is the UI light weight SFX playing </returns>
    public bool IsUISFXPlaying()
    {
        // Check the light weight UI SFX audio source
        return m_UISFXAudioSource.isPlaying;
    }

    /// <summary>
    /// Stops the UI SFXs.
    /// </summary>
    public void StopUISFX()
    {
        // Stops and empties the interface source, so a later ResumeUISFX has nothing to restart.
        m_UISFXAudioSource.Stop();
        m_UISFXAudioSource.clip = null;
    }

    #region Voice Over SFX functions
    /// <summary>
    /// Finds the voiceover sfx
    /// </summary>
    /// <returns>The V o.</returns>
    /// <param name="path">Path.</param>
    public AudioClip FindVO(string path)
    {
        // Tries in order and stops at the first hit: the voice-over folder with the current
        // language, with the base language, then with the base fallback language; then the plain
        // voice-over folder; then the raw path. The three language tries run only with localized
        // voice-overs on, and an empty language name drops its folder. Returns null if every
        // lookup misses.
        AudioClip vo = null;
        if (m_UseLocalizedVO)
        {
            string voPath = DEFAULT_VO_PATH + (LocalizationManager.Instance.Language != string.Empty ? LocalizationManager.Instance.Language + "/" : string.Empty) + path;
            vo = (AudioClip)Resources.Load(voPath);
            if (vo == null)
            {
                // Find the vo for the base locale
                voPath = DEFAULT_VO_PATH + (LocalizationManager.Instance.BaseLanguage != string.Empty ? LocalizationManager.Instance.BaseLanguage + "/" : string.Empty) + path;
                vo = (AudioClip)Resources.Load(voPath);
            }

            if (vo == null)
            {
                // Find the vo for the base locale fallback
                voPath = DEFAULT_VO_PATH + (LocalizationManager.Instance.BaseLanguageFallback != string.Empty ? LocalizationManager.Instance.BaseLanguageFallback + "/" : string.Empty) + path;
                vo = (AudioClip)Resources.Load(voPath);
            }
        }

        if (vo == null)
        {
            vo = (AudioClip)Resources.Load(DEFAULT_VO_PATH + path);
        }

        if (vo == null)
            vo = (AudioClip)Resources.Load(path);

        return vo;
    }

    public AudioClip FindSFX(string path)
    {
        // Used for the begin, loop and end clips. Tries the effects folder first, then the raw
        // path, and returns null when both miss.
        AudioClip sfx = (AudioClip)Resources.Load(DEFAULT_SFX_PATH + path);
        if (sfx == null)
            sfx = (AudioClip)Resources.Load(path);

        return sfx;
    }

    /// <summary>
    /// Plays a VOSFX that has priority over SFXs.
    /// </summary>
    /// <param name="path">Path.</param>
    public void PlayVOSFX(string path)
    {
        // Checked before loading, so no resource is loaded while voice-overs are paused or
        // switched off.
        if (!m_IsPausedVOSFX && m_IsVOEnabled)
        {
            AudioClip vo = FindVO(path);

            PlayVOSFX(vo);
        }
    }

    /// <summary>
    /// Plays a VOSFX that has priority over SFXs, VOSFX.
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    public void PlayVOSFX(AudioClip audioClip)
    {
        // Only one voice-over sounds at a time: the current one is stopped first, which fires
        // voSFXCompleteDelegate. The source level is reset to m_VOSFXVolume on every play,
        // replacing any earlier percentage adjustment.
        if (audioClip != null && !m_IsPausedVOSFX && m_IsVOEnabled)
        {
            StopVOSFX();

            // Plays the VOSFX in the priority audio source
            m_VOSFXAudioSource.clip = audioClip;
            m_VOSFXAudioSource.volume = m_VOSFXVolume;
            m_VOSFXAudioSource.Play();
        }
    }

    public void PlayVOSFX(AudioClip audioClip, float aPercentVolumeAdjustment)
    {
        if (audioClip != null && !m_IsPausedVOSFX && m_IsVOEnabled)
        {
            StopVOSFX();

            // Plays the VOSFX in the priority audio source
            m_VOSFXAudioSource.clip = audioClip;
            // The stored level is scaled by the factor: 0.8 times 0.5 plays at 0.4. The scaled
            // level stays on the source until the next play or reset.
            m_VOSFXAudioSource.volume = m_VOSFXVolume * aPercentVolumeAdjustment;
            m_VOSFXAudioSource.Play();
        }
    }

    /// <summary>
    /// Stops the VOSFX.
    /// </summary>
    public void StopVOSFX()
    {
        StopVOSFX(false);
    }

    /// <summary>
    /// Stops the VOSFX with fade out option.
    /// </summary>
    /// <param name="fadeOut">If set to <c>true</c> fade out.</param>
    public void StopVOSFX(bool fadeOut)
    {
        // Stop the VOSFX in the priority audio source
        m_VOSFXAudioSource.Stop();
        // The source stops at once and loses its clip, and the public delegate then runs whether
        // or not a clip was playing. The callback stored by the callback overload of PlayVOSFX is
        // left in place.
        m_VOSFXAudioSource.clip = null;

        // If method assigned, invoke it now
        if (voSFXCompleteDelegate != null)
        {
            voSFXCompleteDelegate();
        }
    }

    /// <summary>
    /// Enables the VO.
    /// </summary>
    /// <param name="enable">Turns or turn off the VO if set to <c>true</c> enable.</param>
    public void EnableVO(bool enable = true)
    {
        // Acts only on a change. Disabling stops a playing voice-over, which fires the public
        // delegate, and zeroes the source. Enabling restores m_VOSFXVolume, whatever the effect
        // mute state.
        if (enable != m_IsVOEnabled)
        {
            m_IsVOEnabled = enable;

            if (enable)
                m_VOSFXAudioSource.volume = m_VOSFXVolume;
            else
            {
                // Check if any VO is playing and stops it
                if (IsVOSFXPlaying())
                    StopVOSFX();

                m_VOSFXAudioSource.volume = 0;
            }
        }
    }

    /// <summary>
    /// Pauses the VOSFX.
    /// </summary>
    public void PauseVOSFX()
    {
        if (!m_IsPausedVOSFX)
        {
            // While this flag is set, every PlayVOSFX overload drops its request.
            m_IsPausedVOSFX = true;

            // Pause the VOSFX in the priority audio source
            m_VOSFXAudioSource.Pause();
        }
    }

    /// <summary>
    /// Resume the VOSFX.
    /// </summary>
    public void ResumeVOSFX()
    {
        if (m_IsPausedVOSFX)
        {
            // Resume (paly) the VOSFX in the priority audio source if its has a clip to play
            if (IsAudioSourcePlaying(m_VOSFXAudioSource))
                m_VOSFXAudioSource.Play();
        }

        m_IsPausedVOSFX = false;
    }

    /// <summary>
    /// Determines whether this instance is VOSFX playing.
    /// </summary>
    /// <returns><c>true</c> if this instance is VO sfx playing.</returns>
    public bool IsVOSFXPlaying()
    {
        // Check the VOSFX in the priority audio source
        return m_VOSFXAudioSource.isPlaying;
    }
    #endregion

    #region Looping SFX Functions

    public void PauseLoopingSFX(string tag)
    {
        // A per-tag pause leaves m_IsPausedLoopingSFX alone, so ResumeAllLoopingSFX resumes this
        // tag only if the global flag was also set.
        if (m_LoopingSFXs.ContainsKey(tag))
        {
            LoopingSFX loopingSFX = m_LoopingSFXs[tag];
            loopingSFX.Pause();
        }
    }

    public void ResumeLoopingSFX(string tag)
    {
        if (m_LoopingSFXs.ContainsKey(tag))
        {
            LoopingSFX loopingSFX = m_LoopingSFXs[tag];
            loopingSFX.Resume();
        }
    }

    public void PauseAllLoopingSFX()
    {
        // While this flag is set, PlayLoopingSFX still registers new tags but does not start them.
        if (!m_IsPausedLoopingSFX)
        {
            m_IsPausedLoopingSFX = true;

            if (m_LoopingSFXs != null)
            {
                foreach (LoopingSFX loopingSFX in m_LoopingSFXs.Values)
                {
                    loopingSFX.Pause();
                }
            }
        }
    }

    public void PlayAllLoopingSFX()
    {
        ResumeAllLoopingSFX();
    }

    public void ResumeAllLoopingSFX()
    {
        // Restores each effect's level before resuming, unless effects are muted.
        // LoopingSFX.Resume restarts only a part that has moved past its first sample, so a tag
        // registered while paused stays silent.
        if (m_IsPausedLoopingSFX)
        {
            m_IsPausedLoopingSFX = false;

            if (m_LoopingSFXs != null)
            {
                foreach (LoopingSFX loopingSFX in m_LoopingSFXs.Values)
                {
                    if (!m_IsSFXMuted)
                        loopingSFX.RestoreVolume();
                    loopingSFX.Resume();
                }
            }
        }
    }

    public bool IsLoopingSFXPlaying(string sfxName)
    {
        // Reports registration, not sound: a paused or muted effect counts, and a fading one
        // counts until its fade removes it.
        return m_LoopingSFXs.ContainsKey(sfxName);
    }

    public void PlayLoopingSFX(string tag, string path, float volume)
    {
        PlayLoopingSFX(tag, path, volume, true);
    }

    public void PlayLoopingSFX(string tag, string path, float volume, bool fadeIn)
    {
        // Only a loop clip is loaded, so the effect has no begin or end part.
        AudioClip loopClip = (AudioClip)Resources.Load(DEFAULT_SFX_PATH + path);
        if (loopClip == null)
            loopClip = (AudioClip)Resources.Load(path);

        PlayLoopingSFX(tag, null, loopClip, null, volume, fadeIn);
    }

    public void PlayLoopingSFX(string tag, AudioClip loopClip, float volume, bool fadeIn = true)
    {
        PlayLoopingSFX(tag, null, loopClip, null, volume, fadeIn);
    }

    public void PlayLoopingSFX(string tag, string beginPath, string loopPath, string endPath, float volume = 1.0f, bool fadeIn = false)
    {
        // Each path is resolved through FindSFX. A missing loop clip ends the call, while missing
        // begin or end clips just leave those parts out. Fading in defaults to off here, unlike
        // the shorter overloads.
        AudioClip beginClip = FindSFX(beginPath);
        AudioClip loopClip = FindSFX(loopPath);
        AudioClip endClip = FindSFX(endPath);

        PlayLoopingSFX(tag, beginClip, loopClip, endClip, volume, fadeIn);
    }

    public void PlayLoopingSFX(string tag, AudioClip beginClip, AudioClip loopClip, AudioClip endClip, float volume, bool fadeIn)
    {
        // Creates or restarts a tagged looping effect. A tag already registered is restarted in
        // place unless looping effects are paused. The call then logs a warning and returns, so
        // the new clips and volume are not applied to it.
        if (loopClip == null)
            return;

        if (m_LoopingSFXs.ContainsKey(tag))
        {
            if (!m_IsPausedLoopingSFX)
            {
                m_LoopingSFXs[tag].Kill();

                // The restart fade goes from 0 to the requested volume on the existing loop
                // source. It runs in the tag's coroutine slot, so it replaces any fade running for
                // that tag.
                if (fadeIn && !m_IsSFXMuted)
                {
                    AudioFadeParams fadeIns = new AudioFadeParams();
                    fadeIns.Tag = tag;
                    fadeIns.Source = m_LoopingSFXs[tag].LoopAudioSource;
                    fadeIns.InitialVolume = 0.0f;
                    fadeIns.EndVolume = volume;
                    fadeIns.StopOnEnd = false;

                    StartLoopingSFXCoroutine(tag, SFXFadeIn(fadeIns));
                }
                else
                {
                    // Stopping the tag's coroutine first keeps a pending fade-out or removal from
                    // stopping or destroying the restarted effect.
                    StopLoopingSFXCoroutine(tag);
                    m_LoopingSFXs[tag].Play();
                }
            }

            Debug.LogWarning("Can't play the looping SFX, \"" + tag + "\" already exists in the AudioManager.");
            return;
        }

        float SFXVol = volume;
        // New sources start silent while effects are muted, but the LoopingSFX keeps the requested
        // volume for RestoreVolume on unmute.
        if (m_IsSFXMuted)
            SFXVol = 0.0f;

        AudioSource beginAudioSource = null;
        // Begin and end parts are created only without a fade-in, so a faded effect consists of
        // its loop alone. Each part is an extra AudioSource on this object.
        if (null != beginClip && !fadeIn)
        {
            beginAudioSource = gameObject.AddComponent<AudioSource>();
            beginAudioSource.loop = false;
            beginAudioSource.playOnAwake = false;
            beginAudioSource.clip = beginClip;
            beginAudioSource.volume = SFXVol;
        }

        AudioSource loopAudioSource = gameObject.AddComponent<AudioSource>();
        loopAudioSource.loop = true;
        loopAudioSource.playOnAwake = false;
        loopAudioSource.clip = loopClip;
        loopAudioSource.volume = SFXVol;

        AudioSource endAudioSource = null;
        if (null != endClip && !fadeIn)
        {
            endAudioSource = gameObject.AddComponent<AudioSource>();
            endAudioSource.loop = false;
            endAudioSource.playOnAwake = false;
            endAudioSource.clip = endClip;
            endAudioSource.volume = SFXVol;
        }

        LoopingSFX loopingSFX = new LoopingSFX(tag, beginAudioSource, loopAudioSource, endAudioSource, volume);
        // Registered before playback starts, so pause, mute and stop calls in the same frame
        // already find it.
        m_LoopingSFXs.Add(tag, loopingSFX);

        if (!m_IsPausedLoopingSFX)
        {
            // Fades in when effects are audible. Otherwise Play starts the begin part and
            // schedules the loop to follow it.
            if (fadeIn && !m_IsSFXMuted)
            {
                AudioFadeParams fadeInParams = new AudioFadeParams();
                fadeInParams.Tag = tag;
                fadeInParams.Source = loopAudioSource;
                fadeInParams.InitialVolume = 0.0f;
                fadeInParams.EndVolume = volume;
                fadeInParams.StopOnEnd = false;

                StartLoopingSFXCoroutine(tag, SFXFadeIn(fadeInParams));
            }
            else
            {
                loopingSFX.Play();
            }
        }
    }

    public void StopAllLoopingSFX()
    {
        // Stopping every looping effect also removes them: see RemoveAllLoopingSFX.
        RemoveAllLoopingSFX();
    }

    public void StopLoopingSFX(string tag, bool fadeOut)
    {
        // Unknown tags, and tags already fading out, are ignored. A fade goes from the effect's
        // stored Volume to zero and then removes the tag. Otherwise Stop halts the begin and loop
        // parts and starts the end part.
        if (!m_LoopingSFXs.ContainsKey(tag))
            return;

        if (m_FadingSFXs.Contains(tag))
            return;

        // If need to fade out the audio
        if (fadeOut && !m_IsSFXMuted)
        {
            AudioFadeParams fadeOuts = new AudioFadeParams();
            fadeOuts.Tag = tag;
            fadeOuts.InitialVolume = m_LoopingSFXs[tag].Volume;
            fadeOuts.EndVolume = 0.0f;
            fadeOuts.StopOnEnd = true;
            fadeOuts.Source = m_LoopingSFXs[tag].LoopAudioSource;

            StartLoopingSFXCoroutine(tag, SFXFadeOut(fadeOuts));
        }
        else
        {
            m_LoopingSFXs[tag].Stop();

            // A coroutine removes the tag once every part has finished. The tag is wrapped in an
            // array to match RemoveLoopingSFXObject's parameter.
            StartLoopingSFXCoroutine(tag, RemoveLoopingSFXObject(new object[] { tag }));
        }
    }

    public void RemoveAllLoopingSFX()
    {
        // Stops the per-tag coroutines first, so no pending fade or removal runs against the
        // cleared table. Then it silences every part, destroys each part's AudioSource component
        // and forgets every tag.
        StopAllLoopingSFXCoroutines();

        if (m_LoopingSFXs != null)
        {
            foreach (LoopingSFX loopingSFX in m_LoopingSFXs.Values)
            {
                loopingSFX.Kill();
                Destroy(loopingSFX.BeginAudioSource);
                Destroy(loopingSFX.LoopAudioSource);
                Destroy(loopingSFX.EndAudioSource);
            }

            m_LoopingSFXs.Clear();
        }
    }

    public void RemoveLoopingSFX(string tag)
    {
        // Unknown tags are ignored. Otherwise the tag's coroutine is stopped and forgotten, its
        // parts are killed and destroyed, and its entry is removed.
        if (!m_LoopingSFXs.ContainsKey(tag))
            return;

        StopLoopingSFXCoroutine(tag);

        if (m_LoopingSFXs[tag] != null)
        {
            m_LoopingSFXs[tag].Kill();
            Destroy(m_LoopingSFXs[tag].BeginAudioSource);
            Destroy(m_LoopingSFXs[tag].LoopAudioSource);
            Destroy(m_LoopingSFXs[tag].EndAudioSource);
        }

        m_LoopingSFXs.Remove(tag);

    }

    private void StartLoopingSFXCoroutine(string tag, IEnumerator coroutine)
    {
        // Stop-then-add keeps one coroutine per tag and avoids a duplicate-key exception from
        // Dictionary.Add.
        StopLoopingSFXCoroutine(tag);
        m_LoopingSFXCoroutines.Add(tag, this.StartStoppableCoroutine(coroutine, true));
    }

    private void StopLoopingSFXCoroutine(string tag)
    {
        if (m_LoopingSFXCoroutines.ContainsKey(tag))
        {
            m_LoopingSFXCoroutines[tag].Stop();
            m_LoopingSFXCoroutines.Remove(tag);
            m_FadingSFXs.Remove(tag);
        }
    }

    private void RemoveLoopingSFXCoroutine(string tag)
    {
        // Forgets the entry without stopping it. Called by a coroutine as it finishes, when there
        // is nothing left to stop.
        if (m_LoopingSFXCoroutines.ContainsKey(tag))
        {
            m_LoopingSFXCoroutines.Remove(tag);
        }
    }

    private void RemoveLoopingSFXCoroutine(AudioFadeParams fadeParams)
    {
        // Music fades carry no tag and are skipped by the empty check.
        if (!string.IsNullOrEmpty(fadeParams.Tag) && m_LoopingSFXCoroutines.ContainsKey(fadeParams.Tag))
        {
            m_LoopingSFXCoroutines.Remove(fadeParams.Tag);
        }
    }

    private void StopAllLoopingSFXCoroutines()
    {
        foreach (StoppableCoroutine coroutine in m_LoopingSFXCoroutines.Values)
        {
            coroutine.Stop();
        }

        m_LoopingSFXCoroutines.Clear();
        m_FadingSFXs.Clear();
    }

    private IEnumerator RemoveLoopingSFXObject(object[] arg)
    {
        // Polls once per frame until no part is playing or sitting past its first sample, then
        // removes the tag. The loop also ends when the tag disappears because another call removed
        // it. The timeSamples test keeps the routine waiting while a part is paused mid-clip.
        string tag = (string)arg[0];

        // While the audio is not play once and time == clip.length
        // m_LoopingSFXs.ContainsKey(tag) - when free space -> RemoveAllLoopingSFXs() is called but this coroutine is still running
        while (m_LoopingSFXs.ContainsKey(tag) &&
            ((null != m_LoopingSFXs[tag].BeginAudioSource && (m_LoopingSFXs[tag].BeginAudioSource.isPlaying || m_LoopingSFXs[tag].BeginAudioSource.timeSamples > 0))
            || (null != m_LoopingSFXs[tag].LoopAudioSource && (m_LoopingSFXs[tag].LoopAudioSource.isPlaying || m_LoopingSFXs[tag].LoopAudioSource.timeSamples > 0))
            || (null != m_LoopingSFXs[tag].EndAudioSource && (m_LoopingSFXs[tag].EndAudioSource.isPlaying || m_LoopingSFXs[tag].EndAudioSource.timeSamples > 0))))
        {
            yield return null;
        }

        RemoveLoopingSFX(tag);
        RemoveLoopingSFXCoroutine(tag);
    }

    /// <summary>
    /// Returns FadeIn's own iterator, so looping effects and music share one fade implementation.
    /// </summary>
    private IEnumerator SFXFadeIn(AudioFadeParams fadeParams)
    {
        // Fade the audio source for just a few seconds.
        return FadeIn(fadeParams);
    }

    private IEnumerator SFXFadeOut(AudioFadeParams fadeParams)
    {
        // Fade the audio source for just a few seconds.
        return FadeOut(fadeParams);
    }


    /// <summary>
    /// Fade the audio source for a few seconds.
    /// </summary>
    /// <param name="fadeParams"> The params of the audio source for fade in volume. </param>
    /// <returns> The effect to complete in next frame. </returns>
    private IEnumerator FadeIn(AudioFadeParams fadeParams)
    {
        // Starts the source, then each frame sets the volume to lerp(initial, end, timer /
        // m_FadeTime), and finally snaps to the end level. Example: 1 s fade from 0 to 0.8 at 60
        // frames per second gives about 0.4 after 30 frames. A missing source or clip ends the
        // routine before anything starts.
        AudioSource fadeInAudioSource = fadeParams.Source;

        float timer = 0.0f;

        if (fadeInAudioSource == null || fadeInAudioSource.clip == null)
            yield break;

        if (fadeParams.StopOnEnd)
            fadeInAudioSource.PlayOneShot(fadeInAudioSource.clip);
        else if (!fadeInAudioSource.isPlaying)
            fadeInAudioSource.Play();

        // Determines how long until the audio will totally fade
        // in our out based on whether we're fading in or fading out.
        timer += Time.deltaTime;
        // The timer advances by one frame before the first step, so the first level written is
        // already slightly past the start. The loop also ends if the source is destroyed.
        while (timer < m_FadeTime && fadeInAudioSource != null)
        {
            fadeInAudioSource.volume = Mathf.Lerp(fadeParams.InitialVolume, fadeParams.EndVolume, timer / m_FadeTime);
            yield return null;
            timer += Time.deltaTime;
        }

        if (fadeInAudioSource != null)
        {
            fadeInAudioSource.volume = fadeParams.EndVolume;
        }

        // Drops the tag's coroutine entry without stopping it, since this routine is ending
        // anyway.
        RemoveLoopingSFXCoroutine(fadeParams);
    }

    /// <summary>
    /// Fade the audio source for a few seconds.
    /// </summary>
    /// <param name="fadeParams"> The params of the audio source for fade out volume. </param>
    /// <returns> The effect to complete in next frame. </returns>
    private IEnumerator FadeOut(AudioFadeParams fadeParams)
    {
        // Uses the same lerp as FadeIn but starts nothing. The tag stays in m_FadingSFXs for the
        // whole fade, so StopLoopingSFX ignores repeat requests. At the end, StopOnEnd stops the
        // source, clears its clip and unregisters a tagged effect; otherwise the source is paused
        // at the end level.
        AudioSource fadeOutAudioSource = fadeParams.Source;

        if (fadeOutAudioSource == null || fadeOutAudioSource.clip == null)
            yield break;

        m_FadingSFXs.Add(fadeParams.Tag);

        float timer = 0.0f;

        // Determines how long until the audio will totally fade
        // in our out based on whether we're fading in or fading out.
        timer += Time.deltaTime;
        while (timer < m_FadeTime && fadeOutAudioSource != null)
        {
            fadeOutAudioSource.volume = Mathf.Lerp(fadeParams.InitialVolume, fadeParams.EndVolume, timer / m_FadeTime);
            yield return null;
            timer += Time.deltaTime;
        }

        if (fadeOutAudioSource != null)
        {
            fadeOutAudioSource.volume = fadeParams.EndVolume;

            if (fadeParams.StopOnEnd)
            {
                fadeOutAudioSource.Stop();
                fadeOutAudioSource.clip = null;

                if (fadeParams.Tag != null)
                    RemoveLoopingSFX(fadeParams.Tag);
            }
            else
            {
                fadeOutAudioSource.Pause();
            }
        }

        m_FadingSFXs.Remove(fadeParams.Tag);

        RemoveLoopingSFXCoroutine(fadeParams);
    }

    #endregion //Looping SFX functions

    #region Ducking mix  
    /// <summary>
    /// Play supplied clip while ducking already existing music
    /// </summary>
    /// 
    public void PlaySFXWithMusicDucking(AudioClip clip, float duckedVolume, float volumeChangePerSecond = 2.0f)
    {
        // Ducks the music for the clip's length and plays the clip at the effects level. A null
        // clip logs a warning and changes nothing.
        if (null == clip)
        {
            Debug.LogWarning("Requested to play null clip!");
            return;
        }

        DuckMusic(duckedVolume, clip.length, volumeChangePerSecond);
        PlaySFX(clip);
    }
    public void CancelMusicDuckingCoroutine()
    {
        // Acts only while a duck is active. It restores the level read when that duck began and
        // stops the coroutine, so an interrupted duck does not leave the music lowered.
        if (sDuckingActive)
        {
            SetMusicVolume(sDuckingParams.InitialVolume);
            StopCoroutine("DuckMusicCoroutine");
            sDuckingActive = false;
        }
    }

    /// <summary>
    /// Method to duck music
    /// </summary>
    /// <param name="duckedVolume"></param>
    /// <param name="duckingInterval"></param>
    /// <param name="volumeChangePerSecond"></param>
    public void DuckMusic(float duckedVolume, float duckingInterval, float volumeChangePerSecond)
    {
        //Duck music
        float initialMusicVolume = AudioManager.Instance.PlayingMusicAudioSource.volume;
        // Derives each transition's length from the drop and the rate, and the hold time from what
        // is left of the interval. Example: music at 1, ducked to 0.4, rate 2 per second gives 0.3
        // s per fade. For a 2 s clip, the music holds at 0.4 for 2 - 0.6 = 1.4 s.
        float duckTime = (initialMusicVolume - duckedVolume) / volumeChangePerSecond;
        float totalTime = duckingInterval - duckTime * 2;

        DuckMusicParams duckParams = new DuckMusicParams();

        duckParams.TransitionTime = duckTime;
        duckParams.VolumeChangePerSecond = volumeChangePerSecond;
        duckParams.DuckedVolume = duckedVolume;
        duckParams.DuckedTime = totalTime;
        duckParams.InitialVolume = initialMusicVolume;

        DuckMusic(duckParams);
    }


    /// <summary>
    /// Private version used to hide implementation details
    /// </summary>
    /// <param name="duckingParams"></param>
    private void DuckMusic(DuckMusicParams duckingParams)
    {
        //Cancel existing coroutine
        CancelMusicDuckingCoroutine();

        // Any running duck has just been cancelled. The parameters are stored so a later cancel
        // knows which level to restore.
        sDuckingParams = duckingParams;
        StartCoroutine("DuckMusicCoroutine", duckingParams);
    }

    private IEnumerator DuckMusicCoroutine(DuckMusicParams info)
    {
        // Runs three phases on one time counter: fade to the ducked level over TransitionTime,
        // hold for DuckedTime, then fade back over another TransitionTime. The hold adds
        // DuckedTime to the counter, so the return progress is (counter - DuckedTime -
        // TransitionTime) / TransitionTime. Example: 0.3 and 1.4 at counter 1.85 give 0.5.
        sDuckingActive = true;

        float accumulatedTime = 0f;
        accumulatedTime += Time.deltaTime;

        //In
        while (accumulatedTime < info.TransitionTime)
        {
            SetMusicVolume(Mathf.Lerp(info.InitialVolume, info.DuckedVolume, accumulatedTime / info.TransitionTime));

            yield return null;

            accumulatedTime += Time.deltaTime;
        }

        // Snaps to the exact ducked level in case the last frame stopped short of it.
        SetMusicVolume(info.DuckedVolume);
        accumulatedTime += info.DuckedTime;
        yield return new WaitForSeconds(info.DuckedTime);
        accumulatedTime += Time.deltaTime;

        //Out
        while (accumulatedTime < info.DuckedTime + info.TransitionTime * 2)
        {
            SetMusicVolume(Mathf.Lerp(info.DuckedVolume, info.InitialVolume, (accumulatedTime - info.DuckedTime - info.TransitionTime) / info.TransitionTime));
            yield return null;
            accumulatedTime += Time.deltaTime;
        }

        // Restores the starting level and clears the active flag, so a later cancel does nothing.
        SetMusicVolume(info.InitialVolume);
        sDuckingActive = false;
    }


    #endregion


    /// <summary>
    ///  Plays background sound
    /// </summary>
    /// <param name="aMusicName">  name of the sound to be played </param>
    /// <param name="aVolumeAdjustmentPercentage">  audio volume in percentage (0.0 - 1.0) </param>
    public void PlayBackgroundMusic(string aMusicName, string aVolumeAdjustmentPercentage)
    {
        // float.Parse throws on text that is not a number, and it reads the decimal separator of
        // the current culture.
        float percentage = float.Parse(aVolumeAdjustmentPercentage);
        PlayBackgroundMusic(aMusicName, m_BackgroundMusicVolume, percentage);
    }

    /// <summary>
    ///  Plays background sound
    /// </summary>
    /// <param name="aMusicName">  name of the sound to be played </param>
    public void PlayBackgroundMusic(string aMusicName)
    {
        // A percentage of 0 falls outside the (0, 1] check below, so the base level is used
        // unchanged.
        PlayBackgroundMusic(aMusicName, m_BackgroundMusicVolume, 0.0f);
    }

    /// <summary>
    /// Plays background sound
    /// </summary>
    /// <param name="musicName">  name of the sound to be played </param>
    /// <param name="aVolume">  audio volume in the range 0.0 - 1.0 </param>
    /// <param name="aVolumeAdjustmentPercentage">  percentage value in case needing to adjust the sound </param>
    public void PlayBackgroundMusic(string musicName, float aVolume, float aVolumeAdjustmentPercentage)
    {
        // Starts the named track with a cross-fade unless either music source already holds a clip
        // with that name, whether it is playing or not.
        bool hasMusicOnAudioSourceOne = false;
        bool hasMusicOnAudioSourceTwo = false;

        if (m_MusicAudioSource1.clip != null)
            if (m_MusicAudioSource1.clip.name == musicName)
                hasMusicOnAudioSourceOne = true;

        if (m_MusicAudioSource2.clip != null)
            if (m_MusicAudioSource2.clip.name == musicName)
                hasMusicOnAudioSourceTwo = true;

        // The adjustment applies only within (0, 1]. Base 1 with 0.6 plays at 0.6, while 0 or 1.5
        // leave the base level.
        if (aVolumeAdjustmentPercentage > 0.0f && aVolumeAdjustmentPercentage <= 1.0f)
            aVolume *= aVolumeAdjustmentPercentage;

        if (hasMusicOnAudioSourceOne == false && hasMusicOnAudioSourceTwo == false)
            PlayMusic(musicName, true, aVolume);


    }

    /// <summary>
    ///  Loop background music
    /// </summary>
    /// <param name="musicName">  name of the sound to be played </param>
    public void ResetBackgroundMusic(string musicName)
    {
        // Switches to the named track when the first source holds a different clip, or else the
        // second does, or both are empty. Requesting the track already playing is then ignored by
        // PlayMusic.
        if (m_MusicAudioSource1.clip != null && m_MusicAudioSource1.clip.name != musicName)
        {
            PlayMusic(musicName, true, m_BackgroundMusicVolume);
        }
        else if (m_MusicAudioSource2.clip != null && m_MusicAudioSource2.clip.name != musicName)
        {
            PlayMusic(musicName, true, m_BackgroundMusicVolume);
        }
        else if (m_MusicAudioSource1.clip == null && m_MusicAudioSource2.clip == null)
        {
            PlayMusic(musicName, true, m_BackgroundMusicVolume);
        }
    }

    /// <summary>
    ///  Play two background musics in succession
    /// </summary>
    /// <param name="musicPlayOnce">  audio volume playing once </param>
    /// <param name="musicPlayLoop">  audio volume played after the previous </param>
    public void PlayTwoBackgroundMusic(string musicPlayOnce, string musicPlayLoop)
    {
        // Both tracks use the background base level. Any pending two-track or play-once sequence
        // is stopped by name first, so only the latest sequence advances.
        object[] arg = new object[4];
        arg[0] = musicPlayOnce;
        arg[1] = musicPlayLoop;
        arg[2] = m_BackgroundMusicVolume;
        arg[3] = m_BackgroundMusicVolume;

        StopCoroutine("PlayBackgroundMusicOnceCoroutine");
        StopCoroutine("PlayTwoBackgroundMusicCoroutine");
        StartCoroutine("PlayTwoBackgroundMusicCoroutine", arg);

    }

    /// <summary>
    ///  Play two background musics in succession
    /// </summary>
    /// <param name="aMusicPlayOnce">  audio volume playing once </param>
    /// <param name="aMusicPlayLoop">  audio volume played after the previous </param>
    /// <param name="aPercentVolumeMusicOnce">  The percent adjust for desired volume of first song </param>
    /// <param name="aPercentVolumeMusicLoop">  The percent adjust for desired volume of second song </param>
    public void PlayTwoBackgroundMusicPercentAdjust(string aMusicPlayOnce, string aMusicPlayLoop, string aPercentVolumeMusicOnceStr, string aPercentVolumeMusicLoopStr)
    {
        // An empty string keeps the base level. Other text is parsed and multiplied in without a
        // range check: base 1 with "0.5" gives 0.5, and with "2" gives 2.
        float percentVolumeOne = m_BackgroundMusicVolume;
        float percentVolumeTwo = m_BackgroundMusicVolume;

        if (!aPercentVolumeMusicOnceStr.Equals(string.Empty))
        {
            float percentAdjust = float.Parse(aPercentVolumeMusicOnceStr);
            percentVolumeOne *= percentAdjust;
        }

        if (!aPercentVolumeMusicLoopStr.Equals(string.Empty))
        {
            float percentAdjust = float.Parse(aPercentVolumeMusicLoopStr);
            percentVolumeTwo *= percentAdjust;
        }

        object[] arg = new object[4];
        arg[0] = aMusicPlayOnce;
        arg[1] = aMusicPlayLoop;
        arg[2] = percentVolumeOne;
        arg[3] = percentVolumeTwo;

        StopCoroutine("PlayBackgroundMusicOnceCoroutine");
        StopCoroutine("PlayTwoBackgroundMusicCoroutine");
        StartCoroutine("PlayTwoBackgroundMusicCoroutine", arg);

    }

    /// <summary>
    ///  Play two background musics in succession (volumes are string converted for viewengine)
    /// </summary>
    /// <param name="aMusicPlayOnce">  audio volume playing once </param>
    /// <param name="aMusicPlayLoop">  audio volume played after the previous </param>
    /// <param name="aPercentVolumeMusicOnce">  The percent adjust for desired volume of first song </param>
    /// <param name="aPercentVolumeMusicLoop">  The percent adjust for desired volume of second song </param>
    public void PlayTwoBackgroundMusic(string musicPlayOnce, string musicPlayLoop, string volumeMusicOnceStr, string volumeMusicLoopStr)
    {
        // Here the strings are absolute levels, not percentages, and both must parse.
        float volumeMusicOnce = float.Parse(volumeMusicOnceStr);
        float volumeMusicLoop = float.Parse(volumeMusicLoopStr);

        object[] arg = new object[4];
        arg[0] = musicPlayOnce;
        arg[1] = musicPlayLoop;
        arg[2] = volumeMusicOnce;
        arg[3] = volumeMusicLoop;

        StopCoroutine("PlayBackgroundMusicOnceCoroutine");
        StopCoroutine("PlayTwoBackgroundMusicCoroutine");
        StartCoroutine("PlayTwoBackgroundMusicCoroutine", arg);
    }

    /// <summary>
    /// Coroutine to control two background musics in succession.
    /// </summary>
    /// <returns><c>true</c>, if two background music coroutine was played, <c>false</c> otherwise.</returns>
    /// <param name="arg">Argument.</param>
    IEnumerator PlayTwoBackgroundMusicCoroutine(object[] arg)
    {
        // Plays the first track once, waits for its full length, and then brings in the loop
        // track. Two-track requests started meanwhile stop this routine before it reaches the
        // switch.
        string musicPlayOnce = (string)arg[0];
        string musicPlayLoop = (string)arg[1];
        float volumeMusicOnce = (float)arg[2];
        float volumeMusicLoop = (float)arg[3];

        AudioClip audioClip = (AudioClip)Resources.Load(DEFAULT_MUSIC_PATH + musicPlayOnce);
        if (audioClip == null)
            audioClip = (AudioClip)Resources.Load(musicPlayOnce);

        // playOneShot makes the fade-in use PlayOneShot, so the first track plays once.
        PlayMusic(audioClip, true, volumeMusicOnce, true, 0);

        yield return new WaitForSeconds(audioClip.length);

        // Only one source is examined: the first if it holds a clip, and otherwise the second. A
        // clip other than the loop track is stopped and the loop track cross-fades in. A source
        // already holding the loop track is left as is.
        if (m_MusicAudioSource1.clip != null)
        {
            if (m_MusicAudioSource1.clip.name != musicPlayLoop)
            {
                m_MusicAudioSource1.Stop();
                PlayMusic(musicPlayLoop, true, volumeMusicLoop);
            }
        }
        else if (m_MusicAudioSource2.clip != null)
        {
            if (m_MusicAudioSource2.clip.name != musicPlayLoop)
            {
                m_MusicAudioSource2.Stop();
                PlayMusic(musicPlayLoop, true, volumeMusicLoop);
            }
        }
        else if (m_MusicAudioSource1.clip == null && m_MusicAudioSource2.clip == null)
        {
            PlayMusic(musicPlayLoop, true, volumeMusicLoop);
        }
    }

    /// <summary>
    ///  Play background music just once
    /// </summary>
    /// <param name="musicPlayOnce">  audio volume playing once </param>
    public void PlayBackgroundMusicOnce(string musicPlayOnce)
    {
        object[] arg = new object[2];
        arg[0] = musicPlayOnce;
        arg[1] = m_BackgroundMusicVolume;

        // Cancels any two-track sequence, so its wait cannot end by replacing this track.
        StopCoroutine("PlayTwoBackgroundMusicCoroutine");
        StopCoroutine("PlayBackgroundMusicOnceCoroutine");
        StartCoroutine("PlayBackgroundMusicOnceCoroutine", arg);
    }

    /// <summary>
    /// Coroutine for Background Music playing once
    /// </summary>
    /// <returns><c>true</c>, if background music once coroutine was played, <c>false</c> otherwise.</returns>
    /// <param name="arg">Argument.</param>
    IEnumerator PlayBackgroundMusicOnceCoroutine(object[] arg)
    {
        string musicPlayOnce = (string)arg[0];
        float volumeMusicOnce = (float)arg[1];

        // Looks only under the music folder, with no raw-path fallback. The clip is played once
        // through the fade-in, and the routine completes after one frame.
        AudioClip audioClip = (AudioClip)Resources.Load(DEFAULT_MUSIC_PATH + musicPlayOnce);
        PlayMusic(audioClip, true, volumeMusicOnce, true, 0);

        yield return null;
    }


    /// <summary>
    ///       Pause all SFXs
    /// </summary>
    /// <param name="aIsPaused">
    ///     Is paused
    /// </param>
    public void PauseAllSFX(bool aIsPaused)
    {
        // Covers pooled, interface and voice-over effects only. Looping effects and music keep
        // running.
        if (aIsPaused)
        {
            PauseSFX();
            PauseUISFX();
            PauseVOSFX();
        }
        else
        {
            ResumeSFX();
            ResumeVOSFX();
            ResumeUISFX();
        }
    }

    /// <summary>
    /// Restore the music volume.
    /// </summary>
    public void ResetVolume()
    {
        // Pushes the stored levels back onto the sources, skipping each muted group. Music returns
        // to the baseline even if a custom level was in force. Interface effects get m_SFXVolume
        // rather than m_CurrentUISFXVolume, and the narrator gets m_SFXVolume in every case.
        if (!m_IsMusicMuted)
        {
            m_MusicAudioSource1.volume = m_MusicVolume;
            m_MusicAudioSource2.volume = m_MusicVolume;
            m_UIMusicAudioSource.volume = m_UIMusicVolume;
        }

        if (!m_IsSFXMuted)
        {
            m_VOSFXAudioSource.volume = m_VOSFXVolume;
            m_UISFXAudioSource.volume = m_SFXVolume;

            foreach (AudioSource audioSource in m_SFXAudioSourceList)
                audioSource.volume = m_SFXVolume;
        }

        m_NarratorAudioSource.volume = m_SFXVolume;

        m_VideoAudioVolume = m_MusicVolume;
    }

    /// <summary>
    /// Reset the fade volume time to minimum value.
    /// </summary>
    public void ResetFadeTime()
    {
        // Restores m_defaultFadeTime, bypassing the FadeTime setter's check.
        m_FadeTime = m_defaultFadeTime;
    }

    /// <summary>
    /// Plays a SFX audio clip in the current audio source.
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    /// Volume of the play
    private void PlaySFXOnAudioSource(AudioClip sfx, float volume)
    {
        AudioSource sfxSource;

        // The pool index advances only when its source is still in use, so a finished source is
        // reused before the next one. The index wraps to 0 at m_MaxSFXAudioSource. Example: the
        // first call turns -1 into 0 and adds one source. Later, a busy source 9 moves the index
        // to 10, which wraps to 0.
        if (m_CurrentSFXAudioSource >= 0 && m_CurrentSFXAudioSource < m_SFXAudioSourceList.Count)
        {
            sfxSource = m_SFXAudioSourceList[m_CurrentSFXAudioSource];
            if (IsAudioSourcePlaying(sfxSource))
                m_CurrentSFXAudioSource++;
        }
        else
            m_CurrentSFXAudioSource++;

        if (m_CurrentSFXAudioSource >= m_MaxSFXAudioSource || m_CurrentSFXAudioSource < 0)
        {
            m_CurrentSFXAudioSource = 0;
        }

        if (m_SFXAudioSourceList.Count <= m_CurrentSFXAudioSource)
        {
            // The index moves by at most one per call, so at most one new source is needed to
            // reach it.
            for (int i = 0; i < (m_CurrentSFXAudioSource + 1) - m_SFXAudioSourceList.Count; i++)
            {
                sfxSource = gameObject.AddComponent<AudioSource>();
                m_SFXAudioSourceList.Add(sfxSource);
            }
        }

        sfxSource = m_SFXAudioSourceList[m_CurrentSFXAudioSource];

        // A busy source chosen after wrapping has its sound cut here. Example: if sources 9 and 0
        // are both busy, source 0 is reused.
        if (sfxSource.clip != null)
        {
            sfxSource.Stop();
        }
        sfxSource.clip = sfx;

        if (m_IsSFXMuted)
            volume = 0.0f;

        // Pitch is reset on every reuse. Muted effects still play at level 0, so they still occupy
        // their pool slot.
        sfxSource.pitch = 1.0f;
        sfxSource.volume = volume;
        sfxSource.Play();
    }

    /// <summary>
    /// Gets the current audio source used to play SFX.
    /// </summary>
    /// <returns>The current SFX audio source.</returns>
    private AudioSource GetCurrentSFXAudioSource()
    {
        // Returns the source the pool index points at, or null when the index lies past the end of
        // the list.
        if (m_CurrentSFXAudioSource < m_SFXAudioSourceList.Count)
        {
            return m_SFXAudioSourceList[m_CurrentSFXAudioSource];
        }

        return null;
    }

    /// <summary>
    /// Determines whether the audio source is playing.
    /// </summary>
    /// <param name="audioSource">Audio source.</param>
    /// <returns>true if this instance is any audio source in use (generic)</returns>
    private bool IsAudioSourcePlaying(AudioSource audioSource)
    {
        // If is playing or is paused at its fisrt frame
        return audioSource != null && (audioSource.isPlaying || (audioSource.time != 0 && (audioSource.time != audioSource.clip.length)));
    }

    /// <summary>
    /// Create containers of audio sources used for playing music.
    /// </summary>
    private void SetupMusicAudioSources()
    {
        // Builds three children under one container: two non-looping main music sources and a
        // looping interface music source. Awake calls it once.
        if (m_MusicChild == null)
        {
            m_MusicChild = new GameObject("MusicSources");
            m_MusicChild.transform.SetParent(this.transform);
        }

        GameObject music1 = new GameObject("Music1");
        music1.transform.SetParent(m_MusicChild.transform);
        m_MusicAudioSource1 = music1.AddComponent<AudioSource>();
        // Main music does not loop unless SetMusicAsLooping turns looping on. The loop flag also
        // decides whether the parameterless PlayMusic restarts a source.
        m_MusicAudioSource1.loop = false;
        m_MusicAudioSource1.playOnAwake = false;
        m_MusicAudioSource1.volume = m_MusicVolume;

        GameObject music2 = new GameObject("Music2");
        music2.transform.SetParent(m_MusicChild.transform);
        m_MusicAudioSource2 = music2.AddComponent<AudioSource>();
        m_MusicAudioSource2.loop = false;
        m_MusicAudioSource2.playOnAwake = false;
        m_MusicAudioSource2.volume = m_MusicVolume;

        GameObject uiMusic = new GameObject("UIMusic");
        uiMusic.transform.SetParent(m_MusicChild.transform);
        m_UIMusicAudioSource = uiMusic.AddComponent<AudioSource>();
        m_UIMusicAudioSource.loop = true;
        m_UIMusicAudioSource.playOnAwake = false;
        m_UIMusicAudioSource.volume = m_UIMusicVolume;
    }
    #endregion

    public bool IsPausedVOSFX { get { return m_IsPausedVOSFX; } }

    #region Behaviour Music
    /// <summary>
    /// Handle to the running CrossFadeMusic routine. CustomPlayMusic stops it before starting
    /// another, and the routine clears it when done.
    /// </summary>
    private StoppableCoroutine m_FadingMusicCoroutine;
    /// <summary>
    /// Custom music
    /// </summary>
    private AudioSource m_CustomMusicAudioSource;
    /// <summary>
    /// Custom drum
    /// </summary>
    private AudioSource m_CustomDrumAudioSource;
    /// <summary>
    /// Period in seconds that CrossFadeMusic uses to align track starts, measured on the drum
    /// source's position.
    /// </summary>
    private const float MUSIC_BAR_LENGHT = 1.632f;
    /// <summary>
    /// Volume change per second for the beat-aligned fades. At 4, a fade between 0 and 1 takes
    /// about 0.25 s.
    /// </summary>
    private const float FADING_OUT_SPEED = 4.0f;
    private const float FADING_IN_SPEED = 4.0f;
    /// <summary>
    /// Full resource paths, loaded asynchronously as drum and instrument layers that play together.
    /// </summary>
    private const string IN_GAME_DRUM_PATH = "Audio/Music/NorleRia_Nails_MUSIC_NailDesignMusic_Drums";
    private const string IN_GAME_MUSIC_PATH = "Audio/Music/NorleRia_Nails_MUSIC_NailDesignMusic_Instruments";
    private const string MENU_DRUM_PATH = "Audio/Music/NorleRia_Nails_MUSIC_MenuMusic_Drums";
    private const string MENU_MUSIC_PATH = "Audio/Music/NorleRia_Nails_MUSIC_MenuMusic_Instruments";

    /// <summary>
    /// The current music and drum names are the requested tracks, which Update keeps asking for.
    /// The playing name is the track actually started, and it is cleared when the pair pauses. The
    /// jingle name is the last jingle, whose playback holds back music changes.
    /// </summary>
    private string m_CurrentMusicName = string.Empty;
    private string m_CurrentPlayingMusicName = string.Empty;
    private string m_CurrentDrumName = string.Empty;
    private string m_CurrentJingleName = string.Empty;
    #endregion



    /// <summary>
    /// Method to handle updating the audio state 
    /// </summary>
    void Update()
    {
        // Outside the game's pause, silence on the main music sources re-requests the beat-aligned
        // tracks each frame. The request does nothing once the requested track is the one playing.
        // With music muted, the pair is paused instead. A request blocked by a jingle is retried
        // each frame until the jingle stops.
        if (PauseManager.Instance.IsPaused)
            return;

        if (!IsMusicMuted)
        {
            if (!IsPlayingMusic)
            {
                CustomPlayMusic(m_CurrentMusicName, m_CurrentDrumName);
            }
        }
        else
        {
            CustomStopMusic();
        }
    }

    /// <summary>
    /// Called after all audios are created. used to set initial state and such things.
    /// </summary>
    private void OnPostAwake()
    {
        // Adds the instrument and drum sources, then applies the saved voice, music and effect
        // settings through EnableVO, MuteMusic and MuteSFX, so source volumes match them.
        m_CustomMusicAudioSource = gameObject.AddComponent<AudioSource>();
        m_CustomDrumAudioSource = gameObject.AddComponent<AudioSource>();

        EnableVO(SaveManager.Instance.IsVOSFXOn);
        MuteMusic(!SaveManager.Instance.IsMusicOn);
        MuteSFX(!SaveManager.Instance.IsSFXOn);
    }

    /// <summary>
    /// Plays a VOSFX that has priority over SFXs and with a response method after the VOSFX has finished.
    /// </summary>
    /// <param name="path">Path.</param>
    public void PlayVOSFXWithCallback(string path, VOSFXCompleteDelegate delegateVOSFX)
    {
        // Checks the saved voice setting rather than m_IsVOEnabled. When the check fails, the
        // callback is not called.
        if (!m_IsPausedVOSFX && SaveManager.Instance.IsVOSFXOn)
        {
            AudioClip vo = FindVO(path);

            PlayVOSFX(vo, delegateVOSFX);
        }
    }

    /// <summary>
    /// Plays a VOSFX that has priority over SFXs with a callback when the clip is finished.
    /// </summary>
    /// <param name="audioClip">Audio clip.</param>
    public void PlayVOSFX(AudioClip audioClip, VOSFXCompleteDelegate delegateVOSFX)
    {
        // Stores the callback and schedules VOSFXOver after the clip's length, counting the
        // scheduled calls. This happens even when PlayVOSFX declines to play. A null clip calls
        // the callback at once.
        if (audioClip != null)
        {
            m_SFXCompletedDelegate = delegateVOSFX;
            PlayVOSFX(audioClip);
            Invoke("VOSFXOver", audioClip.length);
            // Example: a 3 s clip, then a 4 s clip started 1 s later. At 3 s the count drops to 1
            // and nothing runs. At 5 s it reaches 0 and the second callback runs.
            m_VOSFXOverInvokeNB++;
        }
        else
        {
            if (delegateVOSFX != null)
                delegateVOSFX();
        }
    }

    public bool IsSFXPlaying(string sfxName)
    {


        // Returns the playing state of the first pooled source whose clip has that name, and false
        // when no pooled clip has it. CustomPlayMusic uses it to hold music back while a jingle
        // sounds.
        foreach (AudioSource audioSource in m_SFXAudioSourceList)
        {
            if (audioSource.clip.name == sfxName)
            {
                return audioSource.isPlaying;
            }
        }

        return false;
    }
    #region Behaviour Music Functions

    /// <summary>
    /// Plays a jingle and track any music change during the jingle which will 
    /// be set after the Jingle has been completed.
    /// </summary>
    /// <param name="sfx">Sfx.</param>
    public void PlayJingle(string sfxName)
    {
        //We just set the behaviour manager attributes and let it handle the actual playing so 
        //Unlogged music won't interrupt jingel when any setting scene is used. ;)        
        if (!IsSFXMuted)
        {
            // When effects are audible, pauses the beat-aligned pair and plays the jingle after
            // 0.5 s at level 1. The name is recorded either way, taken after the last slash, so it
            // can match a clip name. Example: Jingles/Win gives Win.
            CustomStopMusic();
            PlaySFX(sfxName, false, 0.5f, 1f);
        }
        int start = sfxName.LastIndexOf("/");
        m_CurrentJingleName = sfxName.Substring(start + 1);
    }

    /// <summary>
    /// Plays a jingle and track any music change during the jingle which will 
    /// be set after the Jingle has been completed.
    /// </summary>
    /// <param name="sfx">Sfx.</param>
    public void PlayJingle(AudioClip sfx)
    {
        //We just set the behaviour manager attributes and let it handle the actual playing so 
        //Unlogged music won't interrupt jingel when any setting scene is used. ;)        
        if (!IsSFXMuted)
        {
            // Plays at once at the effects level, unlike the path overload's 0.5 s delay. The
            // clip's own name is recorded.
            CustomStopMusic();
            PlaySFX(sfx);
        }
        m_CurrentJingleName = sfx.name;
    }

    /// <summary>
    /// Custom play in game music.
    /// </summary>
    public void PlayInGameMusic()
    {
        // Only records and requests the pair. CustomPlayMusic decides whether it starts now, or
        // later through Update.
        CustomPlayMusic(IN_GAME_MUSIC_PATH, IN_GAME_DRUM_PATH);
    }

    /// <summary>
    /// Custom play menu music.
    /// </summary>
    public void PlayMenuMusic()
    {
        CustomPlayMusic(MENU_MUSIC_PATH, MENU_DRUM_PATH);
    }


    public void StopCustomMusic()
    {
        // Clearing the requested names before pausing keeps Update from restarting the pair on the
        // next frame.
        m_CurrentMusicName = string.Empty;
        m_CurrentDrumName = string.Empty;
        CustomStopMusic();
    }

    #endregion

    #region Behaviour Helper Functions

    /// <summary>
    /// Method to set a new music (and the drum)
    /// </summary>
    /// <param name="musicPath">Music path.</param>
    /// <param name="drumPath">Drum path.</param>
    private void CustomPlayMusic(string musicPath, string drumPath)
    {
        // Records the request even while muted, so Update can start it after unmuting. A
        // cross-fade starts only for a track that differs from the playing one, and only when
        // effects are muted or no jingle is sounding. A running cross-fade is stopped and
        // replaced.
        m_CurrentMusicName = musicPath;
        m_CurrentDrumName = drumPath;
        if (!IsMusicMuted)
        {
            bool newSong = !string.IsNullOrEmpty(m_CurrentMusicName) && (string.IsNullOrEmpty(m_CurrentPlayingMusicName)
                || m_CurrentMusicName != m_CurrentPlayingMusicName);
            if (newSong)
            {
                if (IsSFXMuted || string.IsNullOrEmpty(m_CurrentJingleName) || IsSFXPlaying(m_CurrentJingleName) == false)
                {
                    if (m_FadingMusicCoroutine != null)
                    {
                        m_FadingMusicCoroutine.Stop();
                        m_FadingMusicCoroutine = null;
                    }
                    m_FadingMusicCoroutine = this.StartStoppableCoroutine(CrossFadeMusic(m_CurrentMusicName, m_CurrentDrumName), false);
                }
            }
        }
    }

    /// <summary>
    /// Method to kill the music.
    /// </summary>
    private void CustomStopMusic()
    {
        // Pauses rather than stops, so the positions are kept, and clears the playing name so the
        // next request counts as a new song. Does nothing when no track is marked as playing.
        if (!string.IsNullOrEmpty(m_CurrentPlayingMusicName))
        {
            m_CurrentPlayingMusicName = string.Empty;
            if (m_CustomMusicAudioSource.clip != null)
                m_CustomMusicAudioSource.Pause();
            if (m_CustomDrumAudioSource.clip != null)
                m_CustomDrumAudioSource.Pause();
        }
    }

    /// <summary>
    /// Method to cross fade to music and play it on the beat
    /// </summary>
    /// <param name="newMusicPath">New music path.</param>
    /// <param name="newDrumPath">New drum path.</param>
    private IEnumerator CrossFadeMusic(string newMusicPath, string newDrumPath)
    {
        //Kill old song and set new song
        m_CurrentPlayingMusicName = newMusicPath;

        // The playing name was set before this first yield, so requests for the same track during
        // loading do not start a second routine.
        yield return null; //allow coroutine to suspend until next frame

        // The drum and instrument clips load one after the other without blocking the frame. Both
        // must finish before any source changes.
        ResourceRequest drumRequest = Resources.LoadAsync(newDrumPath);

        //We need to wait as clips will be asynchronously loaded
        yield return drumRequest;

        ResourceRequest musicRequest = Resources.LoadAsync(newMusicPath);

        //We need to wait as clips will be asynchronously loaded
        yield return musicRequest;

        //Fade old song out
        bool crossFade = m_CustomMusicAudioSource.clip != null && m_CustomMusicAudioSource.isPlaying;
        // Cross-fading applies only when the instrument source already plays. It fades that source
        // down, then waits for the next period boundary on the drum position. Example: drum at 5.0
        // s with period 1.632: 5.0 mod 1.632 = 0.104, so the wait is 1.528 s.
        float oldTime = 0.0f;
        if (crossFade)
        {
            while (m_CustomMusicAudioSource.volume > 0f)
            {
                m_CustomMusicAudioSource.volume -= FADING_OUT_SPEED * Time.deltaTime;
                yield return null;
            }

            m_CustomMusicAudioSource.volume = 0f;
            oldTime = m_CustomDrumAudioSource.time;

            //Sit back and wait to play on the beat
            yield return new WaitForSeconds(MUSIC_BAR_LENGHT - oldTime % MUSIC_BAR_LENGHT);
        }

        // A new drum clip starts at the old drum position modulo the period, which keeps the beat
        // phase. The same drum clip restarts at its current time. Example: old drum at 6.7 s gives
        // a start at 0.172 s.
        oldTime = m_CustomDrumAudioSource.time;
        //Get drum going or switch it if required
        PlayAudio(m_CustomDrumAudioSource, drumRequest.asset as AudioClip, (m_CustomDrumAudioSource.clip != drumRequest.asset ? oldTime % MUSIC_BAR_LENGHT : m_CustomDrumAudioSource.time));

        //Start music, at volume 0 if cross fading
        if (crossFade)
        {
            // The instruments start at the drum's position so both layers stay aligned. When
            // cross-fading they start at 0 and rise by FADING_IN_SPEED per second to 1.
            PlayAudio(m_CustomMusicAudioSource, musicRequest.asset as AudioClip, m_CustomDrumAudioSource.time, 0f);
            while (m_CustomMusicAudioSource.volume < 1f)
            {
                m_CustomMusicAudioSource.volume += FADING_IN_SPEED * Time.deltaTime;
                yield return null;
            }

            m_CustomMusicAudioSource.volume = 1f;
        }
        else
        {
            PlayAudio(m_CustomMusicAudioSource, musicRequest.asset as AudioClip, m_CustomDrumAudioSource.time);
        }

        // Clearing the handle lets CustomPlayMusic see that no cross-fade is running.
        m_FadingMusicCoroutine = null;
    }

    /// <summary>
    /// Play the audio.
    /// </summary>
    /// <param name="audioSource">Audio source.</param>
    /// <param name="audioClip">Audio clip.</param>
    /// <param name="time">Time.</param>
    /// <param name="volume">Volume.</param>
    private void PlayAudio(AudioSource audioSource, AudioClip audioClip, float time, float volume = 1.0f)
    {
        // Seeks after Play and always sets the source to loop. The volume defaults to full.
        audioSource.clip = audioClip;
        audioSource.Play();
        audioSource.time = time;
        audioSource.loop = true;
        audioSource.volume = volume;
    }

    /// <summary>
    /// Indicates if the VOSFX is over
    /// </summary>
    private void VOSFXOver()
    {
        // Each scheduled call lowers the counter, and only the last one outstanding runs and
        // clears the stored callback. Overlapping voice-overs therefore produce a single callback.
        m_VOSFXOverInvokeNB--;
        if (m_VOSFXOverInvokeNB == 0 && m_SFXCompletedDelegate != null)
        {
            m_SFXCompletedDelegate();
            m_SFXCompletedDelegate = null;
        }
    }

    #endregion
    /// <summary>
    /// Holds the callback of the latest voice-over started with one. The counter below tracks
    /// VOSFXOver calls still pending.
    /// </summary>
    private VOSFXCompleteDelegate m_SFXCompletedDelegate;
    private int m_VOSFXOverInvokeNB;

    /// <summary>
    /// Looping SFX.
    /// </summary>
    private class LoopingSFX
    {
        /// <summary>
        /// Groups the optional begin part, the required loop part and the optional end part of one
        /// tagged effect, together with its requested volume. The manager adds the components and
        /// destroys them on removal.
        /// </summary>
        public LoopingSFX(string tag, AudioSource beginAudioSource, AudioSource loopAudioSource, AudioSource endAudioSource, float volume)
        {
            Tag = tag;
            BeginAudioSource = beginAudioSource;
            LoopAudioSource = loopAudioSource;
            EndAudioSource = endAudioSource;
            Volume = volume;
        }

        public string Tag { get; set; }
        public AudioSource BeginAudioSource { get; set; }
        public AudioSource LoopAudioSource { get; set; }
        public AudioSource EndAudioSource { get; set; }
        public float Volume { get; set; }


        /// <summary>
        /// Pauses only the parts that are playing.
        /// </summary>
        public void Pause()
        {
            if (null != BeginAudioSource && BeginAudioSource.isPlaying)
                BeginAudioSource.Pause();

            if (null != LoopAudioSource && LoopAudioSource.isPlaying)
                LoopAudioSource.Pause();

            if (null != EndAudioSource && EndAudioSource.isPlaying)
                EndAudioSource.Pause();
        }

        /// <summary>
        /// Restarts only the first part, in begin, loop, end order, that has moved past its first
        /// sample. A part never started is not resumed.
        /// </summary>
        public void Resume()
        {
            if (null != BeginAudioSource && BeginAudioSource.timeSamples > 0)
                BeginAudioSource.Play();
            else if (null != LoopAudioSource && LoopAudioSource.timeSamples > 0)
                LoopAudioSource.Play();
            else if (null != EndAudioSource && EndAudioSource.timeSamples > 0)
                EndAudioSource.Play();

        }

        /// <summary>
        /// With a begin part, starts it and schedules the loop with PlayDelayed for the begin
        /// clip's length, unless either part is already playing. Without a begin part, the loop
        /// starts at once.
        /// </summary>
        public void Play()
        {
            if (null != BeginAudioSource)
            {
                if (!BeginAudioSource.isPlaying && !LoopAudioSource.isPlaying)
                {
                    BeginAudioSource.Play();

                    if (null != LoopAudioSource)
                        LoopAudioSource.PlayDelayed(BeginAudioSource.clip.length);
                }
            }
            else
                LoopAudioSource.Play();
        }

        /// <summary>
        /// Stops the begin and loop parts and starts the end part. RemoveLoopingSFXObject waits for
        /// that end part to finish; Kill is the silent version.
        /// </summary>
        public void Stop()
        {
            if (null != BeginAudioSource && BeginAudioSource.isPlaying)
                BeginAudioSource.Stop();

            if (null != LoopAudioSource && LoopAudioSource.isPlaying)
                LoopAudioSource.Stop();

            if (null != EndAudioSource && !EndAudioSource.isPlaying)
                EndAudioSource.Play();
        }

        /// <summary>
        /// Stops every part, end part included, and keeps the clips, so Play can start the effect
        /// again.
        /// </summary>
        public void Kill()
        {
            if (null != BeginAudioSource)
                BeginAudioSource.Stop();

            if (null != LoopAudioSource)
                LoopAudioSource.Stop();

            if (null != EndAudioSource)
                EndAudioSource.Stop();
        }

        /// <summary>
        /// Reapplies the requested volume to every part. Used on unmute and on resume.
        /// </summary>
        public void RestoreVolume()
        {
            if (null != BeginAudioSource)
                BeginAudioSource.volume = Volume;

            if (null != LoopAudioSource)
                LoopAudioSource.volume = Volume;

            if (null != EndAudioSource)
                EndAudioSource.volume = Volume;
        }

        /// <summary>
        /// Zeroes every part while keeping Volume for RestoreVolume.
        /// </summary>
        public void Mute()
        {
            if (null != BeginAudioSource)
                BeginAudioSource.volume = 0.0f;

            if (null != LoopAudioSource)
                LoopAudioSource.volume = 0.0f;

            if (null != EndAudioSource)
                EndAudioSource.volume = 0.0f;
        }
    }

}
