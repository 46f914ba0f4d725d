using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using TelraTia.VideoResources;

/// <summary>
/// NMP main view.
/// </summary>
public class NativeMoviePlayerView : View
{
  #region Enumerators

  /// <summary>
  /// Defines how the fading UI behaves.
  /// </summary>
  public enum eFadeType
  {
    /// <summary>
    /// No fading.
    /// </summary>
    NONE,
    /// <summary>
    /// Fade from 0.0f to 1.0f
    /// </summary>
    IN,
    /// <summary>
    /// Fade from 1.0f to 0.0f
    /// </summary>
    OUT
  }

  #endregion Enumerators

  #region Constants

  /// <summary>
  /// Key used to pass VideoResource to view.
  /// </summary>
  public const string VIDEO_RESOURCE_PARAMETER_KEY = "VIDEO_RESOURCE";

  /// <summary>
  /// Key used to pass the callback that is notified of movie events.
  /// </summary>
  public const string CALLBACK_KEY = "OBSERVER_KEY";

  /// <summary>
  /// Key used to pass skip status to flow action.
  /// </summary>
  public const string FLOW_SKIPPED_PARAMETER_KEY = "SKIPPED";

  /// <summary>
  /// Key used to denote movie close events, delivered through the movie event callback.
  /// </summary>
  public const string ON_MOVIE_PLAYER_CLOSED = "ON_MOVIE_PLAYER_CLOSED";

  #endregion Constants

  #region Static Properties

  public static System.Action OnActionButtonFire
  {
    get { return m_OnActionButtonFire; }
    set { m_OnActionButtonFire = value; }
  }

  #endregion Static Properties

  #region Events

  /// <summary>
  /// Occurs when application gains or loses focus.
  /// </summary>
  private void OnApplicationFocus(bool focus)
  {
    if (!focus)
    {
      NativeMoviePlayer.Pause();
    }
    else
    {
      NativeMoviePlayer.Resume();
    }
  }

