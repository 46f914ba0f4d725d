/*
 * Drives the button that finishes a hand. It picks its sprite from the game mode and the nail
 * results, and when every nail requirement is met it plays an animated Cute Star sequence that
 * ends by firing the button itself. Firing records the challenge or free-style outcome in
 * telemetry and stores the prior completion state in flow data. It also stops the nail particles,
 * captures a picture of the hand and triggers the configured flow action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TelraTia.Extensions;
using TelraTia.PackDefinitionModule;

public class FinalizeButton : UIButton 
{
	private const string FREE_STYLE_BUTTON	= "DoneButtonFreeStyle";
	private const string CUTE_STAR_BUTTON = "CuteStar";
	private const string PUSHED_STATE_SUFFIX	= "Pushed";
	/// <summary>
	/// Set only by UpdateButton outside free-style; OnButtonFire reads it to choose ADVANCED over
	/// BASIC, and it stays false if UpdateButton never ran.
	/// </summary>
	private bool		m_AllNailRequirementsMet;

	[SerializeField]
	private Camera	m_PictureCamera;
	[SerializeField]
	private Transform m_FirstFromAnchor;
	[SerializeField]
	private Transform m_FirstToAnchor;
	[SerializeField]
	private Transform m_SecondFromAnchor;
	[SerializeField]
	private Transform m_SecondToAnchor;
	[SerializeField]
	private float m_FirstAnimationDuration;
	[SerializeField]
	private float m_SecondAnimationDuration;
	[SerializeField]
	private float m_PauseBetweenAnimations;
	/// <summary>
	/// Handle to the running AnimateButton sequence, kept so OnDestroy can stop it if the button
	/// goes away mid-animation.
	/// </summary>
	private StoppableCoroutine m_AnimationCoroutine = null;

	public void UpdateButton()
	{
		if( PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.FREE_STYLE )
		{
			m_IconSprite.SwitchSprite( FREE_STYLE_BUTTON );
			// The pushed variant becomes the enabled sprite and the plain name the disabled one,
			// e.g. CuteStarPushed and CuteStar.
			m_IconEnableSpriteName	= FREE_STYLE_BUTTON + PUSHED_STATE_SUFFIX;
			m_IconDisableSpriteName	= FREE_STYLE_BUTTON;
		}
		else
		{
			m_AllNailRequirementsMet = ChallengeManager.Instance.CheckAllNailRequirementsMet( PersistantObjectManager.Instance.HandController.NailInstance, PersistantObjectManager.Instance.GameMode );
			if( m_AllNailRequirementsMet )
			{
				m_IconSprite.SwitchSprite( CUTE_STAR_BUTTON );
				m_IconEnableSpriteName = CUTE_STAR_BUTTON + PUSHED_STATE_SUFFIX;
				m_IconDisableSpriteName = CUTE_STAR_BUTTON;
				// Starting the animation here means the button later fires on its own through
				// ButtonAnimationComplete, with no tap needed.
				m_AnimationCoroutine = this.StartStoppableCoroutine( AnimateButton() );
			}

			// Clears the fire sound in every non-free-style case, whether or not the requirements
			// were met.
			m_ButtonFireSFX = null;
		}
	}

	public void TakePicture()
	{
		this.StartStoppableCoroutine( TakePictureEndOfFrame() );	
	}

	public override void OnButtonFire()
	{
		base.OnButtonFire();

		Dictionary<string, object> tFlowData = new Dictionary<string, object>();
		//off the main menu, determine if we are doing the match-this challenge.
		if( ChallengeManager.Instance.CurrentChallenge != null )
		{
			// Stored before the state is overwritten below, so the next flow step receives the
			// completion state the challenge had before this fire.
			tFlowData.Add( "PREVIOUS_STATE", ChallengeManager.Instance.CurrentChallenge.CompletionState );

			if( m_AllNailRequirementsMet )
			{
				ChallengeManager.Instance.CurrentChallenge.CompletionState = Challenge.eCompletionState.ADVANCED;

				Telemetry.MatchThismatchthis_Cute_Star_Awarded( ChallengeManager.Instance.CurrentMatchThisChallengeNumber.ToString() );
			}
			else
			{
				ChallengeManager.Instance.CurrentChallenge.CompletionState = Challenge.eCompletionState.BASIC;
			}

			Telemetry.MatchThismatchthis_Challenge_Complete( ChallengeManager.Instance.CurrentMatchThisChallengeNumber.ToString() );

			// The free or paid telemetry event depends on the pack that owns the challenge name.
			if( PackDefinition.Instance.GetPackForItem( ChallengeManager.Instance.CurrentChallenge.ChallengeName ).IsFree )
			{
				Telemetry.MatchThismatchthis_Challenge_Complete_Free( ChallengeManager.Instance.CurrentMatchThisChallengeNumber.ToString() );
			}
			else
			{
				Telemetry.MatchThismatchthis_Challenge_Complete_Paid( ChallengeManager.Instance.CurrentMatchThisChallengeNumber.ToString() );
			}
					
			Telemetry.MatchThismatchthis_Timer_End();
			// The event name is built from the challenge number, e.g. challenge 3 gives
			// MatchThismatchthis_Challenge3_Timer_End.
			GenericFunctions.TelemetryInvoke("MatchThismatchthis_Challenge" + ChallengeManager.Instance.CurrentMatchThisChallengeNumber + "_Timer_End");


			// In challenge mode the first-completion flag is cleared and reported once, with no
			// repeat event as in free-style.
			if( PersistantObjectManager.Instance.HandController.HandInstance.IsFirstTimeCompleted )
			{
				//reset first time completed flag
				PersistantObjectManager.Instance.HandController.HandInstance.IsFirstTimeCompleted = false;
				Telemetry.MatchThismatchthis_Hand_Complete();
			}
		}
		else
		{
			Telemetry.FreeStylefreestyle_Timer_End();
			if( PersistantObjectManager.Instance.HandController.HandInstance.IsFirstTimeCompleted )
			{
				//reset first time completed flag
				PersistantObjectManager.Instance.HandController.HandInstance.IsFirstTimeCompleted = false;
				Telemetry.FreeStylefreestyle_Hand_Complete_Initial();
			}
			else
			{
				Telemetry.FreeStylefreestyle_Hand_Complete_Repeat();
			}
		}

		Telemetry.MainMenuHands_Completed();

		//push this used items
		PersistantObjectManager.Instance.HandController.HandInstance.PushUsedItems();

		//stop all of the particle systems
		foreach( Nail tNail in PersistantObjectManager.Instance.HandController.NailInstance.Values )
		{
			tNail.m_NailCompletionParticleSystem.Stop();
			// The particles are deactivated here, before TakePicture runs, so they are already off
			// when the capture happens at the end of the frame.
			tNail.m_NailCompletionParticleSystem.gameObject.SetActive( false );
		}

		//take the snapshot
		if( !string.IsNullOrEmpty( m_ActionKey ) )
		{
			TakePicture();

			// TakePicture only starts a coroutine that captures at the end of this frame; the
			// action then loads its scene additively, with tFlowData carrying the previous
			// completion state.
			FlowManager.Instance.TriggerAction( m_ActionKey, tFlowData, null, UnityEngine.SceneManagement.LoadSceneMode.Additive );
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		// Stops a Cute Star sequence that is still running so it does not continue after the
		// button is destroyed.
		if( m_AnimationCoroutine != null )
		{
			m_AnimationCoroutine.Stop();
			m_AnimationCoroutine = null;
		}
	}

	private IEnumerator AnimateButton()
	{
		//disable the collider
		BoxCollider tBoxCollider = GetComponent<BoxCollider>();
		// The collider stays off for the whole sequence so the button cannot be pressed mid-move;
		// ButtonAnimationComplete turns it back on.
		if( tBoxCollider != null )
		{
			tBoxCollider.enabled = false;
		}

		//check the state
		if( PersistantObjectManager.Instance.PreviewWindow != null )
		{
			// When a preview window exists, the pulse and child animation are hidden until the
			// window is no longer maximized or is gone. Then the jingle and voice line play and
			// the visuals return.
			PulseObject tPulse = GetComponent<PulseObject>();
			if( tPulse != null )
			{
				tPulse.enabled = false;
			}
				
			Animation tChildAnimation = GetComponentInChildren<Animation>();
			if( tChildAnimation != null )
			{
				tChildAnimation.gameObject.SetActive( false );
			}
				
			while( PersistantObjectManager.Instance.PreviewWindow != null && PersistantObjectManager.Instance.PreviewWindow.IsWindowMaximized )
			{
				yield return null;
			}

			//play a jingle for the Cute Star
			AudioManager.Instance.PlayJingle( "Audio/SFX/NorleRia_Nails_Jingle_InGame_CuteStarFinal" );
			
			//add a vo to the queue
			VOController.Instance.PlayVO( 
				new VOController.sVOInfo( "Challenge_HandView_CuteStarAppears01", false, true, 0.0f ), null );

			if( tPulse != null )
			{
				tPulse.enabled = true;
			}
				
			if( tChildAnimation != null )
			{
				tChildAnimation.gameObject.SetActive( true );
			}
		}

		//position to the starting point
		transform.position	= m_FirstFromAnchor.position;
		// The first move is started without a callback, so the wait below covers its duration plus
		// the pause, e.g. a 0.5 s move and a 0.25 s pause give 0.75 s.
		transform.localScale = m_FirstFromAnchor.localScale;

		//run the repositioning
		PersistantObjectManager.Instance.TransitionController.Reposition( transform, m_FirstFromAnchor, m_FirstToAnchor, m_FirstAnimationDuration,
				null, null, InterpolationAnimation.EaseInOutType.Quad );

		//wait the period between animations
		yield return new WaitForSeconds( m_PauseBetweenAnimations + m_FirstAnimationDuration );

		// Also holds the second move until any voice line, such as the one queued above, has
		// finished.
		while( VOController.Instance.IsVOPlaying )
		{
			yield return null;
		}

		//run the repositioning
		PersistantObjectManager.Instance.TransitionController.Reposition( transform, m_SecondFromAnchor, m_SecondToAnchor, 
				m_SecondAnimationDuration, null, ButtonAnimationComplete, InterpolationAnimation.EaseInOutType.Quad );
	}

	private void ButtonAnimationComplete()
	{
		// Fires the button silently by clearing m_ButtonFireSFX around OnButtonFire and restoring
		// it afterwards.
		AudioClip tPlayFinish	= m_ButtonFireSFX;
		m_ButtonFireSFX	= null;
		OnButtonFire ();
		m_ButtonFireSFX	= tPlayFinish;

		BoxCollider tBoxCollider	= GetComponent<BoxCollider>();
		if( tBoxCollider != null )
		{
			tBoxCollider.enabled = true;
		}
	}

	private IEnumerator TakePictureEndOfFrame()
	{
		//if we have the camera
		if( m_PictureCamera != null )
		{
			//enable the camera for the capture
			m_PictureCamera.enabled = true;
			// Copies the main camera's orthographic size so the capture frames the same area as
			// the screen.
			m_PictureCamera.orthographicSize = Camera.main.orthographicSize;
			// Rendering waits until the frame has been drawn; the 400 by 350 RGB24 result is then
			// stored as HandPicture.
			yield return new WaitForEndOfFrame();

			//save the picture to the persistant object manager
			PersistantObjectManager.Instance.HandPicture = ImageManager.RenderToTexture( m_PictureCamera, 400, 350, TextureFormat.RGB24 );

			//disable the camera again to prevent any more processing of it
			m_PictureCamera.enabled = false;
		}
		else
		{
			// Without a camera the coroutine still yields once, so both paths end at the same
			// point in the frame.
			yield return new WaitForEndOfFrame();
		}
	}
}
