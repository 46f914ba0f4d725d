/*
 * Drives the store's pack scroller on top of ItemManager and exposes its scroll data as
 * StoreFrontScrollData. An opening sequence waits one second and then scrolls toward the selected
 * pack. While that scroll runs, m_IsScrollingToSelectedPack is set; the next item snap re-enables
 * the touch controller's BoxCollider and clears the flag. OnDestroy stops any running sequence.
 */
using UnityEngine;
using System.Collections;
using TelraTia.Extensions;

namespace TelraTia.StoreFront
{
    /// <summary>
    /// Store item manager.
    /// </summary>
    public class StoreItemManager : ItemManager
    {
        /// <summary>
        /// Seconds OpeningSequence waits before it scrolls.
        /// </summary>
        protected const float WAITING_TIME = 1.0f;

        [SerializeField]
        GameObject m_BestValue = null;

        /// <summary>
        /// Set while an opening scroll is under way; OnItemSnap clears it.
        /// </summary>
        protected bool                                  m_IsScrollingToSelectedPack;
        public    ScrollItemController                  m_ScrollItemController;
        public    ScrollTouchController                 m_TouchController;
        protected StoppableCoroutine                    m_StartSequenceCoroutine;

        #region Properties

        public StoreFrontScrollData ScrollData
        {
            get
            {
                // Yields null when m_ScrollData is missing or of another ScrollData type.
                if ((m_ScrollData != null) && (m_ScrollData is StoreFrontScrollData))
                {
                    return m_ScrollData as StoreFrontScrollData;
                }

                return null;
            }
        }

        #endregion

		protected override void Awake () 
		{
			base.Awake();
            // Hides m_BestValue only when the project identifier equals "Underground".
            if(!string.IsNullOrEmpty(UniqueProjectIdentifier.GlobalIdentifier) && UniqueProjectIdentifier.GlobalIdentifier == "Underground")
            {
                if(m_BestValue != null)
                {
                    m_BestValue.SetActive(false);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_StartSequenceCoroutine != null)
            {
                m_StartSequenceCoroutine.Stop();
                m_StartSequenceCoroutine = null;
            }

            m_ScrollItemController = null;
            m_TouchController = null;
        }

        public void StartOpeningSequence(bool goToSelectedItem = true)
        {
            // The handle is kept so OnDestroy can stop the sequence.
            m_StartSequenceCoroutine = this.StartStoppableCoroutine(OpeningSequence(goToSelectedItem), false);
        }

        protected override void OnItemSnap(ScrollDataItem dataItem)
        {
            base.OnItemSnap(dataItem);

            // Only the first snap after an opening scroll restores input; later snaps leave the
            // collider alone.
            if (m_IsScrollingToSelectedPack)
            {
                if (m_TouchController != null)
                {
                    m_TouchController.GetComponent<BoxCollider>().enabled = true;
                }

                m_IsScrollingToSelectedPack = false;
            }
        }

        protected virtual IEnumerator OpeningSequence(bool goToSelectedItem = true)
        {
            // With goToSelectedItem false the sequence still waits, but it sets no flag and does
            // not scroll.
            m_IsScrollingToSelectedPack = goToSelectedItem;

            yield return new WaitForSeconds(WAITING_TIME);

            if (m_ScrollItemController != null && goToSelectedItem)
            {
                m_ScrollItemController.ScrollTo(m_ScrollItemController.ScrollVelocity, 1, false, false);
            }
        }
    }
}
