using UnityEngine;

/*
 * Referee of the sticker game while a tray item is dragged or tapped: a drag turns off the touch
 * of the stickers on stage (so the dragged item passes over them) and the end of the drag turns it
 * back on. The deletion areas are the StickerDeletionAreas of the scene (or those assigned); a
 * point is in one when it lies within the bounds of its collider, seen from the camera (x and y).
 */
public class StickerGameManager : MonoBehaviour
{
	#region Inspector

	public StickerDeletionArea[] m_DeletionAreas;

	#endregion

	#region Fields

	private static StickerGameManager m_Instance;

	private bool m_IsDragging;
	private bool m_IsOverDeletionArea;
	private bool m_RestoreStickersTouch;

	#endregion

	#region Properties

	public static StickerGameManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<StickerGameManager>();
			}
			return m_Instance;
		}
	}

	public bool IsOverDeletionArea
	{
		get { return m_IsOverDeletionArea; }
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		m_Instance = this;
	}

	private void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	#endregion

	#region Methods

	public void BeginStickerDrag()
	{
		m_IsDragging = true;
		m_IsOverDeletionArea = false;

		StickerOnStageManager stickerOnStageManager = StickerOnStageManager.Instance;
		m_RestoreStickersTouch = stickerOnStageManager != null && stickerOnStageManager.IsStickersTouchEnabled;
		if (m_RestoreStickersTouch)
		{
			stickerOnStageManager.DisableAllStickersTouch();
		}
	}

	public void StickerDrag(GameObject item, Vector3 position)
	{
		m_IsOverDeletionArea = IsInDeletionArea(position);
	}

	public void EndStickerDrag(GameObject item, Vector3 position)
	{
		m_IsDragging = false;
		m_IsOverDeletionArea = false;

		if (m_RestoreStickersTouch && StickerOnStageManager.Instance != null)
		{
			StickerOnStageManager.Instance.EnableAllStickersTouch();
		}
		m_RestoreStickersTouch = false;
	}

	public void EndStickerTap(GameObject item, Vector3 position)
	{
		if (m_IsDragging)
		{
			EndStickerDrag(item, position);
		}
	}

	public bool IsInDeletionArea(Vector3 position)
	{
		StickerDeletionArea[] areas = (m_DeletionAreas != null && m_DeletionAreas.Length > 0) ? m_DeletionAreas : FindObjectsOfType<StickerDeletionArea>();
		foreach (StickerDeletionArea area in areas)
		{
			if (area == null || !area.gameObject.activeInHierarchy)
			{
				continue;
			}

			Collider areaCollider = area.GetComponent<Collider>();
			if (areaCollider != null && IsWithin(areaCollider.bounds, position))
			{
				return true;
			}

			Collider2D areaCollider2D = area.GetComponent<Collider2D>();
			if (areaCollider2D != null && IsWithin(areaCollider2D.bounds, position))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsWithin(Bounds bounds, Vector3 position)
	{
		return position.x >= bounds.min.x && position.x <= bounds.max.x && position.y >= bounds.min.y && position.y <= bounds.max.y;
	}

	#endregion
}
