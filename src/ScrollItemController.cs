/*
 * Lays out a fixed pool of item containers along one axis between a begin and an end clipping
 * point, and delegates touch input, per-frame movement and scroll requests to a ScrollBehaviour
 * object picked by m_ScrollBehaviourType. Each container slot shows one entry of the scroll data,
 * and m_ScrollItemReferenceIndex maps slot i to its data index. Initialize sizes the offset and
 * reference arrays to the container count and builds the behaviour. InitContainers then fills the
 * slots with data, works out padding and scrollability, positions the containers, initializes the
 * behaviour, centers on the start item, records offsets and selects the container nearest
 * CenterPoint. Tuning setters clamp their value and push it into the live behaviour when the
 * behaviour is of the matching subtype.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolling variant of BaseItemController; it owns the slot-to-data mapping and the layout, and
/// most scroll motion is forwarded to m_ScrollBehaviour.
/// </summary>
public class ScrollItemController : BaseItemController
{
    // Enums 
    public enum eScrollBehaviour
    {
        /// <summary>
        /// InitBehaviour creates a ScrollBehaviour for STANDARD, a MomentumScrollBehaviour for
        /// MOMENTUM and a OneSlideScrollBehaviour for ONESLIDE; CUSTOM keeps whatever instance was
        /// assigned through the ScrollBehaviour property.
        /// </summary>
        STANDARD = 0,
        MOMENTUM = 1,
        ONESLIDE = 2,
        CUSTOM = 3,
    }

    // Public variables
    [Header("Scrolling Variables")]
    public float m_MaxScrollableAngleInDegrees = 30.0f;

    // Protected variables 
    protected ScrollBehaviour m_ScrollBehaviour = null;
    /// <summary>
    /// Data index of the container that was selected before the last selection change;
    /// FindSelectedComponent sets it together with m_CurrentDataItemIndex.
    /// </summary>
    protected int m_PreviousDataItemIndex = 0;
    protected int m_CurrentDataItemIndex = 0;
    /// <summary>
    /// Tangent of m_MaxScrollableAngleInDegrees, computed in Initialize; the 30 degree default
    /// gives about 0.577.
    /// </summary>
    protected float m_MaxScrollableAngleRatio;
    /// <summary>
    /// Slot-to-data map: entry i is the index in m_ScrollData.m_ComponentList shown by container i.
    /// Its length always equals the container count because Initialize and AdjustContainerSize
    /// reallocate it together with m_ItemContainers.
    /// </summary>
    protected int[] m_ScrollItemReferenceIndex = null;
    /// <summary>
    /// Gap placed between neighbouring containers along the scroll axis; AssignPadding sets it, and
    /// InitContainers may override it for non-scrollable content.
    /// </summary>
    protected float m_PaddingPerItem;
    /// <summary>
    /// World position of each container after layout, indexed like m_ItemContainers;
    /// CenterItemContainers measures from these to move the start item onto CenterPoint.
    /// </summary>
    protected Vector3[] m_ScrollItemContainersOffset = null;
    [SerializeField]
    protected bool m_IsLoopable = false;
    [SerializeField]
    protected bool m_SnapItems = false;
    [SerializeField]
    protected eScrollBehaviour m_ScrollBehaviourType;
    [SerializeField]
    protected bool m_ForceAlignToCenter = false;
    [SerializeField]
    [HideInInspector]
    protected float m_ScrollVelocity = 1136.0f;
    [SerializeField]
    [HideInInspector]
    protected float m_SnapSpeed;
    [SerializeField]
    [HideInInspector]
    protected float m_Decceleration = 5000.0f;
    [SerializeField]
    [HideInInspector]
    protected float m_VelocityThreshold = 1136.0f;
    [SerializeField]
    [HideInInspector]
    protected float m_ScrollThreshold = 0.25f;
    [SerializeField]
    [HideInInspector]
    protected bool m_IgnoreTapOnScrollingMomentum = false;
    [SerializeField]
    [HideInInspector]
    protected bool m_AreLimitItemsCentered = false;
    [SerializeField]
    [HideInInspector]
    protected bool m_UseFixedSpacing = true;
    [SerializeField]
    [HideInInspector]
    protected bool m_EvenlySpaceNonScrollable = true;

    // Properties
    public bool ForceAlignToCenter
    {
        get { return m_ForceAlignToCenter; }
        set { m_ForceAlignToCenter = value; }
    }
    public bool EvenlySpaceNonScrollable
    {
        get { return m_EvenlySpaceNonScrollable; }
        set { m_EvenlySpaceNonScrollable = value; }
    }
    public float ScrollVelocity
    {
        get
        {
            return m_ScrollVelocity;
        }
        set
        {
            // Only the magnitude is kept, e.g. -500 is stored as 500; a live behaviour gets the
            // new value at once.
            m_ScrollVelocity = Mathf.Abs(value);
            if (m_ScrollBehaviour != null)
            {
                m_ScrollBehaviour.ScrollVelocity = m_ScrollVelocity;
            }
        }
    }
    public int PreviousDataItemIndex
    {
        get { return m_PreviousDataItemIndex; }
    }
    public int CurrentDataItemIndex
    {
        get { return m_CurrentDataItemIndex; }
    }
    public float SnapSpeed
    {
        get
        {
            return m_SnapSpeed;
        }
        set
        {
            // Negative speeds are stored as 0.
            m_SnapSpeed = value >= 0.0f ? value : 0.0f;
            if (m_ScrollBehaviour != null)
            {
                m_ScrollBehaviour.SnapSpeed = m_SnapSpeed;
            }
        }
    }
    public bool AreLimitItemsCentered
    {
        get { return m_AreLimitItemsCentered; }
        set { m_AreLimitItemsCentered = value; }
    }
    public float VelocityThreshold
    {
        get
        {
            return m_VelocityThreshold;
        }
        set
        {
            m_VelocityThreshold = Mathf.Abs(value);
            // Only a OneSlideScrollBehaviour uses this threshold; for other behaviours the value
            // is just stored.
            if ((m_ScrollBehaviour != null) && (m_ScrollBehaviour is OneSlideScrollBehaviour))
            {
                (m_ScrollBehaviour as OneSlideScrollBehaviour).VelocityThreshold = m_VelocityThreshold;
            }
        }
    }
    public float ScrollThreshold
    {
        get
        {
            return m_ScrollThreshold;
        }
        set
        {
            m_ScrollThreshold = value;

            // Keeps the threshold within [0.01, 0.5]; for example 0.8 is stored as 0.5 and 0 as
            // 0.01.
            if (m_ScrollThreshold < 0.01f)
            {
                m_ScrollThreshold = 0.01f;
            }
            if (m_ScrollThreshold > 0.5f)
            {
                m_ScrollThreshold = 0.5f;
            }
            if ((m_ScrollBehaviour != null) && (m_ScrollBehaviour is OneSlideScrollBehaviour))
            {
                (m_ScrollBehaviour as OneSlideScrollBehaviour).ScrollThreshold = m_ScrollThreshold;
            }
        }
    }
    public float Decceleration
    {
        get
        {
            return m_Decceleration;
        }
        set
        {
            m_Decceleration = Mathf.Abs(value);
            // Only a MomentumScrollBehaviour receives the deceleration; for other behaviours the
            // value is just stored.
            if ((m_ScrollBehaviour != null) && (m_ScrollBehaviour is MomentumScrollBehaviour))
            {
                (m_ScrollBehaviour as MomentumScrollBehaviour).Decceleration = m_Decceleration;
            }
        }
    }
    public bool IgnoreTapOnScrollingMomentum
    {
        get
        {
            return m_IgnoreTapOnScrollingMomentum;
        }
        set
        {
            m_IgnoreTapOnScrollingMomentum = value;
            if (m_ScrollBehaviour != null && m_ScrollBehaviour is MomentumScrollBehaviour)
            {
                (m_ScrollBehaviour as MomentumScrollBehaviour).IgnoreTapOnScrollingMomentum = m_IgnoreTapOnScrollingMomentum;
            }
        }
    }
    public override bool IsScrollingMomentum
    {
        get
        {
            // Behaviours other than momentum never report momentum scrolling.
            if (m_ScrollBehaviour is MomentumScrollBehaviour)
            {
                return (m_ScrollBehaviour as MomentumScrollBehaviour).IsScrollingMomentum;
            }

            return false;
        }
    }
    public bool UseFixedSpacing
    {
        get { return m_UseFixedSpacing; }
        set { m_UseFixedSpacing = value; }
    }
    public ScrollBehaviour ScrollBehaviour
    {
        get { return m_ScrollBehaviour; }
        set
        {
            // Assigning a behaviour switches the type to CUSTOM so that InitBehaviour keeps this
            // instance instead of replacing it. Once initialized, InitBehaviour runs straight away
            // and calls Initialize(this) on the new instance; with a null value that call is
            // skipped.
            m_ScrollBehaviour = value;
            m_ScrollBehaviourType = eScrollBehaviour.CUSTOM;
            if (m_IsInitialized)
            {
                this.InitBehaviour();
            }
        }
    }
    public override bool IsItemControllerMoved
    {
        get
        {
            if (m_ScrollBehaviour != null)
            {
                return m_ScrollBehaviour.IsScrollControllerMoved;
            }

            return false;
        }
    }
    public bool IsLoopable
    {
        get { return m_IsLoopable; }
        set { m_IsLoopable = value; }
    }
    public bool SnapItems
    {
        get { return m_SnapItems; }
        set { m_SnapItems = value; }
    }
    public float MaxScrollableAngleRatio
    {
        get { return m_MaxScrollableAngleRatio; }
    }
    public int[] ScrollItemReferenceIndex
    {
        get { return m_ScrollItemReferenceIndex; }
    }
    public float PaddingPerItem
    {
        get { return m_PaddingPerItem; }
    }
    public bool IsScrolling
    {
        get
        {
            if (m_ScrollBehaviour != null)
            {
                return m_ScrollBehaviour.IsScrolling;
            }

            return false;
        }
    }
    public override bool IsItemContainerDragged
    {
        get
        {
            if (m_ScrollBehaviour != null)
            {
                return m_ScrollBehaviour.IsItemContainerDragged;
            }

            return false;
        }
    }
    public eScrollBehaviour ScrollBehaviourType
    {
        get
        {
            return m_ScrollBehaviourType;
        }
        set
        {
            // Setting the type does not rebuild the behaviour; the new type applies only on the
            // next InitBehaviour call, e.g. Initialize with force.
            m_ScrollBehaviourType = value;
        }
    }
    public Vector3[] ScrollItemContainersOffset
    {
        get { return m_ScrollItemContainersOffset; }
    }
    public bool IsScrollable
    {
        get
        {
            if (m_ScrollBehaviour != null)
            {
                return m_ScrollBehaviour.IsScrollable;
            }

            return false;
        }
    }


    // Unity functions 
    protected virtual void Update()
    {
        // Drives the behaviour once per frame; without a behaviour nothing moves.
        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.Update();
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // After the base teardown, drops the arrays and the behaviour so nothing from this
        // controller is reachable through them.
        m_InitialScrollData = null;
        m_ScrollItemContainersOffset = null;
        m_ScrollItemReferenceIndex = null;

        m_ScrollBehaviour = null;
    }


    // Public functions
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Only notifications from item containers are routed to the touch handlers; any other
        // subject is handled by the base class alone.
        if (subject is ItemContainer)
        {
            HandleItemContainerTouchEvents(subject as ItemContainer, args);
        }
    }
    public virtual void UpdateItemContainersList(ref GameObject newContainerObj, ref GameObject oldContainerObj)
    {
        // Initialize runs first so the container list exists before it is searched.
        this.Initialize();
        for (int containerIndex = 0; containerIndex < m_ItemContainers.Count; ++containerIndex)
        {
            // Slots are matched by their ItemContainer component, and every matching slot is
            // replaced. The arrays need no reallocation because the count does not change.
            if (m_ItemContainers[containerIndex] != null && oldContainerObj.GetComponent<ItemContainer>() == m_ItemContainers[containerIndex].GetComponent<ItemContainer>())
            {
                m_ItemContainers[containerIndex] = newContainerObj;
            }
        }
    }
    public override ScrollDataItem GetSelectedComponent()
    {
        this.Initialize();

        // -1 means no selection has been worked out since InitContainers reset it, so the
        // container nearest CenterPoint is searched for first.
        if (m_SelectedIndex == -1)
        {
            FindSelectedComponent();
        }

        // Empty or missing data gives null rather than an index error.
        if (m_ScrollData == null || m_ScrollData.m_ComponentList == null || m_ScrollData.m_ComponentList.Count == 0)
        {
            return null;
        }

        // m_SelectedIndex is a container slot; the reference array turns it into the data index.
        return m_ScrollData.m_ComponentList[m_ScrollItemReferenceIndex[m_SelectedIndex]];
    }
    public virtual int GetSelectedComponentIndex()
    {
        this.Initialize();

        if (m_SelectedIndex == -1)
        {
            FindSelectedComponent();
        }

        // Returns a data index, not a slot index; it needs data to have been assigned so the
        // reference array holds valid entries.
        return m_ScrollItemReferenceIndex[m_SelectedIndex];
    }
    /// <summary>
    /// Requires m_SelectedIndex to be a valid slot. It adds the pivot-to-collider-center distance,
    /// half the padding and the collider size along the scroll axis, then doubles the sum.
    /// </summary>
    public virtual float GetSelectedItemSpace()
    {
        float totalDistFromSelectedContainerMid = 0.0f;
        float colliderSize = 0.0f;
        if (this.IsVertical)
        {
            totalDistFromSelectedContainerMid = m_ItemContainers[m_SelectedIndex].transform.position.y - m_ItemContainers[m_SelectedIndex].GetComponent<Collider>().bounds.center.y;
            colliderSize = m_ItemContainers[m_SelectedIndex].GetComponent<Collider>().bounds.size.y;
        }
        else
        {
            totalDistFromSelectedContainerMid = m_ItemContainers[m_SelectedIndex].transform.position.x - m_ItemContainers[m_SelectedIndex].GetComponent<Collider>().bounds.center.x;
            colliderSize = m_ItemContainers[m_SelectedIndex].GetComponent<Collider>().bounds.size.x;
        }
        // Example: pivot at the collider center (0), padding 2, collider size 4 gives 2 * (0 + 1 +
        // 4) = 10.
        return 2 * (totalDistFromSelectedContainerMid + (m_PaddingPerItem / 2.0f) + colliderSize);
    }
    /// <summary>
    /// Returns the nearest container on the "before" side of position (above it when vertical, left
    /// of it when horizontal), skipping the one whose id equals excludedId; null when there is
    /// none.
    /// </summary>
    public ItemContainer GetItemContainerBefore(Vector3 position, string excludedId = "")
    {
        float bestDist = float.PositiveInfinity;
        float currDist = 0.0f;
        ItemContainer result = null;
        List<ItemContainer> itemContainers = GetItemContainersBefore(position);

        foreach (ItemContainer ic in itemContainers)
        {
            string id = ic.m_ItemId;
            if (ic == null || id == excludedId)
                continue;

            // Distance is measured on the scroll axis only.
            if (this.IsVertical)
            {
                currDist = Mathf.Abs(ic.transform.position.y - position.y);
            }
            else
            {
                currDist = Mathf.Abs(ic.transform.position.x - position.x);
            }
            if (currDist < bestDist)
            {
                result = ic;
                bestDist = currDist;
            }
        }

        return result;
    }
    /// <summary>
    /// Mirror of GetItemContainerBefore on the "after" side (below when vertical, right when
    /// horizontal). Here the id is read through the container's ScrollDataItem.
    /// </summary>
    public ItemContainer GetItemContainerAfter(Vector3 position, string excludedId = "")
    {
        float bestDist = float.PositiveInfinity;
        float currDist = 0.0f;
        ItemContainer result = null;
        List<ItemContainer> itemContainers = GetItemContainersAfter(position);

        foreach (ItemContainer ic in itemContainers)
        {
            if (ic == null || ic.ScrollDataItem.ItemId == excludedId)
                continue;

            if (this.IsVertical)
            {
                currDist = Mathf.Abs(ic.transform.position.y - position.y);
            }
            else
            {
                currDist = Mathf.Abs(ic.transform.position.x - position.x);
            }

            if (currDist < bestDist)
            {
                result = ic;
                bestDist = currDist;
            }
        }
        return result;
    }
    /// <summary>
    /// Vertical lists run downward, so "after" means a lower y; horizontal lists run rightward, so
    /// "after" means a greater x. The position itself is excluded.
    /// </summary>
    public List<ItemContainer> GetItemContainersAfter(Vector3 position)
    {
        List<ItemContainer> containersAfter = new List<ItemContainer>();

        if (this.IsVertical)
        {
            foreach (GameObject ic in ItemContainers)
            {
                if (ic.transform.position.y < position.y)
                {
                    containersAfter.Add(ic.GetComponent<ItemContainer>());
                }
            }
        }
        else
        {
            foreach (GameObject ic in ItemContainers)
            {
                if (ic.transform.position.x > position.x)
                {
                    containersAfter.Add(ic.GetComponent<ItemContainer>());
                }
            }
        }

        return containersAfter;
    }
    /// <summary>
    /// Counterpart of GetItemContainersAfter: higher y when vertical, lower x when horizontal, with
    /// null slots skipped.
    /// </summary>
    public List<ItemContainer> GetItemContainersBefore(Vector3 position)
    {
        List<ItemContainer> containersAfter = new List<ItemContainer>();

        if (this.IsVertical)
        {
            foreach (GameObject ic in ItemContainers)
            {
                if (ic == null)
                    continue;

                if (ic.transform.position.y > position.y)
                {
                    containersAfter.Add(ic.GetComponent<ItemContainer>());
                }
            }
        }
        else
        {
            foreach (GameObject ic in ItemContainers)
            {
                if (ic == null)
                    continue;

                if (ic.transform.position.x < position.x)
                {
                    containersAfter.Add(ic.GetComponent<ItemContainer>());
                }
            }
        }

        return containersAfter;
    }
    /// <summary>
    /// Does nothing without scroll data; otherwise it clears scroll state, passes -1 to
    /// AdjustNbItemContainer and lays everything out again from data item 0.
    /// </summary>
    public virtual void ResetScrollController()
    {
        this.Initialize();
        if (m_ScrollData != null)
        {
            ClearScrollController();
            AdjustNbItemContainer(-1);
            InitContainers();
        }
    }
    /// <summary>
    /// Wraps over container slots: with 5 containers, slot 0 gives 4.
    /// </summary>
    public virtual int GetPreviousIndex(int index)
    {
        int previousIndex = index - 1;
        if (previousIndex < 0)
        {
            previousIndex = m_ItemContainers.Count - 1;
        }
        return previousIndex;
    }
    /// <summary>
    /// Wraps over container slots: with 5 containers, slot 4 gives 0.
    /// </summary>
    public virtual int GetNextIndex(int index)
    {
        int nextIndex = index + 1;
        if (nextIndex >= m_ItemContainers.Count)
        {
            nextIndex = 0;
        }
        return nextIndex;
    }
    /// <summary>
    /// Wraps over data items; without scroll data, index 0 gives -1.
    /// </summary>
    public virtual int GetPreviousDataIndex(int index)
    {
        int previousIndex = index - 1;
        if (previousIndex < 0 && m_ScrollData != null)
        {
            previousIndex = m_ScrollData.m_ComponentList.Count - 1;
        }
        return previousIndex;
    }
    /// <summary>
    /// Wraps over data items: with 10 items, 9 gives 0. Needs m_ScrollData to be set.
    /// </summary>
    public virtual int GetNextDataIndex(int index)
    {
        int nextIndex = index + 1;
        if (nextIndex >= m_ScrollData.m_ComponentList.Count)
        {
            nextIndex = 0;
        }
        return nextIndex;
    }
    /// <summary>
    /// Finds the slot at the start of the list: highest y when vertical, smallest x when
    /// horizontal. Ties keep the lower slot, and an empty list returns 0.
    /// </summary>
    public virtual int GetTopIndex()
    {
        int topItemIndex = 0;

        if (this.IsVertical)
        {
            for (int i = 1; i < m_ItemContainers.Count; i++)
            {
                if (m_ItemContainers[i].transform.position.y > m_ItemContainers[topItemIndex].transform.position.y)
                {
                    topItemIndex = i;
                }
            }
        }
        else
        {
            for (int i = 1; i < m_ItemContainers.Count; i++)
            {
                if (m_ItemContainers[i].transform.position.x < m_ItemContainers[topItemIndex].transform.position.x)
                {
                    topItemIndex = i;
                }
            }
        }

        return topItemIndex;
    }
    /// <summary>
    /// Finds the slot at the end of the list: lowest y when vertical, largest x when horizontal.
    /// Ties keep the lower slot.
    /// </summary>
    public virtual int GetBottomIndex()
    {
        int bottomItemIndex = 0;
        if (this.IsVertical)
        {
            for (int i = 1; i < m_ItemContainers.Count; i++)
            {
                if (m_ItemContainers[i].transform.position.y < m_ItemContainers[bottomItemIndex].transform.position.y)
                {
                    bottomItemIndex = i;
                }
            }
        }
        else
        {
            for (int i = 1; i < m_ItemContainers.Count; i++)
            {
                if (m_ItemContainers[i].transform.position.x > m_ItemContainers[bottomItemIndex].transform.position.x)
                {
                    bottomItemIndex = i;
                }
            }
        }

        return bottomItemIndex;
    }
    public virtual void ScrollTo(float velocity, int index, bool scrollToClosest = true, bool ignoreCurrentIndex = false)
    {
        // Requests that CanScrollToIndex rejects are dropped without a warning.
        if (m_ScrollBehaviour != null && CanScrollToIndex(index))
        {
            m_ScrollBehaviour.ScrollTo(velocity, index, scrollToClosest, ignoreCurrentIndex);
        }
    }
    public virtual void ScrollTo(float velocity, string name, bool scrollToClosest = true, bool ignoreCurrentIndex = false)
    {
        int index = -1;
        if (this.ScrollData != null)
        {
            // GetIndex returning -1 means the name was not found, and a warning is logged in that
            // case.
            index = this.ScrollData.GetIndex(name);
        }
        if (index != -1)
        {
            ScrollTo(velocity, index, scrollToClosest, ignoreCurrentIndex);
        }
        else
        {
            Debug.LogWarning("Invalid index to scroll to");
        }
    }
    /// <summary>
    /// Only a momentum behaviour supports this call; other behaviours ignore it.
    /// </summary>
    public override void Scroll360Momentum()
    {
        if (m_ScrollBehaviour != null && m_ScrollBehaviour is MomentumScrollBehaviour)
        {
            (m_ScrollBehaviour as MomentumScrollBehaviour).Scroll360();
        }
    }
    public virtual void ScrollToNext()
    {
        // Recomputes the selection when the stored slot looks out of range.
        if (m_SelectedIndex < 0 || m_SelectedIndex > m_ScrollItemReferenceIndex.Length)
        {
            FindSelectedComponent();
        }

        // Requests data index + 1. On the last of 10 items in a non-loopable list this asks for
        // 10, which CanScrollToIndex rejects, so nothing happens.
        ScrollTo(m_ScrollVelocity, m_ScrollItemReferenceIndex[m_SelectedIndex] + 1);
    }
    public virtual void ScrollToPrevious()
    {
        if (m_SelectedIndex < 0 || m_SelectedIndex > m_ScrollItemReferenceIndex.Length)
        {
            FindSelectedComponent();
        }

        // At data index 0 this asks for -1, which only a loopable list accepts.
        ScrollTo(m_ScrollVelocity, m_ScrollItemReferenceIndex[m_SelectedIndex] - 1);
    }
    public virtual void ScrollToNearest()
    {
        if (m_SelectedIndex < 0 || m_SelectedIndex > m_ScrollItemReferenceIndex.Length)
        {
            FindSelectedComponent();
        }

        // Scrolls back to the selected item itself, e.g. to re-center it after a partial drag.
        ScrollTo(m_ScrollVelocity, m_ScrollItemReferenceIndex[m_SelectedIndex]);
    }
    public virtual bool CanScrollToIndex(int index)
    {
        // At least two containers and some data are needed. A loopable list accepts any index,
        // including negative ones; otherwise the index must lie inside the data list.
        if (m_ItemContainers != null && m_ScrollData != null && m_ItemContainers.Count > 1)
        {
            if ((index >= 0 && index < m_ScrollData.m_ComponentList.Count) || m_IsLoopable == true)
            {
                return true;
            }
        }

        return false;
    }
    public override void SnapToItem(int index)
    {
        this.Initialize();

        // Out-of-range indices are ignored without a warning; a valid one rebuilds the layout with
        // index as the start item instead of animating to it.
        if (m_ScrollData != null && index >= 0 && index < m_ScrollData.m_ComponentList.Count)
        {
            this.ClearScrollController();
            this.InitContainers(index, true);
        }
    }
    public override void SnapToItem(string name)
    {
        int index = -1;
        if (this.ScrollData != null)
        {
            index = this.ScrollData.GetIndex(name);
        }
        if (index != -1)
        {
            this.SnapToItem(index);
        }
        else
        {
            Debug.LogWarning("SnapToItem: Invalid index to snap to, requested name was: " + name);
        }
    }
    public virtual void ScrollLoop(float velocity, bool upward = true)
    {

        if (m_ScrollBehaviour != null && IsLoopable)
        {
            // A velocity of 0 falls back to m_ScrollVelocity. The sign is dropped, so direction
            // comes only from upward; non-loopable lists ignore the call.
            m_ScrollBehaviour.ScrollLoop((velocity == 0.0f) ? m_ScrollVelocity : Mathf.Abs(velocity), upward);
        }
    }
    public virtual void StopScroll()
    {
        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.StopScroll();
        }
    }
    public override void ClearScrollController()
    {
        if (m_ScrollBehaviour != null)
        {
            // Behaviour state is reset before the base clears the controller.
            m_ScrollBehaviour.ResetScrollState();
        }

        base.ClearScrollController();
    }
    public override bool OnTouchStart(ScrollTouchController touchCtrl)
    {
        if (m_ScrollBehaviour != null)
        {
            return m_ScrollBehaviour.OnScrollTouchStart(touchCtrl);
        }
        return false;
    }
    public override void OnTouchMoved(ScrollTouchController touchCtrl)
    {

        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.OnScrollTouchMoved(touchCtrl);
        }
    }
    public override void OnTouchEnd(ScrollTouchController touchCtrl)
    {
        // Only a touch in the TouchScroll sub-state ends a scroll in the behaviour; any other
        // ending touch, such as a tap, is passed to observers with the touch controller as
        // argument.
        if (m_ScrollBehaviour != null && touchCtrl.TouchSubState == ScrollTouchController.TouchSubStates.TouchScroll)
        {
            m_ScrollBehaviour.OnScrollTouchEnd(touchCtrl);
        }
        else
        {
            NotifyObservers(touchCtrl);
        }
    }
    /// <summary>
    /// Linear search from data index to slot. It returns 0 when no slot shows that data index, so a
    /// miss cannot be told apart from slot 0.
    /// </summary>
    public virtual int GetItemContainerIndex(int dataIndex)
    {
        for (int i = 0; i < m_ScrollItemReferenceIndex.Length; i++)
        {
            if (m_ScrollItemReferenceIndex[i] == dataIndex)
            {
                return i;
            }
        }

        return 0;
    }
    /// <summary>
    /// Cross-axis offset used by AdjustItemContainerPosition: the item's alignment padding plus
    /// half the collider size across the scroll axis. RIGHT_OR_TOP negates it and CENTER zeroes it.
    /// Example: padding 0.5 and extents 2 give 2.5, or -2.5 for RIGHT_OR_TOP.
    /// </summary>
    public float GetScrollItemContainerAdjustment(GameObject scrollItemContainer)
    {
        // Retrieve data 
        ScrollDataItem.eAlignment alignment = scrollItemContainer.GetComponent<ItemContainer>().ScrollDataItem.m_Alignment;
        float alignmentPadding = scrollItemContainer.GetComponent<ItemContainer>().ScrollDataItem.m_AlignmentPadding;

        // Check if vertical 
        if (IsVertical)
        {
            alignmentPadding += scrollItemContainer.GetComponent<Collider>().bounds.extents.x;
        }
        else
        {
            alignmentPadding += scrollItemContainer.GetComponent<Collider>().bounds.extents.y;
        }

        // Adjust  
        if (alignment == ScrollDataItem.eAlignment.RIGHT_OR_TOP)
        {
            alignmentPadding *= -1.0f;
        }
        else if (alignment == ScrollDataItem.eAlignment.CENTER)
        {
            alignmentPadding = 0.0f;
        }

        return alignmentPadding;
    }
    /// <summary>
    /// Total length the content needs along the scroll axis; DetectIsScrollable compares it with
    /// the clipping distance.
    /// </summary>
    public virtual float CalculateScrollerDistance()
    {
        float sumDist = 0.0f;
        Vector3 beginPoint = Vector3.zero;
        Vector3 endPoint = Vector3.zero;

        foreach (ScrollDataItem scrollDataItem in m_ScrollData.m_ComponentList)
        {
            if (UseFixedSpacing)
            {
                // Get data 
                float fixedOffset = 0.0f;
                // With fixed spacing, each data item adds the padding plus the scroll-axis
                // component of the begin point that GetScrollDataItemColliderInfo fills in for it.
                GetScrollDataItemColliderInfo(scrollDataItem, scrollDataItem.m_ToBeDisplayed, ref beginPoint, ref endPoint);
                if (IsVertical)
                {
                    fixedOffset = beginPoint.y;
                }
                else
                {
                    fixedOffset = beginPoint.x;
                }

                sumDist += m_PaddingPerItem + fixedOffset;
            }
        }

        if (!UseFixedSpacing)
        {
            // Without fixed spacing, the length is the summed container collider sizes plus one
            // padding between each pair of visible items. Example: colliders totalling 12, padding
            // 1 and 4 visible items give 12 + 1 * 3 = 15.
            sumDist = GetTotalColliderSpace() + m_PaddingPerItem * (GetVisibleCount() - 1);
        }

        return sumDist;
    }
    public override void FindSelectedComponent()
    {
        // The previous slot is kept so a change can be detected and reported.
        int previousSelectedIndex = m_SelectedIndex;
        if (m_SelectedIndex == -1)
        {
            // Slot 0 becomes the baseline candidate when nothing is selected yet.
            m_SelectedIndex = 0;
        }

        for (int i = 0; i < m_ItemContainers.Count; ++i)
        {
            if (m_ItemContainers[i] != null)
            {
                // Verify if item container is the closest to the center
                if (this.IsVertical)
                {
                    // The comparison is strict, so on equal distances the earlier slot wins and
                    // the current selection is kept.
                    if (Mathf.Abs(m_ItemContainers[i].transform.position.y - this.CenterPoint.transform.position.y) < Mathf.Abs(m_ItemContainers[m_SelectedIndex].transform.position.y - this.CenterPoint.transform.position.y))
                    {
                        m_SelectedIndex = i;
                    }
                }
                else
                {
                    if (Mathf.Abs(m_ItemContainers[i].transform.position.x - this.CenterPoint.transform.position.x) < Mathf.Abs(m_ItemContainers[m_SelectedIndex].transform.position.x - this.CenterPoint.transform.position.x))
                    {
                        m_SelectedIndex = i;
                    }
                }
            }
        }

        // On a change, both slots are turned into data indices by looking up their item ids.
        if (previousSelectedIndex != m_SelectedIndex)
        {
            if (previousSelectedIndex == -1)
            {
                // A previous value of -1 is treated as slot 0 when the previous data index is
                // worked out.
                previousSelectedIndex = 0;
            }

            ItemContainer newContainer = null;
            if (m_ItemContainers != null && m_ItemContainers.Count > 0)
            {
                newContainer = m_ItemContainers[m_SelectedIndex].GetComponent<ItemContainer>();
            }

            ItemContainer prevContainer = null;
            if (m_ItemContainers != null && m_ItemContainers.Count > 0)
            {

                prevContainer = m_ItemContainers[previousSelectedIndex].GetComponent<ItemContainer>();
            }

            if (newContainer != null)
            {
                m_CurrentDataItemIndex = m_ScrollData.GetIndex(newContainer.m_ItemId);
            }
            if (prevContainer != null)
            {
                m_PreviousDataItemIndex = m_ScrollData.GetIndex(prevContainer.m_ItemId);
            }
        }

        // Observers hear ITEM_SELECTED only when the selection actually moved; a random selection
        // sound plays when any are configured.
        if (previousSelectedIndex != m_SelectedIndex && m_SelectedIndex >= 0)
        {
            NotifyObservers(BaseItemController.eNotifyState.ITEM_SELECTED);

            if (m_SFXSelectionItems.Count > 0 && previousSelectedIndex >= 0)
            {
                PlayRandomSelectionSFX();
            }
        }
    }
    /// <summary>
    /// The order of steps matters: slots get their data first because padding, scrollability and
    /// layout read the containers' colliders and item ids; layout comes before the behaviour is
    /// initialized and its bounds reset; centering moves the containers, so offsets are recorded
    /// again afterwards and the selection is found last. With no data, only the containers are
    /// enabled.
    /// </summary>
    public override void InitContainers(int startItemIndex = 0, bool isSnapping = false)
    {
        this.EnableItemContainers(true);
        if (m_ScrollData != null && m_ScrollData.m_ComponentList.Count > 0)
        {
            // Resetting to -1 makes FindSelectedComponent treat the result as a new selection and
            // send ITEM_SELECTED.
            m_SelectedIndex = -1;

            this.UpdateAllContainerImages(startItemIndex);

            this.AssignPadding();
            this.DetectIsScrollable();

            // When everything fits, the free space is split into count + 1 equal gaps. Example:
            // clipping distance 20, colliders totalling 12 and 3 containers give (20 - 12) / 4 =
            // 2, which replaces what AssignPadding set.
            if (!this.IsScrollable && m_EvenlySpaceNonScrollable)
            {
                float dist = Vector3.Distance(m_BeginClippingPoint.position, m_EndClippingPoint.position);
                m_PaddingPerItem = (dist - GetTotalColliderSpace()) / (m_ItemContainers.Count + 1);
            }

            AdjustItemContainerPosition();

            // Init behaviour 
            if (m_ScrollBehaviour != null)
            {
                m_ScrollBehaviour.Initialize(this);
                m_ScrollBehaviour.ResetBounds();
            }
            CenterItemContainers(startItemIndex);

            ResetScrollItemContainerOffset();
            FindSelectedComponent();
        }
    }
    /// <summary>
    /// Fills every slot's reference index and refreshes its image, starting from startItemIndex.
    /// </summary>
    public override void UpdateAllContainerImages(int startItemIndex)
    {
        // Calc where to start to update if think about the size of the scroll data 
        int dataIndex = 0;
        int index = 0;
        // In a non-loopable list, fewer remaining items than slots moves the start back so the
        // last slot shows the last item. Example: 10 items, 4 containers, start 8 gives 10 - 8 = 2
        // < 4, so the start becomes 6 and the slots show 6, 7, 8, 9.
        if (IsLoopable == false && (m_ScrollData.m_ComponentList.Count - startItemIndex) < m_ItemContainers.Count)
        {
            dataIndex = m_ScrollData.m_ComponentList.Count - m_ItemContainers.Count;
        }
        else if (IsLoopable == true || startItemIndex < m_ScrollData.m_ComponentList.Count)
        {
            dataIndex = startItemIndex;
        }
        for (int i = 0; i < m_ItemContainers.Count; ++i)
        {
            index = dataIndex + i;
            if (index >= m_ScrollData.m_ComponentList.Count)
            {
                // Wraps past the end; a loopable list with 10 items and start 8 gives 8, 9, 0, 1
                // for 4 containers.
                index %= m_ScrollData.m_ComponentList.Count;
            }
            m_ScrollItemReferenceIndex[i] = index;

            // Update container image 
            UpdateContainerImage(i);
        }
    }
    public override void UpdateContainerImage(int index)
    {
        // Returns early when there is no data or mapping, or when the slot's data index lies
        // beyond the data list.
        if (m_ScrollData == null || m_ScrollData.m_ComponentList == null || m_ScrollData.m_ComponentList.Count == 0
            || m_ScrollItemReferenceIndex == null || m_ScrollItemReferenceIndex.Length == 0
            || m_ScrollData.m_ComponentList.Count <= m_ScrollItemReferenceIndex[index])
        {
            return;
        }

        ItemContainer itemContainer = m_ItemContainers[index].GetComponent<ItemContainer>();
        // The container is set up, its data swapped in and updated in this order; with fixed
        // spacing its collider is then fitted to the item.
        itemContainer.AssignItemAsScrollDataItemChild();
        ScrollDataItem scrollDataItem = m_ScrollData.m_ComponentList[m_ScrollItemReferenceIndex[index]].GetComponent<ScrollDataItem>();
        SwapItemContainerData(m_ItemContainers[index], itemContainer, scrollDataItem);
        UpdateItemContainerData(itemContainer, scrollDataItem);
        if (UseFixedSpacing)
        {
            AdjustItemObjectsColliderSize(m_ItemContainers[index], scrollDataItem);
        }
    }


    // Protected functions 
    protected override void Initialize(bool force = false)
    {
        // Runs once unless forced. The arrays are sized after base.Initialize so they match the
        // container count at that point.
        if (!m_IsInitialized || force)
        {
            base.Initialize(force);
            InitBehaviour();
            m_ScrollItemContainersOffset = new Vector3[m_ItemContainers.Count];
            m_ScrollItemReferenceIndex = new int[m_ItemContainers.Count];
            // Degrees are converted to radians before the tangent; 30 degrees gives about 0.577.
            m_MaxScrollableAngleRatio = Mathf.Tan(m_MaxScrollableAngleInDegrees * Mathf.PI / 180.0f);
        }
    }
    protected override void OnItemContainerTouchStart(ItemContainer itemContainer)
    {
        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.OnItemContainerTouchStart(itemContainer);
        }
    }
    protected override void OnItemContainerTouchMoved(ItemContainer itemContainer)
    {
        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.OnItemContainerTouchMoved(itemContainer);
        }
    }
    protected override void OnItemContainerTouchEnd(ItemContainer itemContainer)
    {
        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.OnItemContainerTouchEnd(itemContainer);
        }
    }
    /// <summary>
    /// Content counts as scrollable only when its length is strictly greater than the clipping
    /// distance; without a behaviour nothing is stored.
    /// </summary>
    protected virtual void DetectIsScrollable()
    {
        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.IsScrollable = CalculateScrollerDistance() > Vector3.Distance(m_BeginClippingPoint.position, m_EndClippingPoint.position);
        }
    }
    /// <summary>
    /// Sums the scroll-axis collider sizes of containers whose data item, found by the container's
    /// item id, has ShowInTray set.
    /// </summary>
    protected virtual float GetTotalColliderSpace()
    {
        float sumColliderSpace = 0.0f;
        for (int i = 0; i < m_ItemContainers.Count; ++i)
        {
            ItemContainer itemContainer = m_ItemContainers[i].GetComponent<ItemContainer>();
            ScrollDataItem scrollDataItem = m_ScrollData.GetScrollDataItemItemByItemId(itemContainer.m_ItemId);

            if (scrollDataItem.ShowInTray)
            {
                sumColliderSpace += (IsVertical ? m_ItemContainers[i].GetComponent<Collider>().bounds.size.y : m_ItemContainers[i].GetComponent<Collider>().bounds.size.x);
            }
        }
        return sumColliderSpace;
    }
    /// <summary>
    /// STANDARD, MOMENTUM and ONESLIDE each create a fresh instance and discard the previous
    /// behaviour. CUSTOM only re-initializes the assigned behaviour and leaves m_ScrollBehaviour
    /// null when none was assigned.
    /// </summary>
    protected virtual void InitBehaviour()
    {
        switch (m_ScrollBehaviourType)
        {
            case eScrollBehaviour.STANDARD:
                m_ScrollBehaviour = new ScrollBehaviour(this);
                break;
            case eScrollBehaviour.MOMENTUM:
                m_ScrollBehaviour = new MomentumScrollBehaviour(this);
                break;
            case eScrollBehaviour.ONESLIDE:
                m_ScrollBehaviour = new OneSlideScrollBehaviour(this);
                break;
            case eScrollBehaviour.CUSTOM:
                if (m_ScrollBehaviour != null)
                {
                    m_ScrollBehaviour.Initialize(this);
                }
                break;
        }
    }
    /// <summary>
    /// Moves the whole list through the behaviour so the start item ends up in place; it relies on
    /// offsets recorded by AdjustItemContainerPosition.
    /// </summary>
    protected virtual void CenterItemContainers(int startingIndex)
    {
        // Get item container index 
        int itemContainerIndex = GetItemContainerIndex(startingIndex);

        // Adjust till beginning of clipping panel
        if (FirstItemAtBegin == false)
        {
            Vector3 adjustBeginWhiteSpace = CenterPoint.position;
            Vector3 adjustTranslation = adjustBeginWhiteSpace - m_ScrollItemContainersOffset[itemContainerIndex];

            if (m_ScrollBehaviour != null)
            {
                if (IsVertical)
                {
                    // Vertically a negative translation moves downwards; horizontally a negative
                    // one moves "upwards", matching GetTopIndex treating the smallest x as the
                    // top.
                    if (adjustTranslation.y < 0)
                    {
                        m_ScrollBehaviour.MoveDownwards(new Vector3(IsVertical ? 0.0f : adjustTranslation.x, IsVertical ? adjustTranslation.y : 0.0f, 0.0f));
                    }
                    else
                    {
                        m_ScrollBehaviour.MoveUpwards(new Vector3(IsVertical ? 0.0f : adjustTranslation.x, IsVertical ? adjustTranslation.y : 0.0f, 0.0f));
                    }
                }
                else
                {
                    if (adjustTranslation.x < 0)
                    {
                        m_ScrollBehaviour.MoveUpwards(new Vector3(IsVertical ? 0.0f : adjustTranslation.x, IsVertical ? adjustTranslation.y : 0.0f, 0.0f));
                    }
                    else
                    {
                        m_ScrollBehaviour.MoveDownwards(new Vector3(IsVertical ? 0.0f : adjustTranslation.x, IsVertical ? adjustTranslation.y : 0.0f, 0.0f));
                    }
                }
            }
        }
        else if ((m_ScrollData.m_ComponentList.Count - startingIndex) < m_ItemContainers.Count)
        {
            float offset = m_PaddingPerItem + (!IsVertical ? m_ItemContainers[itemContainerIndex].GetComponent<Collider>().bounds.extents.x : m_ItemContainers[itemContainerIndex].GetComponent<Collider>().bounds.extents.y);
            if (m_ScrollBehaviour != null)
            {
                m_ScrollBehaviour.MoveUpwards(new Vector3(!IsVertical ? (m_BeginClippingPoint.position.x - m_ItemContainers[itemContainerIndex].transform.position.x) + offset : 0.0f, IsVertical ? (m_BeginClippingPoint.position.y - m_ItemContainers[itemContainerIndex].transform.position.y) - offset : 0.0f, 0.0f));
            }
        }

        // Clears the behaviour's scroll state after these programmatic moves.
        if (m_ScrollBehaviour != null)
        {
            m_ScrollBehaviour.ResetScrollState();
        }
    }
    /// <summary>
    /// Counts data items with ShowInTray, not containers.
    /// </summary>
    protected uint GetVisibleCount()
    {
        uint sizeOfShownComponents = 0;
        foreach (ScrollDataItem scrollDataItem in m_ScrollData.m_ComponentList)
        {
            if (scrollDataItem.ShowInTray)
            {
                ++sizeOfShownComponents;
            }
        }
        return sizeOfShownComponents;
    }
    /// <summary>
    /// Without fixed spacing, the free space is divided by the visible count. Example: clipping
    /// distance 20, colliders totalling 12 and 4 visible items give 2 per item. With fixed spacing,
    /// FixedPadding is used directly.
    /// </summary>
    protected virtual void AssignPadding()
    {
        float containerCenterDistance = Vector3.Distance(m_BeginClippingPoint.position, m_EndClippingPoint.position);

        if (!UseFixedSpacing)
        {
            m_PaddingPerItem = ((float)containerCenterDistance - GetTotalColliderSpace()) / GetVisibleCount();
        }
        else
        {
            m_PaddingPerItem = FixedPadding;
        }
    }
    protected override void AdjustContainerSize(int newNbItemContainerAmount)
    {
        // When the count changes, both arrays are reallocated and start zeroed; they stay that way
        // until InitContainers fills them again. An equal count changes nothing.
        if (newNbItemContainerAmount < m_ItemContainers.Count)
        {
            ReduceContainerSize(newNbItemContainerAmount);

            m_ScrollItemContainersOffset = new Vector3[m_ItemContainers.Count];
            m_ScrollItemReferenceIndex = new int[m_ItemContainers.Count];
        }
        else if (newNbItemContainerAmount > m_ItemContainers.Count)
        {
            IncreaseContainerSize(newNbItemContainerAmount);

            m_ScrollItemContainersOffset = new Vector3[m_ItemContainers.Count];
            m_ScrollItemReferenceIndex = new int[m_ItemContainers.Count];
        }
    }
    /// <summary>
    /// Places containers edge to edge from the begin clipping point, downward when vertical and
    /// rightward when horizontal, with one padding before each container, the first included.
    /// </summary>
    protected override void AdjustItemContainerPosition()
    {
        // Container position 
        GameObject previousItemContainer = null;
        Vector3 previousItemPosition = Vector3.zero;
        Vector3 previousContainerCenter = Vector3.zero;
        Vector3 previousContainerExtents = Vector3.zero;

        for (int i = 0; i < m_ItemContainers.Count; ++i)
        {
            // The first container is measured from the begin clipping point, which has no extent;
            // later ones are measured from the previous container's collider.
            if (i == 0)
            {
                previousContainerCenter = m_BeginClippingPoint.position;
                previousContainerExtents = Vector3.zero;
            }
            else
            {
                previousContainerCenter = previousItemContainer.GetComponent<Collider>().bounds.center;
                previousContainerExtents = previousItemContainer.GetComponent<Collider>().bounds.extents;
            }

            previousItemPosition = m_ItemContainers[i].transform.position;
            float distFromContainerCenter = 0.0f;

            if (this.IsVertical)
            {
                // distFromContainerCenter corrects for a pivot that is not at the collider center,
                // so colliders rather than pivots are spaced.
                distFromContainerCenter = m_ItemContainers[i].transform.position.y - m_ItemContainers[i].GetComponent<Collider>().bounds.center.y;
                previousItemPosition.y = previousContainerCenter.y - m_ItemContainers[i].GetComponent<Collider>().bounds.extents.y - previousContainerExtents.y - m_PaddingPerItem + distFromContainerCenter;
            }
            else
            {
                distFromContainerCenter = m_ItemContainers[i].transform.position.x - m_ItemContainers[i].GetComponent<Collider>().bounds.center.x;
                // Example: begin x 0, first collider extents 1, padding 0.5 and a centered pivot
                // give x = 0 + 1 + 0 + 0.5 = 1.5. A next container with extents 1 lands at 1.5 + 1
                // + 1 + 0.5 = 4.
                previousItemPosition.x = previousContainerCenter.x + m_ItemContainers[i].GetComponent<Collider>().bounds.extents.x + previousContainerExtents.x + m_PaddingPerItem + distFromContainerCenter;
            }

            m_ItemContainers[i].transform.position = previousItemPosition;

            // Adjust alignment and adjust for center alignment  
            float offset = GetScrollItemContainerAdjustment(m_ItemContainers[i]);

            // Across the scroll axis, the local position is set from the pivot-to-collider-center
            // distance plus the alignment offset.
            if (IsVertical)
            {
                previousItemPosition = m_ItemContainers[i].transform.localPosition;
                previousItemPosition.x = m_ItemContainers[i].transform.position.x - m_ItemContainers[i].GetComponent<Collider>().bounds.center.x;
                previousItemPosition.x += offset;
            }
            else
            {
                previousItemPosition = m_ItemContainers[i].transform.localPosition;
                previousItemPosition.y = m_ItemContainers[i].transform.position.y - m_ItemContainers[i].GetComponent<Collider>().bounds.center.y;
                previousItemPosition.y += offset;
            }

            m_ItemContainers[i].transform.localPosition = previousItemPosition;
            previousItemContainer = m_ItemContainers[i];

            // Record offset 
            m_ScrollItemContainersOffset[i] = m_ItemContainers[i].transform.position;
        }
    }
    /// <summary>
    /// Re-records only the scroll-axis component after centering; the other components keep their
    /// layout values, and null slots keep their old entries.
    /// </summary>
    protected virtual void ResetScrollItemContainerOffset()
    {
        for (int i = 0; i < m_ItemContainers.Count; ++i)
        {
            if (m_ItemContainers[i] != null)
            {
                if (IsVertical)
                {
                    m_ScrollItemContainersOffset[i].y = m_ItemContainers[i].transform.position.y;
                }
                else
                {
                    m_ScrollItemContainersOffset[i].x = m_ItemContainers[i].transform.position.x;
                }
            }
        }
    }
}
