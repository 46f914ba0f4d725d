/*
 * Snaps a scroll list one item at a time. A touch start records which container is selected and
 * which data item it shows. The touch end compares that record with the current selection, the
 * flick speed and the drag distance to pick the item to scroll to. Settings are copied from the
 * ScrollItemController at construction, and a stopped scroll snaps to the selected item when
 * snapping is on. For lists that don't loop, CanMove halts dragging once the first or last data
 * item reaches its limit point.
 */
using UnityEngine;

public class OneSlideScrollBehaviour : ScrollBehaviour {
    public const float MAX_SCROLL_THRESHOLD = .5f;
    public const float MIN_SCROLL_THRESHOLD = .01f;

    /// <summary>
    /// When true, the first and last items stop at the controller's CenterPoint; when false they
    /// stop against the begin or end clipping point, as computed in CanMove.
    /// </summary>
    protected bool m_AreLimitItemsCentered = true;
    /// <summary>
    /// Minimum absolute speed, as drag offset per second computed in OnScrollTouchEnd, for a
    /// release to count as a flick regardless of distance.
    /// </summary>
    protected float m_VelocityThreshold = 1136;
    /// <summary>
    /// Fraction of the selected item's space a slow drag must cover to change item.
    /// </summary>
    protected float m_ScrollThreshold = .25f;
    /// <summary>
    /// Selection captured at touch start so OnScrollTouchEnd can tell whether the drag already
    /// moved the selection to another container or item.
    /// </summary>
    protected int m_StartContainerIndex;
    protected int m_StartItemIndex;

    /// <summary>
    /// Assigns through the properties, so the ScrollThreshold clamp also applies to the
    /// controller's value.
    /// </summary>
    public OneSlideScrollBehaviour(ScrollItemController scrollItemController) : base(scrollItemController) {
        AreLimitItemsCentered = scrollItemController.AreLimitItemsCentered;
        ScrollThreshold = scrollItemController.ScrollThreshold;
        VelocityThreshold = scrollItemController.VelocityThreshold;
    }

    public bool AreLimitItemsCentered {
        get { return m_AreLimitItemsCentered; }
        set {
            m_AreLimitItemsCentered = value;
        }
    }

    public float VelocityThreshold {
        get { return m_VelocityThreshold; }
        set {
            m_VelocityThreshold = value;
        }
    }

    public float ScrollThreshold {
        get { return m_ScrollThreshold; }
        set {
            m_ScrollThreshold = value;
            // Out-of-range values are clamped: 0 or -1 becomes 0.01, 0.8 becomes 0.5, while 0.3 is
            // kept.
            if (value <= 0)
                m_ScrollThreshold = MIN_SCROLL_THRESHOLD;
            else if (value > MAX_SCROLL_THRESHOLD)
                m_ScrollThreshold = MAX_SCROLL_THRESHOLD;
        }
    }

    public override bool OnScrollTouchStart(ScrollTouchController scrollTouchCtrl) {
        // Refreshes the selection before sampling it; ScrollItemReferenceIndex maps a container
        // index to the index of the data item that container currently shows.
        m_ScrollItemController.FindSelectedComponent();
        m_StartContainerIndex = m_ScrollItemController.SelectedIndex;
        m_StartItemIndex = m_ScrollItemController.ScrollItemReferenceIndex[m_StartContainerIndex];
        return base.OnScrollTouchStart(scrollTouchCtrl);
    }

