/*
 * Registers the attached camera with CameraManager under m_CameraName on Awake, applying the
 * shared aspect, and unregisters it on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ManagedCamera : MonoBehaviour
{
    #region Fields

    public string m_CameraName;

    #endregion

    #region Functions

    /// <summary>
    /// Reading Instance creates the manager if needed; a name that is already taken is refused and
    /// this camera stays unmanaged.
    /// </summary>
    private void Awake()
    {
        // Register with CameraManager
        CameraManager.Instance.RegisterCamera(m_CameraName, GetComponent<Camera>(), true);
    }


    /// <summary>
    /// Checks IsInstanceNull first, so teardown after the manager is gone does not create a new
    /// one.
    /// </summary>
    private void OnDestroy()
    {
        // Unregister with CameraManager
        if (!CameraManager.IsInstanceNull)
        {
            CameraManager.Instance.UnregisterCamera(m_CameraName);
        }
    }

    #endregion
}
