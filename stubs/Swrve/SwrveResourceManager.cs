// Stand-in for the Swrve SDK's resource manager (outside SDK, not available here): the user's A/B resources. The
// stand-in receives none, so every lookup misses and there is no resource version.
using System.Collections.Generic;

namespace Swrve.ResourceManager
{
    public class SwrveResourceManager
    {
        public Dictionary<string, SwrveResource> UserResources = new Dictionary<string, SwrveResource>();

        public string ResourceVersion { get; set; }

        public SwrveResource GetResource(string resourceId)
        {
            SwrveResource resource;
            if (resourceId != null && UserResources.TryGetValue(resourceId, out resource))
            {
                return resource;
            }
            return null;
        }
    }
}
