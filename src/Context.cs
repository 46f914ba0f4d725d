/*
 * Runs one State at a time as a simple state machine: each unpaused frame it swaps in the current
 * state's chosen successor once that state reports IsDone, then forwards Update and LateUpdate to
 * the active state. States are looked up by StateId in m_States and are bound to this context in
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class Context: SubjectObserver
{
	public const float SCREEN_W = 1024f;
	public const float SCREEN_H = 768f;

	public List<State> m_States;
	[SerializeField] 
	protected bool m_ShowStateInEditor;
	protected static int m_NextContextID;

	protected int m_ContextID;

	[ReadOnly]
	[SerializeField] 
	protected State m_CurrentState;

	protected string m_PreviousStateId;

	private static Vector3 m_GuiScale;
	


	public State CurrentState
	{
		get { return m_CurrentState; }
	}

	public string PreviousStateId
	{
		get { return m_PreviousStateId; }
	}

	protected virtual void Awake()
	{
		// Scale against the 1024x768 reference: a 2048x1536 screen gives (2, 2, 1). The field is
		// static and shared by every context.
		m_GuiScale.x = (Screen.width / Context.SCREEN_W);
		m_GuiScale.y = (Screen.height / Context.SCREEN_H);
		m_GuiScale.z = 1f;

		AssignContextToAllStates();

		m_ContextID = m_NextContextID++;

	}

	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		if(m_CurrentState != null)
		{
			if(m_CurrentState.IsDone)
			{
				SetCurrentState(m_CurrentState.GetNextStateId());
			}

			// Checked again because an unknown next id leaves no current state; a newly entered
			// state is updated in the same frame.
			if(m_CurrentState != null)
			{
				m_CurrentState.UpdateState();
			}
		}

	}

	protected virtual void LateUpdate()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		if(m_CurrentState != null)
		{
			m_CurrentState.LateUpdateState();
		}
	}


	public virtual void SetCurrentState(string stateId)
	{
		if (m_CurrentState != null)
		{
			m_CurrentState.OnEnd();
			m_PreviousStateId = m_CurrentState.StateId;
		}

		m_CurrentState = GetState(stateId);

		if (m_CurrentState != null)
		{
			m_CurrentState.OnBegin();
		}
	}

	public virtual void AssignContextToAllStates()
	{
		for(int i = 0; m_States != null && i < m_States.Count; i++)
		{
			if(null != m_States[i])
			{
				m_States[i].AssignContext(this);
			}
			else
			{
				// The index steps back so the element shifted into this slot is not skipped.
				m_States.RemoveAt(i);
				i--;
			}
		}
	}

	public virtual State GetState(string stateId)
	{
		for(int i = 0; m_States != null && i < m_States.Count; i++)
		{
			if(m_States[i].StateId == stateId)
			{
				return m_States[i];
			}
		}

		return null;
	}
}
