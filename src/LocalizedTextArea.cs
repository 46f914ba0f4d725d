/*
 * Replaces TextArea's starting text with the localized string for localizedKey; TextArea's Awake
 * calls this before Build.
 */
using UnityEngine;

public class LocalizedTextArea : TextArea
{
    public string localizedKey = string.Empty;

    protected override void LoadDefaultText()
    {
        m_Text = LocalizationManager.Instance.GetLocalizedString(this.localizedKey);
        // A null or empty lookup falls back to defaultText and logs the key.
        if (string.IsNullOrEmpty(m_Text))
        {
            base.LoadDefaultText();
            Debug.Log("LocalizedTextArea, LoadDefaultText: " + base.name + ", invalid key (" + localizedKey + "), using default text string: " + this.defaultText);
        }
    }
}
