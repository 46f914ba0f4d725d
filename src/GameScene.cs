using UnityEngine;

public class GameScene : MonoBehaviour 
{
	private void Awake()
	{
		//disable the scene's camera
		((Behaviour)CameraManager.Instance["MainCamera"]).enabled = false;
	}
	
	private void Start () 
	{
	
	}
	
	private void OnDestroy()
	{
		//enable the scene's camera
		if( !CameraManager.IsInstanceNull )
		{
			((Behaviour)CameraManager.Instance["MainCamera"]).enabled = true;
		}
	}
}
