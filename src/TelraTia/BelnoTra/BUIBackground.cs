/*
 * Tints the required BUIImage with a style resource's background color and, during play, keeps the
 * image's enabled state matching this component's. The color is applied in Awake and again
 * whenever a non-null style is assigned through the write-only Style property. ExecuteInEditMode
 * lets Awake tint the image in the editor too.
 */
#region Using Statements
using TelraTia.BelnoTra.Styles;
using UnityEngine;
#endregion

namespace TelraTia.BelnoTra
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(BUIImage))]
    public class BUIBackground : MonoBehaviour, IBUIElement, IBUIStylable, IBUIStylable<BUIStyleResource>
    {
        #region Properties
        public BUIStyleResource Style
        {
            set { SetStyle(value); }
        }
        #endregion

        #region Fields
        [SerializeField]
        private BUIStyleResource m_Style = null;

        private BUIImage m_Image = null;
        #endregion

        #region Methods
        private void Awake()
        {
            m_Image = GetComponent<BUIImage>();
            LoadColorFromStyle(m_Style);
        }

        private void OnDisable()
        {
            // Limited to play mode. Inside OnDisable, enabled is already false, so the image is
            // hidden along with this component.
            if (Application.isPlaying)
            {
                SetImageEnabled(enabled);
            }
        }

        private void OnEnable()
        {
            if (Application.isPlaying)
            {
                SetImageEnabled(enabled);
            }
        }

        private void LoadColorFromStyle(BUIStyleResource style)
        {
            if (m_Image != null && style != null)
            {
                m_Image.color = style.BackgroundColor;
            }
        }

        private void SetImageEnabled(bool isEnabled)
        {
            if (m_Image != null)
            {
                m_Image.enabled = isEnabled;
            }
        }

        private void SetStyle(BUIStyleResource style)
        {
            // A null style is ignored, which leaves the previous style and color in place.
            if (style != null)
            {
                m_Style = style;
                LoadColorFromStyle(m_Style);
            }
        }
        #endregion
    }
}
