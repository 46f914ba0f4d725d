using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup shown when a Match This step is met on a nail: shows the icon of the activity (tinted
/// with the item when one is given), plays its jingle, then closes itself; the nail view below
/// gains focus with FROM = STEP_PAYOFF_POPUP and moves on to the next step.
/// </summary>
public class StepPayoffPopup : View
{
	/// <summary>
	/// The parameter of GO_TO_STEP_PAYOFF_POPUP holding the IconData.
	/// </summary>
	public const string ICON_PARAMETER_NAME = "STEP_PAYOFF_ICON";

	private const string CLOSE_ACTION = "CLOSE";

	/// <summary>
	/// What the popup shows: the item just met (empty for the activity's own icon) and its activity.
	/// </summary>
	public class IconData
	{
		public string m_ItemID;
		public GameEnums.eNailViewActivity m_NailActivity;

		public IconData(string itemID, GameEnums.eNailViewActivity nailActivity)
		{
			m_ItemID = itemID;
			m_NailActivity = nailActivity;
		}
	}

	/// <summary>
	/// One icon a nail activity, indexed by GameEnums.eNailViewActivity.
	/// </summary>
	public PreviewWindowIcon[] m_ActivityIcons;

	public AudioClip m_PayoffJingle;

	public float m_DisplayDuration = 2.0f;

	private IconData m_IconData;

	public IconData CurrentIcon
	{
		get { return m_IconData; }
	}

	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);

		m_IconData = parameters != null && parameters.ContainsKey(ICON_PARAMETER_NAME) ? parameters[ICON_PARAMETER_NAME] as IconData : null;
		if (m_ActivityIcons == null)
		{
			return;
		}

		for (int i = 0; i < m_ActivityIcons.Length; ++i)
		{
			if (m_ActivityIcons[i] == null)
			{
				continue;
			}

			bool isShown = m_IconData != null && i == (int)m_IconData.m_NailActivity;
			m_ActivityIcons[i].gameObject.SetActive(isShown);
			if (isShown && !string.IsNullOrEmpty(m_IconData.m_ItemID))
			{
				m_ActivityIcons[i].m_ItemID = m_IconData.m_ItemID;
			}
		}
	}

	protected override void OnViewOpened()
	{
		base.OnViewOpened();

		if (m_PayoffJingle != null)
		{
			AudioManager.Instance.PlaySFX(m_PayoffJingle);
		}
		StartCoroutine(CloseAfterDelay());
	}

	private IEnumerator CloseAfterDelay()
	{
		yield return new WaitForSeconds(m_DisplayDuration);
		FlowManager.Instance.TriggerAction(CLOSE_ACTION);
	}
}
