/*
 * Moves a ScrollItemController's item containers along one axis, vertical or horizontal, in
 * response to drags and to timed automatic scrolling. It recycles containers that leave the
 * visible area, so a fixed set of containers can show a longer data list. Touch callbacks record a
 * drag position and each container's offset from it. MoveUpwards and MoveDownwards then place
 * every container at the new position plus its offset, recycle containers past a clipping point
 * and, for non-loopable lists, clamp at the first and last data items. Update calls Scroll each
 * frame while scrolling, advancing that same drag position by velocity, and CheckScrollEnd stops
 * once the target item reaches the center point.
 */
using UnityEngine;

public class ScrollBehaviour
{
    #region Variables

    /// <summary>
    /// Controller whose containers, offsets, reference indices, clipping points and observers the
    /// methods here read and write.
    /// </summary>
    protected ScrollItemController m_ScrollItemController;
    protected Vector3 m_ScrollStartPosition = Vector3.zero;
    /// <summary>
    /// Time of the latest drag sample; each new sample shifts the previous position and time into
    /// the start fields before replacing them.
    /// </summary>
    protected float m_PreviousTime;
    protected float m_ScrollStartTime;
    /// <summary>
    /// Drag position that the entries of ScrollItemContainersOffset are measured from: a container
    /// sits at this position plus its offset on the scroll axis. Drags replace it and Scroll
    /// advances it, so automatic scrolling reuses the drag path.
    /// </summary>
    protected Vector3 m_PreviousPosition;
    /// <summary>
    /// Starting value only; the constructor overwrites it from the controller.
    /// </summary>
    protected float m_ScrollVelocity = 1136;
    /// <summary>
    /// Sign of automatic travel. Vertical: +1 raises y and goes through MoveUpwards. Horizontal: +1
    /// raises x and goes through MoveDownwards, so the same sign means opposite Move calls on the
    /// two axes.
    /// </summary>
    protected float m_ScrollDirectionModifier = -1;
    protected bool m_IsScrolling = false;
    /// <summary>
    /// Set when a move repositions the containers and cleared by ResetScrollState;
    /// OnScrollTouchMoved notifies observers only while it is set.
    /// </summary>
    protected bool m_IsScrollControllerMoved = false;
    /// <summary>
    /// Guards Initialize so its body runs only once.
    /// </summary>
    protected bool m_IsInitialized = false;
    protected bool m_IsScrollable = true;

    /// <summary>
    /// Indices into ItemContainers, not data indices. The top container is the next one recycled
    /// when moving upwards, the bottom one the next when moving downwards, and each recycle shifts
    /// both. The constructor leaves them at zero until Initialize or ResetBounds sets them.
    /// </summary>
    protected int m_TopIndex;
    protected int m_BottomIndex;
    protected bool m_ItemContainerTouched;
    protected bool m_IsItemContainerDragged;
    /// <summary>
    /// Set by ScrollLoop; while set, CheckScrollEnd skips its target test.
    /// </summary>
    protected bool m_IsScrollLooping;
    protected bool m_IsWithinDragAngle;

    /// <summary>
    /// Speed for the animated snap after a drag; zero means the snap happens at once on release.
    /// </summary>
    protected float m_SnapSpeed;
    /// <summary>
    /// While set, reaching the target index does not stop scrolling; CheckScrollEnd clears it once
    /// a different index is selected, so the next arrival at the target stops.
    /// </summary>
    protected bool m_IgnoreScrollOnIndex;

    /// <summary>
    /// Speed of automatic scrolling; Displacement uses its magnitude, and the sign comes from
    /// m_ScrollDirectionModifier.
    /// </summary>
    protected float m_CurrentVelocity;
    /// <summary>
    /// Data index, not container index, that ScrollTo is heading for.
    /// </summary>
    protected int m_ScrollingToIndex;

    /// <summary>
    /// When set, Update skips frames while the PauseManager reports a pause.
    /// </summary>
    protected bool m_IsHandlingPauseManager;
    #endregion

    #region Properties

    public bool IsScrolling
    {
        get
        {
            return m_IsScrolling;
        }
    }

    public bool IsScrollControllerMoved
    {
        get
        {
            return m_IsScrollControllerMoved;
        }
    }

    public bool IsInitialized
    {
        get
        {
            return m_IsInitialized;
        }
    }

    public float ScrollVelocity
    {
        set
        {
            m_ScrollVelocity = value;
        }
        get
        {
            return m_ScrollVelocity;
        }
    }

    public int TopIndex
    {
        get
        {
            return m_TopIndex;
        }
    }

    public int BottomIndex
    {
        get
        {
            return m_BottomIndex;
        }
    }

    public bool IsItemContainerTouched
    {
        get
        {
            return m_ItemContainerTouched;
        }
    }

    public bool IsItemContainerDragged
    {
        get
        {
            return m_IsItemContainerDragged;
        }
    }

    public bool IsScrollLooping
    {
        get
        {
            return m_IsScrollLooping;
        }
    }

    public bool IsWinthinDragAngle
    {
        get
        {
            return m_IsWithinDragAngle;
        }
    }

    public float SnapSpeed
    {
        set
        {
            // Negative speeds clamp to zero, which OnScrollTouchEnd treats as snapping at once.
            m_SnapSpeed = value >= 0 ? value : 0;
        }
        get
        {
            return m_SnapSpeed;
        }
    }

    public virtual bool IsScrollable
    {
        set
        {
            m_IsScrollable = value;
        }
        get
        {
            return m_IsScrollable;
        }
    }

    public bool IsHandlingPauseManager
    {
        get
        {
            return m_IsHandlingPauseManager;
        }
        set
        {
            m_IsHandlingPauseManager = value;
        }
    }

