/*
 * Holds one inspector-set flag, defaulting to true, which the audio manager initializer copies
 * into the manager's localized voiceover setting.
 */
using TelraTia.Initialization.Modules;
using UnityEngine;

[CreateAssetMenu(fileName="AudioManagerSettings", menuName="ScriptableObjects/AudioManager/Module Settings")]
public class AudioManagerSettings : ModuleSettings
{
	[SerializeField]
	[Tooltip("Indicates whether or not voiceovers are localized.")]
	private bool m_IsVoiceoverLocalized = true;

	public bool IsVoiceoverLocalized { get { return m_IsVoiceoverLocalized; } }
}
