using TelraTia.PackDefinitionModule;

/// <summary>
/// Game mode action button.
///  There is a custom action for low-end to bypass the norleria model 
/// </summary>
public class GameModeActionButton : LowEndActionUIButton
{
	public string m_ChallengeSelectionActionKey;
	public string m_ChallengeSelectionLowEndActionKey;
	protected override void UpdateActionKey()
	{
		if (LockableItem.IsItemUnlocked(m_ItemID))
		{
			bool hasPlayed = SaveManager.Instance.Load(m_ActionKey, false);
			bool isLowEnd = HardwareManager.Instance.IsLowEndDevice();
			if (!hasPlayed)
			{
				SaveManager.Instance.Save(m_ActionKey, true);
				// Never been here before. Remember that they've played so that next time they go directly to the challenge selection.
				if (isLowEnd)
				{
					// Use the low-end action
					m_ActionKey = m_LowEndActionKey;
				}
			}
			else
			{
				// So we've played the intro slide show, go directly to the challenge selection
				if (isLowEnd)
				{
					m_ActionKey = m_ChallengeSelectionLowEndActionKey;
				}
				else
				{
					m_ActionKey = m_ChallengeSelectionActionKey;
				}
			}
		}
	}
}