    public int ScrollToIndex
    {
        get
        {
            return m_ScrollingToIndex;
        }
    }

    public float CurrentVelocity
    {
        get
        {
            return m_CurrentVelocity;
        }
    }

    public int ScrollDirection
    {
        get
        {
            // Returns +1 or -1, the only values ScrollTo, ScrollLoop and CheckScrollDirection
            // assign, starting from -1.
            return (int)m_ScrollDirectionModifier;
        }
    }

    public virtual float Displacement
    {
        get
        {
            // Distance for one frame, signed by direction. Example: velocity 1136 with
            // Time.deltaTime 0.02 gives 22.72 units. Mathf.Abs makes a negative velocity behave
            // like a positive one.
            return m_ScrollDirectionModifier * Mathf.Abs(m_CurrentVelocity) * Time.deltaTime;
        }
    }

    #endregion

    #region Destructor

    /// <summary>
    /// Finalizer; drops the controller reference when the object is collected.
    /// </summary>
    ~ScrollBehaviour()
    {
        m_ScrollItemController = null;
    }

    #endregion

    #region Base

    /// <summary>
    /// Copies velocity and snap speed from the controller; going through the SnapSpeed setter
    /// clamps a negative snap speed to zero.
    /// </summary>
    public ScrollBehaviour(ScrollItemController scrollCtrl)
    {
        m_ScrollItemController = scrollCtrl;
        ScrollVelocity = scrollCtrl.ScrollVelocity;
        m_CurrentVelocity = ScrollVelocity;
        SnapSpeed = scrollCtrl.SnapSpeed;
    }

    #endregion

    #region Scroll Event Methods

    /// <summary>
    /// Starts a drag. It clears scroll state, which also halts any automatic scroll on the next
    /// Update. It takes the drag position as the new base and re-derives each container's offset
    /// from it, so later moves carry the containers with the finger without a jump. Returns
    /// IsScrollable so the caller learns whether dragging is allowed.
    /// </summary>
    public virtual bool OnScrollTouchStart(ScrollTouchController scrollTouchCtrl)
    {
        ResetScrollState();

        m_PreviousPosition = scrollTouchCtrl.DragPositionOffSet;
        for (int i = 0; i < m_ScrollItemController.ItemContainers.Count; i++)
        {
            // Null containers are skipped and keep their old offset.
            if (m_ScrollItemController.ItemContainers[i] != null)
            {
                if (m_ScrollItemController.IsVertical)
                {
                    // Only the scroll-axis component of the offset is rewritten; the other axis
                    // keeps its old value.
                    m_ScrollItemController.ScrollItemContainersOffset[i].y = m_ScrollItemController.ItemContainers[i].transform.position.y - m_PreviousPosition.y;
                }
                else
                {
                    m_ScrollItemController.ScrollItemContainersOffset[i].x = m_ScrollItemController.ItemContainers[i].transform.position.x - m_PreviousPosition.x;
                }
            }
        }

        m_PreviousTime = Time.time;
        // The touch start also becomes the first start sample, so start and previous agree until
        // the first move.
        m_ScrollStartPosition = m_PreviousPosition;
        m_ScrollStartTime = m_PreviousTime;
        m_ScrollItemController.NotifyObservers(scrollTouchCtrl);

        return IsScrollable;
    }

    /// <summary>
    /// Handles one drag sample. If scrolling is allowed, the touch has not failed and the movement
    /// passes the angle test along the scroll axis, it calls MoveUpwards or MoveDownwards with the
    /// new drag position. In every case it then advances the samples and refreshes the selected
    /// component. It notifies observers only if something has moved during this drag.
    /// </summary>
    public virtual void OnScrollTouchMoved(ScrollTouchController scrollTouchCtrl)
    {
        Vector3 currentPosition = scrollTouchCtrl.DragPositionOffSet;

        // Cleared each sample, so it is true only when this sample passed the angle test and led
        // to a Move call.
        m_IsWithinDragAngle = false;
        if (IsScrollable)
        {
            if (scrollTouchCtrl.TouchSubState != ScrollTouchController.TouchSubStates.TouchFail)
            {
                float deltaX = currentPosition.x - m_PreviousPosition.x;
                float deltaY = currentPosition.y - m_PreviousPosition.y;

                if (m_ScrollItemController.IsVertical)
                {
                    // Cross-axis movement over scroll-axis movement; for example deltaX 1 and
                    // deltaY 4 give 0.25, accepted when below MaxScrollableAngleRatio. With deltaY
                    // zero the float division gives infinity, or NaN when both are zero, and
                    // either fails the test, so no move happens.
                    float ratio = Mathf.Abs(deltaX / deltaY);
                    if (ratio < m_ScrollItemController.MaxScrollableAngleRatio)
                    {
                        // Vertical: rising y counts as upwards.
                        if (currentPosition.y > m_PreviousPosition.y)
                        {
                            m_IsWithinDragAngle = true;
                            MoveUpwards(currentPosition);
                        }
                        else if (currentPosition.y < m_PreviousPosition.y)
                        {
                            m_IsWithinDragAngle = true;
                            MoveDownwards(currentPosition);
                        }
                    }
                }
                else
                {
                    // The vertical test with the axes swapped.
                    float ratio = Mathf.Abs(deltaY / deltaX);
                    if (ratio < m_ScrollItemController.MaxScrollableAngleRatio)
                    {
                        // Horizontal: falling x counts as upwards, matching Scroll's mapping for a
                        // negative modifier.
                        if (currentPosition.x < m_PreviousPosition.x)
                        {
                            m_IsWithinDragAngle = true;
                            MoveUpwards(currentPosition);
                        }
                        else if (currentPosition.x > m_PreviousPosition.x)
                        {
                            m_IsWithinDragAngle = true;
                            MoveDownwards(currentPosition);
                        }
                    }
                }
            }
        }
        // The previous sample moves into the start fields before the current one replaces it, so
        // the two pairs always hold the last two samples.
        m_ScrollStartPosition = m_PreviousPosition;
        m_ScrollStartTime = m_PreviousTime;
        m_PreviousPosition = currentPosition;
        m_PreviousTime = Time.time;
        m_ScrollItemController.FindSelectedComponent();
        if (m_IsScrollControllerMoved)
        {
            m_ScrollItemController.NotifyObservers(scrollTouchCtrl);
        }
    }

