/*
 * A layout element that uses iTween to animate its preferred width and height between a closed and
 * an opened size. Open raises OpenStarted, activates the toggle objects, recomputes sizes and
 * tweens from 0 to 1. Close tweens from 1 to 0; on completion it deactivates the toggle objects,
 * clears the UI selection and raises Closed. Open and closed are read from the current
 * preferredHeight rather than a stored flag, so mid-tween values count as neither.
 * Layout-completed notifications from CanvasElementEvents are recorded and handled in LateUpdate,
 * where a closed element runs the close completion again.
 */
#region Using Statements
using TelraTia.BelnoTra.Interpolation;
using TelraTia.BelnoTra.Utilities;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    [RequireComponent(typeof(BUIRectMask2D))]
    [RequireComponent(typeof(Canvas))]
    [RequireComponent(typeof(CanvasElementEvents))]
    [RequireComponent(typeof(GraphicRaycaster))]
    public class BUIExpandableLayoutElement : BUILayoutElement
    {
        #region Events
        public event Action Closed
        {
            add { m_Closed += value; }

            remove { m_Closed -= value; }
        }

        public event Action OpenStarted
        {
            add { m_OpenStarted += value; }

            remove { m_OpenStarted -= value; }
        }

        public event Action Opened
        {
            add { m_Opened += value; }

            remove { m_Opened -= value; }
        }
        #endregion

        #region Methods
        [ContextMenu("Close")]
        public void Close()
        {
            // Always starts from fully open, even if a tween is midway. iTween calls the
            // completion and update methods on this object by name.
            Action<float> action = UpdateInterpolation;
            iTween.EaseType easeType = (iTween.EaseType)m_CloseEaseType;
            Action complete = OnCloseCompleted;

            m_InterpolationParameters.Clear();
            m_InterpolationParameters.Add("from", 1.0f);
            m_InterpolationParameters.Add("to", 0.0f);
            m_InterpolationParameters.Add("easetype", easeType);
            m_InterpolationParameters.Add("oncomplete", complete.Method.Name);
            m_InterpolationParameters.Add("onupdate", action.Method.Name);
            m_InterpolationParameters.Add("time", m_CloseDuration);

            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, m_InterpolationParameters);
        }

        [ContextMenu("Open")]
        public void Open()
        {
            SafeInvoke(m_OpenStarted);
            SetToggleObjectsActive(true);

            // Runs before the tween, so a content-matched opened size includes the toggle objects
            // just activated.
            UpdateConstraints();

            Action<float> action = UpdateInterpolation;
            iTween.EaseType easeType = (iTween.EaseType)m_OpenEaseType;
            Action complete = OnOpenCompleted;

            m_InterpolationParameters.Clear();
            m_InterpolationParameters.Add("from", 0.0f);
            m_InterpolationParameters.Add("to", 1.0f);
            m_InterpolationParameters.Add("easetype", easeType);
            m_InterpolationParameters.Add("oncomplete", complete.Method.Name);
            m_InterpolationParameters.Add("onupdate", action.Method.Name);
            m_InterpolationParameters.Add("time", m_OpenDuration);

            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, m_InterpolationParameters);
        }

        /// <summary>
        /// Recomputes sizes from content when matching is on, and keeps an open element at the new
        /// opened size. Example: an element open at 300 whose content is now 450 tall. isOpen is
        /// read before the reset, m_OpenedHeight becomes 450 and preferredHeight is set to 450. A
        /// closed element is left at -1, which IsClosed treats as closed.
        /// </summary>
        public void UpdateConstraints()
        {
            bool isOpen = IsOpen();
            Vector2 maxSize = Vector2.zero;

            // -1 clears this element's preferred height, so the root's measured height comes from
            // its content rather than the previous value.
            preferredHeight = -1;

            if (m_MatchContentWidth == true || m_MatchContentHeight == true)
            {
                RectTransform[] rectTransforms = GetComponentsInChildren<RectTransform>();
                maxSize = GetMaxPreferredSize(rectTransforms, gameObject.GetComponent<RectTransform>());
            }

            if (m_MatchContentWidth == true)
            {
                m_OpenedWidth = maxSize.x;
            }

            if (m_MatchContentHeight == true)
            {
                m_OpenedHeight = maxSize.y;
            }

            // Negative sizes clamp to 0.
            m_ClosedWidth = Mathf.Clamp(m_ClosedWidth, 0.0f, float.MaxValue);
            m_ClosedHeight = Mathf.Clamp(m_ClosedHeight, 0.0f, float.MaxValue);
            m_OpenedHeight = Mathf.Clamp(m_OpenedHeight, 0.0f, float.MaxValue);
            m_OpenedWidth = Mathf.Clamp(m_OpenedWidth, 0.0f, float.MaxValue);

            if (isOpen == true)
            {
                preferredHeight = m_OpenedHeight;
                preferredWidth = m_OpenedWidth;
            }
        }

        public bool IsClosed()
        {
            // -1 means no preferred height is set, which is the state after UpdateConstraints runs
            // on a closed element.
            return preferredHeight == -1 || preferredHeight == m_ClosedHeight;
        }

        public bool IsOpen()
        {
            // Requires a positive height, so an opened height of 0 never counts as open.
            return preferredHeight > 0.0f && preferredHeight == m_OpenedHeight;
        }

        /// <summary>
        /// Forces an immediate layout rebuild so preferred sizes are current. It then takes the
        /// largest preferred size per axis over all the given transforms, the root included.
        /// Example: (200, 40) and (120, 300) give (200, 300).
        /// </summary>
        private static Vector2 GetMaxPreferredSize(RectTransform[] rectTransforms, RectTransform root)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(root);

            Vector2 maxSize = Vector2.zero;

            for (int element = 0; element < rectTransforms.Length; ++element)
            {
                RectTransform rectTransform = rectTransforms[element];

                for (int axis = 0; axis < 2; ++axis)
                {
                    float size = LayoutUtility.GetPreferredSize(rectTransform, axis);
                    maxSize[axis] = Mathf.Max(maxSize[axis], size);
                }
            }

            return maxSize;
        }

        private static void SafeInvoke(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        private void OnCloseCompleted()
        {
            SetToggleObjectsActive(false);
            BUIEventSystem.SetSelectedGameObject(null);

            SafeInvoke(m_Closed);
        }

        private void OnLayoutCompleted()
        {
            m_WasLayoutRebuilt = true;
        }

        private void OnOpenCompleted()
        {
            SafeInvoke(m_Opened);
        }

        /// <summary>
        /// Consumes one rebuild notification per frame. While the element is closed, each rebuild
        /// reruns OnCloseCompleted, so Closed is raised again and the toggle objects are
        /// deactivated again.
        /// </summary>
        private void ProcessLayoutRebuilds()
        {
            if (m_WasLayoutRebuilt == true)
            {
                m_WasLayoutRebuilt = false;

                if (IsClosed() == true)
                {
                    OnCloseCompleted();
                }
            }
        }

        private void SetToggleObjectsActive(bool isActive)
        {
            if (m_ToggleObjects != null)
            {
                for (int element = 0; element < m_ToggleObjects.Length; ++element)
                {
                    GameObject target = m_ToggleObjects[element];

                    if (target != null)
                    {
                        target.SetActive(isActive);
                    }
                }
            }
        }

        private void UpdateInterpolation(float t)
        {
            // t runs from 0 to 1 on open and from 1 to 0 on close. Closed 0 and opened 300 at t
            // 0.5 give 150.
            preferredHeight = Mathf.Lerp(m_ClosedHeight, m_OpenedHeight, t);
            preferredWidth = Mathf.Lerp(m_ClosedWidth, m_OpenedWidth, t);
        }
        #endregion
        #region Fields

        /// <summary>
        /// Compared with SystemInfo.systemMemorySize, which is in megabytes. Below this value,
        /// Awake sets both durations to 0.
        /// </summary>
        private const int RAM_THRESHOLD_FOR_ANIMATIONS = 1024;

        [SerializeField]
        private float m_CloseDuration = 0.25f;
        [SerializeField]
        private float m_ClosedWidth = 300.0f;
        [SerializeField]
        private bool m_MatchContentWidth = false;
        [SerializeField]
        private bool m_MatchContentHeight = false;

        [Header("Open")]
        [SerializeField]
        private eEaseTypes m_OpenEaseType = eEaseTypes.EaseOutQuad;
        [SerializeField]
        private float m_OpenDuration = 0.25f;
        [SerializeField]
        private float m_OpenedWidth = 300.0f;
        [SerializeField]
        private float m_OpenedHeight = 300.0f;

        [Header("Closed")]
        [SerializeField]
        private eEaseTypes m_CloseEaseType;
        [SerializeField]
        private float m_ClosedHeight;
        [SerializeField]
        private GameObject[] m_ToggleObjects = null;

        private event Action m_Closed = null;
        private event Action m_OpenStarted = null;
        private event Action m_Opened = null;

        /// <summary>
        /// Reused for every tween and cleared before each Open or Close fills it.
        /// </summary>
        private readonly Hashtable m_InterpolationParameters = new Hashtable();
        private CanvasElementEvents m_CanvasElementEvents = null;
        private bool m_WasLayoutRebuilt = false;
        #endregion
        #region UnityEngine

        protected override void Awake()
        {
            base.Awake();

            m_CanvasElementEvents = GetComponent<CanvasElementEvents>();
            if (SystemInfo.systemMemorySize < RAM_THRESHOLD_FOR_ANIMATIONS)
            {
                m_CloseDuration = 0;
                m_OpenDuration = 0;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (m_CanvasElementEvents != null)
            {
                m_CanvasElementEvents.LayoutCompleted -= OnLayoutCompleted;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (m_CanvasElementEvents != null)
            {
                // Subscribed only while enabled, matching the removal in OnDisable.
                m_CanvasElementEvents.LayoutCompleted += OnLayoutCompleted;
            }
        }

        private void LateUpdate()
        {
            ProcessLayoutRebuilds();
        }

        #endregion
    }
}
