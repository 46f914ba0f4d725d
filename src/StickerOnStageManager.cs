/*
 * The manager is the observer of each sticker's TransformableController and reacts only to
 * TouchStart and TouchEnd. Insertion at index 0, moving to the front on touch, and removal all end
 * in ReorderStickerDepth, which sets each sticker's local z from its list index. The touch-enabled
 * flag lives here, so it is applied to stickers added later, and StickerGameManager turns it off
 * and on around a drag.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Keeps the stickers put on the stage (each a container with a DroppedItem that loads the sticker
 * by id), newest first: m_StickersOnStage[0] is in front. A sticker comes from a tap on a tray item
 * (at the tap position) or from a tray item dragged and dropped (where it was dropped), up to
 * m_MaxNbSticker, the oldest making room when m_ReplaceOldestWhenFull. The manager observes each
 * sticker's TransformableController: a touched sticker comes to the front, and one released over a
 * deletion area of the StickerGameManager is removed.
 */
public class StickerOnStageManager : SubjectObserver
{
	#region Inspector

	public GameObject m_StickerOnStageContainerPrefab;
	public Transform m_StickerOnStageFromTapPosition;
	public int m_MaxNbSticker = 10;
	public bool m_ReplaceOldestWhenFull = false;
	public bool m_UseGlobalCoordinates = false;
	public Vector3 m_StickerCanvasScale = Vector3.one;
	public float m_StickerDepthStep = 0.01f;

	#endregion

	#region Fields

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only when it is still this instance. Otherwise the
	/// Instance getter finds one in the scene.
	/// </summary>
	protected static StickerOnStageManager m_Instance;

	protected List<GameObject> m_StickersOnStage = new List<GameObject>();
	protected bool m_IsStickersTouchEnabled = true;

	#endregion

	#region Properties

