/*
 * Settings section whose toggle switch reads and writes the stored advertisements preference. It
 * is enabled only when the base check passes, some product has been purchased, the user is an
 * active paid user and the advertisement helper allows toggling.
 */
using TelraTia.BelnoTra;
using TelraTia.Settings.Configurations;
using TelraTia.UnityIAP;
using Landano.Advertisements;
using UnityEngine;

namespace TelraTia.Settings.Views.Sections
{
	public class AdvertisementsSection : SettingsSection
	{
		private const string DEBUG_TAG = "NorneFen";

		[SerializeField]
		private BUIToggleSwitch m_AdvertisementsToggle;

		public AdvertisementsSection()
		{
		}

		private void Awake()
		{
			if (m_AdvertisementsToggle != null)
			{
				// Shows the stored value at startup. The toggle's change handler is attached
				// separately in RegisterDelegates.
				m_AdvertisementsToggle.isOn =  UserPreferences.AdvertisementsEnabled;
			}
		}

		protected override bool IsSectionEnabled()
		{
			bool enabled = base.IsSectionEnabled();
			enabled &= StoreUtility.IsAnyProductPurchased();
			enabled &= StoreUtility.IsActivePaidUser();
			enabled &= AdvertisementHelper.CanToggleAdvertisement();

			return enabled;
		}

		protected override void RegisterDelegates()
		{
			base.RegisterDelegates();

			if (m_AdvertisementsToggle != null)
			{
				m_AdvertisementsToggle.ValueChanged += OnAdRemovalToggleValueChanged;
			}
		}

		protected override void UnregisterDelegates()
		{
			base.UnregisterDelegates();

			if (m_AdvertisementsToggle != null)
			{
				m_AdvertisementsToggle.ValueChanged -= OnAdRemovalToggleValueChanged;
			}
		}

		private void OnAdRemovalToggleValueChanged(bool isOn)
		{
			// Writes straight through with no confirmation, so each flip is stored immediately.
			UserPreferences.AdvertisementsEnabled = isOn;
		}
	}
}
