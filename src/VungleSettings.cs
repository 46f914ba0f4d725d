/*
 * Empty settings asset type for the video-ad module.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "VungleSettings" , menuName = "ScriptableObjects/Vungle/Module Settings" )]
public class VungleSettings : TelraTia.Initialization.Modules.ModuleSettings
{
}
