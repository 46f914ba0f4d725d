/*
 * Base for the states a Context drives. The context calls OnEnd on the old state and OnBegin on
 * the new one, calls UpdateState and LateUpdateState each unpaused frame, and reads GetNextStateId
 * once IsDone turns true.
 */
using System;

public abstract class State: SubjectObserver
{
	protected bool m_IsRunning;
	protected bool m_IsDone;
	protected Context m_CurrentContext;
	protected string m_NextStateID;
	private string m_StateId;

	public Action OnStateDone { get; set; }

	public Action<State> m_OnStateBegin;

	protected State()
	{
	}

	public bool IsDone
	{
		get
		{
			return m_IsDone;
		}
		set
		{
			m_IsDone = value;
		}
	}

	public string StateId
	{
		get
		{
			return m_StateId;
		}
		set
		{
			m_StateId = value;
		}
	}

	public virtual Context CurrentContext
	{
		get
		{
			return m_CurrentContext;
		}
		set
		{
			m_CurrentContext = value;
		}
	}

	public string NextStateID
	{
		get
		{
			return m_NextStateID;
		}
		set
		{
			m_NextStateID = value;
		}
	}

	public virtual void AssignContext(Context context)
	{
		m_CurrentContext = context;
	}

	public virtual void OnBegin()
	{
		if (m_OnStateBegin != null)
		{
			m_OnStateBegin(this);
		}

		m_IsRunning = true;
		// Cleared on each entry, so a state that finished earlier can run again.
		m_IsDone = false;
	}

	public virtual void OnEnd()
	{
		m_IsRunning = false;

		if (OnStateDone != null)
		{
			OnStateDone();
			// One-shot: handlers are dropped after they run and must be set again for the next
			// run.
			OnStateDone = null;
		}
	}

	public virtual void UpdateState()
	{
		
	}

	public virtual void LateUpdateState()
	{
		
	}

	public virtual string GetNextStateId()
	{
		return m_NextStateID;
	}
}
