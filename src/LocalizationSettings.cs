/*
 * Serialized settings asset read by LocalizationInitializer. It holds whether a custom locale is
 * used (on by default) and the list of per-locale font overrides, and exposes both through
 * read-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using TelraTia.Initialization.Modules;

[CreateAssetMenu(fileName = "LocalizationSettings", menuName = "ScriptableObjects/Localization/Module Settings")]
public class LocalizationSettings : ModuleSettings
{
    #region Serialized Fields

    [SerializeField]
    [Tooltip("Determines whether or not a custom locale should be used.")]
    private bool m_IsCustomLocaleEnabled = true;

    [SerializeField]
    [Tooltip("Font override details according to locale.")]
    private List<TelraTia.Localization.LocalizedFontData> m_LocalizedFontData = new List<TelraTia.Localization.LocalizedFontData>();

    #endregion

    public bool IsCustomLocaleEnabled
    {
        get
        {   
            return m_IsCustomLocaleEnabled;
        }
    }

    /// <summary>
    /// Each read returns a new list built from the serialized one, so adding or removing entries on
    /// the result leaves the asset's own list unchanged.
    /// </summary>
    public List<TelraTia.Localization.LocalizedFontData> LocalizedFontData
    {
        get
        {
            return new List<TelraTia.Localization.LocalizedFontData>(m_LocalizedFontData);
        }
    }
}
