/*
 * Settings asset type for the configuration module, adding no fields.
 */
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Configuration/Module Settings", fileName = "ConfigurationSettings")]
public class ConfigurationSettings : ModuleSettings
{
}
