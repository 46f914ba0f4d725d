/*
 * Manages a pool of container slots that hold the display objects of a ScrollData and forwards
 * their touch and button events. Assigning ScrollData (Awake does so with the initial data) first
 * makes sure the containers exist. It then returns the previous data's display objects to their
 * owners, trims or grows the pool to fit the new list, and fills every container. Filling a
 * container moves its display object under the container and sizes the container's collider.
 * Touches reach subclasses through virtual hooks, while button presses go to observers and can
 * also be logged as telemetry.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseItemController : SubjectObserver
{
	//==============================================================================

	/* Notifications */
	public enum eNotifyState
	{
		ITEM_SELECTED,
		ITEM_SNAPPED,
		SCROLL_FINISHED,
		SCROLL_STARTED
	};

	//==============================================================================

	/* Editor Variables */

    //Item Container
    [Header("ItemContainer")]
	
	//This can be null. It is just a default value.
	[Tooltip("This can be null. It is just a default value.")] 
	public ScrollData				m_InitialScrollData;
	
	//GameObject that is parent to all the ItemContainers
	[Tooltip("GameObject that is parent to all the ItemContainers. If null, will be created at runtime")] 
	[SerializeField]
	protected GameObject 			m_ItemContainersParent;
	
    //Delimiters (CenterPoint is optional)
    [Header("Delimiters (CenterPoint is optional)")]
		[SerializeField]
	protected Transform				m_BeginClippingPoint;
        [SerializeField]
	protected Transform				m_EndClippingPoint;
        /// <summary>
        /// Optional. When left null, the CenterPoint getter creates a point halfway between the two
        /// clipping points.
        /// </summary>
        [SerializeField]
	protected Transform				m_CenterPoint;

    //Tray Alignment
    [Header("Tray Alignment")]
        [SerializeField]
	protected bool 					m_IsVertical;
        /// <summary>
        /// Copied into each container only when that container is filled, so a change takes effect
        /// on the next container update.
        /// </summary>
        [SerializeField]
	protected bool					m_DetectsButtonsInItemContainer;
        /// <summary>
        /// When true, a button reaching the ButtonFire state logs a telemetry event that carries
        /// the container's item id.
        /// </summary>
        [SerializeField]
	protected bool 					m_LogButtonEvents;

    //SFX
    [Header("SFX")]
        protected List<AudioClip> 	m_SFXSelectionItems = new List<AudioClip>();

    //Generic
    [SerializeField]
    protected int 					m_NbItemContainer 	= 10;
        [SerializeField]
	protected bool 					m_FirstItemAtBegin 	= true;
	
	//Forces the collider to a size.  Optional.
	[Tooltip("Fixed Collider Size : Set if you want to force a collider size for the item containers (Optional).")] 
	[SerializeField]
	[HideInInspector]
	protected Vector2				m_FixedColliderSize = Vector2.zero;

	/// <summary>
	/// Copied into each container when it is created, so containers that already exist keep the old
	/// priority.
	/// </summary>
	[Tooltip("Touch Priority : default Interface 6")]
	[SerializeField]
	protected TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Interface6;
	/// <summary>
	/// Also copied only at creation time, like the touch priority.
	/// </summary>
	[SerializeField]
	protected bool m_HandleMultipleTouch = true;
	
	
	/// <summary>
	/// Layer name given to every container by SetLayerMask. A null name leaves the containers'
	/// layers unchanged.
	/// </summary>
	[Header("Generic")]
	//LayerMask for the Item Containers
	[Tooltip("Layer Mask for the Item Containers : default GUI")] 
	[SerializeField]
	protected string				m_LayerMask = "GUI";
	
	[SerializeField]
	[HideInInspector]
	protected float m_FixedPadding = 50f;
	
	//==============================================================================

