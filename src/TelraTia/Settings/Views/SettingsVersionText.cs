using TelraTia.BelnoTra;
using UnityEngine;

namespace TelraTia.Settings.Views
{
    /// <summary>
    /// Sets the Version String to be used in one of the many sections of the Settings in Menu.
    /// </summary>
    public class SettingsVersionText : MonoBehaviour
    {
        // Members
        [SerializeField] private BUIText m_Text = null;


        // Messages
        private void Awake() => InitializeText();


        // Static functions
        private static string GetAppVersion()
        {
            string version = null;
            version = Utils.GetVersionLabelString();
            return version;
        }


        // Private functions
        private void InitializeText()
        {
            if (m_Text != null)
            {
                string version = GetAppVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    m_Text.Value = version;
                }
            }
        }
    }
}
