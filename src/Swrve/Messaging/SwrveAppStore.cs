/*
 * Spells out each app store name once as a lowercase string constant.
 */
namespace Swrve.Messaging
{
	public class SwrveAppStore
	{
		public const string Apple = "apple";
		public const string Google = "google";
		public const string Amazon = "amazon";
	}
}