#region Variables
	
	protected const string				TELEMETRY_ITEM_SELECTED = "ItemSelected";
	/// <summary>
	/// Currently displayed data. Its component list is indexed by the same index as
	/// m_ItemContainers.
	/// </summary>
	protected ScrollData				m_ScrollData;
	/// <summary>
	/// Container pool, one GameObject per slot, each with an ItemContainer and a BoxCollider.
	/// </summary>
	protected List<GameObject>			m_ItemContainers = new List<GameObject>();
	/// <summary>
	/// Guards Initialize so that the pool is built only once unless a rebuild is forced.
	/// </summary>
	protected bool						m_IsInitialized;
	/// <summary>
	/// -1 means no selection has been computed yet. GetSelectedComponent and InitContainers reset
	/// or resolve it through FindSelectedComponent.
	/// </summary>
	protected int						m_SelectedIndex = -1;
	
#endregion
	
	//==============================================================================
	
#region Properties

#region Dynamic Uniforms

    public Transform BeginClippingPoint
    {
		get { return m_BeginClippingPoint; }
		set { m_BeginClippingPoint = value; }
    }
    public Transform EndClippingPoint
    {
		get { return m_EndClippingPoint; }
		set { m_EndClippingPoint = value; }
    }
    public Transform CenterPoint
    {
		get 
		{ 
			// The point is created on first read. This requires both clipping points to be set at
			// that moment.
			CreateCenterPointIfNull();
			return m_CenterPoint; 
		}
		set { m_CenterPoint = value; }
    }
    public virtual ScrollData ScrollData
    {
		get { return m_ScrollData; }
		set 
		{
			// Initialize runs first so that the pool exists on the first assignment.
			Initialize();
            // A null value leaves the previous data and containers untouched.
            if (value != null)
            {
                // Clearing must happen while m_ScrollData still refers to the old data, because
                // ClearScrollController walks the old list to reparent its display objects back to
                // their owners.
                ClearScrollController();
                m_ScrollData = value;
                m_ScrollData.Initialization();
                // Resizing must happen before InitContainers, which indexes the component list by
                // container index. Fewer components than containers would therefore run past the
                // end of the list.
                AdjustNbItemContainer();
                InitContainers();
            }   
		}
    }	
    public string LayerMask
    {
		get { return m_LayerMask; }
		set 
        {
			// The layer is reapplied only when the name actually changes.
			if (value != m_LayerMask)
			{
				m_LayerMask = value;
				SetLayerMask();
			}	
		}
    }
    public GameObject ItemContainersParent
    {
		get
		{
			// The parent is created lazily. CreateItemContainer reads this property, so the first
			// container built also creates the parent under this transform.
			CreateItemContainerParentIfNull();
			return m_ItemContainersParent;
		}
		set { m_ItemContainersParent = value; }
    }
    public List<GameObject> ItemContainers
    {
		get { return m_ItemContainers; }
		set { m_ItemContainers = value; }
    }
    public bool IsVertical
    {
		get { return m_IsVertical; }
		set { m_IsVertical = value; }
    }
    public int SelectedIndex
    {
		get { return m_SelectedIndex; }
    }
    public bool DetectButtonsInItemContainer
    {
		get { return m_DetectsButtonsInItemContainer; }
		set { m_DetectsButtonsInItemContainer = value; }
    }

#endregion

#region Delegates

	#region Overrides

    public virtual bool IsScrollingMomentum 
    {
		get { return false; }
    }
    public virtual bool IsItemControllerMoved
    {
		get { return false; }
    }
    public virtual bool IsItemContainerDragged
    {
		get { return false; }
    }	

	#endregion
	#region Delegates

    public bool FirstItemAtBegin
    {
		get { return m_FirstItemAtBegin; }
		set { m_FirstItemAtBegin = value; }
    }
    public Vector2 FixedColliderSize
    {
		get { return m_FixedColliderSize; }
		set { m_FixedColliderSize = value; }
    }
	
    public TouchHandler.Priority TouchPriority
    {
    	get { return m_TouchPriority; }
    }
    public virtual float FixedPadding 
    { 
		get { return m_FixedPadding; }
		set { m_FixedPadding = value; }
    }

	#endregion

#endregion

#endregion

	//==============================================================================

#region Destructors
	
	protected virtual void Awake()
	{		
		ScrollData = m_InitialScrollData;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		m_ItemContainers.Clear();
		m_ItemContainers = null;

		m_SFXSelectionItems.Clear();
		m_SFXSelectionItems = null;

		m_BeginClippingPoint = null;
		m_EndClippingPoint = null;
		m_CenterPoint = null;
		m_ScrollData = null;
		m_ItemContainersParent = null;	
	}
	
