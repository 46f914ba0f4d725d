/*
 * On Awake, picks the localization key for the remove-ads text. A configured override key comes
 * first, then a toggle-specific key when ads can be toggled, then the plain key.
 */
namespace Landano.Advertisements.Utilities
{
    using UnityEngine;

	public class AdStoreText : MonoBehaviour
	{
		const string ADVERTISEMENT_REMOVES_ADS = "ADVERTISEMENT_REMOVES_ADS";
		const string ADVERTISEMENT_TOGGLE_REMOVES_ADS = "ADVERTISEMENT_TOGGLE_REMOVES_ADS";

		[SerializeField] LocalizedText m_LocalizedText = null;

		void Awake()
		{
			if (m_LocalizedText == null)
			{
				// Falls back to a LocalizedText on the same object. If there is none, no key is
				// set.
				m_LocalizedText = GetComponent<LocalizedText>();
			}
			if (m_LocalizedText != null)
			{
				m_LocalizedText.SetKey(GetLocalizedKey());
			}
		}

		string GetLocalizedKey()
		{
			if (!string.IsNullOrEmpty(AdvertisementHelper.Configuration.RemoveAdsBannerOverrideKey))
			{
				return AdvertisementHelper.Configuration.RemoveAdsBannerOverrideKey;
			}
			if (AdvertisementHelper.CanToggleAdvertisement())
			{
				return ADVERTISEMENT_TOGGLE_REMOVES_ADS;
			}
			return ADVERTISEMENT_REMOVES_ADS;
		}
	}
}
