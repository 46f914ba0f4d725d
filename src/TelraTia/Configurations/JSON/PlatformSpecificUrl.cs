/*
 * Selects a URL by platform key: GetKey always yields the GOOGLEPLAY key, and the inherited Url
 * lookup falls back to the DEFAULT entry when that key is absent.
 */
namespace TelraTia.Configurations.JSON
{
	public class PlatformSpecificUrl : UrlMap
	{
		protected override string GetKey()
		{
			string key = DEFAULT_KEY;

			key = Platforms.GOOGLEPLAY;

			return key;
		}

		#region Nested Classes

		private static class Platforms
		{
			public const string AMAZON      = "AMAZON";
			public const string GOOGLEPLAY  = "GOOGLEPLAY";
			public const string IOS         = "IOS";
			public const string TVOS        = "TVOS";
			public const string SAMSUNG     = "SAMSUNG";
		}

		#endregion
	}
}
