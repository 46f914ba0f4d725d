/*
 * Reads the clear-purchases flag from the shared ConfigurationManager on every access,
 * initializing the manager first when no instance exists yet. False is the fallback value passed
 * to the lookup.
 */
using UnityEngine;

namespace TelraTia.UnityIAP.Services.Android.GooglePlay
{
	internal static class GooglePlayDebugSettings
	{
		#region Properties

		public static bool IsClearPurchasesEnabled
		{
			get { return GetIsClearPurchasesEnabled(); }
		}

		#endregion

		#region Methods

		private static bool GetIsClearPurchasesEnabled ()
		{
			bool isEnabled = false;

			if (ConfigurationManager.IsInstanceNull)
			{
				ConfigurationManager.Instance.Initialize();
			}

			isEnabled = ConfigurationManager.Instance.GetBoolValue(ConfigurationManagerKeys.IS_CLEAR_PURCHASES_ENABLED, isEnabled);

			return isEnabled;
		}

		#endregion

		private static class ConfigurationManagerKeys
		{
			public const string IS_CLEAR_PURCHASES_ENABLED = "IsClearPurchasesEnabled";
		}
	}
}
