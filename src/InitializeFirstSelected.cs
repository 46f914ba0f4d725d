/*
 * On Awake, clears the sibling EventSystem's first-selected object and current selection unless
 * PlatformUtility reports tvOS as the target platform, so nothing starts selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TelraTia.BelnoTra.Utilities;

[RequireComponent(typeof(EventSystem))]
public class InitializeFirstSelected : MonoBehaviour
{
	private EventSystem m_EventSystem;
	private void Awake()
	{
		m_EventSystem = GetComponent<EventSystem>();

		if(m_EventSystem != null && TelraTia.BelnoTra.Utilities.PlatformUtility.GetTargetPlatform() != RuntimePlatform.tvOS)
		{
			m_EventSystem.firstSelectedGameObject = null;
			m_EventSystem.SetSelectedGameObject(null);
		}
	}
}
