/*
 * Video view that stops music and voice-over when opened, uses the 16:9 video on wide screens, and
 * sends telemetry for known videos after focus returns, recording whether the last movie was
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;

using TelraTia.VideoResources;

public class CustomVideoView : VideoView {

  [SerializeField]
  protected VideoResource m_VideoResource_16_9 = null;
  

  protected override void OnViewOpened() 
  {
    AudioManager.Instance.StopCustomMusic();  
    VOController.Instance.StopVO( true );
    //Set the proper video depending on screen ratio
    if(GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9)
    {
      // Without a 16:9 asset, the inspector-assigned video is kept.
      if(m_VideoResource_16_9!=null)
      m_VideoResource = m_VideoResource_16_9;
    }

    // The resource is swapped before the base opens the view, so the base plays the chosen video.
    base.OnViewOpened();
  }

  public override void GainFocus( Dictionary<string, object> parameters ) {

    base.GainFocus( parameters );

    // These telemetry events will create perceived lag to the vast majority of players, 
    // so they have to be sent after the player has been shown the video.
    switch ( m_VideoResource.VideoFileName ) {
      // Only these two file names report anything; other videos send no telemetry.
      case "Intro":
        Telemetry.MainMenuIntro_Completed( NativeMoviePlayer.LastMovieSkipped ? "Skipped" : "Not Skipped" );
        break;
      case "Tutorial_MatchThis":
        Telemetry.MatchThismatchthis_Intro( NativeMoviePlayer.LastMovieSkipped ? "Skipped" : "Not Skipped" );
        break;
    }
  }
}
