/*
 * GetPrice answers with two hashtable lookups, pricing ID and then currency code, converting the
 * stored JSON value to decimal. Each load replaces the whole table.
 */
using System;
using System.Collections;
using System.Globalization;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// The regular (undiscounted) prices of the products by pricing ID and currency, from the "ProductPrices" config:
    /// { "Prices": { "<PricingID>": { "<ISO currency>": price } } }. An unknown price is 0.01 (the store's "no price").
    /// </summary>
    public class ProductPricesConfiguration : DynamicConfiguration
    {
        private const string CONFIG_KEY = "ProductPrices";
        /// <summary>
        /// Returned for a missing pricing ID, a missing currency and a value that can't be
        /// converted.
        /// </summary>
        private const decimal NO_PRICE = 0.01m;

        private Hashtable m_Prices = new Hashtable();

        protected override string Key
        {
            get { return CONFIG_KEY; }
        }

        public decimal GetPrice(string pricingID, string currency)
        {
            decimal price = NO_PRICE;
            // The Hashtable indexer gives null for a missing ID, and as gives null for an entry
            // that is not an object; keys compare case-sensitively, so "usd" doesn't find "USD".
            Hashtable prices = string.IsNullOrEmpty(pricingID) ? null : m_Prices[pricingID] as Hashtable;
            if (prices != null && !string.IsNullOrEmpty(currency) && prices.ContainsKey(currency))
            {
                try
                {
                    // Invariant culture reads a string "4.99" the same on every device; a JSON
                    // number converts directly.
                    price = Convert.ToDecimal(prices[currency], CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    price = NO_PRICE;
                }
            }
            return price;
        }

        protected override void LoadFromJsonFile(JSONFile configuration)
        {
            Hashtable prices = configuration != null ? configuration.GetObjectValue(Keys.PRICES, null) as Hashtable : null;
            // A missing file, or a Prices entry that is missing or not an object, resets the table
            // to empty, so every price then reads as NO_PRICE instead of keeping the old prices.
            m_Prices = prices ?? new Hashtable();
        }

        private static class Keys
        {
            public const string PRICES = "Prices";
        }
    }
}
