/*
 * Opens the album screen in kids or parents mode, chosen from the view key set by the base class,
 * then shows the matching localized title, hides the corner panel and starts voice and music. The
 * mode is set first because both the title choice and PlayWelcomeVO read m_KidsMode. Each voice
 * line is marked as played right after it starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomGalleryView : GalleryView
{
	private const string KIDS_GALLERY_TITLE_KEY       = "TITLE_ALBUM";
	private const string PARENT_GALLERY_TITLE_KEY     = "PARENTSGALLERY_HEADER";

	private const float VO_DO_NOT_PLAY_TIME           = 180.0f;
	private const float VO_DELAY_INITIAL              = 5.0f;
	private const float VO_DELAY_REPEAT               = 10.0f;

	public ScrollItemController m_ScrollItemController;
	public GameObject m_ParentsCornerContainer;

	public TextMesh m_TitleText;

	private bool m_KidsMode = true;

	public bool KidsMode { get { return m_KidsMode; } }

	public override void OnViewLoaded( Dictionary<string, object> parameters )
	{
		base.OnViewLoaded( parameters );

		// Any key other than the parents' album's gives kids mode.
		m_KidsMode = !Key.Equals( GameConstants.PARENTS_GALLERY_KEY );

		if( m_ParentsCornerContainer != null )
		{
			m_ParentsCornerContainer.SetActive( false );
		}

		if( m_KidsMode )
		{
			m_TitleText.text = LocalizationManager.Instance.GetLocalizedString( KIDS_GALLERY_TITLE_KEY );
		}
		else
		{
			m_TitleText.text = LocalizationManager.Instance.GetLocalizedString( PARENT_GALLERY_TITLE_KEY );
		}

		PlayWelcomeVO();

		AudioManager.Instance.PlayMenuMusic();

		// ContainsKey is checked first, so a missing FROM entry skips the telemetry rather than
		// failing the lookup.
		if( parameters.ContainsKey( "FROM" ) && parameters[ "FROM" ].Equals( "PARENTS_CORNER" ) )
		{
			Telemetry.Album( "Parents Page" );
		}
	}

	private void PlayWelcomeVO()
	{
		// This runs before the checks, so any current voice line stops even when no welcome line
		// plays.
		VOController.Instance.StopVO( true );

		if( m_KidsMode )
		{
			if ( VOConstants.CanPlaySingleSessionVO( "Album_Welcome1" ) )
			{
				VOController.Instance.PlayVO( new VOController.sVOInfo( "Album_Welcome1",  false, true , 0f, null ), null );
				VOConstants.SetSingleSessionVOAsPlayed( "Album_Welcome1", true );
			}
		}
		else
		{
			if ( VOConstants.CanPlaySingleSessionVO( "Album_Welcome1" ) )
			{
				VOController.Instance.PlayVO( new VOController.sVOInfo( "Album_Welcome1",  false, true , 0f, null ), null );
				VOConstants.SetSingleSessionVOAsPlayed( "Album_Welcome1", true );
			}

			// Parents mode checks each line on its own, so both, one or neither may play,
			// depending on what this session has already marked.
			if ( VOConstants.CanPlaySingleSessionVO( "Album_ParentsAlbum_Gallery" ) )
			{
				VOController.Instance.PlayVO( new VOController.sVOInfo( "Album_ParentsAlbum_Gallery", true , false, 0f, null ), null );
				VOConstants.SetSingleSessionVOAsPlayed( "Album_ParentsAlbum_Gallery", true );
			}
		}
	}

}
