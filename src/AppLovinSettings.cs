/*
 * Settings asset for the AppLovin module that adds nothing beyond the base module settings.
 */
using TelraTia;
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName = "AppLovinSettings",
                 menuName = "ScriptableObjects/AppLovin/Module Settings")]
public class AppLovinSettings : ModuleSettings
{
    public AppLovinSettings()
    {
    }
}
