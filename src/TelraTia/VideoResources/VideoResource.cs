/*
 * Holds the inspector settings for one movie as a ScriptableObject asset. Read-only properties
 * expose each serialized field, and subclasses build file paths from m_VideoFileName. The only
 * state it writes is the view count, which lives in the save rather than in the asset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.VideoResources
{
  /// <summary>
  /// A movie the native movie player can play, with how it is shown and the flow action that
  /// follows it (NativeMoviePlayer.Play).
  /// </summary>
  public abstract class VideoResource : ScriptableObject
  {
    #region Public Properties

    public string VideoFileName { get { return m_VideoFileName; } }
    public string OnSkipOrCompleteAction { get { return m_OnSkipOrCompleteAction; } }
    public LoadSceneMode LoadingMode { get { return m_LoadingMode; } }
    public NativeMoviePlayer.eScaleType ScaleType { get { return m_ScaleType; } }

    public bool CanSkip { get { return m_CanSkip; } }
    public float SkipDelay { get { return m_SkipDelay; } }
    public bool UseSkipButton { get { return m_UseSkipButton; } }
    public bool ShowSkipButtonAtStart { get { return m_ShowSkipButtonAtStart; } }
    public bool IsSkipButtonAlwaysVisible { get { return m_IsSkipButtonAlwaysVisible; } }
    public bool UseFullScreenTransparentSkipButton { get { return m_UseFullScreenTransparentSkipButton; } }
    public bool UseActionButton { get { return m_UseActionButton; } }
    public bool ShowActionButtonAtStart { get { return m_ShowActionButtonAtStart; } }
    public bool IsActionButtonAlwaysVisible { get { return m_IsActionButtonAlwaysVisible; } }
    public bool UseNativeControls { get { return m_UseNativeControls; } }
    public bool ShowNativeControlsAtStart { get { return m_ShowNativeControlsAtStart; } }
    public bool AreNativeControlsAlwaysVisible { get { return m_AreNativeControlsAlwaysVisible; } }
    public bool UseSeparateAudioFile { get { return m_UseSeparateAudioFile; } }

    public float FadeInDuration { get { return m_FadeInDuration; } }
    public float FadeOutDuration { get { return m_FadeOutDuration; } }

    /// <summary>
    /// How many times the movie was watched to its end, kept in the save.
    /// </summary>
    public int ViewCount
    {
      // The key is the prefix plus the file name, so two assets naming the same file share one
      // count; a count never saved reads as 0.
      get { return SaveManager.Instance.Load(VIEW_COUNT_KEY_PREFIX + m_VideoFileName, 0); }
      // Each set writes straight to the save, so an increment reads and writes in two separate
      // steps.
      set { SaveManager.Instance.Save(VIEW_COUNT_KEY_PREFIX + m_VideoFileName, value); }
    }

    #endregion Public Properties
    #region Private Members

    private const string VIEW_COUNT_KEY_PREFIX = "VIDEO_VIEW_COUNT_";

    /// <summary>
    /// Protected so subclasses can build paths from it; empty by default, which gives a save key of
    /// the bare prefix.
    /// </summary>
    [SerializeField]
    protected string m_VideoFileName = string.Empty;

    [SerializeField]
    private string m_OnSkipOrCompleteAction = string.Empty;

    [SerializeField]
    private LoadSceneMode m_LoadingMode = LoadSceneMode.Single;

    /// <summary>
    /// FIT_BEST by default; the value type belongs to NativeMoviePlayer.
    /// </summary>
    [SerializeField]
    private NativeMoviePlayer.eScaleType m_ScaleType = NativeMoviePlayer.eScaleType.FIT_BEST;

    /// <summary>
    /// Skipping is allowed by default with no delay; the skip button is used, but it is neither
    /// shown at start nor always visible.
    /// </summary>
    [SerializeField]
    private bool m_CanSkip = true;

    [SerializeField]
    private float m_SkipDelay = 0.0f;

    [SerializeField]
    private bool m_UseSkipButton = true;

    [SerializeField]
    private bool m_ShowSkipButtonAtStart = false;

    [SerializeField]
    private bool m_IsSkipButtonAlwaysVisible = false;

    /// <summary>
    /// Off by default, as are the action button and native control settings below.
    /// </summary>
    [SerializeField]
    private bool m_UseFullScreenTransparentSkipButton = false;

    [SerializeField]
    private bool m_UseActionButton = false;

    [SerializeField]
    private bool m_ShowActionButtonAtStart = false;

    [SerializeField]
    private bool m_IsActionButtonAlwaysVisible = false;

    [SerializeField]
    private bool m_UseNativeControls = false;

    [SerializeField]
    private bool m_ShowNativeControlsAtStart = false;

    [SerializeField]
    private bool m_AreNativeControlsAlwaysVisible = false;

    /// <summary>
    /// When set, LocalVideoResource gives an audio path with the same file name and its audio
    /// extension; otherwise that path is empty.
    /// </summary>
    [SerializeField]
    private bool m_UseSeparateAudioFile = false;

    [SerializeField]
    private float m_FadeInDuration = 0.0f;

    [SerializeField]
    private float m_FadeOutDuration = 0.0f;

    #endregion Private Members
  }
}
