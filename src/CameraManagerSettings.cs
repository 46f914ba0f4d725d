/*
 * Serialized settings asset for the camera module, read by CameraManagerInitializer: a list of
 * overlay prefabs plus a flag, on by default, that decides whether those prefabs are instantiated
 * at startup. Both values are exposed read-only.
 */
using UnityEngine;

using TelraTia.Initialization;

[CreateAssetMenu(fileName = "CameraManagerSettings", menuName = "ScriptableObjects/CameraManager/Module Settings")]
public class CameraManagerSettings : TelraTia.Initialization.Modules.ModuleSettings
{
    [SerializeField, Tooltip("Prefabs for optional overlays (e.g., iPhone X) (editor only).")]
    private GameObject[] m_OverlayPrefabs;

    [SerializeField, Tooltip("Indicates whether or not the overlays are enabled (editor only).")]
    private bool m_IsOverlayEnabled = true;


    #region Accessors / Mutators

    public bool IsOverlayEnabled
    {
        get
        {
            return m_IsOverlayEnabled;
        }
    }

    public GameObject[] OverlayPrefabs
    {
        get
        {
            return m_OverlayPrefabs;
        }
    }

    #endregion
}