  /// <summary>
  /// Occurs when application is paused.
  /// </summary>
  private void OnApplicationPause(bool pauseStatus)
  {
    if (!pauseStatus)
    {
      m_RestartTimer = 1.0f;
      m_RestartMovie = true;
    }
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  private void Update()
  {
    // Update fading effects
    UpdateFading();

    // Update scaling
    UpdateScaling();

    // If the app was paused, restart the movie otherwise the UI won't appear.
    RestartMovie();
  }

  /// <summary>
  /// Views the loaded.
  /// </summary>
  /// <param name="parameters">Parameters.</param>
  public override void OnViewLoaded(Dictionary<string, object> parameters)
  {
    base.OnViewLoaded(parameters);

     // Get the video resource from the map first!
    if (!parameters.ContainsKey(VIDEO_RESOURCE_PARAMETER_KEY))
    {
      Debug.LogError("You must pass a VideoResource using VIDEO_RESOURCE_PARAMETER_KEY!", this.gameObject);
      return;
    }

    VideoResource videoResource;
    videoResource = parameters[VIDEO_RESOURCE_PARAMETER_KEY] as VideoResource;

    if( parameters.ContainsKey( CALLBACK_KEY ) )
    {
      m_MovieActionCallback = (Action<String>)parameters[CALLBACK_KEY];
    }
    

    if (videoResource == null)
    {
      Debug.LogError("VideoResource is invalid.", this.gameObject);
      return;
    }

    // Hide the editor controls.
    if (m_EditorControls != null)
    {
      m_EditorControls.gameObject.SetActiveRecursivelyPre4(false);
    }
    // Start playback using the native plugin.
    PlayVideoResource(videoResource, true);
  }

  #endregion Events

  #region View


  /// <summary>
  /// Restarts the movie if it should be restarted.
  /// </summary>
  protected void RestartMovie()
  {
    if( m_VideoResource == null )
    {
      return;
    }

    if (m_RestartMovie)
    {
      m_RestartTimer -= Time.deltaTime;
      if (m_RestartTimer <= 0.0f)
      {
        if (!m_SkippedOrCompleted)
        {
#if UNITY_IOS
          NativeMoviePlayerWorker_iOS.Close();
#elif UNITY_ANDROID
          NativeMoviePlayerWorker_Android.Close();
#endif

          // Restart movie playback.
          PlayVideoResource(m_VideoResource);
        }
        
        // Stop monitoring.
        m_RestartMovie = false;
      }
    }
  }

  /// <summary>
  /// Raises the view closed event.
  /// </summary>
  protected override void OnViewClosed()
  {
    base.OnViewClosed();

    if( m_MovieActionCallback != null )
    {
      m_MovieActionCallback( ON_MOVIE_PLAYER_CLOSED );   
      m_MovieActionCallback = null;
    }

    m_OnActionButtonFire = null;
  }

  #endregion View
  #region Private Members

  // The resource to play.
  private TelraTia.VideoResources.VideoResource m_VideoResource;

  // Track device orientation because Android won't send ConfigurationChanged events
  // when the app is paused.
  private DeviceOrientation m_PreviousDeviceOrientation;

  // Reference to the editor controls UI that should only be displayed
  // when editing this view in the Unity Editor.
  [SerializeField]
  private Transform m_EditorControls = null;

  /// <summary>
  /// Current fade type.
  /// </summary>
  private eFadeType m_FadeType;

  /// <summary>
  /// Used to restore playback when system is paused.
  /// </summary>
  private bool m_RestartMovie;

  /// <summary>
  /// Determines if we have skipped or completed this movie.
  /// </summary>
  private bool m_SkippedOrCompleted;

  /// <summary>
  /// Current ratio of the fade effect.
  /// </summary>
  private float m_CurrentFadeRatio;

  /// <summary>
  /// Fading duration.
  /// </summary>
  private float m_FadeDuration;

  /// <summary>
  /// Used to give is some extra time to wait for graphic resume in background -> foreground transition.
  /// </summary>
  private float m_RestartTimer;

  /// <summary>
  /// Method to be invokved on Movie Player events ( OnSkip, OnComplete )
  /// </summary>
  private Action<string> m_MovieActionCallback;

  /// <summary>
  /// Invoked when the user taps on the UI button.
  /// </summary>
  private static System.Action m_OnActionButtonFire;

  /// <summary>
  /// Plays the video resource.
  /// </summary>
  /// <param name="videoResource">Video resource.</param>
  /// <param name="fadeIn">If set to <c>true</c> fade in.</param>
  private void PlayVideoResource(VideoResource videoResource, bool fadeIn = false)
  {
    // Set member.
    m_VideoResource = videoResource;

#if UNITY_IOS
    NativeMoviePlayerWorker_iOS.AreNativeControlsAlwaysVisible = videoResource.AreNativeControlsAlwaysVisible;
    NativeMoviePlayerWorker_iOS.IsActionButtonAlwaysVisible = videoResource.IsActionButtonAlwaysVisible;
    NativeMoviePlayerWorker_iOS.IsSkipButtonAlwaysVisible = videoResource.IsSkipButtonAlwaysVisible;
    NativeMoviePlayerWorker_iOS.UseActionButton = videoResource.UseActionButton;
    NativeMoviePlayerWorker_iOS.UseSkipButton = videoResource.UseSkipButton;
    NativeMoviePlayerWorker_iOS.ShowActionButtonAtStart = videoResource.ShowActionButtonAtStart;
    NativeMoviePlayerWorker_iOS.ShowNativeControlsAtStart = videoResource.ShowNativeControlsAtStart;
    NativeMoviePlayerWorker_iOS.ShowSkipButtonAtStart = videoResource.ShowSkipButtonAtStart;
    NativeMoviePlayerWorker_iOS.UseFullScreenTransparentSkipButton = videoResource.UseFullScreenTransparentSkipButton;
    NativeMoviePlayerWorker_iOS.UseNativeControls = videoResource.UseNativeControls;
    NativeMoviePlayerWorker_iOS.UseSeparateAudioFile = videoResource.UseSeparateAudioFile;
    NativeMoviePlayerWorker_iOS.CanSkip = videoResource.CanSkip;
    NativeMoviePlayerWorker_iOS.SkipDelay = videoResource.SkipDelay;
    NativeMoviePlayerWorker_iOS.LoadFromDocumentsDirectory = videoResource is AppDataVideoResource;
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.AreNativeControlsAlwaysVisible = videoResource.AreNativeControlsAlwaysVisible;
    NativeMoviePlayerWorker_Android.IsActionButtonAlwaysVisible = videoResource.IsActionButtonAlwaysVisible;
    NativeMoviePlayerWorker_Android.IsSkipButtonAlwaysVisible = videoResource.IsSkipButtonAlwaysVisible;
    NativeMoviePlayerWorker_Android.UseActionButton = videoResource.UseActionButton;
    NativeMoviePlayerWorker_Android.UseSkipButton = videoResource.UseSkipButton;
    NativeMoviePlayerWorker_Android.ShowActionButtonAtStart = videoResource.ShowActionButtonAtStart;
    NativeMoviePlayerWorker_Android.ShowNativeControlsAtStart = videoResource.ShowNativeControlsAtStart;
    NativeMoviePlayerWorker_Android.ShowSkipButtonAtStart = videoResource.ShowSkipButtonAtStart;
    NativeMoviePlayerWorker_Android.UseFullScreenTransparentSkipButton = videoResource.UseFullScreenTransparentSkipButton;
    NativeMoviePlayerWorker_Android.UseNativeControls = videoResource.UseNativeControls;
    NativeMoviePlayerWorker_Android.UseNativeControls = videoResource.UseNativeControls;
    NativeMoviePlayerWorker_Android.UseSeparateAudioFile = videoResource.UseSeparateAudioFile;
    NativeMoviePlayerWorker_Android.CanSkip = videoResource.CanSkip;
    NativeMoviePlayerWorker_Android.SkipDelay = videoResource.SkipDelay;
    NativeMoviePlayerWorker_Android.LoadFromDocumentsDirectory = videoResource is AppDataVideoResource;
#endif

    // Apply scaling.
    NativeMoviePlayer.eScaleType scaleType = (NativeMoviePlayer.eScaleType)videoResource.ScaleType;
    NativeMoviePlayer.SetScaleType(scaleType);

    // Play the video.
    if (videoResource is LocalVideoResource)
    {
      LocalVideoResource localVideo = videoResource as LocalVideoResource;
      string audioFile = localVideo.AudioFilePath;
      string videoFile = localVideo.VideoFilePath;

      // Play the movie.
#if UNITY_IOS
      NativeMoviePlayerWorker_iOS.Play(videoFile, audioFile, this.gameObject.name);
#elif UNITY_ANDROID
      NativeMoviePlayerWorker_Android.Play(videoFile, audioFile, this.gameObject.name);
#endif
    }
    else
    {
      Debug.LogError("Unsupported VideoResource type.", this.gameObject);
      return;
    }
    
    // Resize the view
    NativeMoviePlayer.Resize();
    
    // Fade in.
    if (fadeIn && (videoResource.FadeInDuration > 0.0f))
    {
      FadeIn(videoResource.FadeInDuration);
    }
  }

  /// <summary>
  /// Updates the fading.
  /// </summary>
  private void UpdateFading()
  {
    if (m_VideoResource == null)
    {
      return;
    }

    float fadeDuration = m_VideoResource.FadeOutDuration;
#if UNITY_IOS
    float movieDuration = NativeMoviePlayerWorker_iOS.Duration;
#else
    float movieDuration = NativeMoviePlayerWorker_Android.Duration;
#endif

    if (fadeDuration > 0.0f)
    {
      // Check if fade should take place.
#if UNITY_IOS
      float currentTime = NativeMoviePlayerWorker_iOS.PlaybackTime;
#else
      float currentTime = NativeMoviePlayerWorker_Android.PlaybackTime;
#endif
      float fadeTime = movieDuration - fadeDuration;
      
      if (currentTime >= fadeTime && currentTime < movieDuration)
      {
        FadeOut(fadeDuration);
      }
    }

    if (m_FadeType != eFadeType.NONE)
    {
      // Calculate next time ratio and lerp the value forward.
      if (m_FadeDuration == 0.0f)
      {
        m_CurrentFadeRatio = 1.0f;
      }
      else
      {
        m_CurrentFadeRatio += Time.deltaTime / m_FadeDuration;
      }

      switch (m_FadeType)
      {
        case eFadeType.IN:
          {

#if UNITY_IOS
            NativeMoviePlayerWorker_iOS.Alpha = Mathf.Lerp(0.0f, 1.0f, m_CurrentFadeRatio);
#elif UNITY_ANDROID
            NativeMoviePlayerWorker_Android.Alpha = Mathf.Lerp(0.0f, 1.0f, m_CurrentFadeRatio);
#endif
            break;
          }

        case eFadeType.OUT:
          {

#if UNITY_IOS
            NativeMoviePlayerWorker_iOS.Alpha = Mathf.Lerp(1.0f, 0.0f, m_CurrentFadeRatio);
#elif UNITY_ANDROID
            NativeMoviePlayerWorker_Android.Alpha = Mathf.Lerp(1.0f, 0.0f, m_CurrentFadeRatio);
#endif
            break;
          }
      }

      // Stop fading when ratio approaches 1.0f.
      if (m_CurrentFadeRatio >= 1.0f)
      {
        m_FadeDuration = 0.0f;
        m_CurrentFadeRatio = 0.0f;
        m_FadeType = eFadeType.NONE;
      }
    }
  }

  /// <summary>
  /// Updates the scaling.
  /// </summary>
  private void UpdateScaling()
  {
    if (m_PreviousDeviceOrientation != Input.deviceOrientation)
    {
      m_PreviousDeviceOrientation = Input.deviceOrientation;
      NativeMoviePlayer.Resize();
    }
  }

  /// <summary>
  /// Fade in the movie.
  /// </summary>
  private void FadeIn(float duration)
  {
    // Early out if we're already fading.
    if (m_FadeType != eFadeType.IN)
    {
      m_FadeDuration = duration;
      m_CurrentFadeRatio = 0.0f;
      m_FadeType = eFadeType.IN;
    }
  }

  /// <summary>
  /// Fade out the movie.
  /// </summary>
  private void FadeOut(float duration)
  {
    // Early out if we're already fading.
    if (m_FadeType != eFadeType.OUT)
    {
      m_FadeDuration = duration;
      m_CurrentFadeRatio = 0.0f;
      m_FadeType = eFadeType.OUT;
    }
  }

  /// <summary>
  /// Called by native code when the UI decides it should be invoked by the user.
  /// </summary>
  private void OnActionFired()
  {
    if (m_OnActionButtonFire != null)
    {
      m_OnActionButtonFire();
    }
    else if (m_VideoResource != null)
    {
      var parameters = new Dictionary<string, object>();
      parameters.Add(FLOW_SKIPPED_PARAMETER_KEY, true);

      // Trigger the ActionReceived
      FlowManager.Instance.TriggerAction(m_VideoResource.OnSkipOrCompleteAction, parameters, null, LoadSceneMode.Additive);
    }
  }

  /// <summary>
  /// Called by native code when movie playback completes on its own.
  /// </summary>
  private void OnMovieCompleted()
  {
    if (m_VideoResource == null )
    {
      Debug.LogError( "Reached OnMovieCompleted() but m_VideoResource is null. This should never happen!", this.gameObject );
      return;
    }
    m_VideoResource.ViewCount += 1;
    m_SkippedOrCompleted = true;
#if UNITY_IOS
    NativeMoviePlayerWorker_iOS.Close();
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.Close();
#endif
    NativeMoviePlayer.LastMovieSkipped = false;

    // Prepare data and call flow action.
    var parameters = new Dictionary<string, object>();
    parameters.Add(FLOW_SKIPPED_PARAMETER_KEY, false);

    // Trigger the ActionReceived
    FlowManager.Instance.TriggerAction(m_VideoResource.OnSkipOrCompleteAction, parameters, null, LoadSceneMode.Additive);

    // NMP Telemetry, using resource.VideoFileName as event id
    NativeMoviePlayerTelemetry.OnPlaybackCompleted(m_VideoResource.VideoFileName);
  }

  /// <summary>
  /// Called by native code when movie playback is skipped.
  /// </summary>
  private void OnMovieSkipped()
  {
    if( m_VideoResource == null )
    {
      Debug.LogError( "Reached OnMovieSkipped() but m_VideoResource is null. This should never happen!", this.gameObject );
      return;
    }
    m_SkippedOrCompleted = true;

#if UNITY_IOS
    NativeMoviePlayerWorker_iOS.Close();
#elif UNITY_ANDROID
    NativeMoviePlayerWorker_Android.Close();
#endif
    NativeMoviePlayer.LastMovieSkipped = true;

    // Prepare data and call flow action.
    var parameters = new Dictionary<string, object>();
    parameters.Add(FLOW_SKIPPED_PARAMETER_KEY, true);

    // Trigger the ActionReceived
    FlowManager.Instance.TriggerAction(m_VideoResource.OnSkipOrCompleteAction, parameters, null, LoadSceneMode.Additive);

    // NMP Telemetry, using resource.VideoFileName as event id
    NativeMoviePlayerTelemetry.OnPlaybackSkipped(m_VideoResource.VideoFileName);
  }

  #endregion Private Members
}
