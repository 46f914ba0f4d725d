using System;
using Landano.Advertisements;
using Landano.AppLovin;
using Landano.Chartboost;
using Landano.Vungle;
using StandInServers;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // Job 23: advertisements through AdvertisementHelper, the ad modules started as the host starts them, against the
    // data server stand-in. Their configurations come only from the data server, signed with the maker's key (none is
    // made here, and their Resources copies are not read while the server answers): the stand-in's unsigned answer
    // reaches them and carries no configuration, so no ad network starts and no ad is shown.
    public class AdsTests : EngineTest
    {
        [Fact]
        public void TheAdModulesHearTheDataServerButWithoutItsSignedConfigurationNoNetworkStartsAndNoAdShows()
        {
            using (DataServer server = StartDataServer("US"))
            {
                ScriptableObject.CreateInstance<ConfigurationInitializer>().Initialize();
                ScriptableObject.CreateInstance<AdvertisementHelperInitializer>().Initialize();
                ScriptableObject.CreateInstance<AppLovinInitializer>().Initialize();
                ScriptableObject.CreateInstance<VungleInitializer>().Initialize();

                Assert.True(RunUntilAnswered(() => AdvertisementHelper.Initialized));
                Assert.Equal("US", DataServerClient.Instance.ClientCountryCode);
                Assert.Empty(AdvertisementHelper.Configuration.AdServices);
                StandInEngine.RunFrames(10);
                Assert.False(AdWrapper.IsInitialized<AppLovinWrapper>());
                Assert.False(AdWrapper.IsInitialized<VungleWrapper>());
                Assert.False(AdWrapper.IsInitialized<CBWrapper>());

                int failures = 0;
                Action onFailure = () => failures++;
                AdvertisementHelper.OnAdFailure += onFailure;
                AdvertisementHelper.ShowInterstitial("Launch");
                AdvertisementHelper.OnAdFailure -= onFailure;
                Assert.Equal(1, failures);
                Assert.False(AdvertisementHelper.IsAttemptingToShowAd);
                Assert.False(AdvertisementHelper.CanShowAdvertisement("Launch"));
            }
        }
    }
}
