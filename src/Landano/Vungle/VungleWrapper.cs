/*
 * Registers the SDK as an ad service under a fixed key and starts it once the configuration
 * allows. Show and preload requests are passed to a shared VungleAdHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Landano.Advertisements;
using TelraTia.Configurations;

namespace Landano.Vungle
{
	public class VungleWrapper : AdWrapper
    {
        private const string MODULE_KEY = "VUNGLE";

		public VungleWrapper() : base()
        {
        }

        public static void Load()
        {
            AdWrapper.RegisterService<VungleWrapper>(MODULE_KEY);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Runs at most once, and only when an SDK id exists, the service is enabled and the
            // configuration has come from the server.
            if (!m_IsAdFeaturesIntialized && m_Configuration.SDKPrimaryID != null && m_Configuration.Enabled && m_IsUpdatedFromServer)
            {
                m_IsAdFeaturesIntialized = true;                

                // Placement ids are deduplicated because several locations can share one id.
                List<string> adIds = new List<string>();
                foreach (AdConfig.AdEntry adEntry in m_Configuration.Locations)
                {
                    if (!adIds.Contains(adEntry.Id))
                    {
                        adIds.Add(adEntry.Id);
                    }
                }

				global::Vungle.init (m_Configuration.SDKPrimaryID, adIds.ToArray ());
				global::Vungle.onInitializeEvent += DidInitializeVungle;

            }
        }

        /// <summary>
        /// Asks the SDK directly whether the placement is cached.
        /// </summary>
        public override bool IsRewardAdLoaded(string adUnit)
        {
            return global::Vungle.isAdvertAvailable(adUnit);
        }

        #region Overridable Methods

        protected override DynamicConfiguration GetWrapperConfiguration()
        {
            return DynamicConfiguration.Create<Configurations.VungleConfiguration>();
        }

        protected override void HandleAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
        {
            base.HandleAd(sortedAds, callback);
			GetHandlerInstance<VungleAdHandler> ().ManageAd (sortedAds, callback, m_Configuration.TestModeEnabled);
        }

        protected override void HandlePreLoadRewardVideos(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback = null)
        {
            base.HandlePreLoadRewardVideos(sortedAds, callback);
			GetHandlerInstance<VungleAdHandler> ().ManagePreloadRewardVideo (sortedAds, callback);
        }

        protected override void StartCacheStatusCheck(IOrderedEnumerable<AdConfig.AdEntry> adEntry, Action<bool> callback)
        {
            base.StartCacheStatusCheck(adEntry, callback);
			// Cache status checks reuse the reward-video preload path, which reports cache success
			// or failure.
			GetHandlerInstance<VungleAdHandler> ().ManagePreloadRewardVideo (adEntry, callback);
        }

		private void DidInitializeVungle ()
		{
			// Unsubscribes first so that completion is handled once, then marks the wrapper
			// initialized.
			global::Vungle.onInitializeEvent -= DidInitializeVungle;

			this.SetInitComplete ();
		}
        #endregion

    }
}
