/*
 * Sets up a tray whose slots can be pulled out of it. Awake makes sure a shared container manager
 * exists and points it back at this tray before the base Awake runs. CreateItemContainer then
 * builds each slot as a DraggableItemContainer that copies the tray's drag settings and is
 * parented under that manager. When m_ItemContainerIsDraggable is off, slots are built by the base
 * class.
 */
using UnityEngine;

/// <summary>
/// A scroll tray whose items can be dragged out of it. With m_ItemContainerIsDraggable its slots
/// are DraggableItemContainers sharing one DraggableItemContainerManager (created under the tray
/// when none is assigned), which leaves a copy of a dragged item in the tray.
/// </summary>
public class DraggableScrollItemController : ScrollItemController
{
	#region Inspector

	[Header("Draggable Items")]
	[SerializeField]
	protected bool m_ItemContainerIsDraggable = true;
	[SerializeField]
	protected Vector2 m_ItemDragDeltaTolerance = new Vector2(10.0f, 10.0f);
	[SerializeField]
	protected DraggableItemContainerManager m_ItemContainersManager;
	[SerializeField]
	protected bool m_AutoDestroyDraggableItemContainer = true;
	[SerializeField]
	protected bool m_HandleTouchesOutOfBounds = true;

	#endregion

	#region Properties

	/// <summary>
	/// Read-only access to the inherited m_HandleMultipleTouch flag, the same value each draggable
	/// container is given.
	/// </summary>
	public bool HandleMultipleTouch
	{
		get { return m_HandleMultipleTouch; }
	}

	#endregion

	#region Methods

	protected override void Awake()
	{
		// A manager is made only for draggable trays that have none assigned; it sits at the
		// tray's origin with no rotation and unit scale.
		if (m_ItemContainerIsDraggable && m_ItemContainersManager == null)
		{
			GameObject managerObject = new GameObject("ItemContainersManager");
			managerObject.transform.parent = transform;
			managerObject.transform.localPosition = Vector3.zero;
			managerObject.transform.localEulerAngles = Vector3.zero;
			managerObject.transform.localScale = Vector3.one;
			m_ItemContainersManager = managerObject.AddComponent<DraggableItemContainerManager>();
		}

		if (m_ItemContainersManager != null)
		{
			m_ItemContainersManager.ScrollController = this;
		}

		// The manager is created and linked before base.Awake is called, so it is already in place
		// for any container built from then on.
		base.Awake();
	}

	protected override void CreateItemContainer(string itemContainerName)
	{
		if (!m_ItemContainerIsDraggable)
		{
			base.CreateItemContainer(itemContainerName);
			return;
		}

		GameObject containerObject = new GameObject(itemContainerName);
		DraggableItemContainer itemContainer = containerObject.AddComponent<DraggableItemContainer>();
		// The container takes the tray's orientation and drag tolerance, so its
		// across-versus-along test measures against this tray's axes.
		itemContainer.m_IsVertical = m_IsVertical;
		itemContainer.m_DragDeltaTolerance = m_ItemDragDeltaTolerance;
		itemContainer.ScrollController = this;
		itemContainer.ItemContainersManager = m_ItemContainersManager;
		itemContainer.TouchPriority = m_TouchPriority;
		itemContainer.HandleMultipleTouch = m_HandleMultipleTouch;
		itemContainer.m_AutoDestroy = m_AutoDestroyDraggableItemContainer;
		itemContainer.m_HandleTouchesOutOfBounds = m_HandleTouchesOutOfBounds;

		// Slots hang under the manager when there is one, else under ItemContainersParent; the
		// local reset lines them up with that parent.
		GameObject parent = (m_ItemContainersManager != null) ? m_ItemContainersManager.gameObject : ItemContainersParent;
		containerObject.transform.parent = parent.transform;
		containerObject.transform.localPosition = Vector3.zero;
		containerObject.transform.localEulerAngles = Vector3.zero;
		containerObject.transform.localScale = Vector3.one;
		containerObject.AddComponent<BoxCollider>();
		m_ItemContainers.Add(containerObject);
	}

	#endregion
}