#endregion

	//==============================================================================

#region Functions
	
#region Public Functions

	public virtual void ClearScrollController()
	{
		// Each display object goes back under its own ScrollDataItem and is deactivated, so
		// nothing remains parented to a container.
		if (m_ScrollData != null)
		{
			//Restore components back
			foreach( ScrollDataItem scrollDataItem in m_ScrollData.m_ComponentList )
			{
				if ( ( scrollDataItem != null ) && ( scrollDataItem.m_ToBeDisplayed != null ) )
				{
					scrollDataItem.m_ToBeDisplayed.transform.parent = scrollDataItem.transform;
					GameObjectPre4Support.SetActiveRecursivelyPre4( scrollDataItem.m_ToBeDisplayed.gameObject, false );
				}
			}	
		}
		
		//Restore items back
		if (m_ItemContainers != null)
		{
			// Only the containers' references are cleared here; the container GameObjects stay in
			// the pool.
			foreach(GameObject containerObj in m_ItemContainers)
			{
				ItemContainer container = containerObj.GetComponent<ItemContainer>();
				if (container != null)
				{
					container.ScrollDataItem = null;
					container.Item = null;
				}
			}	
		}
	}

	public virtual ScrollDataItem GetSelectedComponent()
	{
		Initialize();
		
		// If no selection exists yet, FindSelectedComponent sets one (0 in this base class) before
		// the index is used.
		if (m_SelectedIndex == -1)
		{
			FindSelectedComponent();
		}
		if (m_ScrollData == null || m_ScrollData.m_ComponentList == null || m_ScrollData.m_ComponentList.Count == 0)
		{
			return null;
		}
		return m_ScrollData.m_ComponentList[m_SelectedIndex];
	}
	
	//Updates the items held by all containers.
	public virtual void UpdateAllContainerImages(int startIndex = 0)
	{
		// Every container is refreshed, from index 0 to the end of the pool.
		for(int index=0; index< m_ItemContainers.Count; ++index)
		{
			UpdateContainerImage(index);
		}
	}
	
	//Updates the item held by a container.
	public virtual void UpdateContainerImage(int index)
	{
		if (m_ScrollData == null || m_ScrollData.m_ComponentList == null || m_ScrollData.m_ComponentList.Count == 0)
		{
			return;
		}
		
		// The container's index is also used as the index into the component list, so the pool
		// must not be larger than that list.
		ItemContainer currentItemContainer = m_ItemContainers[index].GetComponent<ItemContainer>();
		currentItemContainer.AssignItemAsScrollDataItemChild();
		
		ScrollDataItem dataItem = m_ScrollData.m_ComponentList[index].GetComponent<ScrollDataItem>();
		// The swap runs before UpdateItemContainerData because it reads the container's previous
		// ScrollDataItem to hide it. After the update, that reference points to the new item.
		SwapItemContainerData(m_ItemContainers[index], currentItemContainer, dataItem);
		UpdateItemContainerData(currentItemContainer, dataItem);
		
		//This will ensure that this item won't be confused with others when they share the same space.
		if (dataItem != null)
		{
			AdjustItemObjectsColliderSize(m_ItemContainers[index], dataItem);
		}
	}
	
	public virtual void InitContainers(int startItemIndex = 0, bool isSnapping = false)
	{
		// Containers are enabled even when there is no data, in which case they stay empty.
		EnableItemContainers( true );
		if (m_ScrollData != null && m_ScrollData.m_ComponentList.Count > 0)
		{
			// The selection is reset so that FindSelectedComponent recomputes it after the
			// containers are filled and positioned.
			m_SelectedIndex = -1;
			UpdateAllContainerImages(startItemIndex);
			AdjustItemContainerPosition();
			FindSelectedComponent();
		}
	}
	
	public virtual void FindSelectedComponent()
	{
		//default
		m_SelectedIndex = 0;
	}
	
	public int GetItemIndexByItemId(string itemId)
	{
		for(int index=0; index < m_ScrollData.m_ComponentList.Count; ++index)
		{
			if (m_ScrollData.m_ComponentList[index].ItemId.Equals(itemId))
			{
				return index;
			}
		}
		// When no id matches, 0 is returned, which is the same value as a match on the first item.
		return 0;
	}

	public int GetItemIndexByScrollDataItem(ScrollDataItem scrollDataItem)
	{
		for(int index=0; index < m_ScrollData.m_ComponentList.Count; ++index)
		{
			if (m_ScrollData.m_ComponentList[index] == scrollDataItem)
			{
				return index;
			}
		}
		// Comparison is by reference. When nothing matches, 0 is returned.
		return 0;
	}
	
	public virtual void Scroll360Momentum(){/* No-Op, override in child class*/}
	public virtual void SnapToItem(int index) { /* No-Op, override in child class*/}
	public virtual void SnapToItem(string name) { /* No-Op, override in child class*/}
	
