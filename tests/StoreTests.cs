/*
 * Exercises the in-app store on StandInBilling, which declines purchases until a test sets
 * PaymentsAccepted, and the pack locks that purchases open. StartStore resets billing, replaces
 * any Store singleton with a fresh one, waits for it to initialize and zeroes saved purchase
 * counts; Dispose undoes the same state after each test. Purchase outcomes arrive through Store's
 * static events, which Watch collects into m_Failures and m_Successes only while a test body runs.
 * Tests assert on the product catalog, on LockableItem's pack and item queries and, for the buy
 * button, on the price text and dialog prompts of a store row assembled by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelraTia.PackDefinitionModule;
using TelraTia.StoreFront;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace NailSalon.Tests
{
    // The store on the billing stand-in (unpaid unless a test accepts payments) and pack locking.
    public class StoreTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Failures in arrival order, each with its product and reason; xUnit makes a new instance
        /// of this class for each test, so both lists start empty.
        /// </summary>
        private readonly List<KeyValuePair<StoreProduct, ePurchaseFailureReason>> m_Failures = new List<KeyValuePair<StoreProduct, ePurchaseFailureReason>>();
        private readonly List<StoreProduct> m_Successes = new List<StoreProduct>();

        private Store StartStore()
        {
            // Reset first so a PaymentsAccepted left by a previous test doesn't reach this store.
            StandInBilling.Reset();
            if (!SingletonComponent<Store>.IsInstanceNull)
            {
                // Destroying the old Store makes Store.Instance below build and initialize a new
                // one against the reset billing.
                UnityEngine.Object.DestroyImmediate(Store.Instance.gameObject);
            }
            // Set before the store exists so it starts online.
            SetInternetReachable(true);
            Store store = Store.Instance;
            // Fails the test if initialization doesn't finish within the limit of 10 given to
            // RunUntil.
            Assert.True(StandInEngine.RunUntil(() => store.IsInitialized, 10));
            // Purchase counts are saved state: clear what another test of this process bought.
            foreach (StoreProduct product in store.Products)
            {
                product.PurchaseCount = 0;
            }
            return store;
        }

        // Leave no store, purchase or paid billing behind for the next test.
        public void Dispose()
        {
            StandInBilling.Reset();
            if (!SingletonComponent<Store>.IsInstanceNull)
            {
                foreach (StoreProduct product in Store.Instance.Products)
                {
                    product.PurchaseCount = 0;
                }
                UnityEngine.Object.DestroyImmediate(Store.Instance.gameObject);
            }
        }

        private void Watch(Action test)
        {
            // Kept in locals so the very same delegates can be removed in finally.
            Action<StoreProduct, ePurchaseFailureReason> onFailed = (p, r) => m_Failures.Add(new KeyValuePair<StoreProduct, ePurchaseFailureReason>(p, r));
            Action<StoreProduct> onSucceeded = p => m_Successes.Add(p);
            // Store's events are static and outlive this test object; without the removal, later
            // tests' purchases would land in these lists.
            Store.PurchaseFailed += onFailed;
            Store.PurchaseSucceeded += onSucceeded;
            try
            {
                test();
            }
            finally
            {
                Store.PurchaseFailed -= onFailed;
                Store.PurchaseSucceeded -= onSucceeded;
            }
        }

        [Fact]
        public void StoreInitializesWithTheConfiguredCatalogAndPrices()
        {
            Store store = StartStore();

            // Sorted so the check doesn't depend on the order the store lists its products.
            Assert.Equal(new[] { "CutiePack", "SparklePack", "UnlockAll" }, store.Products.Select(p => p.ID).OrderBy(id => id));
            StoreProduct sparkle = store.GetProduct("SparklePack");
            Assert.Equal("com.example.nailsalon.sparklepack", sparkle.StoreSpecificID);
            Assert.True(sparkle.IsPurchasable);
            Assert.Equal(1.99m, sparkle.Price);
            Assert.Equal("$1.99", sparkle.PriceString);
            Assert.Equal("USD", sparkle.CurrencyCode);
            // 1.99 against an original 2.99 is a cut of 1.00 / 2.99, about 33.4%, which the
            // product reports as 33.
            Assert.Equal(2.99m, sparkle.OriginalPrice);
            Assert.True(sparkle.IsOnSale);
            Assert.Equal(33f, sparkle.DiscountPercentage);
            StoreProduct bundle = store.GetProduct("UnlockAll");
            // The bundle lists both packs as children and each child names the bundle among its
            // parents, the link that lets buying the bundle open them.
            Assert.Equal(new[] { "CutiePack", "SparklePack" }, bundle.ChildProducts.Select(p => p.ID).OrderBy(id => id));
            Assert.Contains(bundle, sparkle.ParentProducts);
            // Counts were zeroed in StartStore, so nothing counts as bought yet.
            Assert.Equal(0, StoreUtility.ProductsPurchased());
        }

        [Fact]
        public void FreeAndDefaultPacksAreOpenAndPaidPacksLocked()
        {
            StartStore();

            // The default pack and items such as Pink and Sun are open without any purchase.
            Assert.True(LockableItem.IsPackUnlocked("DEFAULT_PACK"));
            Assert.True(LockableItem.IsItemUnlocked("Pink"));
            Assert.True(LockableItem.IsItemUnlocked("Sun"));
            Assert.False(LockableItem.IsPackUnlocked("SparklePack"));
            Assert.False(LockableItem.IsItemUnlocked("CharacterKitty"));
            // An item in no pack reports locked, while a null item reports unlocked.
            Assert.False(LockableItem.IsItemUnlocked("not_in_any_pack"));
            Assert.True(LockableItem.IsItemUnlocked(null));
        }

        [Fact]
        public void BuyIsDeclinedByTheStandInAndThePackStaysLocked()
        {
            Watch(() =>
            {
                StartStore();
                // PaymentsAccepted is still false after StartStore's reset, so the billing
                // declines this purchase.
                StoreFrontUnityIAPUtility.Instance.Purchase("SparklePack");

                Assert.True(StandInEngine.RunUntil(() => m_Failures.Count > 0, 10));
                Assert.Equal("SparklePack", m_Failures[0].Key.ID);
                Assert.Equal(ePurchaseFailureReason.PaymentDeclined, m_Failures[0].Value);
                Assert.Empty(m_Successes);
                // A declined purchase leaves the count at 0 and both the pack and its items
                // locked.
                Assert.Equal(0, m_Failures[0].Key.PurchaseCount);
                Assert.False(LockableItem.IsPackUnlocked("SparklePack"));
                Assert.False(LockableItem.IsItemUnlocked("PatternHearts"));
            });
        }

        [Fact]
        public void PaidPurchaseIsValidatedCountedAndUnlocksThePackAndThePacksItBundles()
        {
            Watch(() =>
            {
                Store store = StartStore();
                // Set after StartStore, whose Reset would otherwise clear it again.
                StandInBilling.PaymentsAccepted = true;
                StoreFrontUnityIAPUtility.Instance.Purchase("UnlockAll");

                Assert.True(StandInEngine.RunUntil(() => m_Successes.Count > 0, 10));
                StoreProduct bundle = store.GetProduct("UnlockAll");
                Assert.Same(bundle, m_Successes[0]);
                Assert.Empty(m_Failures);
                // One success adds exactly one purchase, with a receipt that passes validation.
                Assert.Equal(1, bundle.PurchaseCount);
                Assert.True(bundle.ActiveReceipt.IsValid);
                Assert.True(LockableItem.IsPackUnlocked("UnlockAll"));
                // Buying UnlockAll also opens its child pack SparklePack and items such as
                // CharacterKitty, which the lock test finds closed.
                Assert.True(LockableItem.IsPackUnlocked("SparklePack"));
                Assert.True(LockableItem.IsItemUnlocked("CharacterKitty"));
                // Nothing is left pending once the success event has fired.
                Assert.False(store.HasPendingPurchases);
            });
        }

        [Fact]
        public void SecondBuyWhileOneIsPendingIsRefused()
        {
            Watch(() =>
            {
                Store store = StartStore();
                StandInBilling.PaymentsAccepted = true;
                store.Purchase(store.GetProduct("SparklePack"));
                // The second request fails at once because the first is still pending, so its
                // failure is checked before any frame runs.
                store.Purchase(store.GetProduct("CutiePack"));

                Assert.Single(m_Failures);
                Assert.Equal("CutiePack", m_Failures[0].Key.ID);
                Assert.Equal(ePurchaseFailureReason.ExistingPurchasePending, m_Failures[0].Value);
                Assert.True(StandInEngine.RunUntil(() => m_Successes.Count > 0, 10));
                Assert.Equal("SparklePack", m_Successes[0].ID);
                // The refused CutiePack stays locked even after SparklePack's purchase completes.
                Assert.False(LockableItem.IsPackUnlocked("CutiePack"));
            });
        }

        [Fact]
        public void RestoreWithNothingBoughtChangesNothing()
        {
            Store store = StartStore();
            bool restored = false;
            Action onRestored = () => restored = true;
            Store.PurchaseRestoreSucceeded += onRestored;
            try
            {
                // Two frames give the restore time to call back before the handler is removed;
                // with nothing bought it still reports success.
                store.RestorePurchases();
                StandInEngine.RunFrames(2);
            }
            finally
            {
                Store.PurchaseRestoreSucceeded -= onRestored;
            }

            Assert.True(restored);
            // Nothing was bought, so nothing is restored: no purchases, no product marked
            // purchased, UnlockAll still locked.
            Assert.Equal(0, StoreUtility.ProductsPurchased());
            Assert.All(store.Products, p => Assert.False(p.IsPurchased));
            Assert.False(LockableItem.IsPackUnlocked("UnlockAll"));
        }

        [Fact]
        public void BuyButtonShowsThePriceOnlineAndBuyOfflineWhereATapPromptsTheNoInternetDialog()
        {
            StandInEngine.Boot();
            // As the start's localization initializer sets it up.
            LocalizationManager.Instance.UseCustomLocale = true;
            // English, so the offline label compared below reads "Buy".
            LocalizationManager.Instance.ChangeLanguageTo(SystemLanguage.English);
            int prompts = 0;
            // Each load of the DialogPrompt scene is counted instead of built.
            StandInEngine.SceneBuilders["DialogPrompt"] = scene => prompts++;
            // Remembered so the finally block destroys the FlowManager only if this test created
            // it.
            bool madeFlowManager = FlowManager.IsInstanceNull;
            FlowManager.PrewarmInstance(); // As the start creates it.
            StartStore();
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.transform.position = new Vector3(0f, 0f, -10f);
            TouchManager.Instance.AddCamera(camera);
            // The store's pack row as its scene holds it: the pack, its buy button and price tag.
            GameObject row = new GameObject("Row");
            // The row stays inactive until every serialized field is set, so its components find
            // their wiring when they wake on activation.
            row.SetActive(false);
            StorePackController pack = row.AddComponent<StorePackController>();
            Set(pack, "m_PackName", GameConstants.ALL_PACKS);
            row.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
            UIButton button = row.AddComponent<UIButton>();
            // The price text is a separate object with a MeshRenderer rather than a child of the
            // row, so finally destroys it on its own.
            BoundedText price = new GameObject("Price", typeof(MeshRenderer)).AddComponent<BoundedText>();
            StoreBuyButton buy = row.AddComponent<StoreBuyButton>();
            Set(buy, "m_PackController", pack);
            Set(buy, "m_Button", button);
            Set(buy, "m_PriceTagText", price);
            row.SetActive(true);
            try
            {
                StandInEngine.Step();
                // After one step the button shows the pack's price from the store.
                Assert.Equal("$1.99", price.GetComponent<TextMesh>().text);

                SetInternetReachable(false);
                // Going offline changes the label at once, without a step.
                Assert.Equal("Buy", price.GetComponent<TextMesh>().text);
                Vector3 onButton = camera.WorldToScreenPoint(Vector3.zero);
                StandInEngine.FeedTouch(0, TouchPhase.Began, onButton);
                StandInEngine.Step();
                StandInEngine.FeedTouch(0, TouchPhase.Ended, onButton);
                // A tap while offline loads the DialogPrompt scene exactly once.
                Assert.True(StandInEngine.RunUntil(() => prompts > 0, 10));
                Assert.Equal(1, prompts);
            }
            finally
            {
                TouchManager.Instance.RemoveCamera(camera);
                UnityEngine.Object.DestroyImmediate(row);
                UnityEngine.Object.DestroyImmediate(price.gameObject);
                UnityEngine.Object.DestroyImmediate(camera.gameObject);
                if (madeFlowManager)
                {
                    UnityEngine.Object.DestroyImmediate(FlowManager.Instance.gameObject);
                }
                // Removed so later tests don't count into this test's closure.
                StandInEngine.SceneBuilders.Remove("DialogPrompt");
            }
        }
    }
}
