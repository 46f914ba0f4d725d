using System;
using System.Collections.Generic;
using System.Linq;
using Landano.Advertisements;
using Landano.Advertisements.Services;
using Landano.Advertisements.Views;
using Landano.AppLovin;
using Landano.Chartboost;
using Landano.Vungle;
using TelraTia.AgeGates;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.UnityIAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace NailSalon.Tests
{
    // Advertisements through AdvertisementHelper, on the stand-in networks (they initialise, and have a
    // blank ad only when NAILSALON_ADS_FILL names them). The ad configurations come from the data server alone, signed
    // with the maker's key (none is made here): with the data server client set offline (its DataServerClientOffline
    // preference) they come from src/Resources, as the ad modules are started by the host.
    public class AdsTests : EngineTest, IClassFixture<AdsTests.Cleanup>
    {
        /// <summary>
        /// Holds a comma-separated list of network names, as in the Theory data. An environment
        /// variable outlives the test that set it, which is why every constructor clears it.
        /// </summary>
        private const string ADS_FILL = "NAILSALON_ADS_FILL";

        /// <summary>
        /// xUnit builds a new AdsTests for each test, so what must last between tests (the one-time
        /// boot, the AppLovin wrapper, the menu view) is kept in statics.
        /// </summary>
        private static bool s_Started;
        private static AdWrapper s_AppLovin;
        private static View s_View;

        // After the class: the screen and the store it made go.
        public sealed class Cleanup : IDisposable
        {
            /// <summary>
            /// Runs once after all tests of the class, when xUnit disposes the IClassFixture.
            /// IsInstanceNull is checked first because reading Store.Instance builds a store when
            /// none exists, as StartStore relies on.
            /// </summary>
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
            // No network has an ad unless a test says so.
            Environment.SetEnvironmentVariable(ADS_FILL, null);
            // Saved before UpdateUnderageStatus runs below, so a child's age or a removed key left
            // by an earlier test does not carry over.
            SaveManager.Instance.Save("BIRTHYEAR", DateTime.Now.Year - 30);
            SaveManager.Instance.Save("FREE_LOOP_COMPLETED", true);
            if (!s_Started)
            {
                // The flag is raised before booting, so these steps run once however many tests
                // follow.
                s_Started = true;
                StandInEngine.Boot();
                PlayerPrefs.SetInt(DataServerClient.DATA_SERVER_OFFLINE, 1);
                ScriptableObject.CreateInstance<LocalizationInitializer>().Initialize();
                ScriptableObject.CreateInstance<AdvertisementHelperInitializer>().Initialize();
                ScriptableObject.CreateInstance<AppLovinInitializer>().Initialize();
                ScriptableObject.CreateInstance<VungleInitializer>().Initialize();
                Assert.True(StandInEngine.RunUntil(() => RenmeRio.Instance.IsInternetReachable && AdWrapper.IsInitialized<AppLovinWrapper>() && AdWrapper.IsInitialized<VungleWrapper>() && AdWrapper.IsInitialized<CBWrapper>(), 10));
                // Kept so tests can ask AppLovin's CanShowInterstitial directly and read which
                // rule refuses a location, rather than the helper's plain yes or no.
                s_AppLovin = AdvertisementHelper.GetAdWrapper<AppLovinWrapper>();
            }
            // A screen is open: ads are shown over the current view (again after a test's own flow).
            if (s_View == null || FlowManager.IsInstanceNull || FlowManager.Instance.CurrentView != s_View)
            {
                if (s_View == null)
                {
                    s_View = new GameObject("MainMenu").AddComponent<View>();
                }
                FlowManager.Instance.LaunchFromScene(SceneManager.GetActiveScene(), false);
                Assert.True(StandInEngine.RunUntil(() => FlowManager.Instance.CurrentView == s_View, 60));
            }
            AdvertisementHelper.UpdateUnderageStatus();
        }

        // A store on the unpaid billing stand-in with nothing bought (purchase counts are saved state).
        private static Store StartStore()
        {
            // The old Store is destroyed, so Store.Instance builds a fresh one, which must finish
            // initialising before use.
            StandInBilling.Reset();
            if (!SingletonComponent<Store>.IsInstanceNull)
            {
                UnityEngine.Object.DestroyImmediate(Store.Instance.gameObject);
            }
            Store store = Store.Instance;
            Assert.True(StandInEngine.RunUntil(() => store.IsInitialized, 10));
            // Zeroing every count turns StoreUtility.IsAnyProductPurchased false again; the last
            // check of DisabledLocationUnderagePlayerAndPaidPlayerGetNoAd depends on it.
            foreach (TelraTia.UnityIAP.Products.StoreProduct product in store.Products)
            {
                product.PurchaseCount = 0;
            }
            return store;
        }

        [Fact]
        public void InterstitialTriesTheNetworksInPriorityOrderThenFailsAndFreesTheHelper()
        {
            using (AdReports reports = new AdReports())
            {
                Assert.True(AdvertisementHelper.CanShowAdvertisement("Launch"));
                AdvertisementHelper.ShowInterstitial("Launch");
                Assert.True(AdvertisementHelper.IsAttemptingToShowAd);
                // With no network filling, each fails to cache in priority order, and the helper
                // reports one failure and one result for the whole request.
                Assert.True(StandInEngine.RunUntil(() => reports.Results == 1, 60));

                Assert.Equal(new[] { "APPLOVIN", "VUNGLE", "CHARTBOOST" }, reports.Failed);
                Assert.Equal(1, reports.Failures);
                Assert.False(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.Null(AdvertisementHelper.CurrentProcessingAdService);
                Assert.Equal(1f, AudioListener.volume);

                // Free for the next request, which goes through the networks again.
                AdvertisementHelper.ShowInterstitial("Launch");
                Assert.True(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.True(StandInEngine.RunUntil(() => reports.Results == 2, 60));
                // Six failures are the first three plus all three networks again, so every network
                // is asked anew on the second request.
                Assert.Equal(6, reports.Failed.Count());
                Assert.Equal(2, reports.Failures);
            }
        }

        // What the ad services and AdvertisementHelper report while it lives: the services' statuses ("SERVICE STATUS")
        // and the helper's successes, failures and results.
        private sealed class AdReports : IDisposable
        {
            /// <summary>
            /// Each entry is a service name and its status joined by a space, such as APPLOVIN
            /// AD_CACHE_FAILED.
            /// </summary>
            public readonly List<string> Statuses = new List<string>();
            public int Successes;
            public int Failures;
            public int Results;

            /// <summary>
            /// The handlers go on static events, so an AdReports must be disposed (every caller
            /// uses a using block) or it keeps counting during later tests.
            /// </summary>
            public AdReports()
            {
                AdvertisementStatusHandler.RegisterAdvertisementCallbacks(OnStatus);
                AdvertisementHelper.OnAdSuccess += OnSuccess;
                AdvertisementHelper.OnAdFailure += OnFailure;
                AdvertisementHelper.OnAdResult += OnResult;
            }

            // The services that failed to load an ad, in turn.
            public IEnumerable<string> Failed
            {
                // Split(' ')[0] keeps the name: VUNGLE AD_CACHE_FAILED gives VUNGLE, in the order
                // the statuses came.
                get { return Statuses.Where(status => status.EndsWith(" AD_CACHE_FAILED")).Select(status => status.Split(' ')[0]); }
            }

            public void Dispose()
            {
                AdvertisementStatusHandler.UnRegisterAdvertisementCallbacks(OnStatus);
                AdvertisementHelper.OnAdSuccess -= OnSuccess;
                AdvertisementHelper.OnAdFailure -= OnFailure;
                AdvertisementHelper.OnAdResult -= OnResult;
            }

            private void OnStatus(AdvertisementService service) { Statuses.Add(service.ServiceInfo.ServiceName + " " + service.AdvertisementStatus); }
            private void OnSuccess() { Successes++; }
            private void OnFailure() { Failures++; }
            private void OnResult() { Results++; }
        }

        // Shows the Launch interstitial with the networks named filling (NAILSALON_ADS_FILL, unset after) until the ad
        // has closed and succeeded; whileShown runs at the frame an ad is displayed.
        private static AdReports ShowLaunchInterstitial(string fill, Action whileShown)
        {
            Environment.SetEnvironmentVariable(ADS_FILL, fill);
            // The reports are returned from inside the using block, so the caller gets them
            // already unsubscribed, frozen as they stood when the result came.
            using (AdReports reports = new AdReports())
            {
                try
                {
                    AdvertisementHelper.ShowInterstitial("Launch");
                    Assert.True(StandInEngine.RunUntil(() => reports.Statuses.Any(status => status.EndsWith(" AD_DISPLAYED")), 60));
                    whileShown();
                    Assert.True(StandInEngine.RunUntil(() => reports.Results == 1, 300));
                    Assert.Equal(1, reports.Successes);
                    return reports;
                }
                finally
                {
                    // Cleared even when an assert above throws, so a failing test does not leave
                    // networks filling.
                    Environment.SetEnvironmentVariable(ADS_FILL, null);
                }
            }
        }

        /// <summary>
        /// shownBy is the index, in the priority order APPLOVIN, VUNGLE, CHARTBOOST, of the first
        /// network in fill. For example, "Vungle,Chartboost" with 1 expects APPLOVIN to fail and
        /// VUNGLE to display and dismiss.
        /// </summary>
        [Theory]
        [InlineData("AppLovin,Vungle,Chartboost", 0)]
        [InlineData("Vungle,Chartboost", 1)]
        [InlineData("Chartboost", 2)]
        public void LaunchInterstitialIsShownByTheFirstNetworkThatFillsThenClosed(string fill, int shownBy)
        {
            AdReports reports = ShowLaunchInterstitial(fill, () =>
            {
                Assert.True(AdvertisementHelper.IsAttemptingToShowAd);
                // Sound is muted while the ad is on screen and back at 1 once it has closed.
                Assert.Equal(0f, AudioListener.volume);
            });

            string[] services = { "APPLOVIN", "VUNGLE", "CHARTBOOST" };
            // Only the networks ahead of the filler report a cache failure; those after it report
            // none.
            Assert.Equal(services.Take(shownBy), reports.Failed);
            Assert.Equal(new[] { services[shownBy] + " AD_DISPLAYED", services[shownBy] + " AD_DISMISSED" },
                reports.Statuses.Where(status => status.EndsWith(" AD_DISPLAYED") || status.EndsWith(" AD_DISMISSED")));
            Assert.False(AdvertisementHelper.IsAttemptingToShowAd);
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void ChartboostInterstitialPausesTheGameUntilItCloses()
        {
            TouchManager touches = SingletonComponent<TouchManager>.Instance;
            // Checked first, so the asserts after the ad show a restored state, not one that never
            // changed.
            Assert.True(touches.IsHandlingTouches);
            ShowLaunchInterstitial("Chartboost", () =>
            {
                Assert.True(PauseManager.Instance.IsPaused);
                Assert.False(touches.IsHandlingTouches);
            });
            Assert.False(PauseManager.Instance.IsPaused);
            Assert.True(touches.IsHandlingTouches);
        }

        [Fact]
        public void DisabledLocationUnderagePlayerAndPaidPlayerGetNoAd()
        {
            int failures = 0;
            Action onFailure = () => failures++;
            AdvertisementHelper.OnAdFailure += onFailure;
            try
            {
                // Parent's failure is counted at once, with no frames run, and no attempt is left
                // pending.
                AdvertisementHelper.ShowInterstitial("Parent");
                Assert.Equal(1, failures);
                Assert.False(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.False(AdvertisementHelper.CanShowAdvertisement("Parent"));
            }
            finally
            {
                AdvertisementHelper.OnAdFailure -= onFailure;
            }

            // A birth year 8 years back makes UpdateUnderageStatus save UNDERAGE as true, and
            // AppLovin then refuses Launch on its key check.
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
                // Payments are accepted so the purchase completes; the wait lasts until a product
                // counts as bought.
                StandInBilling.PaymentsAccepted = true;
                store.Purchase(store.Products[0]);
                Assert.True(StandInEngine.RunUntil(() => StoreUtility.IsAnyProductPurchased(), 10));
                Assert.Equal(AdWrapper.eShowInterstitialResult.FREQUENCY_CHECK_FAILED, s_AppLovin.CanShowInterstitial("Launch", string.Empty, 1));
                Assert.False(AdvertisementHelper.CanShowAdvertisement("Launch"));
            }
            finally
            {
                // Restarted in finally so the player is free again, even after a failed assert,
                // for the check below and for later tests.
                StartStore();
            }
            Assert.True(AdvertisementHelper.CanShowAdvertisement("Launch"));
        }

        [Fact]
        public void AdWarningShowsAtItsFrequency()
        {
            // From 0, the four calls give false, true, false, true and the saved count ends at 4:
            // each call adds one, and the warning shows on every second call, starting with the
            // second.
            SaveManager.Instance.Save("AdvertisementWarningFrequency", 0);
            bool[] shown = Enumerable.Range(0, 4).Select(i => AdvertisementHelper.ShouldShowAdvertisementWarning()).ToArray();
            Assert.Equal(new[] { false, true, false, true }, shown);
            Assert.Equal(4, SaveManager.Instance.Load("AdvertisementWarningFrequency", 0));
        }

        // A launch where the ad warning shows (the player's second), as the start opens it: a new flow, the free loop
        // done, no age given yet. Its age gate asks the age (answered with this one); the main menu follows.
        private static void AnswerTheAdWarningsAgeGate(SalonScenes salon, string age)
        {
            // With the age removed, the gate asks for it; a saved frequency of 1 makes the next
            // check show the warning, by the rule checked in AdWarningShowsAtItsFrequency.
            SaveManager.Instance.Remove("BIRTHYEAR");
            SaveManager.Instance.Remove("UNDERAGE");
            SaveManager.Instance.Save("AdvertisementWarningFrequency", 1);
            UnityEngine.Object.DestroyImmediate(FlowManager.Instance.gameObject);
            salon.Scene<AdvertisementWarningView>("AdvertisementWarning", view => { });
            // A Func, because the gate exists only once its scene is built; each call reads the
            // current one.
            Func<UiTests.Gate> gate = salon.AgeGate();
            MainMenuView menu = null;
            salon.MainMenu(built => menu = built);

            Assert.True(salon.OpenAndWait("GO_TO_ADVERTISEMENT_WARNING", () => gate() != null && FlowManager.Instance.CurrentView is AgeGateView));
            Assert.Equal(AgeGate.eChallengeType.AGE, gate().AgeGate.ChallengeType);
            UiTests.Press(gate(), age);
            UiTests.Click(gate().Ok);
            Assert.True(StandInEngine.RunUntil(() => menu != null && FlowManager.Instance.CurrentView == menu, 300));
        }

        [Fact]
        public void AGrownUpsAgeAtTheAdWarningLeadsToTheMainMenusLaunchInterstitial()
        {
            Environment.SetEnvironmentVariable(ADS_FILL, "AppLovin");
            using (SalonScenes salon = new SalonScenes())
            using (AdReports reports = new AdReports())
            {
                AnswerTheAdWarningsAgeGate(salon, "30");
                // The default of true means this passes only if UNDERAGE was really saved as
                // false.
                Assert.False(SaveManager.Instance.Load("UNDERAGE", true));
                Assert.True(StandInEngine.RunUntil(() => reports.Results == 1, 300));
                Assert.Equal(new[] { "APPLOVIN AD_DISPLAYED", "APPLOVIN AD_DISMISSED" },
                    reports.Statuses.Where(status => status.EndsWith(" AD_DISPLAYED") || status.EndsWith(" AD_DISMISSED")));
                Assert.Equal(1, reports.Successes);
            }
        }

        [Fact]
        public void AChildsAgeAtTheAdWarningLeadsToNoAdThenToTheAdsDisabledMessage()
        {
            Environment.SetEnvironmentVariable(ADS_FILL, "AppLovin");
            using (SalonScenes salon = new SalonScenes())
            using (AdReports reports = new AdReports())
            {
                DialogPromptView dialog = null;
                BUIText message = null;
                // The dialog scene gets a BUIText named Message, set as the view's m_Message, so
                // the shown text can be read at the end.
                salon.Scene<DialogPromptView>("DialogPrompt", view =>
                {
                    dialog = view;
                    message = SalonScenes.Add<BUIText>(view.gameObject, "Message");
                    Set(view, "m_Message", message);
                });
                AnswerTheAdWarningsAgeGate(salon, "8");
                // The default of false means the flag must have been saved as true.
                Assert.True(SaveManager.Instance.Load("UNDERAGE", false));
                Assert.True(StandInEngine.RunUntil(() => reports.Results == 1, 300));
                // AppLovin has an ad, yet the child's request ends in one failure with nothing
                // displayed.
                Assert.Equal(1, reports.Failures);
                Assert.DoesNotContain(reports.Statuses, status => status.EndsWith(" AD_DISPLAYED"));

                // The next launch passes the warning by; the one after shows it: the message, not the gate.
                Assert.True(salon.OpenAndWait("GO_TO_ADVERTISEMENT_WARNING", () => FlowManager.Instance.CurrentView is MainMenuView && !FlowManager.Instance.IsBusy));
                Assert.True(salon.OpenAndWait("GO_TO_ADVERTISEMENT_WARNING", () => dialog != null && FlowManager.Instance.CurrentView == dialog));
                Assert.Equal("Ask a grown-up to turn off the ads.", message.Value);
            }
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
                // No network fills here, so this request fails, yet the MainMenu timer checked
                // below still counts from it.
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
