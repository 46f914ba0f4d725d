/*
 * Keeps a selected control in view inside a scroll view. When any button under this object reports
 * selection and its position fails the screen check, the view's vertical position is tweened
 * toward that button. Buttons are gathered once in Awake, including inactive ones, and their
 * Selected events stay subscribed until OnDestroy. Each scroll stops any tween already running on
 * this object. iTween then calls OnScrollUpdate by name on each update to write the eased value
 * into the scroll rect.
 */
#region Using Statements
using TelraTia.BelnoTra.Utilities;
using TelraTia.BelnoTra.Interpolation;
using System.Collections;
using UnityEngine;
#endregion

namespace TelraTia.BelnoTra
{
    public class BUIAutoScroller : MonoBehaviour
    {
        #region Fields
        private const int BOTTOM_LEFT_CORNER_INDEX = 0;
        /// <summary>
        /// Divides the content height when a target's height is mapped to a 0–1 scroll position. As
        /// a result, a target three quarters of the way up the content already maps to 1.
        /// </summary>
        private const float SCROLLER_HEIGHT_SCALER = 0.75f;
        private BUIScrollRect m_Scroller = null;
        private RectTransform m_ScrollerRect = null;
        private IBUIButton[] m_SelectableElements = null;

        [SerializeField]
        private eEaseTypes m_EaseType = eEaseTypes.EaseOutQuad;
        [SerializeField]
        private float m_AnimationDuration = 0.50f;
        [SerializeField]
        private float m_EdgePadding = 100.0f;

        /// <summary>
        /// Reused buffer for GetWorldCorners, which fills the corners starting at bottom-left, so
        /// index 0 holds the content's lower edge.
        /// </summary>
        private Vector3[] m_ScrollerWorldCorners = new Vector3[4];
        #endregion

        #region Methods
        private void Awake()
        {
            m_Scroller = GetComponentInChildren<BUIScrollRect>();

            if (m_Scroller != null)
            {
                m_ScrollerRect = m_Scroller.GetComponent<RectTransform>();
            }

            m_SelectableElements = GetComponentsInChildren<IBUIButton>(true);

            if (m_SelectableElements != null)
            {
                for (int count = 0; count < m_SelectableElements.Length; ++count)
                {
                    if (m_SelectableElements[count] != null)
                    {
                        m_SelectableElements[count].Selected += OnElementSelected;
                    }
                }
            }
        }

        private void OnDestroy()
        {
            if (m_SelectableElements != null)
            {
                for (int count = 0; count < m_SelectableElements.Length; ++count)
                {
                    if (m_SelectableElements[count] != null)
                    {
                        m_SelectableElements[count].Selected -= OnElementSelected;
                    }
                }
            }
        }

        private void OnElementSelected(IBUIButton button)
        {
            // Buttons that aren't MonoBehaviours have no transform to measure and are ignored. The
            // edge padding is passed negated as the buffer for the screen check.
            MonoBehaviour mono = button as MonoBehaviour;

            if (mono != null && IsPositionOnScreen(mono.transform.position, -m_EdgePadding) == false)
            {
                ScrollToPosition(mono.transform);
            }
        }

        private void ScrollToPosition(Transform target)
        {
            if (m_Scroller != null && m_ScrollerRect != null)
            {
                // The cast maps eEaseTypes onto iTween.EaseType by numeric value, so both enums
                // must keep the same order.
                iTween.EaseType easeType = (iTween.EaseType)m_EaseType;
                System.Action<float> action = OnScrollUpdate;

                float from = m_Scroller.verticalNormalizedPosition;
                float to = GetVerticalNormalizedPosition(target);

                Hashtable parameters = new Hashtable();
                parameters.Add("from", from);
                parameters.Add("to", to);
                parameters.Add("easetype", easeType);
                parameters.Add("time", m_AnimationDuration);
                // iTween calls the update method by name on onupdatetarget. Taking the name from
                // the delegate keeps it in step if OnScrollUpdate is renamed.
                parameters.Add("onupdate", action.Method.Name);
                parameters.Add("onupdatetarget", gameObject);

                // Stopping first keeps a quick second selection from leaving two tweens writing
                // the scroll position at once.
                iTween.Stop(gameObject);
                iTween.ValueTo(gameObject, parameters);
            }
        }

        private float GetVerticalNormalizedPosition(Transform target)
        {
            float normalized = 0.0f;

            if (m_Scroller != null)
            {
                m_Scroller.content.GetWorldCorners(m_ScrollerWorldCorners);

                if (m_ScrollerWorldCorners != null)
                {
                    float bottomLeft = m_ScrollerWorldCorners[BOTTOM_LEFT_CORNER_INDEX].y;
                    // Example: content bottom at y 100, target at y 250 and content height 400
                    // give (250 - 100) / (400 * 0.75) = 0.5. Targets below the bottom give
                    // negatives that clamp to 0. Without a scroller the result is 0.
                    normalized = (target.transform.position.y - bottomLeft) / (m_Scroller.content.rect.height * SCROLLER_HEIGHT_SCALER);
                }
            }

            return Mathf.Clamp01(normalized);
        }

        private void OnScrollUpdate(float ratio)
        {
            if (m_Scroller != null)
            {
                m_Scroller.verticalNormalizedPosition = ratio;
            }
        }

        private static bool IsPositionOnScreen(Vector3 position, float edgeBuffer)
        {
            return ScreenUtility.IsPointOnScreen(position, edgeBuffer);
        }
        #endregion
    }
}
