using System;
using System.Collections.Generic;
using System.Text;
using TelraTia.UnityIAP.Configurations;
using TelraTia.UnityIAP.Localization;
using TelraTia.UnityIAP.Products.Extensions;
using TelraTia.UnityIAP.Security;
using TelraTia.Utilities;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// Provides support for information and operations related to a subscription type product available from an app store.
    /// </summary>
    public class SubscriptionStoreProduct : StoreProduct
    {
        #region Private Static Readonly Fields

        /// <summary>
        /// Defines an acceptable difference between purchase date and trial period dates.
        /// </summary>
        private static readonly TimeSpan TRIAL_PURCHASE_DATES_MARGIN_OF_ERROR = new TimeSpan(0, 5, 0);

        /// <summary>
        /// Maintains a cache of subscription data found to be active desipte a dodgy clock.
        /// </summary>
        private static readonly HashSet<string> SessionSubscriptions = new HashSet<string>();

        /// <summary>
        /// Defines priority order of state flags in descending order.
        /// </summary>
        private static readonly eStatusFlags[] STATUS_PRIORITY = new eStatusFlags[]
        {
            eStatusFlags.Cancelled,
            eStatusFlags.Expired,
            eStatusFlags.Trial,
            eStatusFlags.Active,
            eStatusFlags.Default
        };

        #endregion

        #region Public Static Fields

        internal static SubscriptionsConfiguration Configuration = new SubscriptionsConfiguration();

        #endregion

        #region Public Enums

        /// <summary>
        /// Defines the tokens by which state information about a subscription is represented.
        /// </summary>
        [Flags]
        public enum eStatusFlags
        {
            Default = 0,
            Active = 1,
            Cancelled = 2,
            Expired = 4,
            Trial = 8,
            Untrusted = 16
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionStoreProduct"/> class.
        /// </summary>
        /// <param name="product">
        /// Product from which to set values.
        /// </param>
        public SubscriptionStoreProduct(Product product) : base(product)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionStoreProduct"/> class.
        /// </summary>
        /// <param name="config">
        /// <see cref="StoreProductConfiguration"/> from which to initialize.
        /// </param>
        public SubscriptionStoreProduct(StoreProductConfiguration config) : base(config)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the date and time the product subscription will expire.
        /// </summary>
        /// <value>
        /// The date and time the product subscription will expire.
        /// </value>
        public DateTime ExpirationDate
        {
            get { return GetExpirationDate(PurchaseDate, Duration, ActiveReceipt); }
        }

        /// <summary>
        /// Gets the initial date and time of purchase.
        /// </summary>
        /// <value>
        /// The initial date and time of purchase, which may differ from <see cref="PurchaseDate"/>
        /// in the case of renewals.
        /// </value>
        public DateTime InitialPurchaseDate
        {
            get { return GetInitialPurchaseDate(ActiveReceipt); }
        }

        /// <summary>
        /// Gets the date and time of purchase.
        /// </summary>
        /// <value>
        /// The date and time of purchase. The value is the same as <see cref="InitialPurchaseDate"/>
        /// in the case of an initial purchase, which may differ from that of a purchase renewal.
        /// </value>
        public DateTime PurchaseDate
        {
            get { return GetPurchaseDate(ActiveReceipt); }
        }

        /// <summary>
        /// Gets the date and time the product trial will expire.
        /// </summary>
        /// <value>
        /// The date and time the trial will expire.
        /// </value>
        public DateTime TrialEndDate
        {
            get { return GetExpirationDate(InitialPurchaseDate, TrialDuration); }
        }

        /// <summary>
        /// Gets the date and time the product trial was purchased.
        /// </summary>
        /// <value>
        /// The date and time the product was purchased. The value is the same as <see cref="InitialPurchaseDate"/>.
        /// </value>
        public DateTime TrialStartDate
        {
            get { return InitialPurchaseDate; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets how long before the product expires due to lack of (periodic) maintenance.
        /// When this time expires, the product subscription becomes cancelled and will
        /// require manual reactivation by the customer.
        /// </summary>
        /// <value>
        /// Duration of the product subscription.
        /// </value>
        public TimeSpan Duration
        {
            get { return Configuration != null ? Configuration.ParseDuration(StoreSpecificID) : default(TimeSpan); }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets how long the free trial lasts before the standard subscription begins.
        /// </summary>
        /// <value>
        /// Duration of the trial before the subscription starts.
        /// </value>
        public TimeSpan TrialDuration
        {
            get { return Configuration != null ? Configuration.ParseTrialDuration(StoreSpecificID) : default(TimeSpan); }
        }

        /// <summary>
        /// Gets the predominant subscription state by which view and gameplay functionality is managed.
        /// </summary>
        /// <see cref="StatusFlags"/>
        public eStatusFlags PredominantState
        {
            get { return GetPredominantState(StatusFlags); }
        }

        /// <summary>
        /// Gets composite status of all state flags describing the characteristics of the subscription.
        /// </summary>
        public eStatusFlags StatusFlags
        {
            get { return GetStatusFlags(); }
        }

        #endregion

        #region StoreProduct Members

        /// <see cref="StoreProduct.Type"/>
        /// <value><see cref="UnityEngine.Purchasing.ProductType.Subscription"/></value>
        public override eType Type
        {
            get { return eType.Subscription; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether or not the product subscription is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            get { return GetIsActive(); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription is an annual
        /// subscription.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is an annual subscription; otherwise, <c>false</c>.
        /// </value>
        public bool IsAnnual
        {
            get { return GetIsAnnual(Duration); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription is cancelled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cancelled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelled
        {
            get { return GetIsCancelled(ActiveReceipt); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription has expired.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has expired; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpired
        {
            get { return ValidatedTime.LocalTime > ExpirationDate; }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription is repurchased.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is initial purchase; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitialPurchase
        {
            get { return ApproximatelyEquals(InitialPurchaseDate, PurchaseDate, TRIAL_PURCHASE_DATES_MARGIN_OF_ERROR); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription is renewed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is renewal; otherwise, <c>false</c>.
        /// </value>
        public bool IsRenewed
        {
            get { return (!IsInitialPurchase); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription is in trial mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in trial mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsTrialActive
        {
            get { return (IsInitialPurchase && IsActive && ValidatedTime.LocalTime < TrialEndDate); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription provides a trial
        /// period before the standard subscription begins.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has trial available; otherwise, <c>false</c>.
        /// </value>
        public bool IsTrialAvailable
        {
            get { return (IsInitialPurchase && TrialDuration.TotalSeconds > 0d); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription trial has expired.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance trial has expired; otherwise, <c>false</c>.
        /// </value>
        public bool IsTrialExpired
        {
            get { return (!IsInitialPurchase || !IsTrialAvailable || ValidatedTime.LocalTime > TrialEndDate); }
        }

        /// <summary>
        /// Gets a value indicating whether or not the product subscription information is trusted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is trusted; otherwise, <c>false</c>.
        /// </value>
        public bool IsTrusted
        {
            get { return ValidatedTime.IsTrusted; }
        }

        /// <summary>
        /// Gets the monthly price of the product subscription.
        /// </summary>
        /// <value>
        /// The monthly price.
        /// </value>
        public decimal MonthlyPrice
        {
            get { return GetMonthlyPrice(Price, Duration); }
        }

        /// <summary>
        /// Gets the monthly price string of the product subscription.
        /// </summary>
        /// <value>
        /// The monthly price string.
        /// </value>
        public string MonthlyPriceString
        {
            get { return GetMonthlyPriceString(Price, Duration, Locale); }
        }

        /// <summary>
        /// Gets a string depicting the current subscription status by which gameplay features are managed.
        /// </summary>
        /// <value>
        /// <inheritdoc cref="PredominantState"/>
        /// </value>
        public string StatusString
        {
            get { return GetStatusString(); }
        }

        /// <summary>
        /// Gets or sets the composite status of all state flags describing the characteristics of
        /// the subscription as last <seealso cref="StatusFlags"/> recorded to persistent storage.
        /// </summary>
        /// <value>
        /// The persistent state.
        /// </value>
        public eStatusFlags SavedStatusFlags
        {
            get { return (eStatusFlags) (EncryptedProductData.Load<int>(StatusFlagsSaveManagerKey, (int) eStatusFlags.Default)); }
            set { EncryptedProductData.Save(StatusFlagsSaveManagerKey, (int) value); }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the key to the saved status flags saved as a preference.
        /// </summary>
        private string StatusFlagsSaveManagerKey
        {
            get { return (string.Format("{0}{1}", ID, SaveDataKeySuffixes.STATUS_FLAGS)); }
        }

        #endregion

        #region StoreProduct Members

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var builder = new StringBuilder();
            var defaultText = base.ToString();
            if (defaultText.EndsWith(")"))
            {
                defaultText = defaultText.Remove(defaultText.Length - 1);
            }

            builder.Append(defaultText);
            builder.AppendFormat(", Configuration={0}", Configuration);
            builder.AppendFormat(", Duration={0}", Duration);
            builder.AppendFormat(", ExpirationDate={0}", ExpirationDate);
            builder.AppendFormat(", IsActive={0}", IsActive);
            builder.AppendFormat(", IsCancelled={0}", IsCancelled);
            builder.AppendFormat(", IsTrialActive={0}", IsTrialActive);
            builder.AppendFormat(", IsTrusted={0}", IsTrusted);
            builder.AppendFormat(", PurchaseDate={0}", PurchaseDate);
            builder.AppendFormat(", TrialDuration={0}", TrialDuration);
            builder.AppendFormat(", TrialEndDate={0}", TrialEndDate);
            builder.AppendFormat(", TrialStartDate={0}", TrialStartDate);
            builder.Append(")");

            return (builder.ToString());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets whether or not the product is purchasable.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is purchasable; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsProductPurchasable()
        {
            return (base.IsProductPurchasable() && !IsActive);
        }

        /// <summary>
        /// Determines whether two dates differ by no more than the specified margin.
        /// </summary>
        /// <returns><c>true</c> if the dates are within the margin of each other; otherwise, <c>false</c>.</returns>
        /// <param name="a">First date.</param>
        /// <param name="b">Second date.</param>
        /// <param name="margin">Margin.</param>
        private static bool ApproximatelyEquals(DateTime a, DateTime b, TimeSpan margin)
        {
            var result = true;
            if (a > b)
            {
                result = ((a - b) <= margin);
            }
            else if (b > a)
            {
                result = ((b - a) <= margin);
            }

            return (result);
        }

        /// <summary>
        /// Gets the expiration date.
        /// </summary>
        /// <returns>
        /// The expiration date.
        /// </returns>
        /// <param name='startDate'>
        /// Start date.
        /// </param>
        /// <param name='duration'>
        /// Duration.
        /// </param>
        /// <param name='receipt'>
        /// Receipt.
        /// </param>
        private static DateTime GetExpirationDate(DateTime startDate, TimeSpan duration, IStoreProductReceipt receipt = null)
        {
            var result = new DateTime();
            var gpReceipt = receipt as Services.Android.GooglePlay.GooglePlayAppReceipt;
            if (gpReceipt != null)
            {
                result = gpReceipt.ExpirationDate;
                return (result);
            }

            return (result);
        }

        

        /// <summary>
        /// Determines whether is annual the specified duration.
        /// </summary>
        /// <returns>
        /// <c>true</c> if is annual the specified duration; otherwise, <c>false</c>.
        /// </returns>
        /// <param name='duration'>
        /// Duration.
        /// </param>
        private static bool GetIsAnnual(TimeSpan duration)
        {
            var days = duration.TotalDays;
            return ((days == 365d) || (days == 360d));
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cancelled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cancelled; otherwise, <c>false</c>.
        /// </value>
        private static bool GetIsCancelled(IStoreProductReceipt receipt)
        {
            return ((receipt != null) ? receipt.IsCancelled : false);
        }

        /// <summary>
        /// Gets the monthly price.
        /// </summary>
        /// <value>
        /// The monthly price.
        /// </value>
        private static decimal GetMonthlyPrice(decimal price, TimeSpan duration)
        {
            var result = price;
            var months = duration.GetTotalMonths();
            if (months > 0)
            {
                result /= (decimal) months;
            }

            return (result);
        }

        /// <summary>
        /// Gets the monthly price string.
        /// </summary>
        /// <value>
        /// The monthly price string.
        /// </value>
        private static string GetMonthlyPriceString(decimal price, TimeSpan duration, StoreLocale locale)
        {
            var price2 = GetMonthlyPrice(price, duration);
            return (StoreProduct.FormatPriceString(price2, locale));
        }

        /// <summary>
        /// Gets the predominant state.
        /// </summary>
        /// <returns>
        /// The predominant state.
        /// </returns>
        /// <param name='status'>
        /// Status.
        /// </param>
        private static eStatusFlags GetPredominantState(eStatusFlags status)
        {
            for (int i = 0, count = STATUS_PRIORITY.Length; i < count; i++)
            {
                var v = STATUS_PRIORITY[i];
                if ((status & v) == v)
                {
                    status = v;
                    break;
                }
            }

            return (status);
        }

        /// <summary>
        /// Gets the initial date and time of purchase.
        /// </summary>
        /// <param name='receipt'>
        /// Receipt.
        /// </param>
        private static DateTime GetInitialPurchaseDate(IStoreProductReceipt receipt)
        {
            return ((receipt != null) ? receipt.InitialPurchaseDate : default(DateTime));
        }

        /// <summary>
        /// Gets the date and time of purchase.
        /// </summary>
        /// <param name='receipt'>
        /// Receipt.
        /// </param>
        private static DateTime GetPurchaseDate(IStoreProductReceipt receipt)
        {
            return ((receipt != null) ? receipt.PurchaseDate : default(DateTime));
        }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        private bool GetIsActive()
        {
            var result = (IsPurchased && (!IsCancelled) && (!IsExpired));
            if (result && (!SessionSubscriptions.Contains(StoreSpecificID)))
            {
                SessionSubscriptions.Add(StoreSpecificID);
            }

            return (result || SessionSubscriptions.Contains(StoreSpecificID));
        }

        /// <summary>
        /// Clears the session subscriptions.
        /// </summary>
        public void ClearSessionSubscriptions()
        {
            SessionSubscriptions.Clear();
        }

        /// <summary>
        /// Gets a composite value consisting of all state flags describing the characteristics of
        /// the subscription.
        /// </summary>
        public eStatusFlags GetStatusFlags()
        {
            var flags = eStatusFlags.Default;
            if (IsActive)
            {
                flags |= eStatusFlags.Active;
            }

            if (IsCancelled)
            {
                flags |= eStatusFlags.Cancelled;
            }

            if (IsExpired)
            {
                flags |= eStatusFlags.Expired;
            }

            if (IsTrialActive)
            {
                flags |= eStatusFlags.Trial;
            }

            if (!IsTrusted)
            {
                flags |= eStatusFlags.Untrusted;
            }

            return (flags);
        }

        private string GetStatusString()
        {
            string statusLocalizationKey = "STORE_SUBSCRIPTION_STATUS_UNKNOWN";
            if (IsTrusted)
            {
                if (IsCancelled)
                {
                    statusLocalizationKey = "STORE_SUBSCRIPTION_STATUS_INACTIVE";
                }
                else if (IsExpired)
                {
                    statusLocalizationKey = "STORE_SUBSCRIPTION_STATUS_EXPIRED";
                }
                else if (IsTrialActive)
                {
                    statusLocalizationKey = "STORE_SUBSCRIPTION_STATUS_TRIAL";
                }
                else if (IsActive)
                {
                    statusLocalizationKey = "STORE_SUBSCRIPTION_STATUS_ACTIVE";
                }
                else
                {
                    statusLocalizationKey = "STORE_SUBSCRIPTION_STATUS_INACTIVE";
                }
            }

            return StoreLocalization.GetLocalizedString(statusLocalizationKey);
        }

        #endregion

        #region Private Types

        /// <summary>
        /// Provides scope for suffixes appended to save data keys. Save data keys are
        /// composed of the product identifier and the suffix.
        /// </summary>
        private static class SaveDataKeySuffixes
        {
            #region Public Constants

            public const string STATUS_FLAGS = ".StatusFlags";

            #endregion
        }

        #endregion
    }
}
