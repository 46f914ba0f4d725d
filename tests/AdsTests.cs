using System;
using System.Collections.Generic;
using System.Linq;
using Landano.Advertisements;
using Landano.Advertisements.Services;
using Landano.AppLovin;
using Landano.Chartboost;
using Landano.Vungle;
using TelraTia.UnityIAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace NailSalon.Tests
{
    // Job 23: advertisements through AdvertisementHelper, on the stand-in networks (they initialise and never have an ad).
    // The ad configurations come from the data server alone, signed with the maker's key (none is made here): with the
    // data server client set offline (its DataServerClientOffline preference) they come from src/Resources, as the
    // ad modules are started by the host.
    public class AdsTests : EngineTest, IClassFixture<AdsTests.Cleanup>
    {
        private static bool s_Started;
        private static AdWrapper s_AppLovin;
        private static View s_View;

        // After the class: the screen and the store it made go.
        public sealed class Cleanup : IDisposable
        {
            public void Dispose()
            {
                if (s_View != null)
                {
                    UnityEngine.Object.DestroyImmediate(s_View.gameObject);
                }
                if (!SingletonComponent<Store>.IsInstanceNull)
                {
                    UnityEngine.Object.DestroyImmediate(Store.Instance.gameObject);
                }
            }
        }

        public AdsTests()
        {
            SaveManager.Instance.Save("BIRTHYEAR", DateTime.Now.Year - 30);
            SaveManager.Instance.Save("FREE_LOOP_COMPLETED", true);
            if (!s_Started)
            {
                s_Started = true;
                PlayerPrefs.SetInt(DataServerClient.DATA_SERVER_OFFLINE, 1);
                ScriptableObject.CreateInstance<AdvertisementHelperInitializer>().Initialize();
                ScriptableObject.CreateInstance<AppLovinInitializer>().Initialize();
                ScriptableObject.CreateInstance<VungleInitializer>().Initialize();
                Assert.True(StandInEngine.RunUntil(() => RenmeRio.Instance.IsInternetReachable && AdWrapper.IsInitialized<AppLovinWrapper>() && AdWrapper.IsInitialized<VungleWrapper>() && AdWrapper.IsInitialized<CBWrapper>(), 10));
                s_AppLovin = AdvertisementHelper.GetAdWrapper<AppLovinWrapper>();

                // A screen is open: ads are shown over the current view.
                s_View = new GameObject("MainMenu").AddComponent<View>();
                FlowManager.Instance.LaunchFromScene(SceneManager.GetActiveScene(), false);
                Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.CurrentView == s_View, 60));
            }
            AdvertisementHelper.UpdateUnderageStatus();
        }

        // A store on the unpaid billing stand-in with nothing bought (purchase counts are saved state).
        private static Store StartStore()
        {
            StandInBilling.Reset();
            if (!SingletonComponent<Store>.IsInstanceNull)
            {
                UnityEngine.Object.DestroyImmediate(Store.Instance.gameObject);
            }
            Store store = Store.Instance;
            Assert.True(StandInEngine.RunUntil(() => store.IsInitialized, 10));
            foreach (TelraTia.UnityIAP.Products.StoreProduct product in store.Products)
            {
                product.PurchaseCount = 0;
            }
            return store;
        }

        [Fact]
        public void InterstitialTriesTheNetworksInPriorityOrderThenFailsAndFreesTheHelper()
        {
            List<string> failedServices = new List<string>();
            Action<AdvertisementService> onStatus = service =>
            {
                if (service.AdvertisementStatus == AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED)
                {
                    failedServices.Add(service.ServiceInfo.ServiceName);
                }
            };
            int failures = 0;
            int results = 0;
            Action onFailure = () => failures++;
            Action onResult = () => results++;
            AdvertisementStatusHandler.RegisterAdvertisementCallbacks(onStatus);
            AdvertisementHelper.OnAdFailure += onFailure;
            AdvertisementHelper.OnAdResult += onResult;
            try
            {
                Assert.True(AdvertisementHelper.CanShowAdvertisement("Launch"));
                AdvertisementHelper.ShowInterstitial("Launch");
                Assert.True(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.True(StandInEngine.RunUntil(() => results == 1, 60));

                Assert.Equal(new[] { "APPLOVIN", "VUNGLE", "CHARTBOOST" }, failedServices);
                Assert.Equal(1, failures);
                Assert.False(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.Null(AdvertisementHelper.CurrentProcessingAdService);
                Assert.Equal(1f, AudioListener.volume);

                // Free for the next request, which goes through the networks again.
                AdvertisementHelper.ShowInterstitial("Launch");
                Assert.True(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.True(StandInEngine.RunUntil(() => results == 2, 60));
                Assert.Equal(6, failedServices.Count);
                Assert.Equal(2, failures);
            }
            finally
            {
                AdvertisementStatusHandler.UnRegisterAdvertisementCallbacks(onStatus);
                AdvertisementHelper.OnAdFailure -= onFailure;
                AdvertisementHelper.OnAdResult -= onResult;
            }
        }

        [Fact]
        public void DisabledLocationUnderagePlayerAndPaidPlayerGetNoAd()
        {
            int failures = 0;
            Action onFailure = () => failures++;
            AdvertisementHelper.OnAdFailure += onFailure;
            try
            {
                AdvertisementHelper.ShowInterstitial("Parent");
                Assert.Equal(1, failures);
                Assert.False(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.False(AdvertisementHelper.CanShowAdvertisement("Parent"));
            }
            finally
            {
                AdvertisementHelper.OnAdFailure -= onFailure;
            }

            SaveManager.Instance.Save("BIRTHYEAR", DateTime.Now.Year - 8);
            AdvertisementHelper.UpdateUnderageStatus();
            Assert.True(SaveManager.Instance.Load("UNDERAGE", false));
            Assert.Equal(AdWrapper.eShowInterstitialResult.REQUIRED_KEY_CHECK_FAILED, s_AppLovin.CanShowInterstitial("Launch", string.Empty, 1));
            Assert.False(AdvertisementHelper.CanShowAdvertisement("Launch"));

            SaveManager.Instance.Save("BIRTHYEAR", DateTime.Now.Year - 30);
            AdvertisementHelper.UpdateUnderageStatus();
            Assert.True(AdvertisementHelper.CanShowAdvertisement("Launch"));

            // A player who bought something: the paid frequency of every location is 0.
            Store store = StartStore();
            try
            {
                StandInBilling.PaymentsAccepted = true;
                store.Purchase(store.Products[0]);
                Assert.True(StandInEngine.RunUntil(() => StoreUtility.IsAnyProductPurchased(), 10));
                Assert.Equal(AdWrapper.eShowInterstitialResult.FREQUENCY_CHECK_FAILED, s_AppLovin.CanShowInterstitial("Launch", string.Empty, 1));
                Assert.False(AdvertisementHelper.CanShowAdvertisement("Launch"));
            }
            finally
            {
                StartStore();
            }
            Assert.True(AdvertisementHelper.CanShowAdvertisement("Launch"));
        }

        [Fact]
        public void AdWarningShowsAtItsFrequency()
        {
            SaveManager.Instance.Save("AdvertisementWarningFrequency", 0);
            bool[] shown = Enumerable.Range(0, 4).Select(i => AdvertisementHelper.ShouldShowAdvertisementWarning()).ToArray();
            Assert.Equal(new[] { false, true, false, true }, shown);
            Assert.Equal(4, SaveManager.Instance.Load("AdvertisementWarningFrequency", 0));
        }

        [Fact]
        public void TimeAndFrequencyRulesBetweenInterstitials()
        {
            Assert.Equal(AdWrapper.eShowInterstitialResult.SUCCESS, s_AppLovin.CanShowInterstitial("MainMenu", string.Empty, 1));
            int results = 0;
            Action onResult = () => results++;
            AdvertisementHelper.OnAdResult += onResult;
            try
            {
                AdvertisementHelper.ShowInterstitial("MainMenu");
                Assert.True(StandInEngine.RunUntil(() => results == 1, 60));
            }
            finally
            {
                AdvertisementHelper.OnAdResult -= onResult;
            }

            // MainMenu waits 120 s after a request; Launch is in IgnoreTimeLocations.
            Assert.Equal(AdWrapper.eShowInterstitialResult.AD_TIMER_FAILED, s_AppLovin.CanShowInterstitial("MainMenu", string.Empty, 1));
            Assert.Equal(AdWrapper.eShowInterstitialResult.SUCCESS, s_AppLovin.CanShowInterstitial("Launch", string.Empty, 1));
            // Activity shows at every second attempt of a free player.
            Assert.Equal(AdWrapper.eShowInterstitialResult.FREQUENCY_CHECK_FAILED, s_AppLovin.CanShowInterstitial("Activity", string.Empty, 1));
            Assert.Equal(AdWrapper.eShowInterstitialResult.SUCCESS, s_AppLovin.CanShowInterstitial("Activity", string.Empty, 2));
        }
    }
}
