/*
 * Builds the how-to-play text from the configuration's map of localization keys and shows it in an
 * expandable panel. The text is formatted at Initialize and on each locale change, and the panel's
 * open event displays whatever formatted text is pending. When the text finishes laying out, it
 * only raises a flag. The next Update turns that flag into a single constraints update on the
 * expandable element, however many layouts finished in between.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TelraTia.BelnoTra;
using TelraTia.Settings.Configurations;
using TelraTia.Settings.LocalizedTextFile;

namespace TelraTia.Settings.Views.Sections
{
	public class HowToPlaySection : SettingsSection
	{
		private const string DEBUG_TAG = "NorneFen";

		[Header("Help Section")]
		[SerializeField]
		private BUIExpandableLayoutElement m_ExpandableSection;

		[SerializeField]
		private BUITextContent m_ContentDisplay;

		//----------------------- VARIABLES ---------------------//
		
		private bool m_IsConstraintsUpdateRequested;
		/// <summary>
		/// Pending formatted text. SetDisplayContent sets it to null once shown, so a later open
		/// leaves the display untouched until a locale change rebuilds it.
		/// </summary>
		string m_Content = string.Empty;

		//------------------------ DELEGATES --------------------//

		//------------------------- UNITY -----------------------//

		private void Awake()
		{
			if (m_ExpandableSection != null)
			{
				m_ExpandableSection.OpenStarted += OnExpandableOpenStarted;
			}
		}

		private void Update()
		{
			ProcessConstraintUpdateRequests();
		}

		//-------------------- EVENT HANDLERS -------------------//
		//------------------- PUBLIC METHODS -------------------//
		
		protected override void Initialize(SettingsConfiguration config)
		{
			base.Initialize(config);

			if (config != null)
			{
				SetContent(config);
			}
		}

		protected override void RegisterDelegates()
		{
			base.RegisterDelegates();

			if (m_ContentDisplay != null)
			{
				m_ContentDisplay.LayoutCompleted += RequestConstraintsUpdate;
			}

			// The locale subscription is skipped when no localization manager exists, and the text
			// then stays as first built.
			if (!LocalizationManager.IsInstanceNull)
			{
				LocalizationManager.Instance.LocaleChanged += OnLocaleChanged;
			}
		}

		protected override void UnregisterDelegates()
		{
			base.UnregisterDelegates();

			if (m_ContentDisplay != null)
			{
				m_ContentDisplay.LayoutCompleted -= RequestConstraintsUpdate;
			}

			if (!LocalizationManager.IsInstanceNull)
			{
				LocalizationManager.Instance.LocaleChanged -= OnLocaleChanged;
			}
		}

		//------------------- PRIVATE METHODS ------------------//

		private static string GetLocalizationValue(string key)
		{
			string localizationValue = string.Empty;

			if (!LocalizationManager.IsInstanceNull
				&& !string.IsNullOrEmpty(key))
			{
				localizationValue = LocalizationManager.Instance.GetLocalizedString(key);

				// The lookup returns the key itself when it has no entry, and that result is
				// treated here as missing.
				if (localizationValue == key) // Key Not Found
				{
					localizationValue = string.Empty;
				}
			}

			return localizationValue;
		}

		/// <summary>
		/// Each pair is a title key and a body key. Example: a title that resolves to "Why?\nHow?"
		/// with a body of "Tap." adds "&lt;b&gt;Why?&lt;/b&gt;\n&lt;b&gt;How?&lt;/b&gt;\nTap.\n\n".
		/// A pair with either side unresolved adds only the blank line, and the final Trim removes
		/// leading and trailing newlines.
		/// </summary>
		private static string ToString(IDictionary<string, string> faq)
		{
			StringBuilder stringBuilder = new StringBuilder();

			if (faq != null)
			{
				foreach (KeyValuePair<string, string> pair in faq)
				{
					string value = GetLocalizationValue(pair.Value);
					string key = GetLocalizationValue(pair.Key);

					if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(key))
					{
						string[] lines = key.Split('\n');
						foreach (string line in lines)
						{
							stringBuilder.AppendFormat("<b>{0}</b>\n", line);
						}

						stringBuilder.AppendFormat("{0}\n", value);
					}

					stringBuilder.Append("\n");
				}
			}

			string str = stringBuilder.ToString();
			str = str.Trim('\n');

			return str;
		}

		private void OnExpandableOpenStarted()
		{
			SetDisplayContent(m_Content);
		}

		private void OnLocaleChanged()
		{
			SetContent(m_Configuration);
			SetDisplayContent(m_Content);
		}

		private void ProcessConstraintUpdateRequests()
		{
			if (m_IsConstraintsUpdateRequested)
			{
				// The flag is cleared before the update, so a request raised during the update is
				// kept for the next frame.
				m_IsConstraintsUpdateRequested = false;
				UpdateExpandableConstraints();
			}
		}

		private void RequestConstraintsUpdate()
		{
			m_IsConstraintsUpdateRequested = true;
		}

		private void SetContent(SettingsConfiguration config)
		{
			if (config != null)
			{
				m_Content = ToString(config.HowToPlay);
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

		private void UpdateExpandableConstraints()
		{
			if (m_ExpandableSection != null)
			{
				m_ExpandableSection.UpdateConstraints();
			}
		}

		//------------------------ COROUTINES --------------------//
		//----------------------- AUTO EVENTS --------------------//
	}
}