#endregion

#region Protected Functions
	
	protected virtual void Initialize(bool force = false)
	{
		if ( m_IsInitialized == false || force == true)
		{
			// The flag is set before the rebuild, so a repeated call during the rebuild does not
			// start it again.
			m_IsInitialized = true;
			
			ClearScrollController();
			CreateItemContainers();
			if (m_ScrollData != null)
			{
				m_ScrollData.Initialization();
			}
		}
	}
	
	protected virtual void CreateItemContainers()
	{		
		//Destroy old ones
		foreach(GameObject g in m_ItemContainers)
		{
			// Destroy is deferred by Unity, so the old objects remain until the end of the frame
			// even though the list is cleared at once.
			GameObject.Destroy(g);
		}
		
		m_ItemContainers.Clear();
		
		// A negative count from the inspector is clamped, so the pool is simply empty.
		if (m_NbItemContainer < 0)
		{
			m_NbItemContainer = 0;
		}
		
		//Create new ones
		for(int index=0; index < m_NbItemContainer; ++index)
		{
			CreateItemContainer("ItemContainer" + index);
		}
		
		// New GameObjects start on the default layer, so the configured layer has to be applied
		// after creating them.
		SetLayerMask();
	}
	
	protected virtual void EnableItemContainers(bool isEnabled)
	{
		// Enable new ones
		foreach(GameObject g in m_ItemContainers)
		{
			GameObjectPre4Support.SetActiveRecursivelyPre4( g, isEnabled );
		}
	}
	
	protected virtual void CreateItemContainer(string itemContainerName)
	{
		GameObject currentContainer = new GameObject(itemContainerName);
		ItemContainer itemContainerComponent = currentContainer.AddComponent<ItemContainer>();
		// The container copies the orientation, priority and multi-touch settings now. Later
		// changes to these fields do not reach existing containers.
		itemContainerComponent.m_IsVertical = IsVertical;
		itemContainerComponent.ScrollController = this;
		
		itemContainerComponent.TouchPriority = m_TouchPriority;
		itemContainerComponent.HandleMultipleTouch = m_HandleMultipleTouch;
		
		currentContainer.transform.parent = ItemContainersParent.transform;
		currentContainer.transform.localPosition = Vector3.zero;
		currentContainer.transform.localEulerAngles = Vector3.zero;
		currentContainer.transform.localScale = Vector3.one;
		// The BoxCollider is what AdjustItemObjectsColliderSize later resizes.
		currentContainer.AddComponent<BoxCollider>();		
		m_ItemContainers.Add(currentContainer);
	}
	protected virtual void AdjustNbItemContainer(int newNbItemContainerAmount = -1)
	{
		if (m_ScrollData != null)
		{
			// Example: with 2 containers, m_NbItemContainer 10 and 6 components, min is 6 and the
			// pool grows to 6. With 10 containers and 4 components, the pool shrinks to 4.
			int min = Mathf.Min(m_ScrollData.m_ComponentList.Count, m_NbItemContainer);
			if (m_ScrollData.m_ComponentList.Count < m_ItemContainers.Count)
			{
				// Shrinking leaves m_NbItemContainer unchanged, so a forced Initialize would
				// rebuild the full configured count.
				ReduceContainerSize(m_ScrollData.m_ComponentList.Count);
			}
			else if (m_ItemContainers.Count < min)
			{
				IncreaseContainerSize(min);
			}
			else if (newNbItemContainerAmount > -1)
			{
				// An explicit new amount is applied only when neither of the branches above
				// changed the pool, and it then becomes the configured count.
				AdjustContainerSize(newNbItemContainerAmount);
				m_NbItemContainer = newNbItemContainerAmount;
			}
		}
	}
	protected virtual void AdjustContainerSize(int newNbItemContainerAmount)
	{
		if (newNbItemContainerAmount < m_ItemContainers.Count)
		{
			ReduceContainerSize(newNbItemContainerAmount);
		}
		else if (newNbItemContainerAmount > m_ItemContainers.Count)
		{
			IncreaseContainerSize(newNbItemContainerAmount);
		}
	}
	protected virtual void ReduceContainerSize(int newNbItemContainerAmount)
	{
		// The loop walks backwards so that RemoveAt never shifts an index that has not been
		// visited yet.
		for(int index=m_ItemContainers.Count - 1; index >= newNbItemContainerAmount ; --index)
		{
			// The display object is returned to its owner first. Otherwise destroying the
			// container would also destroy the child it holds.
			RemoveScrollDataItem(m_ItemContainers[index].GetComponent<ItemContainer>());
			GameObject.Destroy(m_ItemContainers[index]);
			m_ItemContainers.RemoveAt(index);
		}
	}
	protected virtual void IncreaseContainerSize(int newNbItemContainerAmount)
	{
		for(int index=m_ItemContainers.Count; index < newNbItemContainerAmount ; ++index)
		{
			CreateItemContainer("ItemContainer" + index);
		}
		// The new containers need the configured layer just as in CreateItemContainers.
		SetLayerMask();
	}
	protected virtual void RemoveScrollDataItem(ItemContainer itemContainer)
	{
		// Nothing is reset unless the container holds both an item and its ScrollDataItem.
		if (itemContainer != null && itemContainer.Item != null && itemContainer.ScrollDataItem != null)
		{
			//Reset it back.
			itemContainer.Item.transform.parent = itemContainer.ScrollDataItem.transform;
			itemContainer.Item.transform.localPosition = Vector3.zero;
            itemContainer.Item.SetActive(false);
			itemContainer.Item = null;
			itemContainer.ScrollDataItem = null;
		}	
	}		
	protected virtual void UpdateItemContainerData(ItemContainer itemContainer, ScrollDataItem dataItem)
	{
		if (itemContainer != null && dataItem != null)
		{
			itemContainer.ScrollDataItem = dataItem;
			itemContainer.Item = dataItem.m_ToBeDisplayed;
			// The item id copied here is what the telemetry event in
			// HandleItemContainerTouchEvents reports.
			itemContainer.m_ItemId = dataItem.ItemId;
			itemContainer.DetectButtons = DetectButtonsInItemContainer;
			itemContainer.m_SFXTouchBegin = dataItem.m_SFXTouchBegin;
			itemContainer.m_SFXTouchEnded = dataItem.m_SFXTouchEnded;
			itemContainer.m_SFXTap = dataItem.m_SFXTap;
		}	
		else if (itemContainer != null)
		{
			itemContainer.ScrollDataItem = null;
			itemContainer.Item = null;
		}
	}
	protected virtual void SetLayerMask()
	{
		if (m_LayerMask == null)
		{
			return;
		}
		if (m_ItemContainers != null && m_ItemContainers.Count > 0)
		{
			foreach(GameObject item in m_ItemContainers)
			{
				// The name is resolved through Unity's NameToLayer for each container.
				int layer = UnityEngine.LayerMask.NameToLayer(this.m_LayerMask);
				item.layer = layer;
			}
		}
	}

	protected virtual void PlayRandomSelectionSFX()
	{
		// A clip is picked at random; Random.Range with integers excludes the upper bound, so
		// every index is valid.
		AudioManager.Instance.PlaySFX( m_SFXSelectionItems[Random.Range(0, m_SFXSelectionItems.Count)] );	
	}
	
	protected virtual void GetScrollDataItemColliderInfo(ScrollDataItem dataItem, GameObject toBeDisplayed, ref Vector3 colliderSize, ref Vector3 colliderCenter)
	{
		// Each axis starts from the current size and is overridden only by a source that was
		// found. An axis of FixedColliderSize above zero wins over the measured value. Example:
		// FixedColliderSize (2, 0) with item collider bounds (3, 4) gives (2, 4).
		Vector3 result = colliderSize;
		
		if (dataItem != null &&  dataItem.m_ItemCollider != null)
		{
			result.x = (FixedColliderSize.x > 0f) ? FixedColliderSize.x : dataItem.m_ItemCollider.bounds.size.x;
			result.y = (FixedColliderSize.y > 0f) ? FixedColliderSize.y : dataItem.m_ItemCollider.bounds.size.y;

			// For a BoxCollider the local center is taken; for any other collider the bounds
			// center is converted into the collider's local space.
			if (dataItem.m_ItemCollider is BoxCollider)
			{
				colliderCenter = (dataItem.m_ItemCollider as BoxCollider).center;	
			}					
			else
			{
				colliderCenter = dataItem.m_ItemCollider.transform.InverseTransformPoint(dataItem.m_ItemCollider.bounds.center);	
			}		
		}
		else if (toBeDisplayed != null)
		{
			BoxCollider bc = toBeDisplayed.GetComponent<BoxCollider>();
			if (bc != null)
			{
				// The collider size is scaled by the transform's local scale, so a size of 1 at
				// scale 0.5 gives 0.5.
				result.x = (FixedColliderSize.x > 0f) ? FixedColliderSize.x : bc.size.x * bc.transform.localScale.x;
				result.y = (FixedColliderSize.y > 0f) ? FixedColliderSize.y : bc.size.y * bc.transform.localScale.y;
				colliderCenter = bc.center;
			}
			else
			{
				// Without a collider, the largest renderer extent on each axis is taken, and z
				// becomes 0. With no renderers, both axes stay 0 unless fixed.
				result = Vector3.zero;
				Renderer[] ren = toBeDisplayed.GetComponentsInChildren<Renderer>();
				foreach( Renderer r in ren)
				{
					if (result.x < r.bounds.size.x)
					{
						result.x = r.bounds.size.x;
					}
					if (result.y < r.bounds.size.y)
					{
						result.y = r.bounds.size.y;
					}
				}
				result.x = (FixedColliderSize.x > 0f) ? FixedColliderSize.x : result.x;
				result.y = (FixedColliderSize.y > 0f) ? FixedColliderSize.y : result.y;
			}
		}
		// A hidden item gets zero width and height, so its container cannot be touched. Its z size
		// is kept, and the center was still updated above.
		if (dataItem != null && !dataItem.ShowInTray)
		{
			colliderSize.x = 0f;
			colliderSize.y = 0f;
		}
		else
		{
			colliderSize = result;
		}
	}
	
	protected virtual void AdjustItemObjectsColliderSize(GameObject itemObj, ScrollDataItem dataItem)
	{
		BoxCollider obj = itemObj.GetComponent<BoxCollider>();
		if (obj != null)
		{
			// The collider's current values are passed in as defaults for whatever the lookup
			// cannot determine.
			Vector3 colliderSize = obj.size;
			Vector3 colliderCenter = obj.center;
			GetScrollDataItemColliderInfo(dataItem, dataItem.m_ToBeDisplayed, ref colliderSize, ref colliderCenter);
			obj.size = colliderSize;
			obj.center = colliderCenter;
		}
	}
	
	// Swaps the item object with the scrolldataitem object and vice versa.
	protected virtual void SwapItemContainerData(GameObject itemObj, ItemContainer currentItemContainer, ScrollDataItem dataItem)
	{
		if (dataItem != null)
		{
			if (currentItemContainer.ScrollDataItem != null)
			{
				// The item the container showed before is hidden before the container takes a new
				// one.
				m_ScrollData.SetComponentVisible(currentItemContainer.ScrollDataItem, false);
			}	
			
			if (dataItem.m_ToBeDisplayed != null)
			{
				dataItem.m_ToBeDisplayed.transform.parent = itemObj.transform;
				dataItem.m_ToBeDisplayed.transform.localPosition = Vector3.zero;
				
				// The moved display object is shown only if its ScrollDataItem allows it in the
				// tray.
				m_ScrollData.SetComponentVisible(dataItem, dataItem.ShowInTray);
			}	
		}	
	}
	
	protected virtual void AdjustItemContainerPosition()
	{
		//No-Op, override in sub class
	}

