// Stand-in for the Swrve SDK's SwrveSDK (outside SDK, not available here): it keeps the named events, user updates
// and purchases it is given so that a test can read them back, never throws, and has no resources.
using System.Collections.Generic;
using Swrve.ResourceManager;

public class SwrveSDK
{
    public readonly List<KeyValuePair<string, Dictionary<string, string>>> NamedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();
    public readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();
    public readonly List<string> GooglePlayPurchases = new List<string>();

    public bool Initialised { get; private set; }

    public SwrveResourceManager ResourceManager { get; private set; }

    public void Init()
    {
        ResourceManager = new SwrveResourceManager();
        Initialised = true;
    }

    public void NamedEvent(string name, Dictionary<string, string> payload = null)
    {
        NamedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(name,
            payload == null ? new Dictionary<string, string>() : new Dictionary<string, string>(payload)));
    }

    public void UserUpdate(Dictionary<string, string> attributes)
    {
        if (attributes != null)
        {
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                UserProperties[attribute.Key] = attribute.Value;
            }
        }
    }

    public void IapGooglePlay(string productId, double productPrice, string currency, string receipt, string transactionId)
    {
        GooglePlayPurchases.Add(string.Format("{0} {1} {2} {3}", productId, productPrice, currency, transactionId));
    }
}
