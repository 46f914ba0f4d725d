using UnityEngine;

/// <summary>
/// A countdown driven by its owner's Update. StartTime is the length counted; when it has run out
/// the timer stops, is done, and m_OnDone is called (which may start it again). m_OnUpdate is
/// called on every Update while it runs. A timer handling the pause manager does not count while
/// PauseManager is paused.
/// </summary>
public class Timer
{
	public delegate void OnDone();
	public delegate void OnUpdate();

	#region Member variables
	public OnDone m_OnDone;
	public OnUpdate m_OnUpdate;

	private float m_StartTime;
	private float m_ElapsedTime;
	private bool m_UseUnscaledTime;
	private bool m_IsStarted;
	private bool m_IsDone;
	private bool m_IsHandlingPauseManager;
	#endregion

	public Timer(float startTime, bool useUnscaledTime = false)
	{
		m_StartTime = startTime;
		m_UseUnscaledTime = useUnscaledTime;
	}

	#region Properties
	public float StartTime
	{
		get { return m_StartTime; }
		set { m_StartTime = value; }
	}

	public bool IsStarted
	{
		get { return m_IsStarted; }
	}

	public bool IsDone
	{
		get { return m_IsDone; }
	}

	/// <summary>
	/// The part of StartTime already counted, from 0 to 1.
	/// </summary>
	public float Ratio
	{
		get { return m_StartTime > 0.0f ? Mathf.Clamp01(m_ElapsedTime / m_StartTime) : 1.0f; }
	}

	public bool IsHandlingPauseManager
	{
		get { return m_IsHandlingPauseManager; }
		set { m_IsHandlingPauseManager = value; }
	}
	#endregion

	#region Public functions
	public void Start()
	{
		m_ElapsedTime = 0.0f;
		m_IsDone = false;
		m_IsStarted = true;
	}

	public void Start(float startTime)
	{
		m_StartTime = startTime;
		Start();
	}

	public void Stop()
	{
		m_IsStarted = false;
		m_IsDone = false;
		m_ElapsedTime = 0.0f;
	}

	public void Restart()
	{
		Stop();
		Start();
	}

	public void Update()
	{
		if (!m_IsStarted)
		{
			return;
		}

		if (m_IsHandlingPauseManager && !PauseManager.IsInstanceNull && PauseManager.Instance.IsPaused)
		{
			return;
		}

		m_ElapsedTime += m_UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

		if (m_OnUpdate != null)
		{
			m_OnUpdate();
		}

		if (m_IsStarted && m_ElapsedTime >= m_StartTime)
		{
			m_ElapsedTime = m_StartTime;
			m_IsStarted = false;
			m_IsDone = true;

			if (m_OnDone != null)
			{
				m_OnDone();
			}
		}
	}
	#endregion
}