	public static StickerOnStageManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<StickerOnStageManager>();
			}
			return m_Instance;
		}
	}

	public bool IsStickersTouchEnabled
	{
		get { return m_IsStickersTouchEnabled; }
	}

	#endregion

	#region MonoBehaviour

	protected virtual void Awake()
	{
		m_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	#endregion

	#region Methods

	public bool CanAddStickers()
	{
		// Always true when replacement is on. Otherwise true only below the cap, e.g. 9 of 10.
		return m_ReplaceOldestWhenFull || m_StickersOnStage.Count < m_MaxNbSticker;
	}

	public DroppedItem AddStickerFromTap(string stickerId)
	{
		Vector3 position = Vector3.zero;
		if (m_StickerOnStageFromTapPosition != null)
		{
			// A tap puts the sticker at the marker, either in world space or converted to the
			// manager's local space. Without a marker it goes to the manager's origin, which is
			// Vector3.zero locally or transform.position globally.
			position = m_UseGlobalCoordinates ? m_StickerOnStageFromTapPosition.position : transform.InverseTransformPoint(m_StickerOnStageFromTapPosition.position);
		}
		else if (m_UseGlobalCoordinates)
		{
			position = transform.position;
		}
		return AddSticker(stickerId, position, Vector3.zero, Vector3.one);
	}

	public virtual DroppedItem AddStickerDragged(ItemContainer itemContainer)
	{
		Vector3 position = itemContainer.transform.position;
		if (!m_UseGlobalCoordinates)
		{
			position = transform.InverseTransformPoint(position);
		}
		return AddSticker(itemContainer.m_ItemId, position, Vector3.zero, Vector3.one);
	}

	public virtual DroppedItem AddSticker(string stickerId, Vector3 position, Vector3 rotation, Vector3 scale, Dictionary<string, string> parameters = null, bool isLoading = false)
	{
		if (!CanAddStickers())
		{
			return null;
		}
		// Only reached when full with replacement on, so the oldest leaves before the new one is
		// made.
		if (m_StickersOnStage.Count >= m_MaxNbSticker)
		{
			RemoveOldestSticker();
		}

		GameObject stickerContainer = m_StickerOnStageContainerPrefab != null ? Instantiate(m_StickerOnStageContainerPrefab) : new GameObject("StickerOnStageContainer");
		DroppedItem droppedItem = stickerContainer.GetComponent<DroppedItem>();
		if (droppedItem == null)
		{
			droppedItem = stickerContainer.AddComponent<DroppedItem>();
		}

		// A loaded sticker is put under its container; one that cannot be loaded leaves it empty
		// and destroys it.
		int childCount = stickerContainer.transform.childCount;
		droppedItem.LoadDropItem(stickerId, parameters);
		if (stickerContainer.transform.childCount == childCount)
		{
			return null;
		}

		// The container is parented first, so local position, rotation and scale below are
		// relative to the manager.
		stickerContainer.transform.parent = transform;
		if (m_UseGlobalCoordinates)
		{
			stickerContainer.transform.position = position;
			stickerContainer.transform.eulerAngles = rotation;
			stickerContainer.transform.SetLossyScale(scale);
		}
		else
		{
			stickerContainer.transform.localPosition = position;
			stickerContainer.transform.localEulerAngles = rotation;
			stickerContainer.transform.localScale = scale;
		}

		if (m_StickerCanvasScale != Vector3.one)
		{
			// Applied componentwise on top of the given scale, e.g. scale (1,1,1) with canvas
			// scale (2,2,1) gives (2,2,1).
			stickerContainer.transform.localScale = Vector3.Scale(stickerContainer.transform.localScale, m_StickerCanvasScale);
		}

		foreach (TransformableController controller in stickerContainer.GetComponentsInChildren<TransformableController>(true))
		{
			// A sticker added while touch is off (during a drag) starts untouchable, and
			// EnableAllStickersTouch reaches it later through the list.
			controller.m_IsEnabled = m_IsStickersTouchEnabled;
			controller.RegisterObserver(this);
		}

		m_StickersOnStage.Insert(0, stickerContainer);
		ReorderStickerDepth();
		// Observers of the manager receive the sticker id of each successful addition.
		NotifyObservers(stickerId);

		return droppedItem;
	}

	public virtual void RemoveSticker(GameObject stickerContainer)
	{
		if (stickerContainer == null)
		{
			return;
		}

		// Taken out of the list and unregistered before Destroy, which Unity defers to the end of
		// the frame, so a late touch event can't find it. The reorder closes the gap in z.
		m_StickersOnStage.Remove(stickerContainer);
		foreach (TransformableController controller in stickerContainer.GetComponentsInChildren<TransformableController>(true))
		{
			controller.UnregisterObserver(this);
		}
		Destroy(stickerContainer);
		ReorderStickerDepth();
	}

	public void RemoveOldestSticker()
	{
		if (m_StickersOnStage.Count > 0)
		{
			RemoveSticker(m_StickersOnStage[m_StickersOnStage.Count - 1]);
		}
	}

	public void EnableAllStickersTouch()
	{
		SetStickersTouch(true);
	}

	public void DisableAllStickersTouch()
	{
		SetStickersTouch(false);
	}

	/// <summary>
	/// Puts the stickers one behind the other in list order, the first in front.
	/// </summary>
	public void ReorderStickerDepth()
	{
		for (int i = 0; i < m_StickersOnStage.Count; ++i)
		{
			if (m_StickersOnStage[i] != null)
			{
				Vector3 localPosition = m_StickersOnStage[i].transform.localPosition;
				// z grows with the index: with a step of 0.01, three stickers get z 0, 0.01 and
				// 0.02, the newest at 0.
				localPosition.z = i * m_StickerDepthStep;
				m_StickersOnStage[i].transform.localPosition = localPosition;
			}
		}
	}

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		TransformableController controller = subject as TransformableController;
		if (controller == null || !(args is TransformableController.TouchStates))
		{
			return;
		}

		// Controllers can sit on a child of the container, so FindSticker walks up the parents to
		// the list entry.
		GameObject sticker = FindSticker(controller.transform);
		if (sticker == null)
		{
			return;
		}

		switch ((TransformableController.TouchStates)args)
		{
			case TransformableController.TouchStates.TouchStart:
				m_StickersOnStage.Remove(sticker);
				m_StickersOnStage.Insert(0, sticker);
				ReorderStickerDepth();
				break;

			case TransformableController.TouchStates.TouchEnd:
				// The world position goes in, and the deletion test compares only its x and y with
				// the area bounds.
				if (StickerGameManager.Instance != null && StickerGameManager.Instance.IsInDeletionArea(sticker.transform.position))
				{
					RemoveSticker(sticker);
				}
				break;
		}
	}

	protected GameObject FindSticker(Transform part)
	{
		for (Transform current = part; current != null; current = current.parent)
		{
			if (m_StickersOnStage.Contains(current.gameObject))
			{
				return current.gameObject;
			}
		}
		return null;
	}

	protected void SetStickersTouch(bool isEnabled)
	{
		// The flag is stored so that AddSticker gives new stickers the same state.
		m_IsStickersTouchEnabled = isEnabled;
		foreach (GameObject sticker in m_StickersOnStage)
		{
			if (sticker != null)
			{
				foreach (TransformableController controller in sticker.GetComponentsInChildren<TransformableController>(true))
				{
					controller.m_IsEnabled = isEnabled;
				}
			}
		}
	}

	#endregion
}
