/*
 * Shows the credits from the settings configuration inside an expandable panel and scrolls them
 * automatically while the panel is open. Initialize stores the text, but the text only goes to the
 * display when the panel starts opening. After that the stored copy is set to null, so later
 * openings keep the text already shown.
 */
using TelraTia.Settings.Configurations;
using UnityEngine;
using TelraTia.BelnoTra;
using TelraTia.Settings.LocalizedTextFile;

namespace TelraTia.Settings.Views.Sections
{
	public class CreditsSection : SettingsSection
	{
		[Header("Credits Section")]
		[SerializeField]
		private BUIExpandableLayoutElement m_ExpandableSection;

		[SerializeField]
		private BUITextContent m_ContentDisplay;

		[SerializeField]
		private BUIScrollRect m_Scroller;

		[Header("Auto Scroll")]
		[SerializeField]
		private float m_AutoScrollTime = 180;

		[SerializeField]
		private float m_ScrollEndDelay = 5;

		//----------------------- VARIABLES ---------------------//
		private float m_CurrentScrollTime;
		private float m_TotalScrollTime;
		private string m_Content;

		//------------------------ DELEGATES --------------------//

		//---------------------- PROPERTIES ---------------------//
		//------------------------- UNITY -----------------------//

		private void Awake()
		{
			if (m_ExpandableSection != null)
			{
				m_ExpandableSection.OpenStarted += OnExpandableOpenStarted;
			}

			// One scroll cycle is the scroll time plus the pause at the bottom, which is 185
			// seconds with the defaults.
			m_TotalScrollTime = m_AutoScrollTime + m_ScrollEndDelay;
		}

		private void Update()
		{
			if (m_ExpandableSection != null && m_ExpandableSection.IsOpen())
			{
				AutoScroll();
			}
		}

		//-------------------- EVENT HANDLERS -------------------//
		//------------------- PUBLIC METHODS -------------------//
		protected override void Initialize(SettingsConfiguration config)
		{
			base.Initialize(config);

			SetContent(config);
		}

		//------------------- PRIVATE METHODS ------------------//
		
		private void OnExpandableOpenStarted()
		{
			SetDisplayContent(m_Content);
			m_Content = null;
		}

		private void SetContent(SettingsConfiguration config)
		{
			if (config != null)
			{
				m_Content = config.Credits;
			}
		}

		private void SetDisplayContent(string value)
		{
			if (m_ContentDisplay != null && value != null)
			{
				m_ContentDisplay.Value = value;
			}
			m_Content = null;
		}

		private void AutoScroll()
		{
			if (m_Scroller != null)
			{
				// The timer wraps at the end of each cycle and is never reset, so a reopened panel
				// resumes mid-cycle. With the defaults, 90 s gives 1 - 90/180 = 0.5. Any time from
				// 180 to 185 s clamps to 0 and holds at the bottom, then the wrap brings the
				// position back to 1, the top.
				m_CurrentScrollTime = (m_CurrentScrollTime + Time.deltaTime) % m_TotalScrollTime;
				float pos = Mathf.Clamp01(1 - (m_CurrentScrollTime / m_AutoScrollTime));
				m_Scroller.verticalNormalizedPosition = pos;
			}
		}
	}
}
