/*
 * Fades the alpha of a set of UI Graphics between a minimum and a maximum with iTween, and can
 * turn their raycast targeting off when hidden and on when shown. FadeIn and FadeOut both go
 * through CrossFadeAlpha. That method starts from the first graphic's current alpha, stops any
 * running iTween on this GameObject and starts a value tween that calls SetAlpha on each update.
 * Raycast targeting changes only in the completion handlers, after a fade has finished. Start
 * applies the hidden state when the component is set to begin invisible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra.Utilities
{
    public class GraphicFader : MonoBehaviour
    {
        #region Inspector

        [SerializeField]
        private Graphic[] m_TargetGraphics;

        [SerializeField]
        private iTween.EaseType m_EaseInType;

        [SerializeField]
        private iTween.EaseType m_EaseOutType = iTween.EaseType.easeOutQuad;

        [SerializeField]
        [Range(0f, 1f)]
        private float m_MinAlpha;

        [SerializeField]
        private bool m_IsVisibleOnAwake = true;

        [SerializeField]
        private bool m_ToggleRaycastTarget = true;

        [SerializeField]
        [Range(0f, 1f)]
        private float m_EaseInDuration = 0.25f;

        [SerializeField]
        [Range(0f, 1f)]
        private float m_EaseOutDuration = 0.25f;

        [SerializeField]
        [Range(0f, 1f)]
        private float m_MaxAlpha = 1f;

        #endregion Inspector

        #region Private

        /// <summary>
        /// The same table is reused for every fade, and CrossFadeAlpha clears it before refilling,
        /// so only one set of tween parameters exists at a time.
        /// </summary>
        private readonly System.Collections.Hashtable m_InterpolationParameters = new System.Collections.Hashtable();

        #endregion Private
        #region MonoBehaviour

        private void Start()
        {
            if (!m_IsVisibleOnAwake)
            {
                this.SetAlpha(m_MinAlpha);

                if (m_ToggleRaycastTarget)
                {
                    this.SetTargetGraphicRaycastsEnabled(false);
                }
            }
        }

        #endregion MonoBehaviour

        #region Methods

        [ContextMenu("Fade In")]
        public void FadeIn()
        {
            this.CrossFadeAlpha(m_MaxAlpha, m_EaseInDuration, m_EaseInType, OnFadeInCompleted);
        }

        [ContextMenu("Fade Out")]
        public void FadeOut()
        {
            this.CrossFadeAlpha(m_MinAlpha, m_EaseOutDuration, m_EaseOutType, OnFadeOutCompleted);
        }


        private void CrossFadeAlpha(float targetAlpha, float duration, iTween.EaseType easeType, Action onComplete = null)
        {
            // iTween receives only method names, so SetAlpha and the two completion handlers must
            // keep these names to be found.
            var actionOnUpdate = new Action<float>(SetAlpha);
            // Starting from the current alpha lets an interrupted fade carry on from where it
            // stopped, for example fading in from 0.4 to 1 rather than from m_MinAlpha.
            var valueFrom = this.GetAlpha();
            m_InterpolationParameters.Clear();
            m_InterpolationParameters.Add("from", valueFrom);
            m_InterpolationParameters.Add("to", targetAlpha);
            m_InterpolationParameters.Add("easetype", easeType);
            m_InterpolationParameters.Add("time", duration);
            m_InterpolationParameters.Add("onupdate", actionOnUpdate.Method.Name);

            if (onComplete != null)
            {
                m_InterpolationParameters.Add("oncomplete", onComplete.Method.Name);
            }

            // Stopping first keeps two tweens from writing alpha at once. This stops every iTween
            // on the GameObject, and the stopped fade's completion handler does not run.
            iTween.Stop(this.gameObject);
            iTween.ValueTo(this.gameObject, m_InterpolationParameters);
        }
        
        private float GetAlpha ()
        {
            // With no graphics, the fade starts from 0.
            var alpha = 0f;
            if (m_TargetGraphics != null && m_TargetGraphics.Length > 0)
            {
                // Only the first graphic is read, so graphics with different alphas all jump to
                // its value on the first update.
                alpha = m_TargetGraphics[0].color.a;
            }

            return alpha;
        }

        private void OnFadeInCompleted()
        {
            // Raycasts are turned back on only once the fade-in has fully finished, so graphics
            // that were off stay unclickable while they fade in.
            if (m_ToggleRaycastTarget)
            {
                this.SetTargetGraphicRaycastsEnabled(true);
            }
        }

        private void OnFadeOutCompleted()
        {
            if (m_ToggleRaycastTarget)
            {
                this.SetTargetGraphicRaycastsEnabled(false);
            }
        }

        private void SetAlpha(float alpha)
        {
            if (m_TargetGraphics != null)
            {
                for (int i = 0; i < m_TargetGraphics.Length; i++)
                {
                    // Color is a struct, so the copy is edited and written back for the change to
                    // reach the graphic.
                    Color color = m_TargetGraphics[i].color;
                    color.a = alpha;
                    m_TargetGraphics[i].color = color;
                }
            }
        }

        private void SetTargetGraphicRaycastsEnabled(bool isEnabled)
        {
            if (m_TargetGraphics != null)
            {
                for (int i = 0; i < m_TargetGraphics.Length; i++)
                {
                    m_TargetGraphics[i].raycastTarget = isEnabled;
                }
            }
        }

        #endregion Methods
    }
}
