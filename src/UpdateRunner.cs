/*
 * Creates one hidden, persistent GameObject before the first scene loads, and raises static
 * UpdateCallback and LateUpdateCallback events from its Update and LateUpdate.
 */
using UnityEngine; 
 
public class UpdateRunner : MonoBehaviour 
{ 
	public delegate void UpdateDelegate(); 
	/// <summary>
	/// The events are static, so subscribers stay registered until they unsubscribe themselves.
	/// </summary>
	public static event UpdateDelegate UpdateCallback; 
	public static event UpdateDelegate LateUpdateCallback; 
    
	private const string GAMEOBJECT_NAME		= "Update Runner"; 
	 
	private static UpdateRunner m_Instance; 

	// MonoBehaviour
  private void Update() 
  { 
    if(UpdateCallback != null) 
    { 
      UpdateCallback.Invoke(); 
    } 
  } 
 
  private void LateUpdate() 
  { 
    if(LateUpdateCallback != null) 
    { 
      LateUpdateCallback.Invoke(); 
    } 
  } 
    
	// Inits

	[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void CreateInstance()
	{
		if( null == m_Instance )
		{
			// An UpdateRunner already in the scene is reused instead of creating a second one.
			m_Instance = FindObjectOfType<UpdateRunner>();

			if( null == m_Instance )
			{
				GameObject gameObject = new GameObject( GAMEOBJECT_NAME );
				m_Instance = gameObject.AddComponent< UpdateRunner >();

				// The object is hidden from the Hierarchy and survives scene loads.
				gameObject.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad( gameObject );
			}
		}
	}
} 
