/*
 * Picks the gallery cell layout from the screen ratio. On 16:9 and 3:2 iPhone ratios each cell
 * holds one item and the cell prefab is scaled to 2 in x and y; otherwise cells hold two items at
 * scale 1, with z scale kept.
 */
using UnityEngine;

public class CustomGalleryScrollData : GalleryScrollData
{
	#region MonoBehaviour Functions
	protected override void Awake()
	{
		if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9)
		{
			m_NbItemsPerCell = 1;
			m_CellItemPrefab.transform.localScale = new Vector3(2f, 2f, m_CellItemPrefab.transform.localScale.z);
		}
		else if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_3_2)
		{
			m_NbItemsPerCell = 1;
			m_CellItemPrefab.transform.localScale = new Vector3(2f, 2f, m_CellItemPrefab.transform.localScale.z);
		}
		else
		{
			m_NbItemsPerCell = 2;
			m_CellItemPrefab.transform.localScale = new Vector3(1f, 1f, m_CellItemPrefab.transform.localScale.z);
		}

		// Called last so the base Awake sees the chosen count and scale.
		base.Awake();
	}
	#endregion // MonoBehaviour Functions
}
