/*
 * Runs a list of Transition records, at most one per target. Each Reposition overload fills a
 * record with either two anchor transforms or fixed start and end poses. Start replaces any record
 * for the same target and poses the target at ratio 0. Update then advances every record by scaled
 * frame time until Finish poses it at ratio 1 and calls the delegates. Anchors are re-read on
 * every frame, so a move follows anchors that are themselves moving.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * Moves transforms from one pose (world position, rotation, local scale) to another over a
 * duration, eased by InterpolationAnimation's curves. A new Reposition of a transform replaces the
 * one it was running. Each frame reports the eased ratio to the update delegate; the end sets the
 * final pose and calls the complete delegate. A zero duration ends at once. Time stands still
 * while the PauseManager is paused.
 */
public class TransitionController : MonoBehaviour
{
	public delegate void RepositionUpdateDelegate(float ratio);
	public delegate void RepositionCompleteDelegate();

	public enum ViewStateType
	{
		FAR,
		NEAR,
	}

	/// <summary>
	/// One running move; with both anchors set, the stored poses are overwritten from them on every
	/// Apply.
	/// </summary>
	private class Transition
	{
		public Transform m_Target;
		public Transform m_FromAnchor;
		public Transform m_ToAnchor;
		public Vector3 m_FromPosition;
		public Vector3 m_ToPosition;
		public Quaternion m_FromRotation;
		public Quaternion m_ToRotation;
		public Vector3 m_FromScale;
		public Vector3 m_ToScale;
		public float m_Duration;
		public float m_Elapsed;
		public InterpolationAnimation.EaseInOutType m_EaseType;
		public RepositionUpdateDelegate m_OnUpdate;
		public RepositionCompleteDelegate m_OnComplete;
	}

	private List<Transition> m_Transitions = new List<Transition>();

	public void Reposition(Transform target, Transform from, Transform to, float duration, RepositionUpdateDelegate updateDelegate, RepositionCompleteDelegate completeDelegate, InterpolationAnimation.EaseInOutType easeType = InterpolationAnimation.EaseInOutType.Linear)
	{
		Transition transition = new Transition();
		transition.m_FromAnchor = from;
		transition.m_ToAnchor = to;
		Start(target, transition, duration, updateDelegate, completeDelegate, easeType);
	}

	public void Reposition(Transform target, Vector3 fromPosition, Vector3 toPosition, Quaternion fromRotation, Quaternion toRotation, Vector3 fromScale, Vector3 toScale, float duration, RepositionUpdateDelegate updateDelegate, RepositionCompleteDelegate completeDelegate, InterpolationAnimation.EaseInOutType easeType = InterpolationAnimation.EaseInOutType.Linear)
	{
		Transition transition = new Transition();
		transition.m_FromPosition = fromPosition;
		transition.m_ToPosition = toPosition;
		transition.m_FromRotation = fromRotation;
		transition.m_ToRotation = toRotation;
		transition.m_FromScale = fromScale;
		transition.m_ToScale = toScale;
		Start(target, transition, duration, updateDelegate, completeDelegate, easeType);
	}

	private void Start(Transform target, Transition transition, float duration, RepositionUpdateDelegate updateDelegate, RepositionCompleteDelegate completeDelegate, InterpolationAnimation.EaseInOutType easeType)
	{
		if (target == null)
		{
			return;
		}

		// A replaced move is dropped without its complete delegate being called.
		m_Transitions.RemoveAll(t => t.m_Target == target);

		transition.m_Target = target;
		transition.m_Duration = duration;
		transition.m_EaseType = easeType;
		transition.m_OnUpdate = updateDelegate;
		transition.m_OnComplete = completeDelegate;

		// Zero or negative duration: the target jumps to the end pose, the update delegate gets 1
		// and then complete runs; the record never joins the list.
		if (duration <= 0f)
		{
			Finish(transition);
			return;
		}

		// Posing at 0 now keeps the target from showing its old pose until the first Update.
		Apply(transition, 0f);
		m_Transitions.Add(transition);
	}

	private void Update()
	{
		if (m_Transitions.Count == 0 || PauseManager.Instance.IsPaused)
		{
			return;
		}

		// Loops over a copy because delegates may call Reposition and change the list; the
		// Contains check skips records removed earlier in this pass.
		foreach (Transition transition in m_Transitions.ToArray())
		{
			if (!m_Transitions.Contains(transition))
			{
				continue;
			}
			// A destroyed target is dropped silently, without its complete delegate.
			if (transition.m_Target == null)
			{
				m_Transitions.Remove(transition);
				continue;
			}

			transition.m_Elapsed += Time.deltaTime;
			// Example: duration 0.5 with 0.2 s frames interpolates at 0.2 and 0.4 and finishes at
			// 0.6. The record leaves the list before Finish, so the complete delegate may start a
			// new move on the same target.
			if (transition.m_Elapsed >= transition.m_Duration)
			{
				m_Transitions.Remove(transition);
				Finish(transition);
			}
			else
			{
				float ratio = InterpolationAnimation.GetInterpolationRatio(0f, transition.m_Duration, transition.m_Elapsed, transition.m_EaseType);
				Apply(transition, ratio);
				if (transition.m_OnUpdate != null)
				{
					transition.m_OnUpdate(ratio);
				}
			}
		}
	}

	private void Finish(Transition transition)
	{
		Apply(transition, 1f);
		if (transition.m_OnUpdate != null)
		{
			transition.m_OnUpdate(1f);
		}
		if (transition.m_OnComplete != null)
		{
			transition.m_OnComplete();
		}
	}

	/// <summary>
	/// Position and rotation are set in world space, scale locally.
	/// </summary>
	private static void Apply(Transition transition, float ratio)
	{
		if (transition.m_FromAnchor != null && transition.m_ToAnchor != null)
		{
			transition.m_FromPosition = transition.m_FromAnchor.position;
			transition.m_ToPosition = transition.m_ToAnchor.position;
			transition.m_FromRotation = transition.m_FromAnchor.rotation;
			transition.m_ToRotation = transition.m_ToAnchor.rotation;
			transition.m_FromScale = transition.m_FromAnchor.localScale;
			transition.m_ToScale = transition.m_ToAnchor.localScale;
		}

		Transform target = transition.m_Target;
		target.position = Vector3.Lerp(transition.m_FromPosition, transition.m_ToPosition, ratio);
		target.rotation = Quaternion.Slerp(transition.m_FromRotation, transition.m_ToRotation, ratio);
		target.localScale = Vector3.Lerp(transition.m_FromScale, transition.m_ToScale, ratio);
	}

	/// <summary>
	/// Pending moves end without their complete delegates.
	/// </summary>
	private void OnDestroy()
	{
		m_Transitions.Clear();
	}
}