    /// <summary>
    /// Ends a drag and notifies observers. With a positive SnapSpeed and SnapItems on, it starts an
    /// animated ScrollTo toward the data index of the selected container, taking the shorter way
    /// round. Otherwise it finishes at once, and that path snaps instantly when SnapItems is on.
    /// </summary>
    public virtual void OnScrollTouchEnd(ScrollTouchController scrollTouchCtrl)
    {
        m_ScrollItemController.NotifyObservers(scrollTouchCtrl);
        if (SnapSpeed > 0 && m_ScrollItemController.SnapItems)
        {
            ScrollTo(SnapSpeed, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex], true, false);
        }
        else
        {
            OnScrollFinished();
        }
    }

    #endregion

    #region Framework Methods

    /// <summary>
    /// One-time setup; a second call is ignored, even with a different controller. It clears state
    /// and reads the top and bottom container indices from the controller.
    /// </summary>
    public virtual void Initialize(ScrollItemController scrollItemController)
    {
        if (!m_IsInitialized)
        {
            m_IsInitialized = true;
            m_ScrollItemController = scrollItemController;

            ResetScrollState();
            m_TopIndex = m_ScrollItemController.GetTopIndex();
            m_BottomIndex = m_ScrollItemController.GetBottomIndex();
        }
    }

    /// <summary>
    /// Per-frame driver for automatic scrolling only; drags move containers from the touch
    /// callbacks instead.
    /// </summary>
    public virtual void Update()
    {
        // IsInstanceNull is checked first, so a missing PauseManager does not block scrolling.
        if (m_IsHandlingPauseManager && !PauseManager.IsInstanceNull && PauseManager.Instance.IsPaused)
            { return; }

        if (m_IsScrolling) { Scroll(); }
    }

    #endregion

    #region Public Framework Methods

    /// <summary>
    /// Clears touch and scroll flags; clearing m_IsScrolling stops automatic scrolling on the next
    /// Update. The direction, target index and positions are kept.
    /// </summary>
    public virtual void ResetScrollState()
    {
        m_ItemContainerTouched = false;
        m_IsScrollControllerMoved = false;
        m_IsScrolling = false;
        m_IsItemContainerDragged = false;
        m_IsScrollLooping = false;

        m_IgnoreScrollOnIndex = false;
    }

    /// <summary>
    /// Replaces the drag base without touching the stored container offsets, so the next move
    /// places containers relative to this value. The default is the zero vector, and the Vector2
    /// becomes a Vector3 with z 0.
    /// </summary>
    public virtual void ResetScrollPreviousPosition(Vector2 position = new Vector2())
    {
        m_PreviousPosition = position;
    }

    /// <summary>
    /// Starts an automatic scroll toward a data index. Out-of-range indices wrap for loopable lists
    /// and clamp otherwise: with 5 items, -1 becomes 4 or 0, and 7 becomes 0 or 4.
    /// CheckScrollDirection then picks the direction and may stop at once if the target is already
    /// centered, in which case SCROLL_STARTED is not sent. ignoreCurrentIndex keeps the scroll
    /// going while the target is still selected, so it has to leave the target and come back before
    /// it stops.
    /// </summary>
    public virtual void ScrollTo(float velocity, int index, bool scrollToClosest = true, bool ignoreCurrentIndex = false)
    {
        if (IsScrollable)
        {
            if (index < 0)
            {
                index = m_ScrollItemController.IsLoopable ? m_ScrollItemController.ScrollData.m_ComponentList.Count - 1 : 0;
            }
            else if (index >= m_ScrollItemController.ScrollData.m_ComponentList.Count)
            {
                index = m_ScrollItemController.IsLoopable ? 0 : m_ScrollItemController.ScrollData.m_ComponentList.Count - 1;
            }

            // Set before CheckScrollDirection, which may clear it again when nothing needs to
            // move.
            m_IsScrolling = true;
            m_IsScrollLooping = false;
            m_ScrollingToIndex = index;
            m_CurrentVelocity = velocity;
            m_IgnoreScrollOnIndex = ignoreCurrentIndex;

            CheckScrollDirection(scrollToClosest);

            if (m_IsScrolling)
            {
                m_ScrollItemController.NotifyObservers(BaseItemController.eNotifyState.SCROLL_STARTED);
            }
        }
    }

    /// <summary>
    /// Starts endless automatic scrolling in one direction; CheckScrollEnd skips its target test
    /// while looping. It runs until StopScroll, a new touch, a ScrollTo or an end clamp on a
    /// non-loopable list. Upward maps to +1 vertically and -1 horizontally, and Scroll sends both
    /// to MoveUpwards.
    /// </summary>
    public virtual void ScrollLoop(float velocity, bool upward)
    {
        m_IsScrollLooping = true;
        m_IsScrolling = true;
        // The sign of velocity is dropped; direction comes only from upward.
        m_CurrentVelocity = Mathf.Abs(velocity);
        if (m_ScrollItemController.IsVertical)
        {
            m_ScrollDirectionModifier = (upward) ? 1 : -1;
        }
        else
        {
            m_ScrollDirectionModifier = (upward) ? -1 : 1;
        }
    }

    public virtual void OnItemContainerTouchStart(ItemContainer itemContainer)
    {
        // Container touches are only flagged and forwarded to observers; nothing moves here.
        m_ItemContainerTouched = true;
        m_ScrollItemController.NotifyObservers(itemContainer);
    }

    public virtual void OnItemContainerTouchMoved(ItemContainer itemContainer)
    {
        // Stays true for the rest of the touch, until OnItemContainerTouchEnd or ResetScrollState
        // clears it.
        if (itemContainer.TouchSubState == ItemContainer.TouchSubStates.TouchDrag)
        {
            m_IsItemContainerDragged = true;
        }

        m_ScrollItemController.NotifyObservers(itemContainer);
    }

    public virtual void OnItemContainerTouchEnd(ItemContainer itemContainer)
    {
        m_ItemContainerTouched = false;
        m_IsItemContainerDragged = false;
        m_ScrollItemController.NotifyObservers(itemContainer);
    }

    /// <summary>
    /// Moves all containers to positionOffset plus their offsets, then recycles containers that
    /// went past the begin clipping point. CanMove is checked before and after the move. The first
    /// check refuses to move past an end already reached, and the second catches a move that
    /// overshot it. On either failure, CanMove pulls the list back to the limit and scroll state is
    /// reset, which ends automatic scrolling. Returns whether the move stayed in bounds.
    /// </summary>
    public virtual bool MoveUpwards(Vector3 positionOffset)
    {
        if (!CanMove(positionOffset, true))
        {
            ResetScrollState();
            return false;
        }

        MoveItemContainersByPositionOffset(positionOffset);
        SwitchItemContainers(positionOffset, true);

        if (!CanMove(positionOffset, true))
        {
            ResetScrollState();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirror of MoveUpwards for the other direction. It recycles containers past the end clipping
    /// point and clamps when the first data item reaches its limit.
    /// </summary>
    public virtual bool MoveDownwards(Vector3 positionOffset)
    {
        if (!CanMove(positionOffset, false))
        {
            ResetScrollState();
            return false;
        }

        MoveItemContainersByPositionOffset(positionOffset);
        SwitchItemContainers(positionOffset, false);

        if (!CanMove(positionOffset, false))
        {
            ResetScrollState();
            return false;
        }

        return true;
    }

    public virtual void StopScroll()
    {
        // The finish path snaps if enabled and sends SCROLL_FINISHED before state is cleared.
        OnScrollFinished();
        ResetScrollState();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Places each non-null container at positionOffset plus its stored offset on the scroll axis,
    /// leaving its other coordinates unchanged. Example: offset y -2 and positionOffset y 5 put the
    /// container at y 3.
    /// </summary>
    protected virtual void MoveItemContainersByPositionOffset(Vector3 positionOffset)
    {
        m_IsScrollControllerMoved = true;
        for (int i = 0; i < m_ScrollItemController.ItemContainers.Count; i++)
        {
            if (m_ScrollItemController.ItemContainers[i] != null)
            {
                Vector3 tmp = m_ScrollItemController.ItemContainers[i].transform.position;

                if (m_ScrollItemController.IsVertical)
                {
                    tmp.y = positionOffset.y + m_ScrollItemController.ScrollItemContainersOffset[i].y;
                }
                else
                {
                    tmp.x = positionOffset.x + m_ScrollItemController.ScrollItemContainersOffset[i].x;
                }

                m_ScrollItemController.ItemContainers[i].transform.position = tmp;
            }
        }
    }

    /// <summary>
    /// One automatic-scroll step. It advances the drag base by Displacement on the scroll axis,
    /// moves the containers through the same path a drag uses, then checks whether to stop.
    /// </summary>
    protected virtual void Scroll()
    {
        if (m_ScrollItemController.IsVertical)
        {
            m_PreviousPosition.y += Displacement;

            if (m_ScrollDirectionModifier > 0)
            {
                MoveUpwards(m_PreviousPosition);
            }
            else if (m_ScrollDirectionModifier < 0)
            {
                MoveDownwards(m_PreviousPosition);
            }
        }
        else
        {
            // Horizontal signs are reversed relative to vertical: a positive modifier raises x and
            // counts as downwards.
            m_PreviousPosition.x += Displacement;

            if (m_ScrollDirectionModifier > 0)
            {
                MoveDownwards(m_PreviousPosition);
            }
            else if (m_ScrollDirectionModifier < 0)
            {
                MoveUpwards(m_PreviousPosition);
            }
        }

        // Runs even when a Move call failed and reset state, so an end clamp finishes the scroll
        // through OnScrollFinished.
        CheckScrollEnd();
    }

    /// <summary>
    /// Snaps the selected item to the center when SnapItems is on, clears state and tells observers
    /// the scroll finished. A drag release without animated snapping also comes here.
    /// </summary>
    protected virtual void OnScrollFinished()
    {
        if (m_ScrollItemController.SnapItems)
        {
            SnapToSelectedComponent();
        }

        ResetScrollState();
        m_ScrollItemController.NotifyObservers(BaseItemController.eNotifyState.SCROLL_FINISHED);
    }

    /// <summary>
    /// Decides whether automatic scrolling stops this frame. When not looping and the selected
    /// container shows the target index, it stops once that container reaches or passes CenterPoint
    /// in the direction of travel, unless m_IgnoreScrollOnIndex is set. A stop caused by a failed
    /// move also reaches OnScrollFinished, because the failed move already cleared m_IsScrolling.
    /// </summary>
    protected virtual void CheckScrollEnd()
    {
        if (!m_IsScrollLooping)
        {
            if (m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] == m_ScrollingToIndex)
            {
                if (m_ScrollItemController.IsVertical)
                {
                    if (m_ScrollDirectionModifier > 0)
                    {
                        // Vertical upward travel: stop when the selected container's y reaches the
                        // center from below.
                        if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.y >= m_ScrollItemController.CenterPoint.position.y)
                        {
                            m_IsScrolling = m_IgnoreScrollOnIndex;
                        }
                    }

                    if (m_ScrollDirectionModifier < 0)
                    {
                        if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.y <= m_ScrollItemController.CenterPoint.transform.position.y)
                        {
                            m_IsScrolling = m_IgnoreScrollOnIndex;
                        }
                    }
                }
                else
                {
                    if (m_ScrollDirectionModifier > 0)
                    {
                        // Horizontal positive modifier: x is rising, so stop once x reaches the
                        // center.
                        if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.x >= m_ScrollItemController.CenterPoint.transform.position.x)
                        {
                            m_IsScrolling = m_IgnoreScrollOnIndex;
                        }
                    }

                    if (m_ScrollDirectionModifier < 0)
                    {
                        if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.x <= m_ScrollItemController.CenterPoint.position.x)
                        {
                            m_IsScrolling = m_IgnoreScrollOnIndex;
                        }
                    }
                }
            }
            else
            {
                // Leaving the target clears the ignore flag, so the scroll can stop the next time
                // it arrives.
                m_IgnoreScrollOnIndex = false;
            }
        }

        m_ScrollItemController.FindSelectedComponent();

        if (!m_IsScrolling)
        {
            OnScrollFinished();
        }
    }

    /// <summary>
    /// Sets m_ScrollDirectionModifier for ScrollTo from the selected data index and the target.
    /// Non-loopable lists go straight toward the target. Loopable lists either always take the
    /// upward way or, with scrollToClosest, take the shorter way round. When the target is already
    /// selected, direction comes from which side of CenterPoint the container is on. An exactly
    /// centered container stops the scroll unless m_IgnoreScrollOnIndex is set.
    /// </summary>
    protected virtual void CheckScrollDirection(bool scrollToClosest)
    {
        m_ScrollItemController.FindSelectedComponent();
        int current = m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex];
        int count = m_ScrollItemController.ScrollData.m_ComponentList.Count;

        if (m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] != m_ScrollingToIndex)
        {
            if (!m_ScrollItemController.IsLoopable)
            {
                if (current > m_ScrollingToIndex)
                {
                    // Lower target index: vertical -1 and horizontal +1, both of which take the
                    // downward path that brings earlier items in.
                    m_ScrollDirectionModifier = (m_ScrollItemController.IsVertical) ? -1 : 1;
                }
                else
                {
                    m_ScrollDirectionModifier = (m_ScrollItemController.IsVertical) ? 1 : -1;
                }
            }
            else
            {
                if (!scrollToClosest)
                {
                    // Without scrollToClosest a loopable list always takes the upward path,
                    // wrapping past the last item when needed.
                    m_ScrollDirectionModifier = (m_ScrollItemController.IsVertical) ? 1 : -1;
                }
                else
                {
                    if (current > m_ScrollingToIndex)
                    {
                        // Example with count 10: current 5 and target 2 give 5 - 5 = 0 < 2, so it
                        // goes directly down. Current 8 and target 2 fail here and pass the next
                        // test, 2 + 5 = 7 < 8, so it wraps upward through 9, 0 and 1. With current
                        // 7 and target 2 neither test passes, and the previous direction is kept.
                        if (current - Mathf.CeilToInt(count / 2.0f) < m_ScrollingToIndex)
                        {
                            m_ScrollDirectionModifier = (m_ScrollItemController.IsVertical) ? -1: 1;
                        }
                        else if (m_ScrollingToIndex + Mathf.FloorToInt(count / 2.0f) < current)
                        {
                            m_ScrollDirectionModifier = (m_ScrollItemController.IsVertical) ? 1 : -1;
                        }
                    }
                    else if (current < m_ScrollingToIndex)
                    {
                        // Example with count 10: current 1 and target 8 give 1 + 5 = 6 < 8, so it
                        // wraps downward through 0 and 9. Current 2 and target 5 fail here and
                        // take the next branch, going directly upward.
                        if (current + Mathf.FloorToInt(count / 2.0f) < m_ScrollingToIndex)
                        {
                            m_ScrollDirectionModifier = (m_ScrollItemController.IsVertical) ? -1 : 1;
                        }
                        else if (current + Mathf.CeilToInt(count / 2.0f) >= m_ScrollingToIndex)
                        {
                            m_ScrollDirectionModifier = (m_ScrollItemController.IsVertical) ? 1 : -1;
                        }
                    }
                }
            }
        }
        else if (m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] == m_ScrollingToIndex)
        {
            if (m_ScrollItemController.IsVertical)
            {
                // Below the center: +1 moves it up to the center.
                if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.y < m_ScrollItemController.CenterPoint.position.y)
                {
                    m_ScrollDirectionModifier = 1;
                }
                else if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.y > m_ScrollItemController.CenterPoint.position.y)
                {
                    m_ScrollDirectionModifier = -1;
                }
                else
                {
                    // Exactly centered already: stop at once unless the current index is to be
                    // ignored.
                    m_IsScrolling = m_IgnoreScrollOnIndex;
                }
            }
            else
            {
                // Left of the center: +1 raises x toward it.
                if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.x < m_ScrollItemController.CenterPoint.position.x)
                {
                    m_ScrollDirectionModifier = 1;
                }
                else if (m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position.x > m_ScrollItemController.CenterPoint.position.x)
                {
                    m_ScrollDirectionModifier = -1;
                }
                else
                {
                    m_IsScrolling = m_IgnoreScrollOnIndex;
                }
            }
        }
    }

    /// <summary>
    /// Sets the top to container 0 and the bottom to the last container; with no containers the
    /// bottom becomes -1.
    /// </summary>
    public virtual void ResetBounds()
    {
        m_TopIndex = 0;
        m_BottomIndex = m_ScrollItemController.ItemContainers.Count - 1;
    }

    /// <summary>
    /// Moves the list so the selected container lands on CenterPoint along the scroll axis.
    /// Containers sit at m_PreviousPosition plus their offsets, so shifting the base by the
    /// container's distance from the center shifts every container by that distance. Example:
    /// selected y 3, center y 0 and base y 10 give base 7, and every container drops 3. The Move
    /// direction follows the container's side, so clamping and recycling still apply, and
    /// ITEM_SNAPPED is sent even if clamped.
    /// </summary>
    protected virtual void SnapToSelectedComponent()
    {
        m_ScrollItemController.FindSelectedComponent();
        // A selection outside the length of ScrollItemReferenceIndex skips both the snap and its
        // notification.
        if (m_ScrollItemController.SelectedIndex >= 0 && m_ScrollItemController.SelectedIndex < m_ScrollItemController.ScrollItemReferenceIndex.Length)
        {
            Vector3 tmp = m_ScrollItemController.ItemContainers[m_ScrollItemController.SelectedIndex].transform.position;
            m_PreviousPosition = m_PreviousPosition - (tmp - m_ScrollItemController.CenterPoint.position);

            if (m_ScrollItemController.IsVertical)
            {
                if (tmp.y >= m_ScrollItemController.CenterPoint.position.y)
                {
                    MoveDownwards(m_PreviousPosition);
                }
                else
                {
                    MoveUpwards(m_PreviousPosition);
                }
            }
            else
            {
                // Horizontal: at or left of the center needs rising x, which is the downward path.
                if (tmp.x <= m_ScrollItemController.CenterPoint.position.x)
                {
                    MoveDownwards(m_PreviousPosition);
                }
                else
                {
                    MoveUpwards(m_PreviousPosition);
                }
            }

            OnSnapped();
        }
    }

    protected virtual void OnSnapped()
    {
        // Hook for subclasses; the base only sends ITEM_SNAPPED.
        m_ScrollItemController.NotifyObservers(BaseItemController.eNotifyState.ITEM_SNAPPED);
    }

    /// <summary>
    /// Returns false when a non-loopable list has reached an end in the given direction, after
    /// shifting all containers back so the end item sits at its limit; loopable lists always pass.
    /// Upward is checked only when the bottom container shows the last data item, downward only
    /// when the top container shows item 0.
    /// </summary>
    protected virtual bool CanMove(Vector3 positionOffset, bool upwards)
    {
        if (!m_ScrollItemController.IsLoopable)
        {
            float referenceOffset = 0f;
            float distanceFromClippingPoint = 0f;
            GameObject gObj = null;

            if (upwards && m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex] == m_ScrollItemController.ScrollData.m_ComponentList.Count - 1)
            {
                gObj = m_ScrollItemController.ItemContainers[m_BottomIndex];

                if (m_ScrollItemController.IsVertical)
                {
                    // Gap between the pivot and the collider center, so a limit computed for the
                    // collider can be compared with the transform position.
                    referenceOffset = gObj.transform.position.y - gObj.GetComponent<Collider>().bounds.center.y;
                    // Limit for the last item is the end clip point plus half its height plus
                    // padding. Example: end y 2, extents 1, padding 0.5 and gap 0 give 3.5. A
                    // container at y 5 gives distance 1.5, so every container moves down 1.5.
                    distanceFromClippingPoint = gObj.transform.position.y - (m_ScrollItemController.EndClippingPoint.position.y + gObj.GetComponent<Collider>().bounds.extents.y + m_ScrollItemController.PaddingPerItem + referenceOffset);
                    if (distanceFromClippingPoint >= 0)
                    {
                        OffsetContainers(distanceFromClippingPoint, positionOffset);
                        return false;
                    }
                }
                else
                {
                    referenceOffset = gObj.transform.position.x - gObj.GetComponent<Collider>().bounds.center.x;
                    // Horizontal mirror: the limit sits left of the end clip point, and a distance
                    // of zero or less means the last item has come far enough left.
                    distanceFromClippingPoint = gObj.transform.position.x - (m_ScrollItemController.EndClippingPoint.position.x - gObj.GetComponent<Collider>().bounds.extents.x - m_ScrollItemController.PaddingPerItem + referenceOffset);
                    if (distanceFromClippingPoint <= 0)
                    {
                        OffsetContainers(distanceFromClippingPoint, positionOffset);
                        return false;
                    }
                }
            }

            if (!upwards && m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex] == 0)
            {
                gObj = m_ScrollItemController.ItemContainers[m_TopIndex];
                if (m_ScrollItemController.IsVertical)
                {
                    referenceOffset = gObj.transform.position.y - gObj.GetComponent<Collider>().bounds.center.y;
                    // Limit for the first item is the begin clip point minus half its height minus
                    // padding. Example: begin y -2, extents 1 and padding 0.5 give -3.5. A
                    // container at y -4 gives -0.5, so every container moves up 0.5.
                    distanceFromClippingPoint = gObj.transform.position.y - (m_ScrollItemController.BeginClippingPoint.position.y - gObj.GetComponent<Collider>().bounds.extents.y - m_ScrollItemController.PaddingPerItem + referenceOffset);
                    if (distanceFromClippingPoint <= 0)
                    {
                        OffsetContainers(distanceFromClippingPoint, positionOffset);
                        return false;
                    }
                }
                else
                {
                    referenceOffset = gObj.transform.position.x - gObj.GetComponent<Collider>().bounds.center.x;
                    // Horizontal mirror for the first item, right of the begin clip point.
                    distanceFromClippingPoint = gObj.transform.position.x - (m_ScrollItemController.BeginClippingPoint.position.x + gObj.GetComponent<Collider>().bounds.extents.x + m_ScrollItemController.PaddingPerItem + referenceOffset);
                    if (distanceFromClippingPoint >= 0)
                    {
                        OffsetContainers(distanceFromClippingPoint, positionOffset);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Shifts every container by -offset on the scroll axis and re-measures its stored offset from
    /// containerOffset. The next move then starts from the clamped layout instead of carrying the
    /// containers back past the limit.
    /// </summary>
    protected virtual void OffsetContainers(float offset, Vector3 containerOffset)
    {
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < m_ScrollItemController.ItemContainers.Count; i++)
        {
            pos = m_ScrollItemController.ItemContainers[i].transform.position;

            if (m_ScrollItemController.IsVertical)
            {
                pos.y -= offset;
                m_ScrollItemController.ItemContainers[i].transform.position = pos;
                m_ScrollItemController.ScrollItemContainersOffset[i].y = m_ScrollItemController.ItemContainers[i].transform.position.y - containerOffset.y;
            }
            else
            {
                pos.x -= offset;
                m_ScrollItemController.ItemContainers[i].transform.position = pos;
                m_ScrollItemController.ScrollItemContainersOffset[i].x = m_ScrollItemController.ItemContainers[i].transform.position.x - containerOffset.x;
            }
        }
    }

    /// <summary>
    /// Recycles containers that have moved past a clipping point. Moving upwards, the top container
    /// past the begin clip point gets the data index after the bottom container's, is placed just
    /// beyond the bottom container and becomes the new bottom. Moving downwards mirrors this at the
    /// end clip point. The loop runs once per container and re-reads the index each pass, so one
    /// fast move can recycle several containers.
    /// </summary>
    public virtual void SwitchItemContainers(Vector3 positionOffset, bool upwards)
    {
        GameObject refContainerGameObject = null;
        float referenceOffset = 0f;
        Collider refCollider = null;
        Collider controllerCollider = null;

        for (int i = 0; i < m_ScrollItemController.ItemContainers.Count; i++)
        {
            // Read on each pass because a recycle in the previous pass changes the top and bottom
            // indices.
            int index = upwards ? m_TopIndex : m_BottomIndex;

            Collider itemContainerCollider = m_ScrollItemController.ItemContainers[index].GetComponent<Collider>();
            Bounds itemContainerBounds = itemContainerCollider.bounds;

            if (m_ScrollItemController.ItemContainers[index] != null)
            {
                Vector3 position = m_ScrollItemController.ItemContainers[index].transform.position;

                if (upwards)
                {
                    // Vertical threshold is the begin clip point plus half the container's height;
                    // horizontal is the begin clip point minus half its width. Only the one for
                    // the current axis is used.
                    float refPoint = m_ScrollItemController.BeginClippingPoint.position.y + itemContainerBounds.extents.y;
                    float yPoint = m_ScrollItemController.BeginClippingPoint.position.x - itemContainerBounds.extents.x;
                    float point = m_ScrollItemController.IsVertical ? refPoint : yPoint;

                    if ((m_ScrollItemController.IsVertical && position.y > point) || (!m_ScrollItemController.IsVertical && position.x < point))
                    {
                        referenceOffset = 0f;
                        //Find next index
                        int currentIndex = m_ScrollItemController.GetNextDataIndex(m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex]);

                        // Non-loopable lists recycle only while the next data index is larger than
                        // the bottom's, so a wrap back to a smaller index is refused.
                        if (m_ScrollItemController.IsLoopable || currentIndex > m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex])
                        {
                            m_ScrollItemController.ScrollItemReferenceIndex[index] = currentIndex;
                            // The container gets its new data index and image before its collider
                            // is read, so placement uses the collider as it is after the update.
                            m_ScrollItemController.UpdateContainerImage(index);

                            float gOffset = m_ScrollItemController.GetScrollItemContainerAdjustment(m_ScrollItemController.ItemContainers[index]);

                            refContainerGameObject = m_ScrollItemController.ItemContainers[m_BottomIndex];
                            refCollider = refContainerGameObject.GetComponent<Collider>();
                            Bounds refContainerColliderBounds = refCollider.bounds;

                            controllerCollider = m_ScrollItemController.ItemContainers[index].GetComponent<Collider>();
                            Bounds controllerBounds = controllerCollider.bounds;

                            if (m_ScrollItemController.IsVertical)
                            {
                                if (refContainerGameObject != null)
                                {
                                    referenceOffset = m_ScrollItemController.ItemContainers[index].transform.position.y - controllerBounds.center.y;
                                    // Puts the collider directly below the bottom one, separated
                                    // by PaddingPerItem: bottom center minus both half-heights
                                    // minus padding, plus the pivot gap. Example: bottom center y
                                    // 0, both half-heights 1 and padding 0.5 give center -2.5.
                                    position.y = refContainerColliderBounds.center.y - controllerBounds.extents.y - refContainerColliderBounds.extents.y - m_ScrollItemController.PaddingPerItem + referenceOffset;
                                    m_ScrollItemController.ItemContainers[index].transform.position = position;
                                    // Re-measures the offset from positionOffset so later moves
                                    // carry the recycled container from its new place.
                                    m_ScrollItemController.ScrollItemContainersOffset[index].y = position.y - positionOffset.y;
                                }
                                //Store Local
                                position = m_ScrollItemController.ItemContainers[index].transform.localPosition;
                                // Cross-axis local coordinate becomes the pivot-to-collider gap
                                // plus the controller's adjustment for this container.
                                position.x = m_ScrollItemController.ItemContainers[index].transform.position.x - controllerBounds.center.x;
                                position.x += gOffset;
                                m_ScrollItemController.ItemContainers[index].transform.localPosition = position;
                            }
                            else
                            {
                                if (refContainerGameObject != null)
                                {
                                    referenceOffset = m_ScrollItemController.ItemContainers[index].transform.position.x - controllerBounds.center.x;
                                    position.x = refContainerColliderBounds.center.x + controllerBounds.extents.x + refContainerColliderBounds.extents.x + m_ScrollItemController.PaddingPerItem + referenceOffset;
                                    m_ScrollItemController.ItemContainers[index].transform.position = position;
                                    m_ScrollItemController.ScrollItemContainersOffset[index].x = position.x - positionOffset.x;
                                }
                                //Store Local
                                position = m_ScrollItemController.ItemContainers[index].transform.localPosition;
                                position.y = m_ScrollItemController.ItemContainers[index].transform.position.y - controllerBounds.center.y;
                                position.y += gOffset;
                                m_ScrollItemController.ItemContainers[index].transform.localPosition = position;
                            }

                            // The recycled container becomes the new bottom, and the one
                            // GetNextIndex returns from it becomes the new top.
                            m_BottomIndex = index;
                            m_TopIndex = m_ScrollItemController.GetNextIndex(index);
                        }
                    }
                }
                else
                {
                    // Mirror thresholds at the end clip point for downward travel.
                    float refPoint = m_ScrollItemController.EndClippingPoint.position.y - itemContainerBounds.extents.y;
                    float yPoint = m_ScrollItemController.EndClippingPoint.position.x + itemContainerBounds.extents.x;
                    float point = m_ScrollItemController.IsVertical ? refPoint : yPoint;

                    if ((m_ScrollItemController.IsVertical && position.y < point) || (!m_ScrollItemController.IsVertical && position.x > point))
                    {
                        referenceOffset = 0f;
                        //Find previous index
                        int currentIndex = m_ScrollItemController.GetPreviousDataIndex(m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex]);

                        // Non-loopable lists recycle only while the previous data index is smaller
                        // than the top's.
                        if (m_ScrollItemController.IsLoopable || currentIndex < m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex])
                        {
                            m_ScrollItemController.ScrollItemReferenceIndex[index] = currentIndex;
                            m_ScrollItemController.UpdateContainerImage(index);

                            float gOffset = m_ScrollItemController.GetScrollItemContainerAdjustment(m_ScrollItemController.ItemContainers[index]);

                            refContainerGameObject = m_ScrollItemController.ItemContainers[m_TopIndex];
                            controllerCollider = m_ScrollItemController.ItemContainers[index].GetComponent<Collider>();
                            Bounds controllerBounds = controllerCollider.bounds;

                            if (m_ScrollItemController.IsVertical)
                            {
                                if (refContainerGameObject != null)
                                {
                                    referenceOffset = m_ScrollItemController.ItemContainers[index].transform.position.y - controllerBounds.center.y;
                                    // Puts the collider directly above the top one with padding,
                                    // mirroring the upward placement.
                                    position.y = refContainerGameObject.GetComponent<Collider>().bounds.center.y + controllerBounds.extents.y + refContainerGameObject.GetComponent<Collider>().bounds.extents.y + m_ScrollItemController.PaddingPerItem + referenceOffset;
                                    m_ScrollItemController.ScrollItemContainersOffset[index].y = position.y - positionOffset.y;
                                    m_ScrollItemController.ItemContainers[index].transform.position = position;
                                }
                                //Store Local
                                position = m_ScrollItemController.ItemContainers[index].transform.localPosition;
                                position.x = m_ScrollItemController.ItemContainers[index].transform.position.x - controllerBounds.center.x;
                                position.x += gOffset;
                                m_ScrollItemController.ItemContainers[index].transform.localPosition = position;
                            }
                            else
                            {
                                if (refContainerGameObject != null)
                                {
                                    referenceOffset = m_ScrollItemController.ItemContainers[index].transform.position.x - controllerBounds.center.x;
                                    // Horizontal: placed to the left of the top container.
                                    position.x = refContainerGameObject.GetComponent<Collider>().bounds.center.x - controllerBounds.extents.x - refContainerGameObject.GetComponent<Collider>().bounds.extents.x - m_ScrollItemController.PaddingPerItem + referenceOffset;
                                    m_ScrollItemController.ScrollItemContainersOffset[index].x = position.x - positionOffset.x;
                                    m_ScrollItemController.ItemContainers[index].transform.position = position;
                                }
                                //Store Local
                                position = m_ScrollItemController.ItemContainers[index].transform.localPosition;
                                position.y = m_ScrollItemController.ItemContainers[index].transform.position.y - controllerBounds.center.y;
                                position.y += gOffset;
                                m_ScrollItemController.ItemContainers[index].transform.localPosition = position;
                            }

                            // The recycled container becomes the new top, and GetPreviousIndex of
                            // it gives the new bottom.
                            m_TopIndex = index;
                            m_BottomIndex = m_ScrollItemController.GetPreviousIndex(index);
                        }
                    }
                }
            }
        }
    }

    #endregion
}
