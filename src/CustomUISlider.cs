/*
 * Slider that relays touch begin, move and end to its observers as TouchableComponentState values,
 * and plays a slide-up or slide-down clip whenever the ratio moves.
 */
using UnityEngine;

public class CustomUISlider : UISlider 
{
	public AudioClip m_SlideUpAudio = null;
	public AudioClip m_SlideDownAudio = null;

	protected override void Awake()
	{
		base.Awake();

		m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = true;
	}

	public override bool OnTouchBegan ( TouchEvent evt )
	{
		// Observers hear TouchBegan before the base slider reacts; the move and end events are
		// sent after it.
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchBegan);
		return base.OnTouchBegan( evt );
	}

	public override void OnTouchMoved( TouchEvent evt )
	{
		base.OnTouchMoved( evt );
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchMoved);
	}

	public override void OnTouchEnded( TouchEvent evt )
	{
		base.OnTouchEnded( evt );
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
	}

	public override void OnNotify( ISubject subject, object args )
	{
		base.OnNotify( subject, args );

		// A press on the min or max button sends observers the same TouchEnded they receive after
		// a drag.
		if ( m_MinButton != null && m_MinButton.IsDown( subject, args ) )
		{
			NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
		}
		else if ( m_MaxButton != null && m_MaxButton.IsDown( subject, args ) )
		{
			NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
		}
	}

	protected override void UpdateRatio(TouchEvent evt)
	{
		float previousRatio = m_Ratio;

		base.UpdateRatio(evt);

		// An unchanged ratio plays nothing, and a clip is not restarted while it is still playing.
		if ( previousRatio > m_Ratio && !AudioManager.Instance.IsSFXPlaying( m_SlideDownAudio ) )
		{
			AudioManager.Instance.PlaySFX( m_SlideDownAudio );
		}
		else if ( previousRatio < m_Ratio && !AudioManager.Instance.IsSFXPlaying( m_SlideUpAudio ) )
		{
			AudioManager.Instance.PlaySFX( m_SlideUpAudio );
		}
	}
}
