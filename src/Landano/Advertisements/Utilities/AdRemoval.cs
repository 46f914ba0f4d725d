/*
 * Hides its GameObject when a store banner should show or the user is a paying customer. The check
 * runs on Awake and again every frame.
 */
namespace Landano.Advertisements.Utilities
{
    using UnityEngine;

    public class AdRemoval : MonoBehaviour
	{
		private void Awake()
        {
            if (AdvertisementHelper.ShouldShowStoreBanner() || AdStoreInfo.IsPaidUser())
            {
                gameObject.SetActive(false);
            }
        }

        private void Update()
        {
            // The per-frame check also hides the object after a purchase made while it is active.
            // Once the object is inactive, Update stops running and nothing turns it back on.
            if (AdvertisementHelper.ShouldShowStoreBanner() || AdStoreInfo.IsPaidUser())
            {
                gameObject.SetActive(false);
            }
        }
    }
}
