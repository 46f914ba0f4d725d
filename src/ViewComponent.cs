using UnityEngine;

/// <summary>A part of a view that follows the view's focus (the view calls OnFocusGain on the components below it).</summary>
public class ViewComponent : SubjectObserver
{
	#region Public Interface functions.
	public virtual void OnFocusGain()
	{
	}
	#endregion
}
