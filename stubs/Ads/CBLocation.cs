// Stand-in for the Chartboost SDK's CBLocation (outside SDK, not available here): a named ad location.
using System.Collections.Generic;

namespace ChartboostSDK
{
    /// <summary>
    /// Unlike the Chartboost SDK, which predefines locations such as CBLocation.Default, this stub
    /// has none; every location comes from locationFromName.
    /// </summary>
    public class CBLocation
    {
        private static readonly Dictionary<string, CBLocation> s_Locations = new Dictionary<string, CBLocation>();

        private readonly string m_Name;

        private CBLocation(string name)
        {
            m_Name = name;
        }

        public static CBLocation locationFromName(string name)
        {
            name = name ?? string.Empty;
            CBLocation location;
            if (!s_Locations.TryGetValue(name, out location))
            {
                location = new CBLocation(name);
                s_Locations[name] = location;
            }
            return location;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
