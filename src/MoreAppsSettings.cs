/*
 * Exposes two prefab paths, relative to Resources/, which are edited in the inspector and
 * read-only from code. The module initializer uses them to set up the MoreApps button and an
 * optional overlay.
 */
using UnityEngine;
using TelraTia.Initialization.Modules;

/// <summary>
/// A ScriptableObject which holds settings for the MoreApps module.
/// </summary>
[CreateAssetMenu(fileName = "MoreAppsSettings", menuName = "ScriptableObjects/MoreApps/Module Settings")]
public class MoreAppsSettings : ModuleSettings
{
	[SerializeField, Tooltip("The path to the MoreApps button prefab (relative to Resources/).")]
	private string m_ButtonPrefabPath = "Prefabs/MoreApps/MoreAppsButton";

	/// <summary>
	/// When this is left empty, the initializer applies no custom overlay.
	/// </summary>
	[SerializeField, Tooltip("The path to a custom overlay prefab (relative to Resources/).")]
	private string m_OverlayPrefabPath = string.Empty;

	public string ButtonPrefabPath
	{
		get { return m_ButtonPrefabPath; }
	}

	public string OverlayPrefabPath
	{
		get { return m_OverlayPrefabPath; }
	}
}
