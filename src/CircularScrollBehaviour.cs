using UnityEngine;

/*
 * Scrolls a CircularScrollItemController by turning its items around the pivot instead of sliding
 * them. The tray's state is one angle, m_Angle: item j (a data index, or beyond the list when the
 * tray loops) sits at j * spacing - m_Angle degrees from the controller's up axis. Each container
 * shows the item of its own turn nearest to that axis, so a container passing the far side of the
 * circle comes back on the other side with another item. A drag turns the items by the angle the
 * finger turns around the pivot; ScrollTo turns them at a speed in items per second until the item
 * is on the up axis; snapping puts the selected item there.
 */
public class CircularScrollBehaviour : ScrollBehaviour
{
	#region Variables

	protected CircularScrollItemController m_CircularController;
	protected float m_Angle;
	protected float m_TargetAngle;
	protected float m_LastTouchAngle;
	protected int m_FirstItem;
	protected int[] m_ContainerItems;

	#endregion

	#region Properties

	public override bool IsScrollable
	{
		get
		{
			return m_ScrollItemController.ScrollData != null && m_ScrollItemController.ScrollData.m_ComponentList.Count > 1;
		}
		set
		{
			m_IsScrollable = value;
		}
	}

	protected float Spacing
	{
		get { return m_CircularController.m_AngleBetweenItems; }
	}

	#endregion

	#region Base

	public CircularScrollBehaviour(CircularScrollItemController scrollCtrl) : base(scrollCtrl)
	{
		m_CircularController = scrollCtrl;
	}

	#endregion

	#region Scroll Event Methods

	public override bool OnScrollTouchStart(ScrollTouchController scrollTouchCtrl)
	{
		ResetScrollState();
		m_PreviousPosition = scrollTouchCtrl.DragPositionOffSet;
		m_LastTouchAngle = AngleAroundPivot(m_PreviousPosition);
		m_PreviousTime = Time.time;
		m_ScrollItemController.NotifyObservers(scrollTouchCtrl);
		return IsScrollable;
	}

	public override void OnScrollTouchMoved(ScrollTouchController scrollTouchCtrl)
	{
		m_IsWithinDragAngle = false;
		Vector3 currentPosition = scrollTouchCtrl.DragPositionOffSet;
		float touchAngle = AngleAroundPivot(currentPosition);

		if (IsScrollable && scrollTouchCtrl.TouchSubState == ScrollTouchController.TouchSubStates.TouchScroll)
		{
			m_IsWithinDragAngle = true;
			m_IsScrollControllerMoved = true;
			SetAngle(m_Angle - Mathf.DeltaAngle(m_LastTouchAngle, touchAngle));
		}

		m_LastTouchAngle = touchAngle;
		m_PreviousPosition = currentPosition;
		m_PreviousTime = Time.time;
		m_ScrollItemController.FindSelectedComponent();
		if (m_IsScrollControllerMoved)
		{
			m_ScrollItemController.NotifyObservers(scrollTouchCtrl);
		}
	}

	#endregion

	#region Framework Methods

	public override void Initialize(ScrollItemController scrollItemController)
	{
		base.Initialize(scrollItemController);
		ReadLayout();
	}

	public override void ResetBounds()
	{
		base.ResetBounds();
		ReadLayout();
		if (m_ContainerItems != null)
		{
			Layout();
		}
	}

	public override void Update()
	{
		if (m_IsHandlingPauseManager && !PauseManager.IsInstanceNull && PauseManager.Instance.IsPaused)
		{
			return;
		}

		if (!m_IsScrolling)
		{
			return;
		}

		float step = Mathf.Abs(m_CurrentVelocity) * Spacing * Time.deltaTime;
		if (m_IsScrollLooping)
		{
			SetAngle(m_Angle + m_ScrollDirectionModifier * step);
			m_ScrollItemController.FindSelectedComponent();
			return;
		}

		SetAngle(Mathf.MoveTowards(m_Angle, m_TargetAngle, step));
		m_ScrollItemController.FindSelectedComponent();
		if (Mathf.Approximately(m_Angle, m_TargetAngle))
		{
			m_IsScrolling = false;
			OnScrollFinished();
		}
	}

	public override void ScrollTo(float velocity, int index, bool scrollToClosest = true, bool ignoreCurrentIndex = false)
	{
		if (!IsScrollable)
		{
			return;
		}

		int count = m_ScrollItemController.ScrollData.m_ComponentList.Count;
		if (index < 0)
		{
			index = m_ScrollItemController.IsLoopable ? count - 1 : 0;
		}
		else if (index >= count)
		{
			index = m_ScrollItemController.IsLoopable ? 0 : count - 1;
		}

		float item = index;
		if (m_ScrollItemController.IsLoopable)
		{
			float current = m_Angle / Spacing;
			item = index + count * Mathf.Round((current - index) / count);
			if (!scrollToClosest && item < current)
			{
				item += count;
			}
		}

		m_ScrollingToIndex = index;
		m_TargetAngle = item * Spacing;
		m_CurrentVelocity = velocity;
		m_IsScrollLooping = false;
		m_IgnoreScrollOnIndex = ignoreCurrentIndex;

		if (velocity <= 0f || Mathf.Approximately(m_Angle, m_TargetAngle))
		{
			SetAngle(m_TargetAngle);
			m_ScrollItemController.FindSelectedComponent();
			OnScrollFinished();
			return;
		}

		m_IsScrolling = true;
		m_ScrollItemController.NotifyObservers(BaseItemController.eNotifyState.SCROLL_STARTED);
	}