    public override void OnScrollTouchEnd(ScrollTouchController scrollTouchCtrl) {
        // Refreshed again so the checks below see the selection where the drag ended.
        m_ScrollItemController.FindSelectedComponent();

        // Signed drag along the scroll axis relative to the start position; speed is that over
        // elapsed seconds, e.g. 300 in 0.2 s gives 1500, above the default 1136.
        float dragPositionOffSet = m_ScrollItemController.IsVertical ? (scrollTouchCtrl.DragPositionOffSet.y - m_ScrollStartPosition.y) : (scrollTouchCtrl.DragPositionOffSet.x - m_ScrollStartPosition.x);
        float dt = Time.time - m_ScrollStartTime;
        float speed = dragPositionOffSet / dt;

        // First rule: if the drag already changed the selected container or the item it shows,
        // settle on the new selection and skip the flick and distance checks.
        if (m_StartContainerIndex != m_ScrollItemController.SelectedIndex || (m_StartContainerIndex == m_ScrollItemController.SelectedIndex && m_StartItemIndex != m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex])) {
            ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex]);
        } else if (Mathf.Abs(speed) >= m_VelocityThreshold) {
            // Vertically, positive speed goes to the next item and negative to the previous;
            // horizontally the mapping is reversed.
            if (m_ScrollItemController.IsVertical) {
                if (speed > 0) {
                    // Next is allowed only while the shown item is below the last component index,
                    // Count - 1.
                    if (m_ScrollItemController.IsLoopable || (!m_ScrollItemController.IsLoopable && m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] < m_ScrollItemController.ScrollData.m_ComponentList.Count - 1)) {
                        ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetNextIndex(m_ScrollItemController.SelectedIndex)]);
                    }
                } else if (speed < 0) {
                    // Previous is allowed only while the shown item isn't index 0.
                    if (m_ScrollItemController.IsLoopable || (!m_ScrollItemController.IsLoopable && m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] != 0)) {
                        ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetPreviousIndex(m_ScrollItemController.SelectedIndex)]);
                    }
                }
            } else {
                if (speed > 0) {
                    if (m_ScrollItemController.IsLoopable || (!m_ScrollItemController.IsLoopable && m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] != 0)) {
                        ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetPreviousIndex(m_ScrollItemController.SelectedIndex)]);
                    }
                } else if (speed < 0) {
                    if (m_ScrollItemController.IsLoopable || (!m_ScrollItemController.IsLoopable && m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex] < m_ScrollItemController.ScrollData.m_ComponentList.Count - 1)) {
                        ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetNextIndex(m_ScrollItemController.SelectedIndex)]);
                    }
                }
            }
        } else if (m_ScrollItemController.IsVertical) {
            // Vertically, in that example an offset of -50 or less goes to the previous item and
            // +50 or more to the next.
            if (Mathf.Abs(scrollTouchCtrl.DragPositionOffSet.y) > scrollTouchCtrl.m_DragDeltaTolerance.y && scrollTouchCtrl.DragPositionOffSet.y <= -(m_ScrollItemController.GetSelectedItemSpace() * m_ScrollThreshold)) {
                ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetPreviousIndex(m_ScrollItemController.SelectedIndex)]);
            } else if (Mathf.Abs(scrollTouchCtrl.DragPositionOffSet.y) > scrollTouchCtrl.m_DragDeltaTolerance.y && scrollTouchCtrl.DragPositionOffSet.y >= m_ScrollItemController.GetSelectedItemSpace() * m_ScrollThreshold) {
                ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetNextIndex(m_ScrollItemController.SelectedIndex)]);
            } else {
                // Drags that are too short snap back to the selected item.
                ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex]);
            }
        } else {
            // Horizontally the signs flip: +50 or more goes to the previous item, -50 or less to
            // the next.
            if (Mathf.Abs(scrollTouchCtrl.DragPositionOffSet.x) > scrollTouchCtrl.m_DragDeltaTolerance.x && scrollTouchCtrl.DragPositionOffSet.x >= m_ScrollItemController.GetSelectedItemSpace() * m_ScrollThreshold) {
                ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetPreviousIndex(m_ScrollItemController.SelectedIndex)]);
            } else if (Mathf.Abs(scrollTouchCtrl.DragPositionOffSet.x) > scrollTouchCtrl.m_DragDeltaTolerance.x && scrollTouchCtrl.DragPositionOffSet.x <= -(m_ScrollItemController.GetSelectedItemSpace() * m_ScrollThreshold)) {
                ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.GetNextIndex(m_ScrollItemController.SelectedIndex)]);
            } else {
                ScrollTo(m_ScrollVelocity, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex]);
            }
        }

        // Observers are notified after the target is chosen, whichever branch ran.
        m_ScrollItemController.NotifyObservers(scrollTouchCtrl);
    }

    public override void StopScroll() {
        // Snaps to the selected item at SnapSpeed only when snapping is enabled and the speed is
        // positive; otherwise the base stop runs.
        if (SnapSpeed > 0 && m_ScrollItemController.SnapItems)
            ScrollTo(SnapSpeed, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex]);
        else
            base.StopScroll();
    }

    /// <summary>
    /// Returns false to block a drag step that would carry the first or last data item past its
    /// limit, after handing the difference to OffsetContainers; looping lists always return true.
    /// </summary>
    protected override bool CanMove(Vector3 positionOffset, bool upwards) {
        if (!m_ScrollItemController.IsLoopable) {
            // distBetween is the offset from a container's transform to its collider centre, added
            // so the limit is measured against the collider rather than the pivot.
            float distBetween = 0f;
            float difference = 0f;
            GameObject goRef = null;

            // Moving upwards, the limit applies only when the bottom container shows the last
            // component; the Length check avoids indexing an empty array.
            if (upwards && m_ScrollItemController.ScrollItemReferenceIndex.Length > 0 && m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex] == m_ScrollItemController.ScrollData.m_ComponentList.Count - 1) {
                // goRef stays null when the container list is missing or too short for the index,
                // and the step is then allowed.
                if (m_ScrollItemController.ItemContainers != null && m_ScrollItemController.ItemContainers.Count > m_BottomIndex)
                    goRef = m_ScrollItemController.ItemContainers[(int)m_BottomIndex];

                if (goRef != null) {
                    if (m_ScrollItemController.IsVertical) {
                        distBetween = goRef.transform.position.y - goRef.GetComponent<Collider>().bounds.center.y;
                        // Centered mode stops the item at CenterPoint; otherwise the stop is
                        // EndClippingPoint offset by the collider half-size, PaddingPerItem and
                        // distBetween.
                        if (m_AreLimitItemsCentered)
                            difference = goRef.transform.position.y - m_ScrollItemController.CenterPoint.position.y;
                        else
                            difference = goRef.transform.position.y - (m_ScrollItemController.EndClippingPoint.position.y + goRef.GetComponent<Collider>().bounds.extents.y + m_ScrollItemController.PaddingPerItem + distBetween);
                        // A non-negative difference means the container reached or passed the
                        // limit on the positive y side.
                        if (difference >= 0) {
                            OffsetContainers(difference, positionOffset);
                            return false;
                        }
                    } else {
                        distBetween = goRef.transform.position.x - goRef.GetComponent<Collider>().bounds.center.x;
                        if (m_AreLimitItemsCentered)
                            difference = goRef.transform.position.x - m_ScrollItemController.CenterPoint.position.x;
                        else
                            difference = goRef.transform.position.x - (m_ScrollItemController.EndClippingPoint.position.x - goRef.GetComponent<Collider>().bounds.extents.x - m_ScrollItemController.PaddingPerItem + distBetween);
                        // Horizontally the end limit is tested the other way, so the stop fires on
                        // difference <= 0.
                        if (difference <= 0) {
                            OffsetContainers(difference, positionOffset);
                            return false;
                        }
                    }
                }
            } else if (!upwards && m_ScrollItemController.ScrollItemReferenceIndex.Length > 0 && m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex] == 0) {
                if (m_ScrollItemController.ItemContainers != null && m_ScrollItemController.ItemContainers.Count > m_TopIndex)
                    goRef = m_ScrollItemController.ItemContainers[(int)m_TopIndex];

                if (goRef != null) {
                    if (m_ScrollItemController.IsVertical) {
                        distBetween = goRef.transform.position.y - goRef.GetComponent<Collider>().bounds.center.y;
                        if (m_AreLimitItemsCentered)
                            difference = goRef.transform.position.y - m_ScrollItemController.CenterPoint.position.y;
                        else
                            difference = goRef.transform.position.y - (m_ScrollItemController.BeginClippingPoint.position.y - goRef.GetComponent<Collider>().bounds.extents.y - m_ScrollItemController.PaddingPerItem + distBetween);
                        if (difference <= 0) {
                            OffsetContainers(difference, positionOffset);
                            return false;
                        }
                    } else {
                        distBetween = goRef.transform.position.x - goRef.GetComponent<Collider>().bounds.center.x;
                        if (m_AreLimitItemsCentered)
                            difference = goRef.transform.position.x - m_ScrollItemController.CenterPoint.position.x;
                        else
                            difference = goRef.transform.position.x - (m_ScrollItemController.BeginClippingPoint.position.x + goRef.GetComponent<Collider>().bounds.extents.x + m_ScrollItemController.PaddingPerItem + distBetween);
                        if (difference >= 0) {
                            OffsetContainers(difference, positionOffset);
                            return false;
                        }
                    }
                }
            }
        }

        // Reached when the list loops, no limit item is shown, or the limit isn't yet hit.
        return true;
    }
}
