/*
 * When m_AddToTouchManager is set, adds the attached camera to TouchManager on Start unless it is
 * already there, and removes it on destroy if TouchManager still exists.
 */
using UnityEngine;



[RequireComponent(typeof(Camera))]
public class CameraSetup : MonoBehaviour
{
	public bool m_AddToTouchManager;


	private void Start()
	{
		if(m_AddToTouchManager)
		{
			Camera cam = this.GetComponent<Camera>();
			if(!TouchManager.Instance.HasCamera(cam))
			{
				TouchManager.Instance.AddCamera(cam);
			}
		}
	}

	private void OnDestroy()
	{
		if(m_AddToTouchManager && !TouchManager.IsInstanceNull)
		{
			TouchManager.Instance.RemoveCamera(this.GetComponent<Camera>());
		}
	}
}
