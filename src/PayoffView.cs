using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// PayoffView class.
/// </summary>
public class PayoffView : View
{
	public const float FLASH_DELAY_TIME = 0.1f;
	public const float NEXT_NAIL_DELAY_TIME = 0.5f;
	public const float FULL_HAND_DELAY_TIME = 3.0f;
	public const float CONFETTI_TIME = 2.50f;

	private const float VO_DELAY = 1;

	private static readonly float[] RANDOM_ZOOM = new float[] { 1.30f, 1.40f, 1.50f, 1.60f, 1.70f };
	private static readonly float[] RANDOM_ROTATION = new float[] { 0f, 45f, 90f, 135f, 180f, 225f, 270f, 315f };

	public Camera m_RenderTextureCam = null;
	public PayoffFlash m_Flash;
	public int m_NumberOfFlashes;
	public ConfettiMaker m_ConfettiMaker;


	protected Timer m_FlashTimer = null;
	private int m_FlashCounter = 0;

	private Challenge.eCompletionState m_PreviousState;

	private Timer m_ConfettiTimer = null;

	private List<int> m_Rotations = new List<int>();
	private List<int> m_Zooms = new List<int>();
	private List<int> m_Fingers = new List<int>();

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		PersistantObjectManager.Instance.LoadBackground();
		PersistantObjectManager.Instance.LoadControllers();

		PersistantObjectManager.Instance.HandController.ShowHand( true );
		PersistantObjectManager.Instance.HandController.OnTransitionStarted();
		PersistantObjectManager.Instance.HandController.ZoomOnHand( 0, null, null, false, true );

