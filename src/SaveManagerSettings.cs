/*
 * Settings asset for the save manager module; it adds no fields.
 */
using UnityEngine;

using TelraTia.Initialization.Modules;

[CreateAssetMenu(fileName="SaveManagerSettings", menuName="ScriptableObjects/SaveManager/Module Settings")]
public class SaveManagerSettings : ModuleSettings
{
}
