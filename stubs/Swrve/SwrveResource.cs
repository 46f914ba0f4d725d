// Stand-in for the Swrve SDK's SwrveResource (outside SDK, not available here): one resource's attributes by name.
using System.Collections.Generic;

namespace Swrve.ResourceManager
{
    public class SwrveResource
    {
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();
    }
}