	public override void ScrollLoop(float velocity, bool upward)
	{
		base.ScrollLoop(velocity, upward);
		m_ScrollDirectionModifier = upward ? 1 : -1;
	}

	public override bool MoveUpwards(Vector3 positionOffset)
	{
		m_IsScrollControllerMoved = true;
		SetAngle(m_Angle + Spacing);
		return true;
	}

	public override bool MoveDownwards(Vector3 positionOffset)
	{
		m_IsScrollControllerMoved = true;
		SetAngle(m_Angle - Spacing);
		return true;
	}

	#endregion

	#region Protected Methods

	protected override void SnapToSelectedComponent()
	{
		m_ScrollItemController.FindSelectedComponent();
		int selected = m_ScrollItemController.SelectedIndex;
		if (m_ContainerItems != null && selected >= 0 && selected < m_ContainerItems.Length)
		{
			SetAngle(m_ContainerItems[selected] * Spacing);
			OnSnapped();
		}
	}

	/// <summary>
	/// Takes the angle and the items of the containers from the controller's layout, where container
	/// 0 holds the first item on the up axis and the others follow it, wrapping round the circle.
	/// </summary>
	protected void ReadLayout()
	{
		int count = m_ScrollItemController.ItemContainers.Count;
		if (count == 0 || m_ScrollItemController.ScrollItemReferenceIndex == null || m_ScrollItemController.ScrollItemReferenceIndex.Length != count)
		{
			return;
		}

		m_FirstItem = m_ScrollItemController.ScrollItemReferenceIndex[0];
		m_Angle = m_FirstItem * Spacing;
		m_TargetAngle = m_Angle;
		m_ContainerItems = new int[count];
		for (int i = 0; i < count; ++i)
		{
			m_ContainerItems[i] = ItemOfContainer(i);
		}
	}

	protected void SetAngle(float angle)
	{
		int count = m_ScrollItemController.ScrollData.m_ComponentList.Count;
		if (!m_ScrollItemController.IsLoopable)
		{
			angle = Mathf.Clamp(angle, 0f, (count - 1) * Spacing);
		}
		m_Angle = angle;
		Layout();
	}

	protected virtual void Layout()
	{
		int containerCount = m_ScrollItemController.ItemContainers.Count;
		if (m_ContainerItems == null || m_ContainerItems.Length != containerCount)
		{
			ReadLayout();
			if (m_ContainerItems == null)
			{
				return;
			}
		}

		int dataCount = m_ScrollItemController.ScrollData.m_ComponentList.Count;
		Vector3 originAxe = m_CircularController.GetStartingAngle();
		Vector3 pivot = m_CircularController.m_PivotPoint.position;

		for (int i = 0; i < containerCount; ++i)
		{
			GameObject container = m_ScrollItemController.ItemContainers[i];
			if (container == null)
			{
				continue;
			}

			int item = ItemOfContainer(i);
			bool inList = m_ScrollItemController.IsLoopable || (item >= 0 && item < dataCount);
			if (container.activeSelf != inList)
			{
				container.SetActive(inList);
			}

			if (inList && item != m_ContainerItems[i])
			{
				m_ScrollItemController.ScrollItemReferenceIndex[i] = ((item % dataCount) + dataCount) % dataCount;
				m_ScrollItemController.UpdateContainerImage(i);
			}
			m_ContainerItems[i] = item;

			float angle = item * Spacing - m_Angle;
			container.transform.position = pivot + Quaternion.Euler(0.0f, 0.0f, angle) * originAxe * m_CircularController.Radius;

			if (m_CircularController.m_AimContainersToPivot)
			{
				Vector3 direction = (container.transform.position - pivot).normalized;
				float rotation = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90.0f;
				container.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, rotation));
			}
		}
	}

	/// <summary>
	/// The item of container i nearest to the up axis: container i holds the items
	/// m_FirstItem + i + k * containerCount.
	/// </summary>
	protected int ItemOfContainer(int containerIndex)
	{
		int containerCount = m_ScrollItemController.ItemContainers.Count;
		int first = m_FirstItem + containerIndex;
		if (containerIndex > containerCount / 2)
		{
			first -= containerCount;
		}
		float turns = Mathf.Round((m_Angle / Spacing - first) / containerCount);
		return first + (int)turns * containerCount;
	}

	protected float AngleAroundPivot(Vector3 position)
	{
		Vector3 direction = position - m_CircularController.m_PivotPoint.position;
		return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
	}

	#endregion
}
