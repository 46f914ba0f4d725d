/*
 * Home button that, when fired, slides the OK and Cancel buttons out from their resting spots
 * relative to itself over m_AnimationDuration seconds. It enables both of them and disables the
 * home button. Awake caches each button's offset from the home button and enlarges the slide on
 * some screen ratios; Update interpolates while the timer runs and stops while paused.
 */
using TelraTia.Extensions;
using UnityEngine;

public class HomeButton : UIButton
{
	public UIButton		m_OkButton;
	public CancelButton	m_CancelButton;
	public HomeButton	m_HomeButton;

	public float	m_AnimationDuration = 1.0f;

	public Vector3	m_OkButtonOffset = new Vector3(110, 0, 0);
	public Vector3	m_CancelButtonOffset = new Vector3(0, -110, 0);

	/// <summary>
	/// Starts at float.MaxValue so Update does nothing until OnButtonFire resets it to zero.
	/// </summary>
	private float	m_ElapsedTime = float.MaxValue;
	public	float	ElapsedTime { get { return m_ElapsedTime; } set { m_ElapsedTime = value; } }

	protected Vector3 m_OkButtonBasePosition = Vector3.zero;
	public Vector3 OkButtonBasePosition { get { return m_OkButtonBasePosition; } }

	protected Vector3 m_CancelButtonBasePosition = Vector3.zero;
	public Vector3 CancelButtonBasePosition { get { return m_CancelButtonBasePosition; } }

	protected override void Awake ()
	{
		base.Awake();
		//cache off spatial information
		m_OkButtonBasePosition = m_OkButton.gameObject.transform.position - m_HomeButton.transform.position;
		m_CancelButtonBasePosition = m_CancelButton.gameObject.transform.position - m_HomeButton.transform.position;

		GameEnums.eScreenRatio tScreenRatio = GenericFunctions.ScreenRatio();
		switch (tScreenRatio) {
		case GameEnums.eScreenRatio.iPhone_16_9:
		case GameEnums.eScreenRatio.iPhone_3_2:
			// For example, the OK offset (110, 0, 0) becomes (137.5, 0, 0).
			m_OkButtonOffset = m_OkButtonOffset * 1.25f;
			m_CancelButtonOffset = m_CancelButtonOffset * 1.25f;
			break;
		default:
			break;
		}
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		if( PauseManager.Instance.IsPaused )
		{
			return;
		}

		if( m_ElapsedTime < m_AnimationDuration )
		{
			//update time
			m_ElapsedTime += Time.deltaTime;

			//get the ratio to use for interpolation
			float ratio = GetRatio ();
				
			//update based on elapsed time
			m_OkButton.transform.position	= Vector3.Lerp( m_HomeButton.transform.position + OkButtonBasePosition, m_HomeButton.transform.position + OkButtonBasePosition + m_OkButtonOffset, ratio );
			// Both ends are rebuilt each frame from the home button's current position, so the
			// pair follows the home button if it moves.
			m_CancelButton.transform.position = Vector3.Lerp( m_HomeButton.transform.position + this.CancelButtonBasePosition, m_HomeButton.transform.position + this.CancelButtonBasePosition + m_CancelButtonOffset, ratio );
		}
	}

	public float GetRatio()
	{
		// A duration of zero or less jumps straight to the end; otherwise the clamp caps an
		// overshoot, e.g. 0.98 + 0.03 elapsed of a 1 s duration gives 1.
		return ( Mathf.Clamp01( (m_AnimationDuration <= 0.0f) ? 1.0f : m_ElapsedTime / m_AnimationDuration) );
	}

	public override void OnButtonFire()
	{
		base.OnButtonFire();
		m_ElapsedTime = 0.0f;
		m_OkButton.m_IsEnabled	= 
			true;
		m_CancelButton.m_IsEnabled = 
			true;
		m_HomeButton.m_IsEnabled = 
			false;
	}
}
