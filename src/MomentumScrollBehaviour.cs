/*
 * Adds inertial scrolling to the base scroll behaviour. When a drag that stayed within the drag
 * angle is released, StartScrollMomentum turns drag distance over drag time into a start speed and
 * direction. While the momentum flag is set, CheckScrollEnd calls Deccelerate instead of the base
 * logic, and Deccelerate lowers the speed by a constant deceleration. When the speed reaches zero,
 * it either snaps to the selected item or finishes the scroll. Scroll360 uses the same loop, but
 * it takes its speed from the distance still to travel. ScrollTo and taps on items clear the
 * momentum flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MomentumScrollBehaviour : ScrollBehaviour
{
    public float Decceleration
    {
        get
        {
            return m_Decceleration;
        }
        set
        {
            m_Decceleration = value;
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
        }
    }

    public bool IsScrollingMomentum
    {
        get
        {
            return m_IsScrollingMomentum;
        }
    }

    /// <summary>
    /// Speed loss per second per second; the constructor replaces this default with the
    /// controller's value.
    /// </summary>
    protected float m_Decceleration = 5000;

    protected bool m_IsDragReleaseMomentum;
    protected bool m_IsScrollingMomentum;
    protected float m_StartVelocity;
    protected bool m_IgnoreTapOnScrollingMomentum;

    /// <summary>
    /// Only Scroll360 uses this to set the speed, but Deccelerate reduces it during every momentum
    /// scroll.
    /// </summary>
    protected float m_RemainingDistanceToAutoScroll;

    protected bool m_IsScrolling360;

    public MomentumScrollBehaviour(ScrollItemController scrollItemController) : base(scrollItemController)
    {
        Decceleration = scrollItemController.Decceleration;
        IgnoreTapOnScrollingMomentum = scrollItemController.IgnoreTapOnScrollingMomentum;
    }

    public override void ResetScrollState()
    {
        base.ResetScrollState();

        m_IsScrollingMomentum = false;
        m_StartVelocity = 0;
        m_IsScrolling360 = false;
        m_RemainingDistanceToAutoScroll = 0;
    }

    public override void OnScrollTouchEnd(ScrollTouchController scrollTouchCtrl)
    {
        // A momentum release takes priority over snapping, and finishing a scroll only happens for
        // a drag that was not within the drag angle and did not snap.
        if(scrollTouchCtrl.TouchSubState == ScrollTouchController.TouchSubStates.TouchScroll && m_IsWithinDragAngle)
        {
            StartScrollMomentum(scrollTouchCtrl);

        }
        else if(SnapSpeed > 0 && m_ScrollItemController.SnapItems)
        {
            ScrollTo(SnapSpeed, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex], false, false);
        }
        else if(scrollTouchCtrl.TouchSubState == ScrollTouchController.TouchSubStates.TouchScroll)
        {
            OnScrollFinished();
        }

        // Cleared on every touch end, so each new drag must qualify for momentum again.
        m_IsWithinDragAngle = false;

        m_ScrollItemController.NotifyObservers(scrollTouchCtrl);
    }

    public override void ScrollTo(float velocity, int index, bool scrollToClosest = false, bool ignoreCurrentIndex = false)
    {
        // Clearing the flag makes CheckScrollEnd use the base logic instead of Deccelerate.
        if (IsScrollable)
        {
            m_IsScrollingMomentum = false;
        }

        base.ScrollTo(velocity, index, scrollToClosest, ignoreCurrentIndex);
    }


    public virtual void Scroll360()
    {
        if (IsScrollable)
        {
            m_RemainingDistanceToAutoScroll = m_ScrollItemController.CalculateScrollerDistance();
            // This is v = sqrt(2ad), the speed that constant deceleration a brings to zero over
            // distance d. For example, d = 2500 and a = 5000 gives v = 5000, which stops in one
            // second.
            m_CurrentVelocity = Mathf.Sqrt(m_RemainingDistanceToAutoScroll * 2f * m_Decceleration);

            m_ScrollDirectionModifier = 1f;
            m_IsScrollingMomentum = true;
            m_IsScrolling = true;
            m_IsScrolling360 = true;
        }
    }

    public override void OnItemContainerTouchEnd(ItemContainer itemContainer)
    {
        m_ItemContainerTouched = false;
        m_IsItemContainerDragged = false;
        // A tap that lands on an item while momentum runs, with the scroll controller not moved,
        // stops the momentum. The tap is then dropped or passed on, depending on
        // IgnoreTapOnScrollingMomentum.
        if (m_IsScrollingMomentum && !m_IsScrollControllerMoved)
        {
            m_IsScrollingMomentum = false;
            if(m_IgnoreTapOnScrollingMomentum)
            {
                return;
            }
        }

        if(!m_IsScrollingMomentum)
        {
            m_ScrollItemController.NotifyObservers(itemContainer);
        }
    }

    public void ScrollAtMomemtumVelocity(float momentumVelocity)
    {
        // The magnitude becomes the speed and the sign picks the direction, so zero counts as
        // negative.
        m_StartVelocity = Mathf.Abs(momentumVelocity);

        m_CurrentVelocity = m_StartVelocity;

        if(momentumVelocity > 0)
        {
            m_ScrollDirectionModifier = 1f;
        }
        else
        {
            m_ScrollDirectionModifier = -1f;
        }

        m_IsScrollingMomentum = true;
        m_IsScrolling = true;
    }

    protected virtual void Deccelerate()
    {
        m_ScrollItemController.FindSelectedComponent();

        m_RemainingDistanceToAutoScroll -= m_CurrentVelocity * Time.deltaTime;

        if (m_RemainingDistanceToAutoScroll < 0)
        {
            m_RemainingDistanceToAutoScroll = 0;
        }

        if(m_IsScrolling360)
        {
            // The speed is recomputed from the distance left so a 360 scroll lands on its target,
            // and the subtraction below still applies.
            m_CurrentVelocity = Mathf.Sqrt(m_RemainingDistanceToAutoScroll * 2f * m_Decceleration);
        }

        m_CurrentVelocity -= m_Decceleration * Time.deltaTime;

        if (m_CurrentVelocity <= 0)
        {
            m_CurrentVelocity = 0;
            m_IsScrollingMomentum = false;
            m_IsScrolling = false;
            m_IsScrolling360 = false;

            // Stops all momentum flags, then snaps to the selected item's reference index when
            // snapping is on.
            if(SnapSpeed > 0 && m_ScrollItemController.SnapItems)
            {
                ScrollTo(SnapSpeed, m_ScrollItemController.ScrollItemReferenceIndex[m_ScrollItemController.SelectedIndex], false, false);
            }
            else
            {
                OnScrollFinished();
            }
        }
    }

    protected override void CheckScrollEnd()
    {
        if (m_IsScrollingMomentum)
        {
            Deccelerate();
        }
        else
        {
            base.CheckScrollEnd();
        }
    }

    protected virtual void StartScrollMomentum(ScrollTouchController scrollTouchCtrl)
    {
        // A drag of 300 units over 0.5 s gives a speed of 600, which a deceleration of 5000 stops
        // in 0.12 s.
        float dist = m_ScrollItemController.IsVertical ? scrollTouchCtrl.DragPositionOffSet.y - m_ScrollStartPosition.y :
                                                         scrollTouchCtrl.DragPositionOffSet.x - m_ScrollStartPosition.x;
        float time = Time.time - m_ScrollStartTime;

        // Zero distance or zero time would give no speed or a division by zero, so no momentum
        // starts.
        if (dist == 0 || time == 0)
        {
            //Momentum not applicable
            return;
        }

        ScrollAtMomemtumVelocity(dist/time);
    }

    protected override void Scroll()
    {
        base.Scroll();
    }
}
