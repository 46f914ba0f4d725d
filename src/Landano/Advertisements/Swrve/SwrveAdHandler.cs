/*
 * Shows an advertisement by firing the ad entry's Id as a Swrve named event. It records failure
 * and returns early when the Swrve component is not initialized. Otherwise it records success and
 * reports AD_DISPLAYED to the current advertisement service.
 */
using Landano.Advertisements.Services;
using UnityEngine;
using TelraTia.Swrve;

namespace Landano.Advertisements.Swrve
{
  public class SwrveAdHandler : AdHandler
  {
    protected override void CallService()
    {
      base.CallService();

      // The ad entry's Id doubles as the Swrve event name, so each ad entry must match an event
      // configured in Swrve.
      var eventName = m_AdBeingProcessed.Id;
      if (!SwrveComponent.Instance.IsInitialized)
      {
        // No AD_DISPLAYED status is sent on this path; only the failure flag is set.
        m_AdSuccess = false;
        return;
      }
      ShowInterstitial(eventName);

      // Success here means only that the event was sent.
      m_AdSuccess = true;

      AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
    }

    private static void ShowInterstitial(string eventName)
    {
      if (SwrveComponent.Instance.IsInitialized)
      {
        SwrveComponent.Instance.SDK.NamedEvent(eventName);
      }
    }
  }

}
