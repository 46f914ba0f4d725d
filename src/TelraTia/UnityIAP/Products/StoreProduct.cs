/*
 * Wraps a Unity IAP Product, or a StoreProductConfiguration when no Product exists yet, and
 * exposes its IDs, localized text, prices, sale state, purchase state and receipts. Each instance
 * holds definitions for itself and its configured variants, plus sets of linked variant, parent
 * and child products that callers fill through AddVariant and the collection properties. Most
 * display and price properties go through GetActiveProduct. When segmentation is on, it swaps in
 * the variant whose store-specific ID matches the segmentation group, so title, price and
 * definition come from that variant. Locale and pricing configuration set on a product are pushed
 * down to its variants. Purchase counts are persisted through EncryptedProductData under a key
 * built from the product ID.
 */
using TelraTia.UnityIAP.Localization;
using TelraTia.UnityIAP.Security;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// Wrapper encapsulating common store product functionality.
    ///
    /// Wrapping Unity IAP products allows developers to utilize any UI patterns they would normally with
    /// this plugin, while speeding up initial setup/integration, if necessary, and providing
    /// a common code base which can accommodate product variants, control how purchase counts are stored,
    /// etc.
    /// </summary>
    [System.Serializable]
    public abstract class StoreProduct
    {
        /// <summary>
        /// Acceptable product types, defined by Unity IAP.
        /// </summary>
        public enum eType
        {
            Consumable,
            NonConsumable,
            Subscription
        }

        /// <summary>
        /// The wrapped product.
        /// </summary>
        protected Product m_Product;
        /// <summary>
        /// The current receipt, if any.
        /// </summary>
        protected IStoreProductReceipt m_Receipt;
        /// <summary>
        /// The previous receipt, if any.
        /// </summary>
        protected IStoreProductReceipt m_PreviousReceipt;

        /// <summary>
        /// Definitions for the product and every variant, with no two entries sharing a
        /// store-specific ID. StoreProductDefinition does not override equality, so the set alone
        /// would accept two objects with the same IDs.
        /// </summary>
        private readonly HashSet<StoreProductDefinition> m_AllDefinitions = new HashSet<StoreProductDefinition>();
        /// <summary>
        /// One definition per non-empty variant string in the configuration. The configuration
        /// constructor replaces this empty set with the one CreateProductDefinitionVariants builds.
        /// </summary>
        private readonly HashSet<StoreProductDefinition> m_VariantDefinitions = new HashSet<StoreProductDefinition>();

        private readonly HashSet<StoreProduct> m_ChildProducts = new HashSet<StoreProduct>();
        private readonly HashSet<StoreProduct> m_ParentProducts = new HashSet<StoreProduct>();
        /// <summary>
        /// Linked StoreProduct instances, added through AddVariant. They feed active-product
        /// selection, receipt selection, purchase checks, and locale and pricing propagation.
        /// </summary>
        private readonly HashSet<StoreProduct> m_VariantProducts = new HashSet<StoreProduct>();

        private StoreLocale m_Locale;
        private StoreProductConfiguration m_Configuration;
        private StoreProductDefinition m_Definition;
        private StoreProductMetadata m_Metadata;
        private ProductPricesConfiguration m_PricingConfiguration;
        /// <summary>
        /// Segment name that FormatSegmentationProductID puts in place of the last dot-separated
        /// part of the store-specific ID when picking the active variant.
        /// </summary>
        private string m_SegmentationGroupID;

        /// <summary>
        /// Gets the type of this store product.
        /// </summary>
        public abstract eType Type { get; }

        /// <summary>
        /// Creates a new instance of <see cref="StoreProduct"/>.
        /// </summary>
        /// <param name="product">The product to wrap.</param>
        protected StoreProduct(Product product)
        {
            // A null product leaves definition and metadata null, so ID and StoreSpecificID return
            // empty strings and Price falls back to 0.01.
            if (product != null)
            {
                m_Definition = new StoreProductDefinition(product.definition);
                m_Metadata = new StoreProductMetadata(product.metadata);
                m_Product = product;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="StoreProduct"/>.
        /// </summary>
        /// <param name="config">The configuration to use in lieu of a product.</param>
        protected StoreProduct(StoreProductConfiguration config)
        {
            m_Configuration = config;

            if (config != null)
            {
                // Built before the main definition so that ContainsDefinition below can check the
                // main store-specific ID against the variants.
                m_VariantDefinitions = CreateProductDefinitionVariants(config);

                if (m_VariantDefinitions != null)
                {
                    m_AllDefinitions.UnionWith(m_VariantDefinitions);
                }

                m_Definition = CreateProductDefinition(config);

                // Deduplicates by store-specific ID. For example, StoreSpecificID "a.b" with
                // Variants ["a.b", "a.c"] yields two definitions, not three.
                if (m_Definition != null && !ContainsDefinition(m_VariantDefinitions, m_Definition))
                {
                    m_AllDefinitions.Add(m_Definition);
                }
            }
        }

        /// <summary>
        /// Gets the currently available definition, which is affected by purchases.
        /// </summary>
        public StoreProductDefinition ActiveDefinition
        {
            get
            {
                return GetActiveDefinition();
            }
        }

        /// <summary>
        /// Gets the currently available metadata, which is affected by purchases.
        /// </summary>
        public StoreProductMetadata ActiveMetadata
        {
            get
            {
                return GetActiveMetadata();
            }
        }

        /// <summary>
        /// Gets the currently available receipt, which is affected by purchases.
        /// </summary>
        public IStoreProductReceipt ActiveReceipt
        {
            get
            {
                return GetActiveReceipt();
            }
        }

        /// <summary>
        /// Gets a list of all of the product definitions associated with this product.
        ///
        /// Essentially, this acts as a definition for every product and variant.
        /// </summary>
        public HashSet<StoreProductDefinition> AllDefinitions
        {
            get
            {
                return m_AllDefinitions;
            }
        }

        /// <summary>
        /// Gets a list of child products. 
        ///
        /// Bundles are always parents, but not every parent is necessarily a bundle.
        /// </summary>
        public HashSet<StoreProduct> ChildProducts
        {
            get
            {
                return m_ChildProducts;
            }
        }

        /// <summary>
        /// Gets a list of parent products.
        ///
        /// Subscriptions can also have parents, not just bundles.
        /// </summary>
        public HashSet<StoreProduct> ParentProducts
        {
            get
            {
                return m_ParentProducts;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not this product is on sale.
        /// </summary>
        public bool IsOnSale
        {
            get
            {
                return GetIsOnSale(m_Configuration, m_PricingConfiguration);
            }
        }

        /// <summary>
        /// Gets a value indicating if this product can be purchased.
        /// </summary>
        public bool IsPurchasable
        {
            get
            {
                return IsProductPurchasable();
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not this product has been processed (previously purchased).
        /// </summary>
        public bool IsPurchased
        {
            get
            {
                return IsProductPurchased();
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not discounts (when on-sale) should be displayed.
        /// </summary>
        public bool ShouldDisplayDiscounts
        {
            get
            {
                return GetShouldDisplayDiscounts(m_Configuration);
            }
        }

        /// <summary>
        /// Gets the original price of the product, based on the current <see cref="PricingConfiguration"/>.
        /// </summary>
        public decimal OriginalPrice
        {
            get
            {
                return GetOriginalPrice(m_Configuration, m_PricingConfiguration);
            }
        }

        /// <summary>
        /// Gets the price of the product.
        /// </summary>
        public decimal Price
        {
            get
            {
                return GetPrice();
            }
        }

        /// <summary>
        /// Gets the discount percentage, based on current price and the product's price in <see cref="PricingConfiguration"/>.
        /// </summary>
        public float DiscountPercentage
        {
            get
            {
                // Example: Price 7.50 and OriginalPrice 10.00 give a ratio of 0.75, so the result
                // is 25.
                return GetDiscountPercentage(Price, OriginalPrice);
            }
        }

        /// <summary>
        /// Gets or sets the number of times the product has been purchased.
        /// </summary>
        public int PurchaseCount
        {
            get
            {
                return GetPurchaseCount();
            }
            set
            {
                SetPurchaseCount(value);
            }
        }

        /// <summary>
        /// Gets the product's currency code.
        /// </summary>
        public string CurrencyCode
        {
            get
            {
                // Reads this instance's own metadata, not the segmented variant's metadata that
                // Price and Title use.
                return GetCurrencyCode(m_Metadata);
            }
        }

        /// <summary>
        /// Gets the product's description.
        /// </summary>
        public string Description
        {
            get
            {
                return GetDescription();
            }
        }

        /// <summary>
        /// Gets the product's unique identifier.
        /// </summary>
        public string ID
        {
            get
            {
                // Comes from this instance's own definition, so segmentation never changes it. The
                // purchase-count save key depends on this value.
                return GetProductID(m_Definition);
            }
        }

        /// <summary>
        /// Gets the product's original price, formatted as a currency string.
        /// </summary>
        public string OriginalPriceString
        {
            get
            {
                return GetOriginalPriceString(m_Configuration, m_PricingConfiguration, m_Locale);
            }
        }

        /// <summary>
        /// Gets the product's price, formatted as a currency string.
        /// </summary>
        public string PriceString
        {
            get
            {
                return GetPriceString(m_Locale);
            }
        }

        /// <summary>
        /// Gets the currently available store-specific identifier.
        /// </summary>
        public string ActiveStoreSpecificID
        {
            get
            {
                return GetActiveStoreSpecificID();
            }
        }

        /// <summary>
        /// Gets the product's store-specific identifier.
        /// </summary>
        public string StoreSpecificID
        {
            get
            {
                return GetStoreSpecificProductID(m_Definition);
            }
        }

        /// <summary>
        /// Gets the product's title.
        /// </summary>
        public string Title
        {
            get
            {
                return GetTitle();
            }
        }

        /// <summary>
        /// Gets the processed <see cref="Product"/>.
        /// </summary>
        public Product ProcessedProduct
        {
            get
            {
                return m_Product;
            }
        }

        /// <summary>
        /// Internal slot for the current receipt. The setter also decides whether PreviousReceipt
        /// moves forward.
        /// </summary>
        internal IStoreProductReceipt Receipt
        {
            get
            {
                return m_Receipt;
            }
            set
            {
                m_Receipt = value;

                // The first receipt assigned becomes the previous receipt as well. Assigning null
                // later leaves the previous receipt untouched.
                if (m_PreviousReceipt == null)
                {
                    m_PreviousReceipt = m_Receipt;
                }
                else if (m_Receipt != null)
                {
                    // The previous receipt advances only while validity is unchanged. If a valid
                    // receipt is replaced by an invalid one, PreviousReceipt keeps the last
                    // receipt from before the change.
                    var isDifferentReceipt = m_PreviousReceipt.IsValid != m_Receipt.IsValid;

                    if (!isDifferentReceipt)
                    {
                        m_PreviousReceipt = m_Receipt;
                    }
                }
            }
        }

        internal IStoreProductReceipt PreviousReceipt
        {
            get
            {
                return m_PreviousReceipt;
            }
            set
            {
                m_PreviousReceipt = value;
            }
        }

        /// <summary>
        /// Write-only. The setter stores the value and copies it to every variant product,
        /// recursively.
        /// </summary>
        internal ProductPricesConfiguration PricingConfiguration
        {
            set
            {
                SetPricingConfiguration(value);
            }
        }

        internal StoreLocale Locale
        {
            get
            {
                return m_Locale;
            }
            set
            {
                SetLocale(value);
            }
        }

        internal string SegmentationGroupID
        {
            get
            {
                return m_SegmentationGroupID;
            }
            set
            {
                m_SegmentationGroupID = value;
            }
        }

        private string PurchaseCountSaveManagerKey
        {
            get
            {
                // Example: ID "gold.small" gives the key "gold.small.PurchaseCount". Two products
                // with the same ID share one stored count.
                return ID + SaveDataKeySuffixes.PURCHASE_COUNT;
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

            sb.AppendFormat("ActiveStoreSpecificID=\"{0}\", ", ActiveStoreSpecificID);
            sb.AppendFormat("Configuration={0}, ", m_Configuration != null ? m_Configuration.ToString() : "null");
            sb.AppendFormat("Definition={0}, ", m_Definition != null ? m_Definition.ToString() : "null");
            sb.AppendFormat("ID=\"{0}\", ", ID);
            sb.AppendFormat("IsPurchasable={0}, ", IsPurchasable);
            sb.AppendFormat("IsPurchased={0}, ", IsPurchased);
            sb.AppendFormat("Metadata={0}, ", m_Metadata != null ? m_Metadata.ToString() : "null");
            sb.AppendFormat("PurchaseCount={0}, ", PurchaseCount);
            sb.AppendFormat("StoreSpecificID=\"{0}\"", StoreSpecificID);

            // Receipt details are appended only when the build is not flagged as production.
            if (!Constants.BuildInfo.IsProduction)
            {
                var receipt = GetActiveReceipt();

                sb.AppendFormat(", ActiveReceipt={0}", receipt != null ? receipt.ToString() : "null");
                sb.AppendFormat(", Receipt={0}", m_Receipt != null ? m_Receipt.ToString() : "null");
            }

            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Ignores null, this instance and variants already present. A new variant takes this
        /// product's current locale and pricing, so it matches values that were set before it was
        /// added.
        /// </summary>
        internal void AddVariant(StoreProduct variant)
        {
            if (variant != null && variant != this)
            {
                if (m_VariantProducts != null && !m_VariantProducts.Contains(variant))
                {
                    variant.Locale = m_Locale;
                    variant.PricingConfiguration = m_PricingConfiguration;
                    m_VariantProducts.Add(variant);
                }
            }
        }

        /// <summary>
        /// Removes only linked variant products. Variant definitions and AllDefinitions stay as
        /// they are.
        /// </summary>
        internal void ClearVariants()
        {
            if (m_VariantProducts != null)
            {
                m_VariantProducts.Clear();
            }
        }

        /// <summary>
        /// Checks the configured variant definitions, not the linked variant products. For
        /// configuration-built variants the store-specific ID equals the variant string. The loop
        /// visits every entry without stopping early.
        /// </summary>
        internal bool HasVariant(string id)
        {
            var contains = false;

            if (m_VariantDefinitions != null)
            {
                foreach (var variant in m_VariantDefinitions)
                {
                    if (variant != null)
                    {
                        contains |= variant.StoreSpecificID == id;
                    }
                }
            }

            return contains;
        }

        /// <summary>
        /// Replaces metadata and the wrapped product but keeps the definition from construction.
        /// This is how a configuration-built product receives store metadata later.
        /// </summary>
        internal void SetProduct(Product product)
        {
            m_Metadata = new StoreProductMetadata(product.metadata);
            m_Product = product;
        }

        /// <summary>
        /// Formats a price string.
        /// </summary>
        /// <param name="price">The price string to format.</param>
        /// <param name="locale">The locale to use when formatting.</param>
        /// <returns>The formatted string.</returns>
        protected static string FormatPriceString(decimal price, StoreLocale locale)
        {
            string formatted;

            if (locale != null)
            {
                formatted = locale.FormatCurrencyString(price);
            }
            else
            {
                // Without a locale, the "C" format specifier uses the current thread culture's
                // currency symbol and rules.
                formatted = string.Format("{0:C}", price);
            }

            return formatted;
        }

        /// <summary>
        /// See <see cref="IsPurchasable"/>.
        /// </summary>
        protected virtual bool IsProductPurchasable()
        {
            // Requires a wrapped product and a price other than 0.01, which GetPrice returns when
            // there is no metadata. The enterprise build flag overrides both checks.
            var isPurchasable = true;

            isPurchasable &= m_Product != null;
            isPurchasable &= GetPrice() != 0.01m;

            isPurchasable |= Constants.BuildInfo.IsEnterprise;

            return isPurchasable;
        }

        /// <summary>
        /// See <see cref="IsPurchased"/>.
        /// </summary>
        protected virtual bool IsProductPurchased()
        {
            // The premium build flag, or a stored purchase count above zero, counts as purchased.
            // Later checks run only while the result is still false.
            var isPurchased = Constants.BuildInfo.IsPremium || PurchaseCount > 0;

            if (!isPurchased)
            {
                // A purchase of any linked variant, or of any parent product, marks this product
                // as purchased too.
                isPurchased |= IsAnyProductPurchased(m_VariantProducts);
            }

            if (!isPurchased)
            {
                isPurchased |= IsAnyProductPurchased(m_ParentProducts);
            }

            if (!isPurchased && m_Receipt != null)
            {
                // A receipt counts only if it is valid and not cancelled.
                isPurchased |= m_Receipt.IsValid && !m_Receipt.IsCancelled;
            }

            return isPurchased;
        }

        /// <summary>
        /// Compares store-specific IDs rather than object references and returns false when either
        /// argument is null.
        /// </summary>
        private static bool ContainsDefinition(ICollection<StoreProductDefinition> definitions, StoreProductDefinition definition)
        {
            var contains = false;

            if (definitions != null && definition != null)
            {
                foreach (var variant in definitions)
                {
                    contains |= variant.StoreSpecificID == definition.StoreSpecificID;
                }
            }

            return contains;
        }

        private static StoreProductDefinition CreateProductDefinition(StoreProductConfiguration config)
        {
            StoreProductDefinition definition = null;

            if (config != null)
            {
                // Taken straight from the configuration. The definition is enabled only when both
                // ProductID and StoreSpecificID are non-empty.
                definition = new StoreProductDefinition(config.ProductID, config.StoreSpecificID, config.Type);
            }

            return definition;
        }

        private static HashSet<StoreProductDefinition> CreateProductDefinitionVariants(StoreProductConfiguration config)
        {
            var definitions = new HashSet<StoreProductDefinition>();

            if (config != null)
            {
                var variants = config.Variants;

                if (variants != null)
                {
                    for (int i = 0; i < variants.Count; ++i)
                    {
                        var variant = variants[i];

                        if (!string.IsNullOrEmpty(variant))
                        {
                            // The variant string serves as both ID and store-specific ID, and
                            // every variant shares the configuration's product type.
                            var definition = new StoreProductDefinition(variant, variant, config.Type);

                            definitions.Add(definition);
                        }
                    }
                }
            }

            return definitions;
        }

        /// <summary>
        /// Replaces the text after the last dot with the segment name. Example: "pack.gold.tier1"
        /// with "tier2" gives "pack.gold.tier2". The ID is returned unchanged when there is no dot,
        /// the only dot is at index 0, or either input is empty.
        /// </summary>
        private static string FormatSegmentationProductID(string productID, string segmentationID)
        {
            var formatted = productID;

            if (!string.IsNullOrEmpty(productID) && !string.IsNullOrEmpty(segmentationID))
            {
                var lastDotIndex = productID.LastIndexOf('.');

                if (lastDotIndex > 0)
                {
                    var productName = productID.Substring(0, lastDotIndex);

                    formatted = string.Format("{0}.{1}", productName, segmentationID);
                }
            }
            return formatted;
        }

        private static string GetCurrencyCode(StoreProductMetadata metadata)
        {
            var code = string.Empty;

            if (metadata != null)
            {
                code = metadata.CurrencyCode;
            }

            return code;
        }

        private static float GetDiscountPercentage(decimal currentPrice, decimal originalPrice)
        {
            var current = (float)currentPrice;
            var original = (float)originalPrice;
            // Dividing by at least float.Epsilon keeps an original price of 0 from dividing by
            // zero. Clamping makes any price at or above the original give a 0% discount.
            var ratio = current / Mathf.Max(original, float.Epsilon);
            var percentage = 1f - Mathf.Clamp01(ratio);

            // Rounds down to whole percent. For example, 9.99 against 14.99 gives a ratio of about
            // 0.666, so 33.
            return Mathf.Floor(100f * percentage);
        }

        private static string GetProductID(StoreProductDefinition definition)
        {
            var name = string.Empty;

            if (definition != null)
            {
                name = definition.ID;
            }

            return name;
        }

        private static bool GetShouldDisplayDiscounts(StoreProductConfiguration config)
        {
            var should = false;

            if (config != null)
            {
                should = config.ShouldDisplayDiscounts;
            }

            return should;
        }

        private static bool IsAnyProductPurchased(ICollection<StoreProduct> products)
        {
            var purchased = false;
            
            if (products != null)
            {
                foreach (var product in products)
                {
                    purchased |= product != null && product.IsPurchased;
                }
            }

            return purchased;
        }

        private StoreProductDefinition GetActiveDefinition()
        {
            // Starts from this instance's definition and recurses into the active variant, so
            // nested segmented variants resolve to the deepest match.
            var activeDefinition = m_Definition;
            var activeProduct = GetActiveProduct();

            if (activeProduct != null && activeProduct != this)
            {
                activeDefinition = activeProduct.ActiveDefinition;
            }

            return activeDefinition;
        }

        private StoreProductMetadata GetActiveMetadata()
        {
            var activeMetadata = m_Metadata;
            var activeProduct = GetActiveProduct();

            if (activeProduct != null && activeProduct != this)
            {
                activeMetadata = activeProduct.ActiveMetadata;
            }

            return activeMetadata;
        }

        /// <summary>
        /// Falls back to this instance unless a definition exists and the configuration enables
        /// segmentation. Instances built from a Product have no configuration, so they always
        /// resolve to themselves.
        /// </summary>
        private StoreProduct GetActiveProduct()
        {
            var active = (StoreProduct)this;

            if (m_Definition != null && m_Configuration != null && m_Configuration.ShouldUseSegmentationGroup)
            {
                var segmentedID = FormatSegmentationProductID(m_Definition.StoreSpecificID, m_SegmentationGroupID);

                foreach (var variant in m_VariantProducts)
                {
                    // If several variants match the segmented ID, the last one enumerated wins.
                    if (variant != null && variant.StoreSpecificID == segmentedID)
                    {
                        active = variant;
                    }
                }
            }

            return active;
        }

        /// <summary>
        /// Collects this instance's receipt and each variant's active receipt, then returns the one
        /// with the latest PurchaseDate.
        /// </summary>
        private IStoreProductReceipt GetActiveReceipt()
        {
            var activeReceipt = m_Receipt;
            var receipts = new List<IStoreProductReceipt>();

            if (m_Receipt != null)
            {
                receipts.Add(m_Receipt);
            }

            foreach (var variant in m_VariantProducts)
            {
                if (variant != null)
                {
                    var receipt = variant.ActiveReceipt;

                    if (receipt != null)
                    {
                        receipts.Add(receipt);
                    }
                }
            }

            var previousDate = System.DateTime.MinValue;

            for (int i = 0; i < receipts.Count; ++i)
            {
                var receipt = receipts[i];

                if (receipt != null)
                {
                    var currentDate = receipt.PurchaseDate;

                    // A strict comparison keeps the first receipt on a tied date. If no receipt is
                    // dated after DateTime.MinValue, the result stays this instance's own receipt.
                    if (currentDate > previousDate)
                    {
                        previousDate = currentDate;
                        activeReceipt = receipt;
                    }
                }
            }

            return activeReceipt;
        }

        private string GetActiveStoreSpecificID()
        {
            var activeID = StoreSpecificID;
            var activeDefinition = GetActiveDefinition();

            // Compared by reference. The active variant's store-specific ID is used only when
            // segmentation resolved to a different definition object.
            if (activeDefinition != null && activeDefinition != m_Definition)
            {
                activeID = activeDefinition.StoreSpecificID;
            }

            return activeID;
        }

        private string GetDescription()
        {
            var description = string.Empty;
            var metadata = GetActiveMetadata();

            if (metadata != null)
            {
                description = metadata.Description;
            }

            return description;
        }

        private bool GetIsOnSale(StoreProductConfiguration config, ProductPricesConfiguration pricing)
        {
            var currentPrice = GetPrice();
            var originalPrice = GetOriginalPrice(config, pricing);
            // On sale only when the current price is below the original and neither price is the
            // 0.01 fallback. Example: 4.99 against 9.99 is on sale.
            var isOnSale = currentPrice < originalPrice;

            isOnSale &= currentPrice != 0.01m;
            isOnSale &= originalPrice != 0.01m;

            return isOnSale;
        }

        /// <summary>
        /// Looks up the configured price for PricingID in the active metadata's currency code. It
        /// returns 0.01 when the configuration, the metadata or the pricing table is missing.
        /// </summary>
        private decimal GetOriginalPrice(StoreProductConfiguration config, ProductPricesConfiguration pricing)
        {
            var original = 0.01m;
            var metadata = GetActiveMetadata();

            if (config != null && metadata != null && pricing != null)
            {
                original = pricing.GetPrice(config.PricingID, metadata.CurrencyCode);
            }

            return original;
        }

        private string GetOriginalPriceString(StoreProductConfiguration config, ProductPricesConfiguration pricing, StoreLocale locale)
        {
            var originalPrice = GetOriginalPrice(config, pricing);

            return FormatPriceString(originalPrice, locale);
        }

        /// <summary>
        /// The store price from the active metadata, or 0.01 when there is none. IsPurchasable and
        /// IsOnSale both test for that value.
        /// </summary>
        private decimal GetPrice()
        {
            decimal price = 0.01m;
            var metadata = GetActiveMetadata();

            if (metadata != null)
            {
                price = metadata.Price;
            }

            return price;
        }

        private string GetPriceString(StoreLocale locale)
        {
            // Returns the store's own formatted price text from the active metadata, or an empty
            // string when there is no metadata.
            var price = string.Empty;
            var metadata = GetActiveMetadata();

            if (metadata != null)
            {
                price = metadata.PriceString;
            }

            return price;
        }

        private int GetPurchaseCount()
        {
            // Returns 0 when nothing has been saved under this product's key.
            return EncryptedProductData.Load<int>(PurchaseCountSaveManagerKey, 0);
        }

        private static string GetStoreSpecificProductID(StoreProductDefinition definition)
        {
            var name = string.Empty;

            if (definition != null)
            {
                name = definition.StoreSpecificID;
            }

            return name;
        }

        private string GetTitle()
        {
            var title = string.Empty;
            var metadata = GetActiveMetadata();

            if (metadata != null)
            {
                title = metadata.Title;
            }

            return title;
        }

        /// <summary>
        /// Setting Locale on each variant runs that variant's SetLocale in turn, so the value
        /// reaches every level of nesting.
        /// </summary>
        private void SetLocale(StoreLocale locale)
        {
            m_Locale = locale;

            if (m_VariantProducts != null)
            {
                foreach (var product in m_VariantProducts)
                {
                    if (product != null)
                    {
                        product.Locale = locale;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same recursive propagation as SetLocale.
        /// </summary>
        private void SetPricingConfiguration(ProductPricesConfiguration config)
        {
            m_PricingConfiguration = config;

            if (m_VariantProducts != null)
            {
                foreach (var product in m_VariantProducts)
                {
                    if (product != null)
                    {
                        product.PricingConfiguration = config;
                    }
                }
            }
        }

        private void SetPurchaseCount(int count)
        {
            // Negative counts are stored as 0.
            count = Mathf.Clamp(count, 0, int.MaxValue);

            EncryptedProductData.Save(PurchaseCountSaveManagerKey, count);
        }

        private static class SaveDataKeySuffixes
        {
            public const string PURCHASE_COUNT = ".PurchaseCount";
        }
    }
}
