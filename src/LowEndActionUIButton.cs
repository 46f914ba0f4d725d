/// <summary>
/// On low-end devices Awake replaces the action key with m_LowEndActionKey; otherwise the
/// configured key stays.
/// </summary>
public class LowEndActionUIButton : LockableActionUIButton
{
	public string m_LowEndActionKey;

	protected override void Awake()
	{
		base.Awake();

		UpdateActionKey();
	}

	protected virtual void UpdateActionKey()
	{
		if (HardwareManager.Instance.IsLowEndDevice())
		{
			m_ActionKey = m_LowEndActionKey;
		}
	}
}
