/*
 * Holds one product's settings: IDs, pricing ID, type, discount flag, products to unlock and
 * variant IDs. Unity fills them through the serialized fields, or the constructor reads them from
 * a dictionary. StoreProduct's configuration constructor uses ProductID, StoreSpecificID, Type and
 * Variants to build its definitions. StoreProduct reads ShouldUseSegmentationGroup to pick an
 * active variant, and PricingID and ShouldDisplayDiscounts for original price and discount
 * display. AddVariants merges extra variant IDs into the list, which affects only definitions
 * built afterwards.
 */
using TelraTia.UnityIAP.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// Data container containing store product configuration.
    /// </summary>
    [System.Serializable]
    public class StoreProductConfiguration
    {
        /// <summary>
        /// Keys of serializable properties.
        /// </summary>
        private static class Keys
        {
            /// <summary>
            /// Dictionary keys read by the constructor. They must match the key names in the source
            /// data exactly.
            /// </summary>
            public const string PRICING_ID = "PricingID";
            public const string PRODUCT_ID = "ProductID";
            public const string PRODUCTS_TO_UNLOCK = "ProductsToUnlock";
            public const string SHOULD_DISPLAY_DISCOUNTS = "ShouldDisplayDiscounts";
            public const string STORE_SPECIFIC_ID = "StoreSpecificID";
            public const string TYPE = "Type";
            public const string VARIANTS = "Variants";
        }

        /// <summary>
        /// Type names that ParseProductType matches without regard to case.
        /// </summary>
        public static class ProductTypeNames
        {
            public const string CONSUMABLE = "Consumable";
            public const string NON_CONSUMABLE = "NonConsumable";
            public const string SUBSCRIPTION = "Subscription";
        }

        /// <summary>
        /// Default values of serializable properties.
        /// </summary>
        public static class Defaults
        {
            public const StoreProduct.eType TYPE = StoreProduct.eType.NonConsumable;

            public const bool SHOULD_DISPLAY_DISCOUNTS = false;

            public const string PRICING_ID = "";
            public const string PRODUCT_ID = "";
            public const string STORE_SPECIFIC_ID = "";

            public const decimal ORIGINAL_PRICE = 0.01m;
            /// <summary>
            /// Start as empty arrays rather than null, so ToString and AddVariants work on a
            /// configuration that was never given variants.
            /// </summary>
            public static readonly string[] VARIANTS = new string[0];
            public static readonly string[] PRODUCTS_TO_UNLOCK = new string[0];
        }

        [Tooltip("Indicates whether or not discounts should be displayed.")]
        [SerializeField] private bool m_ShouldDisplayDiscounts = Defaults.SHOULD_DISPLAY_DISCOUNTS;
        [Tooltip("The store-agnostic product identifier.")]
        [SerializeField] private string m_ProductID = Defaults.PRODUCT_ID;
        [Tooltip("The store-specific product identifier.")]
        [SerializeField] private string m_StoreSpecificID = Defaults.STORE_SPECIFIC_ID;
        [Tooltip("The pricing identifier (used when calculating discounts, etc.).")]
        [SerializeField] private string m_PricingID = Defaults.PRICING_ID;
        [Tooltip("The product type (e.g., consumable, non-consumable, subscription).")]
        [SerializeField] private StoreProduct.eType m_Type = Defaults.TYPE;
        [Tooltip("The store-agnostic product IDs to unlock when this product is purchased.")]
        [SerializeField] private string[] m_ProductsToUnlock = Defaults.PRODUCTS_TO_UNLOCK;
        [Tooltip("Alternate, interchangable, store-agnostic product identifiers.")]
        [SerializeField] private string[] m_Variants = Defaults.VARIANTS;

        /// <summary>
        /// Creates a new instance of <see cref="StoreProductConfiguration"/>.
        /// </summary>
        /// <param name="dictionary">A dictionary containing this object's serializable properties.</param>
        public StoreProductConfiguration(IDictionary dictionary)
        {
            if (dictionary != null)
            {
                // Each lookup passes the field's current default as the fallback argument.
                m_PricingID = dictionary.GetValue(Keys.PRICING_ID, m_PricingID);
                m_ProductID = dictionary.GetValue(Keys.PRODUCT_ID, m_ProductID);
                m_ProductsToUnlock = dictionary.GetArray(Keys.PRODUCTS_TO_UNLOCK, m_ProductsToUnlock);
                m_ShouldDisplayDiscounts = dictionary.GetValue(Keys.SHOULD_DISPLAY_DISCOUNTS, m_ShouldDisplayDiscounts);
                m_StoreSpecificID = dictionary.GetValue(Keys.STORE_SPECIFIC_ID, m_StoreSpecificID);
                // Type uses its own parser, so a missing or unrecognized type name becomes
                // NonConsumable.
                m_Type = GetProductType(dictionary, Keys.TYPE);
                m_Variants = dictionary.GetArray(Keys.VARIANTS, m_Variants);
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not only one product of many (defined by segmentation) should be purchasable.
        /// </summary>
        public bool ShouldUseSegmentationGroup
        {
            // Neither serialized nor read from the dictionary. It stays false until a caller sets
            // it, and StoreProduct skips segmentation while it is false.
            get;
            set;
        }

        /// <summary>
        /// Gets the product type.
        /// </summary>
        public StoreProduct.eType Type
        {
            get
            {
                return m_Type;
            }
        }

        /// <summary>
        /// Gets a value indicating whether discounts (should be) displayed.
        /// </summary>
        public bool ShouldDisplayDiscounts
        {
            get
            {
                return m_ShouldDisplayDiscounts;
            }
        }

        /// <summary>
        /// Gets the product prices configuration ID.
        /// </summary>
        public string PricingID
        {
            get
            {
                return m_PricingID;
            }
        }

        /// <summary>
        /// Gets the custom product ID used to unify store product definitions.
        /// </summary>
        public string ProductID
        {
            get
            {
                return m_ProductID;
            }
        }

        /// <summary>
        /// Gets the product's store-specific ID. This shouldn't be used in any custom logic. It's recorded only for debugging purposes.
        /// </summary>
        public string StoreSpecificID
        {
            get
            {
                return m_StoreSpecificID;
            }
        }

        /// <summary>
        /// Gets a collection of store-agnostic product identifiers that will be unlocked upon purchase.
        /// </summary>
        public IList<string> ProductsToUnlock
        {
            get
            {
                return m_ProductsToUnlock;
            }
        }

        /// <summary>
        /// Gets a collection of variant product identifiers.
        /// </summary>
        public IList<string> Variants
        {
            get
            {
                return m_Variants;
            }
        }

        /// <summary>
        /// Returns a <see cref="string"/> representation of this object.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            var type = GetType();

            sb.AppendFormat("{0} ", type.Name);
            sb.Append("(");

            sb.AppendFormat("ProductID=\"{0}\", ", m_ProductID);
            sb.AppendFormat("ProductsToUnlock=[{0}], ", string.Join(", ", m_ProductsToUnlock));
            sb.AppendFormat("ShouldDisplayDiscounts={0}, ", m_ShouldDisplayDiscounts);
            sb.AppendFormat("StoreSpecificID=\"{0}\", ", m_StoreSpecificID);
            sb.AppendFormat("Type={0}, ", m_Type);
            sb.AppendFormat("Variants=[{0}]", string.Join(", ", m_Variants));

            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Merges the configuration's own store-specific ID, the existing variants and the new IDs
        /// without duplicates. Example: StoreSpecificID "x", Variants ["y"], adding ["y", "z"]
        /// gives {x, y, z}. The order of the result is whatever the HashSet enumerates. Nothing
        /// happens when either list is null.
        /// </summary>
        public void AddVariants(IList<string> variants)
        {
            if (m_Variants != null && variants != null)
            {
                var unique = new HashSet<string>();

                // StoreProduct's constructor then turns the store-specific ID into a variant
                // definition too. Its ContainsDefinition check keeps the main definition from
                // being added a second time.
                unique.Add(m_StoreSpecificID);
                unique.UnionWith(m_Variants);
                unique.UnionWith(variants);

                var aggregated = new string[unique.Count];

                unique.CopyTo(aggregated);

                m_Variants = aggregated;
            }
        }

        private static StoreProduct.eType GetProductType(IDictionary dictionary, string key)
        {
            var type = StoreProduct.eType.NonConsumable;

            if (dictionary != null)
            {
                // Reads the raw string with null as the fallback, then parses it.
                var typeName = dictionary.GetValue<string>(key, null);

                type = ParseProductType(typeName);
            }

            return type;
        }

        /// <summary>
        /// Matches case-insensitively, so "consumable" gives Consumable. Null, empty or unknown
        /// names give NonConsumable.
        /// </summary>
        private static StoreProduct.eType ParseProductType(string typeName)
        {
            var type = StoreProduct.eType.NonConsumable;

            if (!string.IsNullOrEmpty(typeName))
            {
                const System.StringComparison IGNORE_CASE = System.StringComparison.OrdinalIgnoreCase;

                if (string.Equals(typeName, ProductTypeNames.CONSUMABLE, IGNORE_CASE))
                {
                    type = StoreProduct.eType.Consumable;
                }
                else if (string.Equals(typeName, ProductTypeNames.NON_CONSUMABLE, IGNORE_CASE))
                {
                    type = StoreProduct.eType.NonConsumable;
                }
                else if (string.Equals(typeName, ProductTypeNames.SUBSCRIPTION, IGNORE_CASE))
                {
                    type = StoreProduct.eType.Subscription;
                }
            }

            return type;
        }
    }
}