#endregion

#region Event Handling Functions
	
	protected virtual void HandleItemContainerTouchEvents(ItemContainer itemContainer, object aArgs)
	{		
		if (aArgs is UIButton)
		{
			UIButton btn = aArgs as UIButton;
			// Logging does not stop the click: the button is always passed to
			// OnItemContainerButtonClick.
			if (btn.State == ButtonComponent.ButtonState.ButtonFire
				&& m_LogButtonEvents == true)
			{
				TelraTia.Telemetry.EllaRix.LogEvent(
					new TelraTia.Telemetry.TelemetryEvent(
						itemContainer.m_ItemId
					),
					false
				);
			}
			OnItemContainerButtonClick(btn);
		}
		else
		{
			// Any touch state other than these three is ignored.
			switch(itemContainer.TouchState)
			{
				case ItemContainer.TouchStates.TouchStart:
					OnItemContainerTouchStart(itemContainer);
					break;
				case ItemContainer.TouchStates.TouchMove:
					OnItemContainerTouchMoved(itemContainer);
					break;
				case ItemContainer.TouchStates.TouchEnd:
					OnItemContainerTouchEnd(itemContainer);
					break;
			}			
		}
	}
	
	protected virtual void OnItemContainerTouchStart(ItemContainer itemContainer)
	{
		//No-Op, override in sub class
	}
	
	protected virtual void OnItemContainerTouchMoved(ItemContainer itemContainer)
	{
		//No-Op, override in sub class
	}
	
	
	protected virtual void OnItemContainerTouchEnd(ItemContainer itemContainer)
	{
		//No-Op, override in sub class
	}
	
	public virtual bool OnTouchStart(ScrollTouchController touchCtrl)
	{
		return false;
	}

	public virtual void OnTouchMoved(ScrollTouchController touchCtrl)
	{
		//No-Op, override in sub class
	}

	public virtual void OnTouchEnd(ScrollTouchController touchCtrl)
	{
		//No-Op, override in sub class
	}
	
	//==============================================================================
	
	protected virtual void OnItemContainerButtonClick(UIButton btnClicked)
	{
		// The button itself is sent to observers as the notification argument.
		NotifyObservers(btnClicked);
	}
	
