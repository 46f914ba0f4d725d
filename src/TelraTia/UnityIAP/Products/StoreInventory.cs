/*
 * Populate rebuilds the product list in configuration order and keeps each product's configuration
 * by product ID, reusing a product only when its configuration is unchanged. Linking to the store
 * waits for a controller: LinkStoreProducts matches every definition of every product against the
 * controller's products by store ID. The matching definition with the product's own store ID is
 * set on that product; the others are wrapped as variants. UpdateStoreProducts pushes the locale,
 * the price configuration and the segmentation group to every product, reapplies store products
 * and receipts, and raises StoreProductsUpdated. Locale changes from StoreLocalization are only
 * forwarded as LocaleChanged.
 */
using System;
using System.Collections.Generic;
using TelraTia.Configurations;
using TelraTia.UnityIAP.Analytics;
using TelraTia.UnityIAP.Localization;
using TelraTia.UnityIAP.Security;
using UnityEngine.Purchasing;

namespace TelraTia.UnityIAP.Products
{
    /// <summary>
    /// The store's catalog: creates the store products from the product configurations, links the products each one
    /// unlocks and its variants, joins them to the store's own products once it has initialized, and keeps their
    /// locale, regular prices, segmentation group and receipts up to date.
    /// </summary>
    internal class StoreInventory
    {
        /// <summary>
        /// In configuration order, at most one product per product ID.
        /// </summary>
        private readonly List<StoreProduct> m_Products = new List<StoreProduct>();
        /// <summary>
        /// The configuration each product was built from; Populate compares against it to decide
        /// whether a product can be reused.
        /// </summary>
        private readonly Dictionary<string, StoreProductConfiguration> m_Configurations = new Dictionary<string, StoreProductConfiguration>();
        /// <summary>
        /// Variant products keyed by the store's Product and kept across relinking, so a variant
        /// object survives as long as its type is unchanged.
        /// </summary>
        private readonly Dictionary<Product, StoreProduct> m_Variants = new Dictionary<Product, StoreProduct>();
        /// <summary>
        /// Every definition of every product, main and variant alike, rebuilt by Populate; the
        /// property hands out this same set, so callers see it change in place.
        /// </summary>
        private readonly HashSet<ProductDefinition> m_ProductDefinitions = new HashSet<ProductDefinition>();
        private readonly ProductPricesConfiguration m_PricingConfiguration;
        private readonly UserSegmentationConfiguration m_SegmentationConfiguration;
        private IStoreController m_Controller;

        /// <summary>
        /// Builds a receipt from a store Product; while it is null, receipts are only cleared for
        /// products without one, never set.
        /// </summary>
        public Func<Product, IStoreProductReceipt> ReceiptGenerator;

        public event Action LocaleChanged;
        /// <summary>
        /// Raised only by SimulateRestorePurchases, after the products have been updated.
        /// </summary>
        public event Action PurchaseRestoreSimulated;
        public event Action StoreProductsUpdated;

        public StoreInventory()
        {
            // Both configurations are created and loaded once, here, and the same instances are
            // handed to every product in UpdateStoreProducts.
            m_PricingConfiguration = DynamicConfiguration.Create<ProductPricesConfiguration>();
            m_PricingConfiguration.Load();
            m_SegmentationConfiguration = DynamicConfiguration.Create<UserSegmentationConfiguration>();
            m_SegmentationConfiguration.Load();
            StoreLocalization.LocaleChanged += OnLocaleChanged;
        }

        #region Properties
        public IList<StoreProduct> Products
        {
            // A read-only wrapper over the live list, so it reflects later calls to Populate.
            get { return m_Products.AsReadOnly(); }
        }

        public HashSet<ProductDefinition> ProductDefinitions
        {
            get { return m_ProductDefinitions; }
        }
        #endregion

        #region Public Methods
        public StoreProduct GetStoreProduct(string id)
        {
            // Lookup order is product ID, then main store ID, then any variant's store ID; an ID
            // that matches only a variant returns the product holding that variant.
            StoreProduct result = m_Products.Find(p => p.ID == id);
            if (result == null && !string.IsNullOrEmpty(id))
            {
                result = m_Products.Find(p => p.StoreSpecificID == id) ?? m_Products.Find(p => p.HasVariant(id));
            }
            return result;
        }

