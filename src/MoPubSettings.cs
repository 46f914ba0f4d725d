using TelraTia.Initialization.Modules;
using UnityEngine;

#if MOPUB || MOPUB_MEDIATION
[CreateAssetMenu(fileName = "MoPubSettings", menuName = "ScriptableObjects/MoPub/Module Settings")]
public class MoPubSettings : ModuleSettings
{
}
#endif