		AudioManager.Instance.PlayJingle( "Audio/SFX/NorleRia_Nails_Jingle_Payoff_PayoffSequence" );
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected void Update()
	{
		// shutting off main loop but allowing postEffects transition in
		if( PauseManager.Instance.IsPaused ) return;

		if( m_FlashTimer != null )
		{
			m_FlashTimer.Update();
		}

		if( m_ConfettiTimer != null )
		{
			m_ConfettiTimer.Update();
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_RenderTextureCam = null;
		m_FlashTimer = null;
		m_Rotations = null;
		m_Zooms = null;
		m_Fingers = null;
		UnloadEverything();
		StopAllCoroutines();
	}

	protected override void OnViewClosed()
	{
		base.OnViewClosed();

		AudioManager.Instance.StopCustomMusic();

		if ( GenericFunctions.m_ShouldUnloadInGame ) GenericFunctions.UnloadInGame();
	}
	
	public override void OnViewLoaded( Dictionary<string, object> parameters )
	{
		base.OnViewLoaded( parameters );

		if( parameters.ContainsKey( "PREVIOUS_STATE" ) )
		{
			m_PreviousState = (Challenge.eCompletionState)( parameters[ "PREVIOUS_STATE" ] );
		}

		// Desactivate screen of game loading when the fade to black is finished
		// Desaction of screen is here because this function is called when fade to black is finished
		if ( PersistantObjectManager.Instance.HandMode == GameEnums.eHandType.MODEL )
			PersistantObjectManager.Instance.UnloadGameUI();
		else
			PersistantObjectManager.Instance.ShowPreviewWindow( false );

		StartCoroutine( SaveTexture() );

		#if !UNITY_EDITOR
		if( PersistantObjectManager.Instance.HandController != null )
		{
			WorldSpaceMask[] worldSpaceMasks = PersistantObjectManager.Instance.HandController.GetComponentsInChildren<WorldSpaceMask>( true );
			foreach( WorldSpaceMask wsm in worldSpaceMasks ) { wsm.EnableForLowEndDevice(); }
		}
		#endif

		// create the m_FlashTimer object to use.
		m_FlashTimer = new Timer( 0, false );
		m_FlashTimer.m_OnDone += OnFlashDelayDone;
		m_FlashTimer.Start( FLASH_DELAY_TIME );

		if( ChallengeManager.Instance.CurrentChallenge == null || 
			ChallengeManager.Instance.CurrentChallenge.ChallengeGameMode == GameEnums.eActivityId.FREE_STYLE )
		{
		    PlayRandomPayoffVO();
		}
		else
		{
		    PlayStarEarnedVO();
		}

		// create the m_ConfettiTimer to use
		m_ConfettiTimer = new Timer( CONFETTI_TIME, false );
		m_ConfettiTimer.m_OnDone += m_ConfettiMaker.End;
	}

	/// <summary>
	/// Called when [notify].
	/// </summary>
	/// <param name="subject">Subject.</param>
	/// <param name="args">Arguments.</param>
	public override void OnNotify( ISubject subject, object args )
	{
		// when the flash is done, start the decal sequence
		base.OnNotify( subject, args );
		if( subject is PayoffFlash )
		{
			if( m_FlashCounter < m_NumberOfFlashes - 1 )
			{	// randomize the next nails placement
				m_FlashCounter++;
				RandomZoomAndRotateOnFinger();
			}
			else if( m_FlashCounter == m_NumberOfFlashes - 1 )
			{	
				m_FlashCounter++;
				PersistantObjectManager.Instance.HandController.ZoomOnHand( 0, null, null, false, true );
				m_ConfettiMaker.Begin();
				m_ConfettiTimer.Start();
			}
			else if( m_FlashCounter == m_NumberOfFlashes )
			{
				m_FlashCounter++;
			}
			else
			{//Back to the selection screen
				PersistantObjectManager.Instance.HandController.OnTransitionEnded();

				Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add( "SELECTION_PAYOFF_KEY", ChallengeManager.Instance.CurrentChallenge );
                parameters.Add( "PREVIOUS_STATE", m_PreviousState );

                switch( PersistantObjectManager.Instance.GameMode )
                {
                case GameEnums.eActivityId.FREE_STYLE:
                    Telemetry.Album( "In Game" );
                    GenericFunctions.GoToGallery();
                    break;

				case GameEnums.eActivityId.MATCH_THIS:
					PersistantObjectManager.Instance.GameMode = GameEnums.eActivityId.MATCH_THIS;
                    GenericFunctions.GoToMainMenu();
					break;

				case GameEnums.eActivityId.STYLE_THAT:
					PersistantObjectManager.Instance.GameMode = GameEnums.eActivityId.STYLE_THAT;
					FlowManager.Instance.TriggerAction( "GO_TO_CHALLENGE_SELECTION_STYLE_THAT", parameters, null, LoadSceneMode.Additive );
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Saves the texture from the viewing in-game.
	/// </summary>
	/// <returns>The texture.</returns>
	private IEnumerator SaveTexture()
	{
		yield return new WaitForEndOfFrame();
		
		m_RenderTextureCam.enabled = true;

		float ratio = 1.3333334f;
		int width = Mathf.RoundToInt( 256 * ratio );

		Texture2D preview = ImageManager.RenderToTexture(
			m_RenderTextureCam, width, 256, TextureFormat.RGB24, RenderTextureFormat.Default );

		// Lower res way to save memory at higher resolutions.
		int renderTextureWidth = CameraManager.Instance.GUICamera.pixelWidth;
		int renderTextureHeight = CameraManager.Instance.GUICamera.pixelHeight;

		// Hard coded for high quality texture.
		// Caused review bug that when 3D photos were saved, they were drawn in the upper left
		// corner.  This was because TakePicture.cs scales the image by 512x384 up to 1024x768,
		// however, it was trying to set it to the screen height and at a higher resolution it
		// overflowed the texture.
		Texture2D nailsTexture = ImageManager.RenderToTexture(
			m_RenderTextureCam, 1024, 768,
			TextureFormat.RGB24, RenderTextureFormat.Default );

		m_RenderTextureCam.enabled = false;

		// send the texture to the gallery.
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add( "HIGH_RES_PHOTO_KEY", nailsTexture );
		GalleryItemManager.Instance.AddToGallery( preview, parameters );
	}

	/// <summary>
	/// Unloads everything.
	/// </summary>
	private void UnloadEverything()
	{
		if( PersistantObjectManager.IsInstanceNull == false )
		{
			if( PersistantObjectManager.Instance.HandController != null )
			{
				PersistantObjectManager.Instance.HandController.UnloadHand();
				PersistantObjectManager.Instance.HandController.ResetNailIndex();
			}

			PersistantObjectManager.Instance.UnloadControllers();
			PersistantObjectManager.Instance.UnloadGameUI();
		}
	}

    private void PlayRandomPayoffVO()
    {
        // play a random design flow vo.
        VOController.Instance.PlayRandomVO( VOConstants.DesignFlow_FreeStyle_HandPayoffAll, false, true );
    }

    private void PlayStarEarnedVO()
    {
        VOController.Instance.PlayVO( 
            new VOController.sVOInfo( "Challenge_HandPayoff_CuteStarEarned", false, true, 0, null, 1f ) 
        );
    }

	/// <summary>
	/// Raises the flash delay done event.
	/// </summary>
	private void OnFlashDelayDone()
	{
		m_Flash.gameObject.SetActive( true );
		m_Flash.Restart();

		// only delay for the long time on the last flash.  otherwise it's quick.
		if( m_FlashCounter < m_NumberOfFlashes )
			m_FlashTimer.Start( 0.5f );
		else
			m_FlashTimer.Start( 3.0f );
	}

	/// <summary>
	/// Randoms the item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="list">List.</param>
	int RandomItem( List<int> list, int count )
	{
		if( list.Count <= 0 )
		{
			for( int i = 0; i < count; i++ )
			{
				list.Add( i );
			}
		}

		// randomize the remaining numbers.
		int nextIdx = UnityEngine.Random.Range( 0, list.Count );
		int selectedValue = list[ nextIdx ];
		list.RemoveAt( nextIdx );

		return selectedValue;
	}


	private void ZoomAndRotateOnFinger( GameEnums.eFingerType nailType, float zoomLevel, float rotationAngle = 0 )
	{
		PersistantObjectManager.Instance.HandController.ZoomOnHand( 0, null, null, false, false );
		PersistantObjectManager.Instance.HandController.ZoomOnFinger( 0, zoomLevel, nailType, null, null, false );

		PersistantObjectManager.Instance.HandController.HandInstance.transform.RotateAround( Vector3.zero, Vector3.forward, rotationAngle );
	}


	private void RandomZoomAndRotateOnFinger()
	{
		ZoomAndRotateOnFinger( 
			(GameEnums.eFingerType)RandomItem( m_Fingers, 5 ),
			RANDOM_ZOOM[ RandomItem( m_Zooms, RANDOM_ZOOM.Length ) ],
			RANDOM_ROTATION[ RandomItem( m_Rotations, RANDOM_ROTATION.Length ) ]
		);
	}
}
