/*
 * Abstract base for components that recompute navigation links whenever a canvas element reports a
 * layout pass or a rebuild. Initialize stores the event source, runs UpdateNavigationLinks once
 * straight away, and then subscribes it to both events. OnDestroy unsubscribes from whichever
 * source was stored.
 */
using UnityEngine;
using UnityEngine.UI;
using TelraTia.BelnoTra.Utilities;

namespace TelraTia.BelnoTra
{
    public abstract class NavigationLayout : MonoBehaviour
    {
        protected CanvasElementEvents m_CanvasElementEvents;

        /// <summary>
        /// Overrides must call the base method, or the handlers stay subscribed to the stored
        /// events.
        /// </summary>
        protected virtual void OnDestroy()
        {
            ClearCanvasElementEvents();
        }

        public virtual void Initialize(CanvasElementEvents canvasElementEvents)
        {
            m_CanvasElementEvents = canvasElementEvents;

            UpdateNavigationLinks();

            SetupCanvasElementEvents();
        }

        public abstract void UpdateNavigationLinks();

        private void SetupCanvasElementEvents()
        {
            if(m_CanvasElementEvents != null)
            {
                m_CanvasElementEvents.LayoutCompleted += UpdateNavigationLinks;
                m_CanvasElementEvents.Rebuilt += UpdateNavigationLinks;
            }
        }

        private void ClearCanvasElementEvents()
        {
            if(m_CanvasElementEvents != null)
            {
                m_CanvasElementEvents.LayoutCompleted -= UpdateNavigationLinks;
                m_CanvasElementEvents.Rebuilt -= UpdateNavigationLinks;
            }
        }
    }
}
