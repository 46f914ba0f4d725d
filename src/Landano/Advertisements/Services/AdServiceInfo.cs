/*
 * Per-service record of the locations served, the last location shown with its Unix time, and the
 * service name.
 */
namespace Landano.Advertisements.Services
{
    using System.Collections.Generic;
	
    public struct AdServiceInfo
    {
        public LinkedList<string> LocationsServed;
        public string LastShownLocation;
        public double LastShownTime;
        public string ServiceName;

        /// <summary>
        /// Every copy of Empty shares this one list until a holder replaces it;
        /// AdvertisementService replaces it with its own copy.
        /// </summary>
        public static readonly AdServiceInfo Empty = new AdServiceInfo()
        {
			LocationsServed = new LinkedList<string>(new string[] { "DEFAULT" }),
			LastShownLocation = string.Empty,
			LastShownTime = 0,
			ServiceName = string.Empty
		};
    }
}
