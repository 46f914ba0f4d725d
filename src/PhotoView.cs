using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// PhotoView is responsible for taking a picture of your hand so that you can add nail art to it.
/// </summary>
public class PhotoView : HandView
{
	private const float INITIAL_VO_DELAY = 5.0f;
	private const float LOOPBACK_VO_DELAY = 5.0f;

	private const float DELAY_BETWEEN_VOS = 5f;
	private const float DELAY_BETWEEN_BUTTON_VOS = 10f;
	private const float DELAY_FOR_CONFIRM_VO = 3f;

	private Texture2D m_PictureTaken = null;

	private Timer m_VOTimer;

	public UIButton m_BackButton;
	public UIButton m_TakePictureButton;
	public UIButton m_FlipHandButton;
	public UIButton m_FriendHandButton;
	public UIButton m_AcceptPictureButton;
	public UIButton m_RetakePictureButton;

	public GameObject m_LeftAnchor;
	public GameObject m_RightAnchor;

	// True if a new picture has been taken.  This is used for removing saved hand transforms.
	private bool m_NewPictureTaken;

	private PhotoModule m_PhotoModule;

	// The Pulse component added onto the TakePicture and Accept buttons so that tutorials can show an extra visual cue of
	// where the buttons are, in addition to the VO prompt.
	[SerializeField] private PulseObject m_AcceptPictureButtonHint;
	[SerializeField] private PulseObject m_TakePictureButtonHint;

	/// <summary>
	/// Updates the m_VOTimer.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		// shutting off main loop but allowing postEffects transition in
		if( PauseManager.Instance.IsPaused ) return;