        public StoreProduct GetStoreProduct(Product product)
        {
            StoreProduct result = null;
            if (product != null && product.definition != null)
            {
                // The store ID goes through the full lookup, so it is also tried as a product ID
                // first.
                result = GetStoreProduct(product.definition.storeSpecificId);
            }
            return result;
        }

        public Product GetProduct(string storeSpecificId)
        {
            Product result = null;
            if (m_Controller != null && !string.IsNullOrEmpty(storeSpecificId))
            {
                // Null before Initialize, and whenever the store has no product with that ID.
                result = m_Controller.products.WithStoreSpecificID(storeSpecificId);
            }
            return result;
        }

        /// <summary>
        /// This only joins the products to the store's; locale, prices and receipts follow at the
        /// next UpdateStoreProducts.
        /// </summary>
        public void Initialize(IStoreController controller)
        {
            m_Controller = controller;
            LinkStoreProducts();
        }

        public void Populate(IList<StoreProductConfiguration> configurations)
        {
            List<StoreProduct> products = new List<StoreProduct>();
            Dictionary<string, StoreProductConfiguration> used = new Dictionary<string, StoreProductConfiguration>();
            if (configurations != null)
            {
                for (int i = 0; i < configurations.Count; i++)
                {
                    StoreProductConfiguration config = configurations[i];
                    // Null configurations, configurations without a ProductID and later duplicates
                    // of an ID are skipped; for example, with [A, B, A'] sharing A's ID, A' is
                    // dropped.
                    if (config != null && !string.IsNullOrEmpty(config.ProductID) && !used.ContainsKey(config.ProductID))
                    {
                        StoreProductConfiguration previous;
                        StoreProduct product = null;
                        // Reuse needs the configuration stored for that ID to be the same one (by
                        // ==); a different configuration with the same ID builds a fresh product,
                        // which does not carry over the old product's state.
                        if (m_Configurations.TryGetValue(config.ProductID, out previous) && previous == config)
                        {
                            product = m_Products.Find(p => p.ID == config.ProductID);
                        }
                        products.Add(product ?? CreateProduct(config));
                        used.Add(config.ProductID, config);
                    }
                }
            }

            // The old list is replaced only after the new one is built, so the reuse lookup above
            // still reads the previous products.
            m_Products.Clear();
            m_Products.AddRange(products);
            m_Configurations.Clear();
            foreach (KeyValuePair<string, StoreProductConfiguration> entry in used) { m_Configurations.Add(entry.Key, entry.Value); }

            m_ProductDefinitions.Clear();
            foreach (StoreProduct product in m_Products)
            {
                foreach (StoreProductDefinition definition in product.AllDefinitions)
                {
                    m_ProductDefinitions.Add(definition);
                }
            }

            // Order matters: unlock links need the new list and configurations, and store linking
            // rebuilds the variants. The update then pushes locale, prices and receipts to the
            // relinked products and variants.
            LinkProductsToUnlock();
            LinkStoreProducts();
            UpdateStoreProducts();
        }

        /// <summary>
        /// Reapplies the store's current products and receipts without contacting the store, then
        /// raises PurchaseRestoreSimulated.
        /// </summary>
        public void SimulateRestorePurchases()
        {
            UpdateStoreProducts();
            if (PurchaseRestoreSimulated != null) { PurchaseRestoreSimulated(); }
        }

