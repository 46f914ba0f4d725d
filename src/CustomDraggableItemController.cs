/*
 * Lays out draggable scroll items and enlarges their touch areas on two screen ratios. When the
 * list doesn't scroll, it shifts the list so the first and last items are centered on screen.
 * Draggable containers are built here with their own collider and touch blocker.
 */
using UnityEngine;

/// <summary>
/// Distance-based 3D item scroller.
/// </summary>
public class CustomDraggableItemController : DraggableScrollItemController
{
	private Vector3 m_InitialPosition = Vector3.zero;

	protected override void Awake ()
	{
		m_InitialPosition = transform.localPosition;
		//screen ratio
		switch (GenericFunctions.ScreenRatio())
		{
		case GameEnums.eScreenRatio.iPhone_16_9:
		case GameEnums.eScreenRatio.iPhone_3_2:
			// Scaled before base.Awake so that the base setup uses the enlarged collider size and
			// padding.
			m_FixedColliderSize *= 1.5f;
			m_FixedPadding *= 1.5f;
			break;
		}

		base.Awake ();
	}

	/// <summary>
	/// Initializes the containers.
	/// </summary>
	public override void InitContainers (int startItemIndex = 0, bool isSnapping = false)
	{
		base.InitContainers (startItemIndex, isSnapping);
		OffsetContainer();
	}

	public void OffsetContainer ()
	{
		if(IsScrollable){ return; }
		// Resets to the stored start position first so repeated calls don't accumulate offsets.
		transform.localPosition = m_InitialPosition;

		// Despite its name, this is the full view width: orthographic size is half the view
		// height, so doubling it and multiplying by the aspect ratio gives the width.
		float halfWidth  = Camera.main.orthographicSize * 2.0f * ( (float) Screen.width / (float) Screen.height );

		float right      = (halfWidth / 2.0f) - ItemContainers[GetBottomIndex()].transform.position.x;
		float left       = ((-halfWidth) / 2.0f) - ItemContainers[GetTopIndex()].transform.position.x;

		// Moves the midpoint of the span to the screen center. For example, width 10 with the top
		// item at x -2 and the bottom item at x 4 gives right 1, left -3 and offset -1.
		float offset = (right + left) * 0.5f;

		transform.localPosition = m_InitialPosition + new Vector3 (offset, 0f, 0f);
	}

	/// <summary>
	/// Creates the item container.
	/// </summary>
	/// <param name="itemContainerName">new ItemContainer GameObject name.</param>
	protected override void CreateItemContainer(string itemContainerName)
	{
		if (m_ItemContainerIsDraggable == false)
		{
			base.CreateItemContainer(itemContainerName);
			return;
		}

		GameObject itemContainerGameObject = new GameObject(itemContainerName);
		DraggableItemContainer itemContainer = null;
		itemContainer = itemContainerGameObject.AddComponent<DraggableItemContainer>();
		itemContainer.m_IsVertical  = m_IsVertical;
		itemContainer.m_DragDeltaTolerance = m_ItemDragDeltaTolerance;
		itemContainer.ScrollController      = this;
		itemContainer.ItemContainersManager = m_ItemContainersManager;
		itemContainer.TouchPriority         = m_TouchPriority;
		itemContainer.m_AutoDestroy         = m_AutoDestroyDraggableItemContainer;
		itemContainer.m_HandleTouchesOutOfBounds = m_HandleTouchesOutOfBounds;
		GameObject parent = (m_ItemContainersManager != null) ? m_ItemContainersManager.gameObject : gameObject;
		itemContainerGameObject.transform.parent = parent.transform;
		itemContainerGameObject.transform.localPosition = Vector3.zero;
		itemContainerGameObject.transform.localEulerAngles = Vector3.zero;
		itemContainerGameObject.transform.localScale = Vector3.one;

		itemContainerGameObject.AddComponent<BoxCollider>();
		itemContainerGameObject.AddComponent<TouchBlocker>();
		m_ItemContainers.Add(itemContainerGameObject);
	}
}
