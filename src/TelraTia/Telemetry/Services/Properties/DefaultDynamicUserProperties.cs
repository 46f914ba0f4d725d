/*
 * Supplies default user properties that are worked out when they are read. Each key maps to a
 * parameterless function that reads current app state (location info, user preferences, hardware,
 * localization, the clock) and returns it as a string. KeyValuePairs builds a new dictionary of
 * these delegates on every access, so callers get their own copy; UserProperties.LoadDefaults
 * copies them in and calls them whenever properties are read. The boolean readers return
 * bool.ToString output, "True" or "False". The subscription helpers take the first active
 * subscription product and format its dates as yyyyMMdd, or fall back to "N/A".
 */
using TelraTia.PackDefinitionModule;
using TelraTia.Settings.Configurations;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using System;
using System.Collections.Generic;

namespace TelraTia.Telemetry.Services.Properties
{
    public static class DefaultDynamicUserProperties
    {
        /// <summary>
        /// Every get builds a fresh dictionary, so changing the returned one does not affect later
        /// reads.
        /// </summary>
        public static IDictionary<string, Func<string>> KeyValuePairs
        {
            get { return GetKeyValuePairs(); }
        }

        /// <summary>
        /// Fallback values: the subscription getters return the "N/A" strings when no active
        /// subscription exists, and IsSandboxUser returns its default directly.
        /// </summary>
        private class Defaults
        {
            public const bool IS_ADVERTISEMENT_ENABLED = false;
            public const bool IS_ADVERTISEMENT_HELPER_ENABLED = false;
            public const bool IS_INTERNAL_DEVICE = false;
            public const bool IS_MUSIC_ENABLED = true;
            public const bool IS_PAID_USER = false;
            public const bool IS_SANDBOX_USER = false;
            public const bool IS_VOICEOVER_ENABLED = true;
            public const string LANGUAGE = "Unknown";
            public const string SUBSCRIPTION_DURATION = "N/A";
            public const string SUBSCRIPTION_END_DATE = "N/A";
            public const string SUBSCRIPTION_START_DATE = "N/A";
            public const string SUBSCRIPTION_TRIAL_END_DATE = "N/A";
            public const string SUBSCRIPTION_TRIAL_START_DATE = "N/A";
        }

        /// <summary>
        /// The constant names do not always match their string values (SUBSCRIPTION_END_DATE is
        /// "SUBSCRIPTION_EXPIRATION_DATE", IS_ADVERTISEMENT_ENABLED is "ADVERTISEMENTS_ENABLED"),
        /// so look keys up through these constants rather than by spelling.
        /// </summary>
        public static class Keys
        {
            public const string DEVICE_LOCATION = "deviceLocation";
            public const string IS_ADVERTISEMENT_ENABLED = "ADVERTISEMENTS_ENABLED";
            public const string IS_INTERNAL_DEVICE = "INTERNAL_DEVICE";
            public const string IS_MUSIC_ENABLED = "IS_MUSIC_ENABLED";
            public const string IS_PAID_USER = "IS_PAID_USER";
            public const string IS_SANDBOX_USER = "SANDBOX_USER";
            public const string IS_VOICEOVER_ENABLED = "IS_VOICEOVER_ENABLED";
            public const string LANGUAGE = "LANGUAGE";
            public const string LOCATION = "location";
            public const string SUBSCRIPTION_DURATION = "SUBSCRIPTION_DURATION";
            public const string SUBSCRIPTION_END_DATE = "SUBSCRIPTION_EXPIRATION_DATE";
            public const string SUBSCRIPTION_START_DATE = "SUBSCRIPTION_DATE";
            public const string SUBSCRIPTION_TRIAL_END_DATE = "TRIAL_EXPERATION_DATE";
            public const string SUBSCRIPTION_TRIAL_START_DATE = "TRIAL_DATE";
            public const string TIMESTAMP = "timestamp";
        }

        /// <summary>
        /// In .NET custom formats '/' is the current culture's date separator, so these separators
        /// can differ by culture; HH is the 24-hour clock, and the time fields are separated the
        /// same way as the date fields.
        /// </summary>
        private const string TIMESTAMP_FORMAT = "yyyy/MM/dd HH/mm/ss";
        /// <summary>
        /// Compact eight-digit form: four-digit year, two-digit month, two-digit day.
        /// </summary>
        private const string SUBSCRIPTION_DATE_TIME_FORMAT = "yyyyMMdd";
        private const string AD_PROMO_SAVE_KEY = "AdvertisementPromoKey";

        /// <summary>
        /// Only method-group delegates are stored here; nothing is evaluated until a caller invokes
        /// a Func. Keys must stay distinct, because a duplicate in a collection initializer makes
        /// Dictionary.Add throw.
        /// </summary>
        private static IDictionary<string, Func<string>> GetKeyValuePairs()
        {
            IDictionary<string, Func<string>> keyValuePairs = new Dictionary<string, Func<string>>()
            {
                { Keys.DEVICE_LOCATION, GetDeviceLocation },
                { Keys.IS_ADVERTISEMENT_ENABLED, IsAdvertisementEnabled },
                { Keys.IS_INTERNAL_DEVICE, IsInternalDevice },
                { Keys.IS_MUSIC_ENABLED, IsMusicEnabled },
                { Keys.IS_SANDBOX_USER, IsSandboxUser },
                { Keys.IS_VOICEOVER_ENABLED, IsVoiceoverEnabled },
                { Keys.LANGUAGE, GetLanguage },
                { Keys.LOCATION, GetStoreLocation },
                { Keys.TIMESTAMP, GetTimestamp }
            };

            return keyValuePairs;
        }

        private static string GetDeviceLocation()
        {
            return TelemetryLocationInfo.DeviceLocation;
        }

