/*
 * Runs the settings menu view. On load it subscribes to SettingsInitializer updates and applies
 * the current configuration. Applying it instantiates the configured custom buttons into the
 * content list and pushes the configuration to every ISettingsConfigurable under the view. The
 * cached sections refresh their visibility on load and on each focus gain. While the view is open,
 * all cameras registered with CameraManager except GUICamera are disabled; closing the view
 * re-enables them and drops the subscription.
 */
using TelraTia.BelnoTra.Views;
using TelraTia.Configurations;
using TelraTia.Settings.Configurations;
using TelraTia.Settings.Initialization;
using TelraTia.Settings.Views.Sections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TelraTia.Settings.Views
{
    /// <summary>
    /// The View responsible for opening and closing the Settings In Menu. It is attached to a <c>Camera</c>
    /// and has a <c>Canvas</c> set to <c>Screen Space Camera</c> so that it can draw over the game,
    /// given a clear background.
    /// </summary>
    public class SettingsView : BUIView
    {
        // Members
        [Header("Settings View")]
        [SerializeField] private SettingsConfiguration m_Configuration = null;

        [Header("Content")]
        [SerializeField] private GameObject m_Content = null;

        /// <summary>
        /// Custom buttons added by later configuration updates are not in this array.
        /// </summary>
        private SettingsSection[] m_Sections;
        /// <summary>
        /// These are the button instances this view owns; each new configuration destroys them
        /// before creating its own.
        /// </summary>
        private readonly List<GameObject> m_CustomButtons = new List<GameObject>();


        // Messages
        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            SettingsInitializer.ConfigurationUpdated += OnConfigurationUpdated;
            OnConfigurationUpdated(SettingsInitializer.Configuration);
            // The sections are gathered after the configuration pass, so sections inside the newly
            // instantiated custom buttons are included.
            m_Sections = GetComponentsInChildren<SettingsSection>(true);

            UpdateEnabledSections();
        }
        protected override void OnViewClosed()
        {
            base.OnViewClosed();
            SetEnableUnusedCameras(true);
            

            // After unsubscribing, a closed view no longer rebuilds its buttons when the
            // configuration changes.
            SettingsInitializer.ConfigurationUpdated -= OnConfigurationUpdated;
        }
        protected override void OnViewOpened()
        {
            base.OnViewOpened();
            SetEnableUnusedCameras(false);
        }
        protected override void OnFocusGain()
        {
            base.OnFocusGain();
            UpdateEnabledSections();
        }

        // Private functions
        private void OnConfigurationUpdated(SettingsConfiguration config)
        {
            // A null configuration is ignored and the previous one stays applied.
            if (config != null)
            {
                SetConfiguration(config);
                // The view's style is reapplied once the new configuration and its buttons are in
                // place.
                SetStyle(m_Style);
            }
        }

        private void ApplyCustomButtons(SettingsConfiguration config)
        {
            for (int i = 0; i < m_CustomButtons.Count; i++)
            {
                if (m_CustomButtons[i] != null)
                {
                    // Detaching first takes the old button out of m_Content's children
                    // immediately, because Destroy only takes effect at the end of the frame.
                    // Without this, childCount and the sibling indexes below would still count the
                    // old buttons.
                    m_CustomButtons[i].transform.SetParent(null, false);
                    Destroy(m_CustomButtons[i]);
                }
            }
            m_CustomButtons.Clear();

            if (config.CustomButtons.Count > 0)
            {
                for (int i = 0; i < config.CustomButtons.Count; i++)
                {
                    GameObject buttonObj = Instantiate(config.CustomButtons[i]);

                    if (buttonObj != null)
                    {
                        m_CustomButtons.Add(buttonObj);
                        int siblingIndex = -1;
                        // The target row comes from the name's fourth and fifth characters, so
                        // names need at least five characters. A prefab named Row05Promo is
                        // instantiated as Row05Promo(Clone), which gives 05 and sibling index 5.
                        string targetIndexStr = buttonObj.name.Substring(3, 2);

                        buttonObj.transform.SetParent(m_Content.transform, false);
                        buttonObj.transform.localScale = Vector3.one;

                        if (int.TryParse(targetIndexStr, out siblingIndex))
                        {
                            buttonObj.transform.SetSiblingIndex(siblingIndex);

                            // With the button at index 5, the children from index 6 on are renamed
                            // Row06, Row07 and so on, so their names match their positions.
                            for (int j = siblingIndex + 1; j < m_Content.transform.childCount; j++)
                            {
                                GameObject child = m_Content.transform.GetChild(j).gameObject;

                                if (child != null)
                                {
                                    child.name = string.Format("Row{0:00}", j);
                                }
                            }
                        }
                        else
                        {
                            // Without a number, the button (now the last child) moves to
                            // childCount - 2, just before the child that was last before it was
                            // added. With six children it goes to index 4.
                            buttonObj.transform.SetSiblingIndex(m_Content.transform.childCount - 2);
                        }
                    }
                }
            }
        }
        private void SetConfiguration(SettingsConfiguration config)
        {
            if (config != null)
            {
                m_Configuration = config;
                ApplyCustomButtons(m_Configuration);
                // This runs after the buttons are parented, so their configurable components,
                // including inactive ones, also receive the configuration.
                ApplyConfigToChildren(gameObject, m_Configuration);
            }
        }
        private void UpdateEnabledSections()
        {
            if (m_Sections != null)
            {
                for (int i = 0; i < m_Sections.Length; i++)
                {
                    var section = m_Sections[i];
                    if (section != null)
                    {
                        // Each section shows or hides its container according to whether the
                        // configuration enables its id.
                        section.UpdateEnabledStatus();
                    }
                }
            }
        }

        // Static functions
        private static void ApplyConfigToChildren(GameObject root, SettingsConfiguration config)
        {
            var configurables = root.GetComponentsInChildren<ISettingsConfigurable>(true);
            foreach (var c in configurables)
            {
                if (c != null)
                {
                    c.Configuration = config;
                }
            }
        }

        private void SetEnableUnusedCameras(bool isEnabled)
        {
            foreach (string key in CameraManager.Instance.RegisteredKeys)
            {
                // Empty keys and the GUICamera entry are skipped and keep their current state.
                if (string.IsNullOrEmpty(key) || key == "GUICamera")
                {
                    continue;
                }
                CameraManager.Instance[key].enabled = isEnabled;
            }
        }
    }
}
