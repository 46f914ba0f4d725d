/*
 * Base for behaviours that react to the IBUIButton on the same object and to the shared
 * configuration. Awake finds the button and subscribes to the static ConfigurationUpdated event.
 * If a configuration already exists, Awake applies it at once, so an effect created late doesn't
 * wait for the next update. Button events are subscribed only while enabled. The static
 * subscription is dropped in OnDestroy, since the static event would otherwise keep calling a
 * destroyed object. Subclasses that override these lifecycle methods must call the base versions
 * to keep this pairing.
 */
#region Using Statements
using TelraTia.BelnoTra.Configurations;
using TelraTia.BelnoTra.Initialization;
using UnityEngine;
#endregion

namespace TelraTia.BelnoTra
{
    public abstract class BUIButtonEffect : MonoBehaviour
    {
        #region Fields
        protected IBUIButton m_Button = null;

        [SerializeField]
        protected string m_ConfigID = string.Empty;
        #endregion

        #region Methods
        protected virtual void Awake()
        {
            m_Button = GetComponent<IBUIButton>();

            BUIInitializer.ConfigurationUpdated += OnConfigurationUpdated;

            if (BUIInitializer.Configuration != null)
            {
                OnConfigurationUpdated(BUIInitializer.Configuration);
            }
        }

        protected virtual void OnEnable()
        {
            RegisterDelegates(m_Button);
        }

        protected virtual void OnDisable()
        {
            UnregisterDelegates(m_Button);
        }

        protected virtual void OnDestroy()
        {
            BUIInitializer.ConfigurationUpdated -= OnConfigurationUpdated;
        }

        /// <summary>
        /// Empty hooks, so subclasses override only the events they need.
        /// </summary>
        protected virtual void OnButtonDeselected(IBUIButton button) { }
        protected virtual void OnButtonPressed(IBUIButton button) { }
        protected virtual void OnButtonReleased(IBUIButton button) { }
        protected virtual void OnButtonSelected(IBUIButton button) { }

        protected virtual void OnConfigurationUpdated(BelnoTraConfiguration config) { }

        private void RegisterDelegates(IBUIButton button)
        {
            if (button != null)
            {
                button.Deselected += OnButtonDeselected;
                button.Pressed += OnButtonPressed;
                button.Released += OnButtonReleased;
                button.Selected += OnButtonSelected;
            }
        }

        private void UnregisterDelegates(IBUIButton button)
        {
            if (button != null)
            {
                button.Deselected -= OnButtonDeselected;
                button.Pressed -= OnButtonPressed;
                button.Released -= OnButtonReleased;
                button.Selected -= OnButtonSelected;
            }
        }
        #endregion
    }
}
