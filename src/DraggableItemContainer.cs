using UnityEngine;

/// <summary>
/// A tray slot whose item can be pulled out of the tray. A move across the tray (beyond
/// m_DragDeltaTolerance, more across than along) starts a drag: the containers manager leaves a
/// copy in the tray and this container follows the finger, its touch sub state TouchDrag, until
/// the drop. After the drop the dragged container is destroyed (m_AutoDestroy) or, when no copy
/// took its place, goes back to its slot. Unless m_HandleTouchesOutOfBounds, a drag that leaves the
/// screen is cancelled.
/// </summary>
public class DraggableItemContainer : ItemContainer
{
	#region Inspector

	public Vector2 m_DragDeltaTolerance = new Vector2(10.0f, 10.0f);
	public bool m_AutoDestroy = true;
	public bool m_HandleTouchesOutOfBounds = true;

	#endregion

	#region Fields

	protected DraggableItemContainerManager m_ItemContainersManager;
	protected Vector3 m_DragStartPosition;
	protected bool m_IsCopyLeftInTray;
	protected bool m_IsDragCancelled;

	#endregion

	#region Properties

	public DraggableItemContainerManager ItemContainersManager
	{
		get { return m_ItemContainersManager; }
		set { m_ItemContainersManager = value; }
	}

	#endregion

	#region Touch Handle Methods

	public override bool OnTouchBegan(TouchEvent evt)
	{
		m_IsDragCancelled = false;
		return base.OnTouchBegan(evt);
	}

	public override void OnTouchMoved(TouchEvent evt)
	{
		if (m_IsDragCancelled || !CanDrag())
		{
			return;
		}

		base.OnTouchMoved(evt);

		if (m_TouchSubState != TouchSubStates.TouchDrag)
		{
			Vector3 delta = m_CurrentTouchedPosition - m_LastTouchedPosition;
			float across = m_IsVertical ? Mathf.Abs(delta.x) : Mathf.Abs(delta.y);
			float along = m_IsVertical ? Mathf.Abs(delta.y) : Mathf.Abs(delta.x);
			float tolerance = m_IsVertical ? m_DragDeltaTolerance.x : m_DragDeltaTolerance.y;

			if (across <= tolerance || across <= along || !IsItemDraggable())
			{
				return;
			}

			BeginDrag();
		}

		if (!m_HandleTouchesOutOfBounds && !new Rect(0, 0, Screen.width, Screen.height).Contains(evt.position))
		{
			m_IsDragCancelled = true;
			TouchEvent cancelEvent = evt;
			cancelEvent.phase = TouchPhase.Canceled;
			EndDrag(cancelEvent);
			return;
		}

		Vector3 cursorPosition = m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, m_ScreenPoint.z));
		transform.position = cursorPosition + m_OffSet;

		NotifyObservers(null);
	}

	public override void OnTouchEnded(TouchEvent evt)
	{
		if (m_IsDragCancelled)
		{
			m_IsDragCancelled = false;
			return;
		}

		EndDrag(evt);
	}

	#endregion

	#region Methods

	protected virtual void BeginDrag()
	{
		m_TouchState = TouchStates.TouchMove;
		m_TouchSubState = TouchSubStates.TouchDrag;
		m_DragStartPosition = transform.position;
		m_IsCopyLeftInTray = false;

		if (m_ItemContainersManager != null)
		{
			m_IsCopyLeftInTray = m_ItemContainersManager.Clone(gameObject) != null;
		}
	}

	protected virtual void EndDrag(TouchEvent evt)
	{
		bool wasDragged = m_TouchSubState == TouchSubStates.TouchDrag;

		base.OnTouchEnded(evt);

		if (!wasDragged)
		{
			return;
		}

		if (m_IsCopyLeftInTray && m_AutoDestroy)
		{
			if (m_ItemContainersManager != null && m_ItemContainersManager.IsManaged(gameObject))
			{
				m_ItemContainersManager.DestroyDraggableItemContainer(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}
		else if (!m_IsCopyLeftInTray)
		{
			transform.position = m_DragStartPosition;
		}
	}

	private bool IsItemDraggable()
	{
		DraggableScrollDataItem dataItem = m_ScrollDataItem as DraggableScrollDataItem;
		return m_ScrollDataItem != null && (dataItem == null || dataItem.m_IsDraggable);
	}

	private bool CanDrag()
	{
		return !m_IsAnimating
			&& (ScrollItemAssetManager.Instance == null || ScrollItemAssetManager.Instance.IsUnlocked(m_ItemId))
			&& (m_ScrollController == null || !m_ScrollController.IsItemControllerMoved);
	}

	#endregion
}
