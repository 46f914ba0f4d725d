/*
 * Exposes Unity UI canvas rebuild callbacks as C# events, so other code can react when a layout
 * pass and a graphic update finish. The component registers itself with CanvasUpdateRegistry for a
 * layout rebuild when enabled and unregisters when disabled. Unity then calls Rebuild,
 * LayoutComplete and GraphicUpdateComplete through ICanvasElement, and each call raises its
 * matching event. ForceRebuild runs an immediate layout on the RectTransform and queues the
 * component again, so the events fire on the next canvas update.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TelraTia.BelnoTra.Utilities
{
    public class CanvasElementEvents : UIBehaviour,UnityEngine.UI.ICanvasElement
    {
        #region Properties

        public event Action GraphicUpdateCompleted
        {
            add
            {
                m_GraphicUpdateCompleted += value;
            }
            remove
            {
                m_GraphicUpdateCompleted -= value;
            }
        }
        
        public event Action LayoutCompleted
        {
            add
            {
                m_LayoutCompleted += value;
            }
            remove
            {
                m_LayoutCompleted -= value;
            }
        }
        
        public event Action Rebuilt
        {
            add
            {
                m_Rebuilt += value;
            }
            remove
            {
                m_Rebuilt -= value;
            }
        }
        
        
        /// <summary> Called when UI graphics have been updated. </summary>
        private event Action m_GraphicUpdateCompleted;
        /// <summary> Called when layout has been completed. </summary>
        private event Action m_LayoutCompleted;
        /// <summary> Called when rebuild occured. </summary>
        private event Action m_Rebuilt;

        #endregion

        #region MonoBehaviour

        protected override void OnDisable()
        {
            base.OnDisable();
            // Unregistering removes the element from any pending rebuild queue, so a disabled
            // component gets no further callbacks.
            UnityEngine.UI.CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // A registration lasts for a single canvas update, so the events fire once after
            // enabling unless ForceRebuild or another registration queues the component again.
            UnityEngine.UI.CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
        }
        #endregion MonoBehaviour

        #region Methods

        public void GraphicUpdateComplete()
        {
            if (m_GraphicUpdateCompleted != null)
            {
                m_GraphicUpdateCompleted();
            }
        }

        public void LayoutComplete()
        {
            if (m_LayoutCompleted != null)
            {
                m_LayoutCompleted();
            }
        }
        
        /// <summary>
        /// The executing stage is ignored, so Rebuilt is raised for every stage Unity calls this
        /// with, not once per rebuild.
        /// </summary>
        public void Rebuild(UnityEngine.UI.CanvasUpdate executing)
        {
            if (m_Rebuilt != null)
            {
                m_Rebuilt();
            }
        }
        
        [ContextMenu("Force Rebuild")]
        public void ForceRebuild()
        {
            var rt = GetComponent<RectTransform>();
            if (rt != null)
            {
                // Without a RectTransform the immediate layout is skipped, but the element is
                // still queued below.
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
            }
            UnityEngine.UI.CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
        }

        /// <summary>
        /// Explicit implementations forward to the inherited members, so the interface is satisfied
        /// without declaring new public members.
        /// </summary>
        Transform UnityEngine.UI.ICanvasElement.transform
        {
            get
            {
                return base.transform;
            }
        }

        bool UnityEngine.UI.ICanvasElement.IsDestroyed()
        {
            return base.IsDestroyed();
        }
        #endregion Methods
    }
}
