/*
 * Unity asset that the module framework runs to set up localization. It copies the custom-locale
 * flag from its LocalizationSettings asset into LocalizationManager, loads the saved language,
 * passes any per-locale font overrides to LocalizedFontController, and then reports success.
 */
using TelraTia.Initialization.Modules;
using TelraTia.Localization;

[UnityEngine.CreateAssetMenu(fileName = "LocalizationInitializer", menuName = "ScriptableObjects/Localization/Module Initializer")]
public class LocalizationInitializer : ModuleInitializer<LocalizationSettings>
{
    #region AbstractModuleInitializerImplementation

    protected override void InitializeModule()
    {
        // The flag is set before InitWithSavedLanguage, so the manager already holds it when the
        // saved language is applied.
        LocalizationManager.Instance.UseCustomLocale = m_Settings.IsCustomLocaleEnabled;
        LocalizationManager.Instance.InitWithSavedLanguage();

        InitializeLocalizedFontController(m_Settings.LocalizedFontData);

        OnSuccess();
    }

    protected override bool IsModuleInitialized()
    {
        // The module counts as initialized as soon as the LocalizationManager singleton exists.
        return LocalizationManager.IsInstanceNull == false;
    }

    #endregion

    #region PrivateMethods
    /// <summary>
    /// A null list leaves the controller's current font data untouched.
    /// </summary>
    private static void InitializeLocalizedFontController(System.Collections.Generic.List<LocalizedFontData> data)
    {
        if (data != null)
        {
            SingletonComponent<LocalizedFontController>.Instance.FontData = data;
        }
    }
    #endregion
}
