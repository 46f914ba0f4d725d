/*
 * Fills a dialog's text fields from the parameter dictionary it receives on load: title, message
 * and the yes and no button labels. Text can be run through LocalizationManager as lookup keys.
 * When only one of title or message is given, it goes into a single-message field instead. Awake
 * blanks every field first, and later writes skip empty strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogView : View
{
#pragma warning disable 0649

    [SerializeField]
    protected TextMesh m_Title;
    [SerializeField]
    protected TextMesh m_Message;
    [SerializeField]
    protected TextMesh m_SingleMessage;
    [SerializeField]
    protected TextMesh m_YesButton;
    [SerializeField]
    protected TextMesh m_NoButton;

#pragma warning restore 0649

    private const string ISLOCALIZED_KEY = "IS_LOCALIZED";
    protected override void Awake()
    {
        base.Awake();

        ClearText(m_Title);
        ClearText(m_Message);
        ClearText(m_SingleMessage);
        ClearText(m_YesButton);
        ClearText(m_NoButton);
    }

    /// <summary>
    /// Text lookups run before localization, so the "\n" unescaping also applies to lookup keys.
    /// </summary>
    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        // Localization happens only when IS_LOCALIZED holds a boxed bool that is true. Any other
        // type, such as the string "true", leaves it off.
        bool localized = false;

        // 1. Setup the message.
        if (parameters.ContainsKey(ISLOCALIZED_KEY) && parameters[ISLOCALIZED_KEY] is bool)
        {
            localized = (bool)parameters[ISLOCALIZED_KEY];
        }

        string message = GetText(parameters, "MESSAGE");
        string title = GetText(parameters, "TITLE");

        if (localized)
        {
            if (!string.IsNullOrEmpty(message))
            {
                message = SetLocalizedString(message);
            }

            if (!string.IsNullOrEmpty(title))
            {
                title = SetLocalizedString(title);
            }
        }

        // True when exactly one of the two is non-empty. For example, message "Saved" with no
        // title shows "Saved" in the single-message field. With both set, or both empty, the two
        // separate fields are used. When both are empty, nothing is written, because SetText skips
        // empty text.
        if (string.IsNullOrEmpty(message) != string.IsNullOrEmpty(title))
        {            
            // 'message' or 'title' may be empty. But not both.

            SetText(m_SingleMessage, string.IsNullOrEmpty(message) ? title : message);
        }
        else
        {
            SetText(m_Title, title);
            SetText(m_Message, message);
        }

        // 2. Setup the yes/no buttons.
        string yesText = GetText(parameters, "YES_BUTTON");
        string noText = GetText(parameters, "NO_BUTTON");

        if (localized)
        {
            if (!string.IsNullOrEmpty(yesText))
            {
                yesText = SetLocalizedString(yesText);
            }

            if (!string.IsNullOrEmpty(noText))
            {
                noText = SetLocalizedString(noText);
            }
        }

        // An empty label leaves its button text as it was, which after Awake is blank.
        SetText(m_YesButton, yesText);
        SetText(m_NoButton, noText);
    }

    #region Helpers
    /// <summary>
    /// Returns empty unless the value is a string. Turns the two-character sequence backslash-n
    /// into a real newline, so data can encode line breaks.
    /// </summary>
    protected virtual string GetText(Dictionary<string, object> parameters, string key)
    {
        string text = string.Empty;

        if (parameters.ContainsKey(key) && parameters[key] is string)
        {
            text = ((string)parameters[key]).Replace("\\n", "\n");
        }

        return text;
    }

    /// <summary>
    /// Skips null meshes and empty text, so a field is never cleared here. It keeps whatever it
    /// held before.
    /// </summary>
    protected virtual void SetText(TextMesh textMesh, string text)
    {
        if (textMesh != null && !string.IsNullOrEmpty(text))
        {
            textMesh.text = text;
        }
    }

    private void ClearText(TextMesh textMesh)
    {
        if (textMesh != null)
        {
            textMesh.text = string.Empty;
        }
    }

    /// <summary>
    /// Falls back to the key itself when the lookup yields null or empty, so a missing translation
    /// shows the raw key rather than nothing.
    /// </summary>
    private string SetLocalizedString(string stringKey)
    {
        string localizedString = LocalizationManager.Instance.GetLocalizedString(stringKey);
        return string.IsNullOrEmpty(localizedString) ? stringKey : localizedString;
    }
    #endregion
}
