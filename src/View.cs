using System.Collections.Generic;
using UnityEngine;
using TelraTia.Telemetry;

public class View : SubjectObserver
{
	#region Member variables.
	[SerializeField]
	private string m_ViewKey = string.Empty;

	[SerializeField]
	protected TelemetryContext m_TelemetryContext;

	protected Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

	private string m_FromViewKey = string.Empty;
	private bool m_IsOpening;
	private bool m_IsOpened;
	private bool m_IsClosing;
	private bool m_IsClosed;
	private bool m_HasFocus;
	private bool m_IsTelemetryContextStarted;
	#endregion

	#region Properties.
	/// <summary>The flow's key of this view (set by the FlowManager when it opens the view).</summary>
	public string Key
	{
		get { return m_ViewKey ?? string.Empty; }
		internal set { m_ViewKey = value ?? string.Empty; }
	}

	/// <summary>The key of the view that was current when this view opened.</summary>
	public string FromViewKey
	{
		get { return m_FromViewKey ?? string.Empty; }
		internal set { m_FromViewKey = value ?? string.Empty; }
	}

	internal bool IsOpened
	{
		get { return m_IsOpened; }
	}

	internal bool IsClosed
	{
		get { return m_IsClosed; }
	}
	#endregion

	/////////////////////////////////////////////////////////////////////////
	/// MONOBEHAVIOUR FUNCTIONS.
	/////////////////////////////////////////////////////////////////////////
	#region MonoBehaviour functions.
	protected virtual void Awake()
	{
	}

	protected override void OnDestroy()
	{
		EndTelemetryContext();
		base.OnDestroy();
	}
	#endregion

	/////////////////////////////////////////////////////////////////////////
	/// FLOW FUNCTIONS.
	/////////////////////////////////////////////////////////////////////////
	#region Flow functions.
	/// <summary>Loads the view with the parameters of the flow action. Subclasses finish their set-up after this call; the opening sequence follows.</summary>
	public virtual void OpenView(Dictionary<string, object> parameters)
	{
		m_IsOpened = false;
		m_IsClosing = false;
		m_IsClosed = false;

		StartTelemetryContext();
		OnViewLoaded(parameters ?? new Dictionary<string, object>());
	}

	public virtual void OnViewLoaded(Dictionary<string, object> parameters)
	{
		m_Parameters = parameters ?? new Dictionary<string, object>();
	}

	/// <summary>Starts closing the view; parameters are those of the flow action that closes it (ACTION, FROM...).</summary>
	public virtual void CloseView(Dictionary<string, object> parameters)
	{
		if (m_IsClosing || m_IsClosed)
		{
			return;
		}

		m_IsOpening = false;
		m_IsClosing = true;

		LoseFocus();
		StartClosingSequence();
	}

	/// <summary>The view is on top again (the popup above it closed); parameters are those of the closing action, FROM being the closed view.</summary>
	public virtual void GainFocus(Dictionary<string, object> parameters)
	{
		if (m_Parameters == null)
		{
			m_Parameters = new Dictionary<string, object>();
		}

		if (parameters != null)
		{
			foreach (KeyValuePair<string, object> parameter in parameters)
			{
				m_Parameters[parameter.Key] = parameter.Value;
			}
		}

		m_HasFocus = true;
		OnFocusGain();
	}

	/// <summary>Plays the opening of the view. The base marks the view opened: subclasses call it when their own opening is done.</summary>
	protected virtual void StartOpeningSequence()
	{
		if (!m_IsOpening)
		{
			return;
		}

		m_IsOpening = false;
		m_IsOpened = true;

		OnViewOpened();

		if (!m_IsClosing && !m_IsClosed)
		{
			m_HasFocus = true;
			OnFocusGain();
		}
	}

	/// <summary>Plays the closing of the view. The base marks the view closed: subclasses call it when their own closing is done.</summary>
	protected virtual void StartClosingSequence()
	{
		if (!m_IsClosing)
		{
			return;
		}

		m_IsClosing = false;
		m_IsOpened = false;
		m_IsClosed = true;

		OnViewClosed();
		EndTelemetryContext();
	}

	protected virtual void OnViewOpened()
	{
	}

	protected virtual void OnViewClosed()
	{
	}

	protected virtual void OnFocusGain()
	{
		ViewComponent[] components = GetComponentsInChildren<ViewComponent>(true);
		for (int i = 0; i < components.Length; ++i)
		{
			components[i].OnFocusGain();
		}
	}

	protected virtual void OnFocusLost()
	{
	}
	#endregion

	/////////////////////////////////////////////////////////////////////////
	/// FLOWMANAGER FUNCTIONS.
	/////////////////////////////////////////////////////////////////////////
	#region FlowManager functions.
	internal void Open(Dictionary<string, object> parameters)
	{
		m_IsOpening = true;

		OpenView(parameters);

		if (m_IsOpening)
		{
			StartOpeningSequence();
		}
	}

	internal void LoseFocus()
	{
		if (m_HasFocus)
		{
			m_HasFocus = false;
			OnFocusLost();
		}
	}
	#endregion

	#region Private functions.
	private void StartTelemetryContext()
	{
		if (m_TelemetryContext != null && !m_IsTelemetryContextStarted)
		{
			m_IsTelemetryContextStarted = true;
			EllaRix.StartContext(m_TelemetryContext);
		}
	}

	private void EndTelemetryContext()
	{
		if (m_IsTelemetryContextStarted)
		{
			m_IsTelemetryContextStarted = false;
			EllaRix.EndContext();
		}
	}
	#endregion
}
