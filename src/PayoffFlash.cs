/*
 * Fades a renderer's alpha up over m_PreFadeTime, notifies observers, then fades it back down over
 * m_PostFadeTime and deactivates the object. One timer, ticked from Update, drives both phases;
 * m_PreFlashState tells which phase is running, and Restart begins the sequence.
 */
using UnityEngine;

public class PayoffFlash : SubjectObserver
{
	public float	m_PreFadeTime;
	public float	m_PostFadeTime;

	private Color		m_Color;
	private Timer		m_Timer;
	private bool		m_PreFlashState;

	protected void Awake()
	{
		m_Timer			= new Timer( m_PreFadeTime, false );
		m_Timer.m_OnDone	+= OnTimerDone;
		m_Timer.m_OnUpdate	+= OnTimerUpdate;
	}

	public void Update()
	{
		m_Timer.Update ();
	}

	public void Restart()
	{
		m_PreFlashState	= true;
		m_Timer.StartTime	= m_PreFadeTime;
		m_Timer.Start();
	}

	private void OnTimerDone()
	{
		if( m_PreFlashState == true )
		{
			m_PreFlashState	= false;
			//restart the timer with the post-flash timing
			m_Timer.Stop ();
			m_Timer.StartTime = m_PostFadeTime;
			m_Timer.Start();

			NotifyObservers (null);
		}
		else
		{
			gameObject.SetActive (false);
		}
	}

	private void OnTimerUpdate()
	{
		if( m_PreFlashState == true )
		{
			SetAlpha( m_Timer.Ratio );
		}
		else
		{
			SetAlpha( 1.0f - m_Timer.Ratio );
		}
	}

	private void SetAlpha( float a )
	{
		// Reads the material colour each time, so only its alpha changes.
		m_Color	= gameObject.GetComponent<Renderer>().material.color;
		m_Color.a	= a;
		gameObject.GetComponent<Renderer>().material.color = m_Color;
	}
}