        public void UpdateStoreProducts()
        {
            StoreLocale locale = StoreLocalization.Locale;
            // The group is looked up once for the country and given to every product.
            string groupID = m_SegmentationConfiguration.GetGroupID(locale.CountryCode);

            foreach (StoreProduct product in m_Products)
            {
                product.Locale = locale;
                product.PricingConfiguration = m_PricingConfiguration;
                product.SegmentationGroupID = groupID;

                // Only products that already have a ProcessedProduct get it set again and their
                // receipt updated; the others keep their current receipt.
                if (product.ProcessedProduct != null)
                {
                    product.SetProduct(product.ProcessedProduct);
                    UpdateReceipt(product, product.ProcessedProduct);
                }
            }

            // Every variant found by the last linking pass gets its store product and receipt
            // again.
            foreach (KeyValuePair<Product, StoreProduct> variant in m_Variants)
            {
                variant.Value.SetProduct(variant.Key);
                UpdateReceipt(variant.Value, variant.Key);
            }

            if (StoreProductsUpdated != null) { StoreProductsUpdated(); }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Any type other than Consumable or Subscription becomes a NonConsumableStoreProduct.
        /// </summary>
        private static StoreProduct CreateProduct(StoreProductConfiguration config)
        {
            switch (config.Type)
            {
                case StoreProduct.eType.Consumable: return new ConsumableStoreProduct(config);
                case StoreProduct.eType.Subscription: return new SubscriptionStoreProduct(config);
                default: return new NonConsumableStoreProduct(config);
            }
        }

        /// <summary>
        /// A variant takes its parent's type but is built from the store's Product instead of a
        /// configuration.
        /// </summary>
        private static StoreProduct CreateVariant(Product product, StoreProduct.eType type)
        {
            switch (type)
            {
                case StoreProduct.eType.Consumable: return new ConsumableStoreProduct(product);
                case StoreProduct.eType.Subscription: return new SubscriptionStoreProduct(product);
                default: return new NonConsumableStoreProduct(product);
            }
        }

        // A product unlocks the products its configuration lists; they count as purchased once it is.
        private void LinkProductsToUnlock()
        {
            // Both directions are cleared first, so links from an earlier Populate don't linger.
            foreach (StoreProduct product in m_Products)
            {
                product.ChildProducts.Clear();
                product.ParentProducts.Clear();
            }

            foreach (StoreProduct parent in m_Products)
            {
                // The indexer can't miss, because Populate stores a configuration for every
                // product ID that is in the list.
                IList<string> children = m_Configurations[parent.ID].ProductsToUnlock;
                for (int i = 0; children != null && i < children.Count; i++)
                {
                    StoreProduct child = m_Products.Find(p => p.ID == children[i]);
                    // IDs that match no product, and links from a product to itself, are ignored.
                    if (child != null && child != parent)
                    {
                        parent.ChildProducts.Add(child);
                        child.ParentProducts.Add(parent);
                    }
                }
            }
        }

        // Joins each store product (and each of its variants) to the store's own product of the same store ID.
        private void LinkStoreProducts()
        {
            // Without a controller, before Initialize, products and variants stay as they are.
            if (m_Controller == null) { return; }

            Dictionary<Product, StoreProduct> variants = new Dictionary<Product, StoreProduct>();
            foreach (StoreProduct product in m_Products)
            {
                // Each product's variants are rebuilt from scratch on every pass.
                product.ClearVariants();
                foreach (StoreProductDefinition definition in product.AllDefinitions)
                {
                    Product unityProduct = GetProduct(definition.StoreSpecificID);
                    // A definition the store doesn't know is skipped: it neither sets the product
                    // nor makes a variant.
                    if (unityProduct == null) { continue; }

                    if (definition.StoreSpecificID == product.StoreSpecificID)
                    {
                        product.SetProduct(unityProduct);
                    }
                    else
                    {
                        StoreProduct variant;
                        // An existing variant is reused only if its type still matches the
                        // parent's type; otherwise a new one of the parent's type is made.
                        if (!m_Variants.TryGetValue(unityProduct, out variant) || variant.Type != product.Type)
                        {
                            variant = CreateVariant(unityProduct, product.Type);
                        }
                        variants[unityProduct] = variant;
                        product.AddVariant(variant);
                    }
                }
            }

            // Variants not found in this pass leave the map, so UpdateStoreProducts stops
            // refreshing them.
            m_Variants.Clear();
            foreach (KeyValuePair<Product, StoreProduct> variant in variants) { m_Variants.Add(variant.Key, variant.Value); }
        }

        // Once the store has answered it is the authority: a product it reports without a receipt keeps none
        // (receipts cached offline only stand in while the store can't be reached).
        private void UpdateReceipt(StoreProduct product, Product unityProduct)
        {
            // When the store reports a receipt but no ReceiptGenerator is set, the current Receipt
            // is left unchanged.
            if (unityProduct.hasReceipt && ReceiptGenerator != null)
            {
                product.Receipt = ReceiptGenerator(unityProduct);
            }
            else if (!unityProduct.hasReceipt)
            {
                product.Receipt = null;
            }
        }

        private void OnLocaleChanged(StoreLocale locale)
        {
            // The event carries no arguments, and nothing is updated here.
            if (LocaleChanged != null) { LocaleChanged(); }
        }
        #endregion
    }
}
