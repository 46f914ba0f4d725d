using TelraTia.BelnoTra;
using UnityEngine;

/// <summary>
/// Shake button effect.
/// </summary>
public class ShakeButtonEffect : BUIButtonEffect
{
	/// <summary>
	/// The initial position.
	/// </summary>
	protected Vector3 m_InitialPosition;
	
	/// <summary>
	/// The current position.
	/// </summary>
	protected Vector3 m_CurrentPosition;

	#region Horizontal Variables
	[Header("Horizontal Variables")]

	/// <summary>
	/// The horizontal shake distance.
	/// </summary>
	[SerializeField]
	protected float m_HorizontalShakeDistance = 2f;

	/// <summary>
	/// The horizontal shake multiplier.
	/// </summary>
	[SerializeField]
	protected float m_HorizontalShakeMultiplier = 15;

	/// <summary>
	/// The horizontal shake timer.
	/// </summary>
	protected float m_HorizontalShakeTimer = 0f;
	#endregion

	#region Vertical Variables
	[Header("Vertical Variables")]
	
	/// <summary>
	/// The vertical shake distance.
	/// </summary>
	[SerializeField]
	protected float m_VerticalShakeDistance = 2f;
	
	/// <summary>
	/// The vertical shake multiplier.
	/// </summary>
	[SerializeField]
	protected float m_VerticalShakeMultiplier = 15;
	
	/// <summary>
	/// The vertical shake timer.
	/// </summary>
	protected float m_VerticalShakeTimer = 0f;
	#endregion

	/// <summary>
	/// The m shake enabled.
	/// </summary>
	private bool m_ShakeEnabled = false;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		enabled = false;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if(m_ShakeEnabled == true)
		{
			ShakeUpdate();
		}
	}
	
	/// <summary>
	/// Ons the button deselected.
	/// </summary>
	/// <param name="button">Button.</param>
	protected override void OnButtonDeselected(IBUIButton button)
	{
		base.OnButtonDeselected(button);

		Shake(false);
	}

	/// <summary>
	/// Ons the button selected.
	/// </summary>
	/// <param name="button">Button.</param>
	protected override void OnButtonSelected(IBUIButton button)
	{
		base.OnButtonSelected(button);

		Shake(true);
	}
	
	/// <summary>
	/// Shakes the update.
	/// </summary>
	private void ShakeUpdate()
	{
		m_HorizontalShakeTimer += (Time.deltaTime * m_HorizontalShakeMultiplier) % (2f * Mathf.PI);
		m_VerticalShakeTimer += (Time.deltaTime * m_VerticalShakeMultiplier) % (2f * Mathf.PI);
		
		m_CurrentPosition.x = m_InitialPosition.x + Mathf.Cos((float)m_HorizontalShakeTimer) * m_HorizontalShakeDistance;
		m_CurrentPosition.y = m_InitialPosition.y + Mathf.Sin((float)m_VerticalShakeTimer) * m_VerticalShakeDistance;
		m_CurrentPosition.z = m_InitialPosition.z;
		transform.localPosition = m_CurrentPosition;
	}
	
	/// <summary>
	/// Shake the specified enable.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	private void Shake(bool enable)
	{
		if(enable == true && m_ShakeEnabled == false)
		{
			m_InitialPosition = transform.localPosition;
		}

		m_ShakeEnabled = enable;

		if(m_ShakeEnabled == false)
		{
			m_HorizontalShakeTimer = 0f;
			m_VerticalShakeTimer = 0f;
			transform.localPosition = m_InitialPosition;
		}
	}
}
