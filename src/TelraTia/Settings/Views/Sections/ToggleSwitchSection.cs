/*
 * Mirrors one persisted boolean in a toggle switch: subclasses supply LoadState and SaveState, the
 * switch is set from LoadState on Awake, and SaveState is subscribed to the switch's ValueChanged
 * only while the section is enabled.
 */
using TelraTia.BelnoTra;
using UnityEngine;

namespace TelraTia.Settings.Views.Sections
{
    /// <summary>
    /// An <c>SettingsSection</c> specifically geared towards Toggle Switch functionality.
    /// Used for Audio sections.
    /// </summary>
    public abstract class ToggleSwitchSection : SettingsSection
    {
        // Members
        [Header("Audio Section")]
        [SerializeField] private BUIToggleSwitch m_ToggleSwitch = null;


        // Messages
        private void Awake()
        {
            if (m_ToggleSwitch != null)
            {
                // This runs before OnEnable subscribes SaveState, so any change event raised by
                // this assignment is not written back.
                m_ToggleSwitch.isOn =  LoadState();
            }
        }


        // Protected functions
        protected override void RegisterDelegates()
        {
            base.RegisterDelegates();
            if (m_ToggleSwitch != null)
            {
                m_ToggleSwitch.ValueChanged += SaveState;
            }
        }
        protected override void UnregisterDelegates()
        {
            base.UnregisterDelegates();
            if (m_ToggleSwitch != null)
            {
                m_ToggleSwitch.ValueChanged -= SaveState;
            }
        }


        // Abstract functions
        protected abstract bool LoadState();
        protected abstract void SaveState(bool isOn);
    }
}
