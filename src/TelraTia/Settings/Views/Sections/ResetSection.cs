/*
 * Settings section with a reset button, enabled only when the base check passes and
 * SettingsConfiguration.ResetHandler is set. Releasing the button asks that handler to show its
 * confirmation prompt instead of resetting directly.
 */
using TelraTia.BelnoTra;
using TelraTia.Settings.Configurations;
using UnityEngine;

namespace TelraTia.Settings.Views.Sections
{
	public class ResetSection : SettingsSection
	{
		[Header("Reset Section")]
		[SerializeField]
		private BUIButton m_ResetButton;

		//------------------------- UNITY -------------------------//

		protected override bool IsSectionEnabled()
		{
			return base.IsSectionEnabled()
				&& SettingsConfiguration.ResetHandler != null;
		}

		protected override void RegisterDelegates()
		{
			base.RegisterDelegates();

			if (m_ResetButton != null)
			{
				m_ResetButton.Released += OnResetButtonReleased;
			}
		}

		protected override void UnregisterDelegates()
		{
			base.UnregisterDelegates();

			if (m_ResetButton != null)
			{
				m_ResetButton.Released -= OnResetButtonReleased;
			}
		}

		private void OnResetButtonReleased(IBUIButton button)
		{
			// The handler is read again on release, so a handler cleared in the meantime is not
			// called.
			if (SettingsConfiguration.ResetHandler != null)
			{
				SettingsConfiguration.ResetHandler.ShowConfirmationPrompt();
			}
		}
	}
}