#endregion

#region Helper Functions
	
	//==============================================================================

	private void CreateCenterPointIfNull()
	{
		if (m_CenterPoint == null)
		{
			GameObject centerpoint = new GameObject("CenterPoint");
			m_CenterPoint = centerpoint.transform;
			m_CenterPoint.parent = m_BeginClippingPoint.transform.parent;
			
			// Example: with the begin point at (0,0,0) and the end point at (10,0,0), the center
			// is placed at (5,0,0) in world space, under the begin point's parent.
			m_CenterPoint.position = m_BeginClippingPoint.position + ( (m_EndClippingPoint.position - m_BeginClippingPoint.position) / 2.0f);
			m_CenterPoint.localScale = Vector3.one;
			m_CenterPoint.eulerAngles = Vector3.zero;
		}
	}
	//==============================================================================

	private void CreateItemContainerParentIfNull()
	{
		if ( m_ItemContainersParent == null)
		{
			// The parent sits at this object's origin with identity rotation and unit scale, so
			// the containers inherit this object's frame.
			m_ItemContainersParent = new GameObject("ItemContainer");
			m_ItemContainersParent.transform.parent = this.transform;
			m_ItemContainersParent.transform.localPosition = Vector3.zero;
			m_ItemContainersParent.transform.localEulerAngles = Vector3.zero;
			m_ItemContainersParent.transform.localScale = Vector3.one;
		}
	}
	
#endregion

#endregion

}
