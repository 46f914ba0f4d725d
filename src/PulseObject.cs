using UnityEngine;

/*
 * Draws the eye to an object (a hint) by pulsing its scale: each pulse grows the object to
 * m_PulseScale times its rest scale and back in m_PulseDuration seconds, m_NumberOfPulses times
 * (0 = until stopped) with m_TimeBetweenPulses between them. StartPulse waits its delay first.
 * StopPulse lets the running pulse end, or snaps back to rest at once. Disabling the component or
 * pausing the game holds the pulse.
 */
public class PulseObject : MonoBehaviour
{
	#region Inspector

	public float m_PulseScale = 1.2f;
	public float m_PulseDuration = 0.5f;
	public float m_TimeBetweenPulses = 0.25f;
	public int m_NumberOfPulses = 3;

	#endregion

	#region Fields

	protected Vector3 m_RestScale;
	protected bool m_IsPulsing;
	protected bool m_IsStopping;
	protected float m_Delay;
	protected float m_Time;
	protected int m_PulsesDone;

	#endregion

	#region MonoBehaviour

	protected virtual void Awake()
	{
		m_RestScale = transform.localScale;
	}

	protected virtual void Update()
	{
		if (!m_IsPulsing || PauseManager.Instance.IsPaused)
		{
			return;
		}

		if (m_Delay > 0f)
		{
			m_Delay -= Time.deltaTime;
			return;
		}

		m_Time += Time.deltaTime;
		float cycle = m_PulseDuration + m_TimeBetweenPulses;
		if (m_Time >= cycle)
		{
			m_Time -= cycle;
			m_PulsesDone++;
			if (m_IsStopping || (m_NumberOfPulses > 0 && m_PulsesDone >= m_NumberOfPulses))
			{
				StopPulse(true);
				return;
			}
		}

		float amount = m_Time < m_PulseDuration ? Mathf.Sin(Mathf.PI * m_Time / m_PulseDuration) : 0f;
		ApplyPulse(amount);
	}

	protected virtual void OnDisable()
	{
		if (m_IsPulsing)
		{
			ApplyPulse(0f);
		}
	}

	#endregion

	#region Methods

	public void StartPulse(float delay = 0f)
	{
		if (!m_IsPulsing)
		{
			OnPulseStart();
		}
		m_IsPulsing = true;
		m_IsStopping = false;
		m_Delay = delay;
		m_Time = 0f;
		m_PulsesDone = 0;
	}

	public void StopPulse(bool immediate = false)
	{
		if (!m_IsPulsing)
		{
			return;
		}

		if (immediate || m_Delay > 0f || m_Time >= m_PulseDuration)
		{
			m_IsPulsing = false;
			m_IsStopping = false;
			ApplyPulse(0f);
		}
		else
		{
			m_IsStopping = true;
		}
	}

	protected virtual void OnPulseStart()
	{
		m_RestScale = transform.localScale;
	}

	/// <summary>
	/// Shows the pulse at amount 0 (rest) to 1 (peak).
	/// </summary>
	protected virtual void ApplyPulse(float amount)
	{
		transform.localScale = m_RestScale * Mathf.Lerp(1f, m_PulseScale, amount);
	}

	#endregion
}
