using System.Collections;
using TelraTia.JsonUtilities;
using TelraTia.Telemetry;
using UnityEngine;

/// <summary>
/// This class is a watcher that awaits a response with the data related to the original campaign.
/// This data is sent only once per iAd campaign. 
///
/// The Attribution is sent as an object. The key is the version of the attribution. Each record is sent only once.
/// What this means is that if the user has been attributed to another campaign while in the App Store, no other
/// attributions will be available.
///
/// If the attributionJson data is set, the data is sent to Telemetry as user properties.
///
/// If the adTrackingLimited key is set, this indicates that Apple has limited the ad data sent and has determined
/// that sharing the user's data is not permitted.
/// </summary>
public class SearchAdAttributionDetailsListener : SingletonComponent<SearchAdAttributionDetailsListener>
{
    public void AdAttributionDetailsJson(string attributionJson)
    {
        if (!string.IsNullOrEmpty(attributionJson))
        {
            var attributionHashTable = LandanoJson.jsonDecode(attributionJson) as Hashtable;
            if (attributionHashTable == null)
            {
                Debug.Log("Could not decode attributionJason data");
                return;
            }

            if (attributionHashTable.Count == 1)
            {
                foreach (DictionaryEntry item in attributionHashTable)
                {
                    // Attribution values are passed with the version its attribution data.
                    // A single record is passed over.
                    var attributionData = item.Value as Hashtable;
                    if (attributionData != null)
                    {
                        var attributionVersion = item.Key.ToString();
                        EllaRix.SetUserProperties(attributionData);
                        EllaRix.SetUserProperty("iad-attributes-version", attributionVersion);
                        EllaRix.UpdateUserProperties();
                    }
                    else
                    {
                        Debug.Log("Attribution Data is null!");
                    }
                }
            }
            else
            {
                Debug.Log("Unknown Search Ad Attribution Data format: " + attributionJson);
            }
        }
        else
        {
            Debug.Log("Attribution Details were null!");
        }
    }
    
    public void UserLimitedAdTracking(string adTrackingLimited)
    {
        EllaRix.SetUserProperty("iad-adtracking-limited", adTrackingLimited);
        EllaRix.UpdateUserProperties();
        Debug.Log($"SearchAdAttributionDetailsListener: User has limited ad tracking.");
    }

    protected override void Initialize()
    {
        base.Initialize();
        Utils.RequestSearchAdAttributionDetails();
    }
}
