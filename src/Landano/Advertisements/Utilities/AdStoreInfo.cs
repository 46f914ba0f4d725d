/*
 * Treats a user as paid once any store product has been purchased.
 */
namespace Landano.Advertisements.Utilities
{
    using TelraTia.UnityIAP;

    public static class AdStoreInfo
	{
		public static bool IsPaidUser()
		{
			return (StoreUtility.IsAnyProductPurchased());
		}
    }
}