		if( m_VOTimer != null ) m_VOTimer.Update();
	}

	/// <summary>
	/// Clean ourselves if needed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if ( m_VOTimer != null ) m_VOTimer.m_OnDone -= PlayTakePictureInstructionsVOSequence;
	}

	/// <summary>
	/// React to button click events.
	/// </summary>
	/// <param name="subject">Subject.</param>
	/// <param name="args">Parameters for the event.</param>
	public override void OnNotify( ISubject subject, System.Object args )
	{
		base.OnNotify( subject, args );

		if( m_TakePictureButton.IsFired( subject, args ) )
		{ // take the photo

			if( m_TakePictureButtonHint != null )
			{
				m_TakePictureButtonHint.StopPulse();	// Stop the hint from pulsing.
			}

			ShowDefaultButtons( false );
			ShowPictureConfirmationButtons( true );
			TakePicture();
		}
		else if( m_FlipHandButton.IsFired( subject, args ) )
		{ // flip the hand horizontally
			FlipHand();
		}
		else if( m_FriendHandButton.IsFired( subject, args ) )
		{ // flip the hand vertically
			FlipHandToFriendHandOutline();
		}
		else if( m_RetakePictureButton.IsFired( subject, args ) )
		{ // retake picture
			RetakePicture();
		}
		else if( m_AcceptPictureButton.IsFired( subject, args ) )
		{ // accept the picture
			AcceptPicture();
		}
	}

	/// <summary>
	/// Starts the opening sequence.
	/// </summary>
	protected override void StartOpeningSequence()
	{
		base.StartOpeningSequence();
		PersistantObjectManager.Instance.ShowPreviewWindow( false );
		
		m_PhotoModule = GetComponent<PhotoModule>();
		
		m_VOTimer = new Timer( INITIAL_VO_DELAY );
		m_VOTimer.Start();

		Texture2D loadedTexture = ImageManager.LoadTextureFromDisk( GameConstants.TEXTURES_SAVE_PATH, "HandPhoto.png" );

		if( loadedTexture != null && m_Parameters.ContainsKey( "FROM" ) && ((string)m_Parameters[ "FROM" ]).Contains( "PLACE_NAILS" ) == false )
		{
			FlowManager.Instance.TriggerAction( "GO_TO_PLACE_NAILS" );
		}
		else
		{
			m_PhotoModule.m_StartWithFrontCamera = false;
			m_PhotoModule.StartCameraCapture();
			
			ShowDefaultButtons( true );
			ShowPictureConfirmationButtons( false );
			
			m_VOTimer.m_OnDone += PlayTakePictureInstructionsVOSequence;

			PersistantObjectManager.Instance.HandController.ShowHand( true );
		}
	}

	protected override void OnViewClosed()
	{
		base.OnViewClosed();
		VOController.Instance.StopVO();
	}
	
	protected override void LoadHand()
	{
		base.LoadHand();

		// Initialize the state of the nail hand outline.
		FlipHand( true );
		FlipHandToFriendHandOutline( true );
		PersistantObjectManager.Instance.HandController.ShowNails( false );
		(PersistantObjectManager.Instance.HandController.HandInstance as PictureHand).ShowOutline( true );
		(PersistantObjectManager.Instance.HandController.HandInstance as PictureHand).ShowPlayerHandPicture( false );
	}

	protected override void ZoomOnHand()
	{
		PersistantObjectManager.Instance.HandController.ZoomOnHand( 
			0, null, OnZoomComplete, false, true );
	}

    /// <summary>
    /// Triggers the inactivity timeout.
    /// </summary>
    /// <param name="timerName">The name of the timer triggering it.</param>
    protected override void InactivityBehaviour( string timerName )
    {
        base.InactivityBehaviour( timerName );
        
        if( timerName.Equals( (string)InactivityTimerName.PHOTO_VIEW_PROMPT_VO ) )
        {
			VOController.Instance.PlayVO( 
				new VOController.sVOInfo( "DesignFlow_TakePicture_Instructions04", false, false, 0, null, 0 ) 
			);
        }

        // Reprompt that the users can use the hint to relocate the hand, if they want to,
        // and that they can use whichever hand they want.
        if( timerName.Equals( (string)InactivityTimerName.PHOTO_PICTURE_VIEW_PROMPT_VO ) )
        {
			VOController.Instance.PlayVOSequence( VOConstants.DesignFlow_PlaceNails_NextConfirmButtons, true, false, DELAY_BETWEEN_BUTTON_VOS );
        }

        if( timerName.Equals( (string)InactivityTimerName.PHOTO_TAKE_PICTURE_BUTTON_PULSE ) )
        {
	        if( m_TakePictureButtonHint != null )
	        {
		        // pulse the button if the setting for playing these extra hint VOs is true.
				m_TakePictureButtonHint.StartPulse();
	        }
        }

        if( timerName.Equals( (string)InactivityTimerName.PHOTO_ACEEPT_PICTURE_BUTTON_PULSE ) )
        {
        	if( m_AcceptPictureButtonHint != null )
	        {
		        // pulse the button if the setting for playing these extra hint VOs is true.
				m_AcceptPictureButtonHint.StartPulse();
	        }
        }
    }

	/// <summary>
	/// Shows the default buttons.
	/// </summary>
	/// <param name="areShowing">If set to <c>true</c> are showing.</param>
	private void ShowDefaultButtons( bool areShowing )
	{
		m_TakePictureButton.gameObject.SetActive( areShowing );
		m_FlipHandButton.gameObject.SetActive( areShowing );
		m_BackButton.gameObject.SetActive( areShowing );
		m_FriendHandButton.gameObject.SetActive( areShowing );
	}

	/// <summary>
	/// Shows the picture confirmation buttons.
	/// </summary>
	/// <param name="areShowing">If set to <c>true</c> are showing.</param>
	private void ShowPictureConfirmationButtons( bool areShowing )
	{
		m_AcceptPictureButton.gameObject.SetActive( areShowing );
		m_RetakePictureButton.gameObject.SetActive( areShowing );
	}
	
	/// <summary>
	/// Flips the hand.
	/// </summary>
	/// <param name="initialize">If set to <c>true</c> initialize.</param> 
	private void FlipHand( bool initialize = false )
	{
		if( initialize )
		{ // initialize the outline
			( PersistantObjectManager.Instance.HandController.HandInstance as PictureHand ).FlipHand( PersistantObjectManager.Instance.HandController.HandData.IsLeft );
			
			if( !PersistantObjectManager.Instance.HandController.HandData.IsLeft ) // if we are not showing the left hand...
			{ // swap the buttons to the other side of the screen
				SwapButtonPositions();
			}
		}
		else
		{
			( PersistantObjectManager.Instance.HandController.HandInstance as PictureHand ).FlipHand();
			SwapButtonPositions();
		}

		// if the screen is changed after the inital flip
		if( PersistantObjectManager.Instance.HandController.HandData.IsLeft != 
			PersistantObjectManager.Instance.HandController.HandInstance.transform.position.x > 0 )
		{
			Vector3 pos = PersistantObjectManager.Instance.HandController.HandInstance.transform.position;
			pos.x *= -1;
			PersistantObjectManager.Instance.HandController.HandInstance.transform.position = pos;
		}
	}

	/// <summary>
	/// Flips the hand to outline a friend's hand.
	/// </summary>
	private void FlipHandToFriendHandOutline( bool initialize = false )
	{
		if( initialize )
		{ // initialize the outline
		    ( PersistantObjectManager.Instance.HandController.HandInstance as PictureHand ).FlipHandToFriendHandOutline( PersistantObjectManager.Instance.HandController.HandData.IsFriendHand );
		}
		else
		{
			( PersistantObjectManager.Instance.HandController.HandInstance as PictureHand ).FlipHandToFriendHandOutline();
		}

		// if the screen is changed after the inital flip
		if( PersistantObjectManager.Instance.HandController.HandData.IsFriendHand != 
			PersistantObjectManager.Instance.HandController.HandInstance.transform.position.y < 0 )
		{
			Vector3 pos = PersistantObjectManager.Instance.HandController.HandInstance.transform.position;
			pos.y *= -1;
			PersistantObjectManager.Instance.HandController.HandInstance.transform.position = pos;
		}
	}
	
	/// <summary>
	/// Takes the picture.
	/// </summary>
	private void TakePicture()
    {
		m_PhotoModule.TakePicture();
		m_PictureTaken = m_PhotoModule.GetFinalPicture();

		m_PhotoModule.m_PictureContainer.GetComponent<Renderer>().enabled = true;
		m_PhotoModule.m_CameraTexture.GetComponent<Renderer>().enabled = false;

		// Save outline state
		SaveManager.Instance.Save( "OUTLINE_IS_LEFT", PersistantObjectManager.Instance.HandController.HandData.IsLeft );
		SaveManager.Instance.Save( "OUTLINE_IS_FRIEND_HAND", PersistantObjectManager.Instance.HandController.HandData.IsFriendHand );

		m_VOTimer.Stop();
		m_VOTimer.m_OnDone -= PlayTakePictureInstructionsVOSequence;
		EnableInactivityTimer( (string)InactivityTimerName.PHOTO_VIEW_PROMPT_VO, false );
		EnableInactivityTimer( (string)InactivityTimerName.PHOTO_PICTURE_VIEW_PROMPT_VO, true );

		VOController.Instance.PlayVO( 
			new VOController.sVOInfo( "DesignFlow_ConfirmPicture", false, true, 0, null, DELAY_FOR_CONFIRM_VO ) 
		);

		m_NewPictureTaken = true;

		string type = PersistantObjectManager.Instance.HandController.HandData.IsFriendHand ? "Friend" : "Self";
		if( PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS )
			Telemetry.MatchThismatchthis_Camera_Mode( type );
		else
			Telemetry.FreeStylefreestyle_Camera_Mode( type );
    }
	
	/// <summary>
	/// Retakes the picture.
	/// </summary>
	private void RetakePicture()
	{
		VOController.Instance.StopVO();

		m_PhotoModule.m_PictureContainer.GetComponent<Renderer>().enabled = false;
		m_PhotoModule.m_CameraTexture.GetComponent<Renderer>().enabled = true;
		
		ShowPictureConfirmationButtons( false );
		ShowDefaultButtons( true );

		// start a new prompt cycle
		m_VOTimer.Stop();
		m_VOTimer.m_OnDone += PlayTakePictureInstructionsVOSequence;
		m_VOTimer.Start( LOOPBACK_VO_DELAY );

		EnableInactivityTimer( (string)InactivityTimerName.PHOTO_PICTURE_VIEW_PROMPT_VO, false );
		EnableInactivityTimer( (string)InactivityTimerName.PHOTO_VIEW_PROMPT_VO, true );
	}

	/// <summary>
	/// Accepts the picture.
	/// </summary>
	private void AcceptPicture()
	{
		ImageManager.SaveTextureToDisk( GameConstants.TEXTURES_SAVE_PATH, "HandPhoto.png", m_PictureTaken );
		
		( PersistantObjectManager.Instance.HandController.HandInstance as PictureHand ).m_PictureTaken = m_PictureTaken;
		( PersistantObjectManager.Instance.HandController.HandInstance as PictureHand ).ShowPlayerHandPicture( true );
		( PersistantObjectManager.Instance.HandController.HandInstance as PictureHand ).ShowOutline( false );
		(PersistantObjectManager.Instance.HandController.HandInstance as PictureHand).ResetPictureTransform();
		
		foreach( GameEnums.eFingerType finger in Enum.GetValues( typeof( GameEnums.eFingerType ) ) )
		{
			if( m_NewPictureTaken )
			{
				SaveManager.Instance.Remove( "NAIL_TRANSFORM_" + finger );
			}
		}


		PersistantObjectManager.Instance.HandController.HandData.Save();

		FlowManager.Instance.TriggerAction( "GO_TO_PLACE_NAILS" );
	}

	private void SwapButtonPositions()
	{
		float leftXPos = m_TakePictureButton.transform.localPosition.x;
		float rightXPos = m_FlipHandButton.transform.localPosition.x;

		if( m_TakePictureButton.transform.parent.Equals( m_RightAnchor.transform ) )
		{	// it's on the right, so move it to the left.
		    m_TakePictureButton.transform.parent = m_LeftAnchor.transform;
		    m_FlipHandButton.transform.parent = m_RightAnchor.transform;
		    m_FriendHandButton.transform.parent = m_RightAnchor.transform;
		}
		else
		{
		    m_TakePictureButton.transform.parent = m_RightAnchor.transform;
		    m_FlipHandButton.transform.parent = m_LeftAnchor.transform;
		    m_FriendHandButton.transform.parent = m_LeftAnchor.transform;
		}

		Vector3 xPos = m_TakePictureButton.transform.localPosition;
		xPos.x = -leftXPos;
		m_TakePictureButton.transform.localPosition = xPos;

		xPos = m_FlipHandButton.transform.localPosition;
		xPos.x = -rightXPos;
		m_FlipHandButton.transform.localPosition = xPos;

        xPos = m_FriendHandButton.transform.localPosition;
        xPos.x = -rightXPos;
        m_FriendHandButton.transform.localPosition = xPos;
	}
	
	private void PlayTakePictureInstructionsVOSequence()
	{
		// only play these if the user hasn't played them in this session.
		bool canPlayChoices = true;
		foreach( string vo in VOConstants.DesignFlow_TakePicture_InstructionsAll )
		{
			if( VOConstants.Single_Session_VOs.ContainsKey( vo ) && VOConstants.Single_Session_VOs[ vo ] == false )
			{
				canPlayChoices = false;
				break;
			}
		}

		if( canPlayChoices == false )
		{// play the vo sequence
		    EnableInactivityTimer( (string)InactivityTimerName.PHOTO_VIEW_PROMPT_VO, false );
			VOController.Instance.PlayVOSequence( VOConstants.DesignFlow_TakePicture_InstructionsAll, 
			false, true, INITIAL_VO_DELAY, 0, null, EnableCyclingPrompt );

			foreach( string vo in VOConstants.DesignFlow_TakePicture_InstructionsAll )
			{
				VOConstants.SetSingleSessionVOAsPlayed( vo );
			}
		}
	}
	
	private void EnableCyclingPrompt()
	{
		EnableInactivityTimer( (string)InactivityTimerName.PHOTO_VIEW_PROMPT_VO, true );
	}
}
