/*
 * Displays the localized string for m_LocalizedKey through the base class's UpdateText. The lookup
 * runs on Start and again whenever SetKey changes the key.
 */
using UnityEngine;

public class LocalizedText : BoundedText
{
    [Multiline]
    public string m_DefaultText = string.Empty;
    public string m_LocalizedKey = string.Empty;

    #region Unity

    protected override void Start()
    {
        base.Start();

        RefreshText();
    }

    #endregion

    public virtual void SetKey(string key)
    {
        m_LocalizedKey = key;
        RefreshText();
    }

    public virtual void RefreshText()
    {
        var txt = LocalizationManager.Instance.GetLocalizedString(m_LocalizedKey);
        // Falls back to m_DefaultText when the lookup is null or empty, or when it returns the key
        // itself.
        if (string.IsNullOrEmpty(txt) || m_LocalizedKey == txt)
        {
            UpdateText(m_DefaultText);
        }
        else
        {
            UpdateText(txt);
        }
    }
}
