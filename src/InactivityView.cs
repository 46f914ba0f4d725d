using System;
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Telemetry;

public class InactivityView : View
{
	[System.Serializable]
	public class InactivityTimerData : BaseSubject
	{
		[TypeSafeEnumAttribute(typeof(InactivityTimerName))]
		public string m_Name;
		public float m_Time;
		public bool m_IsEnabled = true;

		public void OnTimerDone()
		{
			NotifyObservers();
		}
	}

	public InactivityTimerData[] m_InactivityTimerData;
	public UIPanel[] m_UIPanels;

	private Dictionary<string, Timer> m_InactivityTimers;
	private int m_UIPanelsShowing;

	#region MonoBehaviour functions

	/// <summary>
	/// Initialize the View.
	/// </summary>
	override protected void Start()
	{
		base.Start();

		m_InactivityTimers = new Dictionary<string, Timer>();

		if(m_InactivityTimerData != null)
		{
			foreach(InactivityTimerData timerData in m_InactivityTimerData)
			{
				if(!m_InactivityTimers.ContainsKey(timerData.m_Name))
				{
					m_InactivityTimers.Add(timerData.m_Name, new Timer(timerData.m_Time, false));
					m_InactivityTimers[timerData.m_Name].m_OnDone += new Timer.OnDone(timerData.OnTimerDone);
					m_InactivityTimers[timerData.m_Name].Start();

					timerData.RegisterObserver(this);
				}
			}
		}

		if(m_UIPanels != null)
		{
			foreach(UIPanel uiPanel in m_UIPanels)
			{
				uiPanel.m_AnimationDuration = 0.25f;
			}
		}
	}

	/// <summary>
	/// Cleanup the View.
	/// </summary>
	override protected void OnDestroy()
	{
		base.OnDestroy();

		if(m_InactivityTimers != null && m_InactivityTimerData != null)
		{
			foreach(InactivityTimerData timerData in m_InactivityTimerData)
			{
				m_InactivityTimers[timerData.m_Name].m_OnDone -= new Timer.OnDone(timerData.OnTimerDone);
				m_InactivityTimers[timerData.m_Name].Stop();
				timerData.UnregisterObserver(this);
			}
			m_InactivityTimers = null;
		}

		if(m_UIPanels != null && m_UIPanels.Length > 0)
		{
			foreach(UIPanel uiPanel in m_UIPanels)
			{
				uiPanel.PanelAnimationComplete = null;
			}
		}

		m_UIPanels = null;
	}

	/// <summary>
	/// Update the View once per-frame.
	/// </summary>
	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused || (FlowManager.Instance.CurrentView != this))
		{
			return;
		}

		if(m_InactivityTimers != null && m_InactivityTimerData != null)
		{
			foreach(InactivityTimerData timerData in m_InactivityTimerData)
			{
				if(timerData.m_IsEnabled)
				{
					m_InactivityTimers[timerData.m_Name].Update();
				}
			}
		}
	}

	#endregion

	#region IObserver Implementation

	/// <summary>
	/// This is called when a Subject wants to notify the Observer that is
	/// has changed and we can update accordingly.
	/// </summary>
	/// <param name="subject">The Subject this is notify us of the change that occured.</param>
	/// <param name="args">Arguments passed along by Subject when it called NotifyObsversers(args);</param>
	override public void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if(subject is InactivityTimerData)
		{
			InactivityBehaviour((subject as InactivityTimerData).m_Name);
		}
	}

	#endregion

	/// <summary>
	/// Starts the opening sequence. By playing all opening animations and then 
	/// calling StartOpeningSequence(). A subclass should pass this implementation
	/// if it is not needed.
	/// </summary>
	override protected void StartOpeningSequence()
	{
		ShowUIPanels();
	}

	/// <summary>
	/// Starts the closing sequence. By playing all closing animations and then
	/// calling StartClosingSequence().
	/// </summary>
	override protected void StartClosingSequence()
	{
		HideUIPanels();
	}

	public void EnableInactivityTimer(string timerName, bool isEnabled = true)
	{
		foreach(InactivityTimerData timerData in m_InactivityTimerData)
		{
			if(timerData.m_Name.Equals(timerName))
			{
				timerData.m_IsEnabled = isEnabled;
			}
		}
	}

	public void ResetInactivityTimer(string timerName)
	{
		try
		{
			if (m_InactivityTimers != null && m_InactivityTimers.ContainsKey(timerName)
			    && m_InactivityTimers[timerName] != null)
			{
				m_InactivityTimers[timerName].Start();
			}
		}
		catch (Exception e)
		{
			Dictionary<string, string> contextData = new Dictionary<string, string>();
			contextData.Add("ExceptionType", e.GetType().ToString());
			contextData.Add("ExceptionMessage", e.Message);
			contextData.Add("ExceptionStackTrace", e.StackTrace);

			EllaRix.LogDebug("ResetInactivityTimer_HKN-33", contextData);
		}
	}
	
	public void SetNewTime(string timerName, float timerValue)
	{
		try
		{
			if (m_InactivityTimers != null && m_InactivityTimers.ContainsKey(timerName)
			    && m_InactivityTimers[timerName] != null)
			{
				m_InactivityTimers[timerName].StartTime = timerValue;
			}
		}
		catch (Exception)
		{
		}
	}

	public void ResetAllInactivityTimers()
	{
		if(m_InactivityTimers != null)
		{
			foreach(Timer timer in m_InactivityTimers.Values)
			{
				timer.Start();
			}
		}
	}

	protected virtual void InactivityBehaviour(string timerName)
	{
		ResetInactivityTimer(timerName);
	}

	/// <summary>
	/// Show the UI panels, if assigned.
	/// </summary>
	private void ShowUIPanels()
	{
		if(m_UIPanels != null && m_UIPanels.Length > 0)
		{
			foreach(UIPanel uiPanel in m_UIPanels)
			{
				uiPanel.PanelAnimationComplete = OnShowUIPanelComplete;
				uiPanel.Show();
			}
		}
		else
		{
			base.StartOpeningSequence();
		}
	}

	/// <summary>
	/// Hide the UI panels, if assigned.
	/// </summary>
	private void HideUIPanels()
	{
		if(m_UIPanels != null && m_UIPanels.Length > 0)
		{
			foreach(UIPanel uiPanel in m_UIPanels)
			{
				uiPanel.Hide();
			}
		}
		else
		{
			base.StartClosingSequence();
		}
	}

	/// <summary>
	/// Called when the Show UI completes. if all 
	/// UIPanels are shown, fire that the opening
	/// sequence is complete.
	/// </summary>
	/// <param name="isHidden">If set to <c>true</c> is hidden.</param>
	private void OnShowUIPanelComplete(bool isHidden)
	{
		if(isHidden)
		{
			m_UIPanelsShowing--;

			if(m_UIPanelsShowing <= 0)
			{
				base.StartClosingSequence();
			}
		}
		else
		{
			m_UIPanelsShowing++;

			if(m_UIPanelsShowing >= m_UIPanels.Length)
			{
				base.StartOpeningSequence();
			}
		}
	}
}
