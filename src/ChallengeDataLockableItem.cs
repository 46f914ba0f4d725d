using UnityEngine;

/// <summary>
/// Lock of a challenge card in the challenge selection: besides the lock icon, the card's own lock
/// sprites and label show while the challenge's pack is locked.
/// </summary>
public class ChallengeDataLockableItem : TelraTia.PackDefinitionModule.LockableItem
{
	private HandScrollDataItem.LockSpritesAndText m_LockSpritesAndText = null;

	/// <summary>
	/// Gives the card's lock visuals and shows them as the lock now stands.
	/// </summary>
	public void SetLockableInfo(HandScrollDataItem.LockSpritesAndText lockSpritesAndText)
	{
		m_LockSpritesAndText = lockSpritesAndText;
		UpdateLock();
	}

	public override void SetAsLocked()
	{
		base.SetAsLocked();
		ShowLockVisuals(true);
	}

	public override void SetAsUnlocked()
	{
		base.SetAsUnlocked();
		ShowLockVisuals(false);
	}

	private void ShowLockVisuals(bool isLocked)
	{
		if (m_LockSpritesAndText == null)
		{
			return;
		}

		if (m_LockSpritesAndText.m_LockLocalizedText != null)
		{
			m_LockSpritesAndText.m_LockLocalizedText.gameObject.SetActive(isLocked);
		}
		if (m_LockSpritesAndText.m_LockSprite != null)
		{
			m_LockSpritesAndText.m_LockSprite.gameObject.SetActive(isLocked);
		}
		if (m_LockSpritesAndText.m_LockBackgroundSprite != null)
		{
			m_LockSpritesAndText.m_LockBackgroundSprite.gameObject.SetActive(isLocked);
		}
	}
}
