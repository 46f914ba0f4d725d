/*
 * Base observer that turns notifications from a BaseItemController into named virtual hooks for
 * subclasses. The argument's type picks the path: a ScrollTouchController for list scrolling, an
 * ItemContainer for item touches, a UIButton for buttons inside items, or an eNotifyState for
 * selection, snapping and scroll start or finish. Two fields link the paths: the last
 * ItemContainer substate decides whether a touch end without scrolling counts as a cancel, and the
 * pressed button is cancelled by a scroll move.
 */
using UnityEngine;

public class ItemManager : SubjectObserver
{
	#region Fields

	public ScrollData m_ScrollData;
	/// <summary>
	/// Set by OnButtonDown, and cleared by OnButtonUp or by a scroll move.
	/// </summary>
	private UIButton m_DownButton;

	/// <summary>
	/// Reset to TouchFail at each scroll touch begin and overwritten by every ItemContainer
	/// notification.
	/// </summary>
	private ItemContainer.TouchSubStates m_LastItemContainerSubState;

	#endregion


	#region Methods

	#region Monobehaviour CallBacks

	protected virtual void Awake()
	{ 
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion



	#region SubjectObserver Methods

	public override void OnNotify(ISubject aSubject, object aArgs)
	{
		// Notifications from any other kind of subject are ignored.
		if (aSubject is BaseItemController)
		{
			if (aArgs is ScrollTouchController)
			{
				ScrollTouchController scrollTouchController = aArgs as ScrollTouchController;

				if (scrollTouchController.TouchState == ScrollTouchController.TouchStates.TouchStart)
				{
					m_LastItemContainerSubState = ItemContainer.TouchSubStates.TouchFail;
					OnScrollTouchBegin(scrollTouchController);
				}
				else if (scrollTouchController.TouchState == ScrollTouchController.TouchStates.TouchMove)
				{
					// Moves and ends reach the hooks only when the substate is TouchScroll.
					if (scrollTouchController.TouchSubState == ScrollTouchController.TouchSubStates.TouchScroll)
					{
						OnScrollTouchMove(scrollTouchController);
					}
				}
				else if (scrollTouchController.TouchState == ScrollTouchController.TouchStates.TouchEnd)
				{
					if (scrollTouchController.TouchSubState == ScrollTouchController.TouchSubStates.TouchScroll)
					{
						OnScrollTouchEnd(scrollTouchController);
					}
					else if (m_LastItemContainerSubState == ItemContainer.TouchSubStates.TouchFail)
					{
						OnScrollTouchCancel(scrollTouchController);
					}
				}
			}
			else if (aArgs is ItemContainer)
			{
				ItemContainer itemContainer = aArgs as ItemContainer;
				// Recorded before dispatch, whatever the touch state.
				m_LastItemContainerSubState = itemContainer.TouchSubState;

				if (itemContainer.TouchState == ItemContainer.TouchStates.TouchStart)
				{
					OnItemTouchBegin(itemContainer);
				}
				else if (itemContainer.TouchState == ItemContainer.TouchStates.TouchMove)
				{
					if (itemContainer.TouchSubState == ItemContainer.TouchSubStates.TouchDrag)
					{
						OnItemTouchDrag(itemContainer);
					}
				}
				else if (itemContainer.TouchState == ItemContainer.TouchStates.TouchEnd)
				{
					if (itemContainer.TouchSubState == ItemContainer.TouchSubStates.TouchTap)
					{
						OnItemTouchTap(itemContainer);
					}
					else if (itemContainer.TouchSubState == ItemContainer.TouchSubStates.TouchDrag)
					{
						OnItemTouchDrop(itemContainer);
					}
					else
					{
						// Any end that is neither a tap nor a drag, including a cancelled touch,
						// is treated as a cancel.
						OnItemTouchCancel(itemContainer);
					}
				}
			}
			else if (aArgs is UIButton)
			{
				UIButton button = aArgs as UIButton;

				if (button.State == ButtonComponent.ButtonState.ButtonDown)
				{
					OnButtonDown(button);
				}
				else if (button.State == ButtonComponent.ButtonState.ButtonCancel || button.State == ButtonComponent.ButtonState.ButtonUp)
				{
					OnButtonUp(button);
				}
				else if (button.State == ButtonComponent.ButtonState.ButtonFire)
				{
					OnButtonFire(button);
				}
			}
			else if (aArgs is BaseItemController.eNotifyState)
			{
				// ITEM_SELECTED, ITEM_SNAPPED and SCROLL_STARTED read the selected component from
				// the subject as a ScrollItemController; SCROLL_FINISHED passes nothing.
				ScrollItemController itemController = aSubject as ScrollItemController;

				switch ((BaseItemController.eNotifyState)aArgs)
				{
					case BaseItemController.eNotifyState.ITEM_SELECTED:
					OnScrollSelectItem(itemController.GetSelectedComponent());
					break;
					case BaseItemController.eNotifyState.ITEM_SNAPPED:
					OnItemSnap(itemController.GetSelectedComponent());
					break;
					case BaseItemController.eNotifyState.SCROLL_FINISHED:
					OnScrollFinished();
					break;
					case BaseItemController.eNotifyState.SCROLL_STARTED:
					OnScrollStarted(itemController.GetSelectedComponent());
					break;
				}
			}
		}
	}
	#endregion
	#region NotifyMethod

	protected virtual void OnItemTouchBegin(ItemContainer itemContainer)
	{
	}

	protected virtual void OnItemTouchTap(ItemContainer itemContainer)
	{
	}
	
	protected virtual void OnItemTouchDrop(ItemContainer itemContainer)
	{
	}
	
	protected virtual void OnItemTouchDrag(ItemContainer itemContainer)
	{
	}

	protected virtual void OnItemTouchCancel(ItemContainer itemContainer)
	{
	}

	/// <summary>
	/// Overrides that skip the base call leave m_DownButton unset, so a later scroll move cannot
	/// cancel that button.
	/// </summary>
	protected virtual void OnButtonDown(UIButton button)
	{
		m_DownButton = button;
	}

	protected virtual void OnButtonUp(UIButton button)
	{
		m_DownButton = null;
	}
	
	protected virtual void OnButtonFire(UIButton button)
	{
	}

	protected virtual void OnScrollTouchBegin(ScrollTouchController scrollTouchController)
	{
	}

	/// <summary>
	/// Once the list scrolls, the pending press is cancelled, so dragging the list does not end as
	/// a button fire.
	/// </summary>
	protected virtual void OnScrollTouchMove(ScrollTouchController scrollTouchController)
	{
		if (m_DownButton != null)
		{
			m_DownButton.CancelButton();
			m_DownButton = null;
		}
	}
	
	protected virtual void OnScrollTouchEnd(ScrollTouchController scrollTouchController)
	{
	}

	protected virtual void OnScrollTouchCancel(ScrollTouchController scrollTouchController)
	{
	}

	protected virtual void OnScrollSelectItem(ScrollDataItem dataItem)
	{ 
	}

	protected virtual void OnItemSnap(ScrollDataItem dataItem)
	{ 
	}
	
	protected virtual void OnScrollStarted(ScrollDataItem dataItem)
	{
	}

	protected virtual void OnScrollFinished()
	{
	}

	#endregion
	#endregion
}
