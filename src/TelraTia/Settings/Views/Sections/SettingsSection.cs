using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Styles;
using TelraTia.Configurations;
using TelraTia.Settings.Configurations;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.Settings.Views.Sections
{
    /// <summary>
    /// A single interactive section of the App Settings, such as "Audio" or "App Version".
    /// </summary>
    public class SettingsSection :
        BUIExpandableSection,
        ISettingsConfigurable,
        IBUIStylable<BUIStyleResource>
    {
        // Members
        [SerializeField] protected BUIImage m_Background = null;
        [SerializeField] protected BUIText m_Label = null;
        [SerializeField] protected RectTransform m_SectionContainer = null;
        [SerializeField] protected string m_SectionId = null;
        protected SettingsConfiguration m_Configuration = null;


        // Properties
        public SettingsConfiguration Configuration { set => SetConfiguration(value); }
        public BUIStyleResource Style { set => SetStyle(value); }


        // Messages
        protected override void OnDisable()
        {
            base.OnDisable();
            UnregisterDelegates();
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            RegisterDelegates();
        }


        // Public functions
        public void SetStyle(BUIStyleResource style)
        {
            if (style != null)
            {
                SetColor(m_Background, style.NeutralColor);
                SetColor(m_Label, style.ButtonTextColors.normalColor);
            }
        }
        public virtual void UpdateEnabledStatus() => SetSectionActive(IsSectionEnabled());

        // Protected functions
        protected virtual void Initialize(SettingsConfiguration config)
        {
            // Use when section specific details should be updated through a specific function.
        }
        protected virtual bool IsSectionEnabled() => m_Configuration != null && m_Configuration.IsSectionEnabled(m_SectionId);
        protected virtual void RegisterDelegates()
        {
            // Use when there are custom delegates that need to be registered.
        }
        protected virtual void SetConfiguration(SettingsConfiguration config)
        {
            m_Configuration = config;
            if (IsSectionEnabled())
            {
                Initialize(config);
            }
            else
            {
                SetSectionActive(false);
            }
        }
        protected void SetSectionActive(bool isSectionActive)
        {
            if (m_SectionContainer != null)
            {
                m_SectionContainer.gameObject.SetActive(isSectionActive);
            }
        }
        protected virtual void UnregisterDelegates()
        {
            // Use when there are custom delegates that need to be unregistered.
        }


        // Static functions
        private static void SetColor(Graphic graphic, Color color)
        {
            if (graphic != null)
            {
                graphic.color = color;
            }
        }
    }
}
