/*
 * Registers the Swrve advertisement service under the SWRVEADVERTISEMENTS module key and supplies
 * its configuration. Each ad request is handed to a SwrveAdHandler instance along with the
 * configuration's test-mode flag.
 */
using TelraTia.Configurations;
using UnityEngine;
using System;
using System.Linq;

namespace Landano.Advertisements.Swrve
{
  public class SwrveWrapper : AdWrapper
  {
    private const string MODULE_KEY = "SWRVEADVERTISEMENTS";

    public static void Load()
    {
      RegisterService<SwrveWrapper>(MODULE_KEY);
    }

    protected override DynamicConfiguration GetWrapperConfiguration()
    {
      return DynamicConfiguration.Create<SwrveAdConfiguration>();
    }

    protected override void HandleAd(IOrderedEnumerable<AdConfig.AdEntry> sortedAds, Action<bool> callback)
    {
      base.HandleAd(sortedAds, callback);
      // The base handling runs first, then the sorted entries and callback go to the handler,
      // which is told whether test mode is on.
      GetHandlerInstance<SwrveAdHandler>().ManageAd(sortedAds, callback, m_Configuration.TestModeEnabled);
    }
  }
}
