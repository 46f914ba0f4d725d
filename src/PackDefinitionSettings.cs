using TelraTia.Initialization.Modules;
using UnityEngine;

/// <summary>
/// PackDefinition Module Settings DataAsset Behaviour definition.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/PackDefinition/Module Settings"
               , fileName = "PackDefinitionSettings")]
public class PackDefinitionSettings : ModuleSettings
{
}
