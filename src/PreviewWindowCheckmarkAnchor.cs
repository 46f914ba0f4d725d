using UnityEngine;

/// <summary>
/// A place in a preview window where a checkmark icon of one type may be put; GenericFunctions.GetAvailableIconAnchor hands out each once.
/// </summary>
public class PreviewWindowCheckmarkAnchor : MonoBehaviour
{
	public PreviewWindowIcon.eIconType m_AnchorIconType;
	public bool m_InUse = false;
}
