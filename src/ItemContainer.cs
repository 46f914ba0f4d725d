/*
 * Turns touch-handler callbacks and notifications from child UIButtons into a touch state machine
 * for one item in a scrolling list, and forwards each change to its observers. Start wires a
 * TouchableComponent at the stored priority. OnTouchBegan, OnTouchMoved and OnTouchEnded then
 * update m_TouchState, m_TouchSubState and the touched world positions. Each is gated by the
 * CanTouch checks, which look at animation and at whether the assigned BaseItemController has
 * moved. The ScrollDataItem setter re-subscribes to the UIButtons under the item's displayed
 * object, and the ScrollController setter makes that controller an observer, so both input paths
 * reach it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemContainer : SubjectObserver, ITouchable
{
	#region Enums

	/// <summary>
	/// Phase of the current touch; ResetTouchStates leaves TouchFail after every end, while a fresh
	/// instance starts at TouchEnd.
	/// </summary>
	public enum TouchStates
	{
		TouchStart,
		TouchMove,
		TouchEnd,
		TouchFail
	}

	/// <summary>
	/// Outcome of a touch: TouchTap is set only by CheckEndTapAction, TouchFail on cancel or reset;
	/// TouchDrag is read by ItemManager but not assigned in this class.
	/// </summary>
	public enum TouchSubStates
	{
		TouchFail,
		TouchTap,
		TouchDrag
	}

	#endregion


	#region Inspector

	public AudioClip m_SFXTouchBegin;
	public AudioClip m_SFXTouchEnded;
	public AudioClip m_SFXTap;

	public bool m_IsVertical;
	/// <summary>
	/// Passed to ScrollItemAssetManager.IsUnlocked by CanTouchMove; while that manager exists and
	/// reports this id locked, moves and ButtonUp events are refused.
	/// </summary>
	public string m_ItemId;

	#endregion


	#region Fields

	protected Camera m_AssignedCamera;
	protected Vector3 m_CurrentTouchedPosition = Vector3.zero;
	protected TouchableComponent m_TouchableComponent;
	/// <summary>
	/// Recorded at touch begin as the gap between the transform position and the touch point at the
	/// object's screen depth; not read elsewhere in this class.
	/// </summary>
	protected Vector3 m_OffSet;
	protected Vector3 m_ScreenPoint;
	protected Vector3 m_LastTouchedPosition;

	/// <summary>
	/// Starting at TouchEnd lets the first OnTouchBegan pass its "already in TouchStart" check.
	/// </summary>
	protected TouchStates m_TouchState = TouchStates.TouchEnd;
	private TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;
	/// <summary>
	/// Copied to the touch handler only in RegisterTouchComponent, so setting HandleMultipleTouch
	/// after Start does not reach the live handler.
	/// </summary>
	private bool m_HandleMultipleTouch = true;

	protected bool m_DetectButtons;
	protected TouchSubStates m_TouchSubState;

	protected BaseItemController m_ScrollController;
	protected bool m_IsAnimating;

	[SerializeField]
	protected ScrollDataItem m_ScrollDataItem;
	[SerializeField]
	private GameObject m_Item;

	#endregion


	#region Properties

	public Vector3 CurrentTouchedPosition
	{
		get { return m_CurrentTouchedPosition; }
	}

	/// <summary>
	/// Before Start this only stores the priority for RegisterTouchComponent; afterwards it also
	/// re-registers the live component at the new priority.
	/// </summary>
	public TouchHandler.Priority TouchPriority
	{
		set
		{
			m_TouchPriority = value;
			if (m_TouchableComponent != null)
			{
				m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
			}
		}
	}

	public bool HandleMultipleTouch
	{
		set
		{
			m_HandleMultipleTouch = value;
		}
	}

	public ScrollDataItem ScrollDataItem
	{
		get { return m_ScrollDataItem; }
		set
		{
			// The hook receives the new, non-null item while m_ScrollDataItem still holds the old
			// one.
			if (m_ScrollDataItem != value && value != null)
			{
				OnScrollDataItemChanged(value);
			}

			// Item has changed
			if (m_ScrollDataItem != value)
			{
				// OnItemChanged also runs before the assignment, and is called when the new value
				// is null.
				OnItemChanged(m_ScrollDataItem, value);
				m_ScrollDataItem = value;
			}

			// Update UIButtons as Subjects
			foreach (Subject subject in m_SubjectsList)
			{
				subject.UnregisterObserver(this);
			}

			m_SubjectsList.Clear();
			if (m_ScrollDataItem != null && m_ScrollDataItem.m_ToBeDisplayed != null)
			{
				// The true argument includes inactive buttons, so buttons shown later are already
				// observed.
				UIButton[] buttons = m_ScrollDataItem.m_ToBeDisplayed.GetComponentsInChildren<UIButton>(true);

				foreach (UIButton uiButton in buttons)
				{
					// Each button is unregistered before being listed, so the rebuild starts every
					// button from an unregistered state before RegisterSubjectsList runs.
					uiButton.UnregisterObserver(this);
					m_SubjectsList.Add(uiButton);
				}
			}

			RegisterSubjectsList();
		}
	}


	public GameObject Item
	{
		get { return m_Item; }
		set { m_Item = value; }
	}

	public bool DetectButtons
	{
		get { return m_DetectButtons; }
		set
		{
			m_DetectButtons = value;
			if (m_TouchableComponent != null)
			{
				// When buttons are detected the handler stops swallowing touches, so they can also
				// reach the child buttons.
				m_TouchableComponent.getTouchHandler().m_swallowsTouches = !m_DetectButtons;
			}
		}
	}

	public TouchStates TouchState
	{
		get { return m_TouchState; }
	}

	public TouchSubStates TouchSubState
	{
		get { return m_TouchSubState; }
	}

	public BaseItemController ScrollController
	{
		get { return m_ScrollController; }
		set
		{
			// The previous controller is removed first, so only the current controller observes
			// this container.
			if (m_ScrollController != null)
			{
				UnregisterObserver(m_ScrollController);
			}

			m_ScrollController = value;

			if (m_ScrollController != null)
			{
				RegisterObserver(m_ScrollController);
			}
		}
	}

	public bool IsAnimating
	{
		get { return m_IsAnimating; }
		set { m_IsAnimating = value; }
	}
	
	#endregion


	#region Methods

	public void AssignItemAsScrollDataItemChild()
	{
		// Does nothing unless both the data item and the item object are set.
		if (ScrollDataItem != null && Item != null)
		{
			Item.transform.parent = ScrollDataItem.transform;
		}
	}

	#region Monobehaviour CallBacks

	protected override void Start()
	{
		base.Start();

		// Falls back to the GUI camera; every screen-to-world conversion in this class uses
		// m_AssignedCamera.
		if (m_AssignedCamera == null)
		{
			m_AssignedCamera = CameraManager.Instance.GUICamera;
		}

		RegisterTouchComponent();
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Teardown stops coroutines, detaches the controller and the touch handler, then drops
		// held references.
		StopAllCoroutines();

		if (m_ScrollController != null)
		{
			UnregisterObserver(m_ScrollController);
		}

		m_ScrollController = null;
 
		UnregisterTouchComponent ();
		
		m_SFXTouchBegin = null;
		m_SFXTouchEnded = null;
		m_SFXTap = null;
		
		m_AssignedCamera = null;
		m_TouchableComponent = null;
		m_ScrollDataItem = null;
		m_Item = null;
		m_ScrollController = null;
	}

	#endregion

	#region SubjectObserver Methods
	
	/// <summary>
	/// Child buttons pass through the same gates as raw touches: ButtonDown needs CanTouchStart,
	/// ButtonFire needs CanTouchEnd and ButtonUp needs CanTouchMove. A refused event cancels the
	/// button, and an accepted one is passed to observers with the button as argument. ButtonCancel
	/// is always passed on, and nothing happens while m_DetectButtons is false.
	/// </summary>
	public override void OnNotify(ISubject aSubject, object aArgs)
	{
		if (m_DetectButtons && aSubject is UIButton && aArgs is ButtonComponent.ButtonState)
		{
			UIButton button = aSubject as UIButton;
			if (button.State == ButtonComponent.ButtonState.ButtonDown)
			{
				if (!CanTouchStart())
				{
					button.CancelButton();
				}
				else
				{
					NotifyObservers(button);
				}
			}
			else if (button.State == ButtonComponent.ButtonState.ButtonFire)
			{
				if (!CanTouchEnd())
				{
					button.CancelButton();
				}
				else
				{
					NotifyObservers(button);
				}
			}
			else if (button.State == ButtonComponent.ButtonState.ButtonUp)
			{
				if (!CanTouchMove())
				{
					button.CancelButton();
				}
				else
				{
					NotifyObservers(button);
				}
			}
			else if(button.State == ButtonComponent.ButtonState.ButtonCancel)
			{
				NotifyObservers(button);
			}
		}
	}
	#endregion
	#region Touch Handle Methods

	/// <summary>
	/// Touch handle for touchBegan
	/// </summary>
	/// <param name="evt">TouchEvent object</param>
	/// <returns>true if the touch was accepted, false to ignore it</returns>
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		// A second begin during an ongoing TouchStart is refused; returning false leaves the touch
		// unclaimed.
		if (!CanTouchStart ()
		    || m_TouchState==TouchStates.TouchStart)
			return false;

		m_TouchState = TouchStates.TouchStart;

		m_LastTouchedPosition = m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));

		m_ScreenPoint = m_AssignedCamera.WorldToScreenPoint(transform.position);
		// Example: an object at world (2,1,5) touched where that depth projects to (1.5,1,5) gives
		// m_OffSet (0.5,0,0).
		m_OffSet = transform.position - m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, m_ScreenPoint.z));

		// Current and last positions start equal, so displacement from the touch start is zero.
		m_CurrentTouchedPosition = m_LastTouchedPosition;

		NotifyObservers (null);

		return true;
	}

	/// <summary>
	/// Touch handle for touchMoved
	/// </summary>
	/// <param name="evt">TouchEvent object</param>
	public virtual void OnTouchMoved(TouchEvent evt)
	{
		// When refused, the current position is left at its last value.
		if (!CanTouchMove())
			return;

		if (m_AssignedCamera != null)
		{
			m_CurrentTouchedPosition = m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));
		}
	}

	/// <summary>
	/// Touch handle for touchEnded
	/// </summary>
	/// <param name="evt">TouchEvent object</param>
	public virtual void OnTouchEnded(TouchEvent evt)
	{
		// The position is updated even when CanTouchEnd fails, so observers see where the finger
		// lifted.
		if (m_AssignedCamera != null)
		{
			m_CurrentTouchedPosition = m_AssignedCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0));
		}

		// The tap check must run before the state becomes TouchEnd, because IsTapping requires
		// TouchStart.
		if (CanTouchEnd())
		{
			CheckEndTapAction(evt);
		}

		m_TouchState = TouchStates.TouchEnd;

		// A cancelled phase overrides any TouchTap just set by CheckEndTapAction.
		if (evt.phase == TouchPhase.Canceled)
		{
			m_TouchSubState = TouchSubStates.TouchFail;
		}

		// Observers see TouchEnd with the final substate before ResetTouchStates sets both states
		// to TouchFail.
		NotifyObservers(null);
		ResetTouchStates();
	}

	/// <summary>
	/// Counts a tap only while IsTapping holds and a claimed touch's raycast hits this object. If a
	/// hit on this object belongs to a finger other than the ending one, the method returns without
	/// a tap. Example: finger 1 ends while only finger 2's raycast hits this object, so it returns
	/// and the substate stays TouchFail.
	/// </summary>
	protected virtual void CheckEndTapAction(TouchEvent evt)
	{
		if (m_TouchableComponent != null && m_TouchableComponent.getTouchHandler() != null && m_TouchableComponent.getTouchHandler().m_claimedTouches != null && IsTapping())
		{
			bool validateTap = false;

			foreach (KeyValuePair<int, TouchEvent> entry in m_TouchableComponent.getTouchHandler().m_claimedTouches)
			{
				if(entry.Equals(null) || entry.Value.Equals(null))
				{
					continue;
				}

				TouchEvent currentEvent = entry.Value;
				List<sTouchHit> raycastHits = SingletonComponent<TouchManager>.Instance.GetRaycastHitsList(currentEvent.fingerId);

				foreach(sTouchHit hit in raycastHits)
				{
					if(hit.ColliderTransform != null &&  hit.ColliderTransform.gameObject == gameObject)
					{
						if (evt.fingerId != currentEvent.fingerId)
						{
							return;
						}
						validateTap = true;
					}
				}
			}

			if (validateTap)
			{
				PlayTapSFX();
				m_TouchSubState = TouchSubStates.TouchTap;
			}
		}
	}

	protected virtual void PlayTapSFX()
	{
		AudioManager.Instance.PlaySFX(m_SFXTap);
	}
	
	/// <summary>
	/// Both states end at TouchFail; a TouchFail substate is what IsTapping needs on the next
	/// touch.
	/// </summary>
	protected virtual void ResetTouchStates()
	{
		m_TouchState = TouchStates.TouchFail;
		m_TouchSubState = TouchSubStates.TouchFail;
	}

	#region Shortcut Methods

	protected virtual void OnItemChanged(ScrollDataItem oldItem, ScrollDataItem newItem)
	{	
	}

	protected virtual void OnScrollDataItemChanged(ScrollDataItem dataItem)
	{
	}

	#endregion

	#region Checker Methods

	private bool CanTouchStart()
	{
		// Refused while animating, while in TouchMove, or once the controller reports that it has
		// moved.
		return !m_IsAnimating && m_TouchState!=TouchStates.TouchMove && (m_ScrollController == null || !m_ScrollController.IsItemControllerMoved);
	}

	private bool CanTouchMove()
	{
		// A missing ScrollItemAssetManager counts as unlocked.
		return !m_IsAnimating
			&& (ScrollItemAssetManager.Instance == null || ScrollItemAssetManager.Instance.IsUnlocked(m_ItemId))
			&& (m_ScrollController == null || !m_ScrollController.IsItemControllerMoved);
	}

	private bool CanTouchEnd()
	{
		return !m_IsAnimating && (m_ScrollController == null || !m_ScrollController.IsItemControllerMoved);
	}

	private bool IsTapping()
	{
		// A tap is a touch that has begun and has no substate result yet.
		return m_TouchState == TouchStates.TouchStart && m_TouchSubState == TouchSubStates.TouchFail;
	}

	#endregion

	#region TouchComponent

	private void RegisterTouchComponent()
	{
		// A new component is created on each call; only Start calls it.
		m_TouchableComponent = new TouchableComponent(this, true);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = !m_DetectButtons;
		m_TouchableComponent.getTouchHandler().m_HandleMultipleTouch = m_HandleMultipleTouch;
	}

	private void UnregisterTouchComponent()
	{
		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}

	#endregion

	#endregion

	#endregion
}
