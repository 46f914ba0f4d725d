/*
 * Fixed build flags: every property returns a constant, so this build always reports Google Play,
 * production and Unity Purchasing enabled, and never Amazon, enterprise or premium.
 */
namespace TelraTia.UnityIAP.Constants
{
    /// <summary>
    /// Nothing here reads settings at runtime, so code branching on these flags takes the same path
    /// in every run.
    /// </summary>
    public static class BuildInfo
    {
        // PRAGMA MARK - Public
        public static bool IsAmazon
        {
            get
            {
                return false;
            }
        }

        public static bool IsEnterprise
        {
            get
            {
                return false;
            }
        }

        public static bool IsGooglePlay
        {
            get
            {
                return true;
            }
        }

        public static bool IsPremium
        {
            get
            {
                return false;
            }
        }

        public static bool IsProduction
        {
            get
            {
                return true;
            }
        }

        public static bool IsUnityPurchasingEnabled
        {
            get
            {
                return true;
            }
        }
    }
}
