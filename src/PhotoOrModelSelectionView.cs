using UnityEngine;

/// <summary>
/// Popup over the free-style hand screen (opened by HandNailSelectionView with LOAD_POPUP): the photo choice
/// loads the picture hand and goes to the photo view; the model choice keeps the model hand and closes the popup.
/// </summary>
public class PhotoOrModelSelectionView : View
{
	private const string CLOSE_ACTION = "CLOSE";

	public UIButton m_PhotoButton;
	public UIButton m_ModelButton;

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if (m_PhotoButton.IsFired(subject, args))
		{
			PersistantObjectManager.Instance.HandMode = GameEnums.eHandType.PHOTO;
			PersistantObjectManager.Instance.HandController.LoadHand(PersistantObjectManager.Instance.HandMode);
			FlowManager.Instance.TriggerAction(GameConstants.FLOW_GO_TO_PHOTO_VIEW);
		}
		else if (m_ModelButton.IsFired(subject, args))
		{
			FlowManager.Instance.TriggerAction(CLOSE_ACTION);
		}
	}
}