        private static string GetLanguage()
        {
            string language = Defaults.LANGUAGE;

            language = LocalizationManager.Instance.Language;

            return language;
        }

        private static string GetStoreLocation()
        {
            return TelemetryLocationInfo.StoreLocation;
        }

        /// <summary>
        /// Each subscription getter calls GetSubscription again, so reading all five scans the
        /// store's product list five times.
        /// </summary>
        private static string GetSubscriptionDuration()
        {
            string subscriptionDuration = Defaults.SUBSCRIPTION_DURATION;

            SubscriptionStoreProduct subscription = GetSubscription();

            if (subscription != null)
            {
                subscriptionDuration = subscription.Duration.ToString();
            }

            return subscriptionDuration;
        }

        private static string GetSubscriptionEndDate()
        {
            string subscriptionEndDate = Defaults.SUBSCRIPTION_END_DATE;

            SubscriptionStoreProduct subscription = GetSubscription();

            if (subscription != null)
            {
                subscriptionEndDate = subscription.ExpirationDate.ToString(SUBSCRIPTION_DATE_TIME_FORMAT);
            }

            return subscriptionEndDate;
        }

        private static string GetSubscriptionStartDate()
        {
            string subscriptionStartDate = Defaults.SUBSCRIPTION_START_DATE;

            SubscriptionStoreProduct subscription = GetSubscription();

            if (subscription != null)
            {
                subscriptionStartDate = subscription.PurchaseDate.ToString(SUBSCRIPTION_DATE_TIME_FORMAT);
            }

            return subscriptionStartDate;
        }

        private static string GetTrialEndDate()
        {
            string trialEndDate = Defaults.SUBSCRIPTION_TRIAL_END_DATE;

            SubscriptionStoreProduct subscription = GetSubscription();

            if (subscription != null)
            {
                trialEndDate = subscription.TrialEndDate.ToString(SUBSCRIPTION_DATE_TIME_FORMAT);
            }

            return trialEndDate;
        }

        private static string GetTrialStartDate()
        {
            string trialStartDate = Defaults.SUBSCRIPTION_TRIAL_START_DATE;

            SubscriptionStoreProduct subscription = GetSubscription();

            if (subscription != null)
            {
                trialStartDate = subscription.TrialStartDate.ToString(SUBSCRIPTION_DATE_TIME_FORMAT);
            }

            return trialStartDate;
        }

        /// <summary>
        /// Returns the first active subscription in the store's list order. It returns null when
        /// the list is null, empty or has no active entry, which sends every caller to its "N/A"
        /// default.
        /// </summary>
        private static SubscriptionStoreProduct GetSubscription()
        {
            SubscriptionStoreProduct subscription = null;

            IList<SubscriptionStoreProduct> subscriptions = Store.Instance.GetProductsOfType<SubscriptionStoreProduct>();

            if (subscriptions != null && subscriptions.Count > 0)
            {
                for (int i = 0; i < subscriptions.Count; i++)
                {
                    if (subscriptions[i].IsActive)
                    {
                        subscription = subscriptions[i];
                        break;
                    }
                }
            }

            return subscription;
        }

        private static string IsAdvertisementEnabled()
        {
            bool isAdvertisementEnabled = Defaults.IS_ADVERTISEMENT_ENABLED;

            isAdvertisementEnabled = UserPreferences.AdvertisementsEnabled;

            return isAdvertisementEnabled.ToString();
        }

        /// <summary>
        /// Reads a saved bool from SaveManager under AD_PROMO_SAVE_KEY, passing the false default
        /// as the second argument. It returns a bool, unlike the string-returning readers in the
        /// dictionary.
        /// </summary>
        private static bool IsAdvertisementHelperEnabled()
        {
            bool isAdvertisementHelperEnabled = Defaults.IS_ADVERTISEMENT_HELPER_ENABLED;

            isAdvertisementHelperEnabled = SaveManager.Instance.Load(AD_PROMO_SAVE_KEY, isAdvertisementHelperEnabled);

            return isAdvertisementHelperEnabled;
        }

        /// <summary>
        /// Always yields "False", since it formats the constant default and reads no live state.
        /// </summary>
        private static string IsSandboxUser()
        {
            return Defaults.IS_SANDBOX_USER.ToString();
        }

        private static string IsInternalDevice()
        {
            bool isInternalDevice = Defaults.IS_INTERNAL_DEVICE;

            isInternalDevice = HardwareManager.Instance.IsInternalDevice;

            return isInternalDevice.ToString();
        }

        /// <summary>
        /// ORs across every pack: the result becomes true once any unlocked pack is not free. For
        /// example, with three packs where only a free pack is unlocked, every term is false and
        /// the result is "False".
        /// </summary>
        private static string IsPaidUser()
        {
            bool isPaid = Defaults.IS_PAID_USER;

            foreach (Pack pack in PackDefinition.Instance.Packs)
            {
                isPaid |= LockableItem.IsPackUnlocked(pack.Name, true) && !pack.IsFree;
            }

            return isPaid.ToString();
        }

        private static string IsMusicEnabled()
        {
            bool isMusicEnabled = Defaults.IS_MUSIC_ENABLED;

            isMusicEnabled = UserPreferences.MusicEnabled;

            return isMusicEnabled.ToString();
        }

        public static string IsVoiceoverEnabled()
        {
            bool isVOEnabled = Defaults.IS_VOICEOVER_ENABLED;

            isVOEnabled = UserPreferences.VoiceoversEnabled;

            return isVOEnabled.ToString();
        }

        /// <summary>
        /// Uses DateTime.Now, so the value is in device-local time and changes on each evaluation.
        /// </summary>
        private static string GetTimestamp()
        {
            return DateTime.Now.ToString(TIMESTAMP_FORMAT);
        }
    }
}
