using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Main API for playing native movies.
/// </summary>
public class NativeMoviePlayer : SubjectObserver
{
  #region Public Properties

  public static string DevKey
  {
    get { return m_DevKey; }
    set { m_DevKey = value; }
  }
  
  /// <summary>
  /// Gets the singleton instance for this manager.
  /// </summary>
  /// <value>The instance.</value>
  public static NativeMoviePlayer Instance
  {
    get
    {
      if (m_Instance == null)
      {
        m_Instance = new GameObject(MODULE_KEY).AddComponent<NativeMoviePlayer>();
      }

      return m_Instance;
    }
  }
  
  /// <summary>
  /// Gets a value indicating whether this instance is null (to avoid Unity null checks).
  /// </summary>
  /// <value><c>true</c> if this instance is null; otherwise, <c>false</c>.</value>
  public static bool IsInstanceNull
  {
    get
    {
      return (m_Instance == null);
    }
  }
  
  /// <summary>
  /// Gets a value indicating whether this instance is playing a movie.
  /// </summary>
  public static bool IsPlaying
  {
    get { return (FlowManager.Instance.CurrentView is NativeMoviePlayerView); }
  }

  /// <summary>
  /// Returns true if the last movie was terminated with a skip.
  /// </summary>
  public static bool LastMovieSkipped
  {
    get;
    set;
  }

  #endregion Public Properties
  #region Public Enums

  /// <summary>
  /// The movie scaling type.
  /// </summary>
  public enum eScaleType
  {
    /// <summary>
    /// No scaling applied to the movie.
    /// </summary>
    NONE,
    /// <summary>
    /// Movie is scaled to fit aspect and both horizontal and vertical constraints.
    /// </summary>
    FIT_BEST,
    /// <summary>
    /// Movie is scaled to fit the vertical constraint.
    /// </summary>
    FIT_HEIGHT,
    /// <summary>
    /// Movie is scaled to fit the horizontal constraint.
    /// </summary>
    FIT_WIDTH,
    /// <summary>
    /// Movie is scaled to fit entire screen area.
    /// </summary>
    FULLSCREEN
  }

  #endregion Public Enums
  #region Public Functions

  /// <summary>
  /// Play the specified movieName.
  /// </summary>
  /// <param name="resource">The resource to play.</param>
  /// <param name="movieEventCallback">Method to invoke when the movie is closed due to end of playback or user skip.</param>
  public static void Play(TelraTia.VideoResources.VideoResource resource, System.Action<string> movieEventCallback = null)
  {
    // Store the resource for later when we close out.
    m_Resource = resource;

    // Play the video.
    Dictionary<string, object> parameters = new Dictionary<string, object>();
    parameters.Add(NativeMoviePlayerView.VIDEO_RESOURCE_PARAMETER_KEY, resource);
    parameters.Add(NativeMoviePlayerView.CALLBACK_KEY, movieEventCallback);
    FlowManager.Instance.TriggerAction(FLOW_ACTION_PLAY_MOVIE_ACTION_KEY, parameters, null, LoadSceneMode.Additive);
    
    // NMP Telemetry, using resource.VideoFileName as event id
    NativeMoviePlayerTelemetry.OnPlaybackStarted(resource.VideoFileName);
  }

  /// <summary>
  /// Stop the movie that is currently playing.
  /// </summary>
  /// <param name="triggerFlow">If set to <c>true</c> trigger flow.</param>
  public static void Stop(bool triggerFlow = true)
  {
    // Stop the movie.
#if UNITY_IOS && !NATIVE_MOVIE_PLAYER_UNAVAILABLE
    NativeMoviePlayerWorker_iOS.Close();
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.Close();
#endif    
    
    // Trigger the flow action if it was defined in the resource.
    if (triggerFlow && (m_Resource != null) && !string.IsNullOrEmpty(m_Resource.OnSkipOrCompleteAction))
    {
      FlowManager.Instance.TriggerAction(m_Resource.OnSkipOrCompleteAction, null, null, m_Resource.LoadingMode);
    }
  }
  
  /// <summary>
  /// Pause movie playback.
  /// </summary>
  public static void Pause()
  {
#if UNITY_IOS && !NATIVE_MOVIE_PLAYER_UNAVAILABLE
    NativeMoviePlayerWorker_iOS.Pause();
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.Pause();
#endif    
  }
  
  /// <summary>
  /// Resume movie playback.
  /// </summary>
  public static void Resume()
  {
#if UNITY_IOS && !NATIVE_MOVIE_PLAYER_UNAVAILABLE
    NativeMoviePlayerWorker_iOS.Resume();
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.Resume();
#endif    
  }
  
  /// <summary>
  /// Sets the scale type.
  /// </summary>
  /// <param name="scaleType">Scale type.</param>
  public static void SetScaleType(eScaleType scaleType)
  {
#if UNITY_IOS && !NATIVE_MOVIE_PLAYER_UNAVAILABLE
    NativeMoviePlayerWorker_iOS.SetScaleType(scaleType);
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.SetScaleType(scaleType);
#endif    
  }
  
  /// <summary>
  /// Manually resize the player based on the current device orientation. Should be called
  /// any time movie region changes to keep content scaled correctly.
  /// </summary>
  public static void Resize()
  {
#if UNITY_IOS && !NATIVE_MOVIE_PLAYER_UNAVAILABLE
    NativeMoviePlayerWorker_iOS.Resize();
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.Resize();
#endif    
  }

  #endregion Public Functions
  #region Private Members

  // Flow action that starts playback of a movie.
  private const string FLOW_ACTION_PLAY_MOVIE_ACTION_KEY = "PLAY_MOVIE";
  
  // Singleton instance for the class.
  private static NativeMoviePlayer m_Instance;

  // The video resource to play when we call Play()
  private static TelraTia.VideoResources.VideoResource m_Resource;

  // Development key.
  private static string m_DevKey;

  #endregion Private Members
  #region Public Members

  // Name for this module. Used for creation of local directories
  // and the game object that the API attaches to.
  public static readonly string MODULE_KEY = typeof(NativeMoviePlayer).Name;

  // Full path to the StreamingAssets directory for the module.
  public static readonly string STREAMING_ASSETS_PATH = Path.Combine("Assets/StreamingAssets/", MODULE_KEY);

  #endregion Public Members
}
