using System;


using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

using TelraTia.UnityIAP.Configurations;

namespace TelraTia.UnityIAP.Services.Android
{
	internal abstract class AndroidStoreService <TUnityConfiguration, TStoreConfiguration> : StoreService<TUnityConfiguration, TStoreConfiguration>
		where TUnityConfiguration : IStoreConfiguration
		where TStoreConfiguration : StoreServiceConfiguration
	{
		/// <summary>
		/// Raised whenever the app's details page is opened in the store client.
		/// </summary>
		public event Action AppDetailsOpened
		{
			add { m_AppDetailsOpened += value; }
			remove { m_AppDetailsOpened -= value; }
		}

		private event Action m_AppDetailsOpened;

		protected AndroidStoreService (IAPConfiguration config)
			: base(config) { }

		#region IStoreListener Methods

		public override void OnInitialized (IStoreController controller, IExtensionProvider extensionProvider)
		{
			base.OnInitialized(controller, extensionProvider);
			ConfirmPendingPurchases();
		}

		#endregion

		#region StoreService Methods

		public override void RestorePurchases ()
		{
			base.RestorePurchases();
			OnPurchaseRestoreSucceeded();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Opens the App Details page for this app in the store client.
		/// </summary>
		public void OpenAppDetails ()
		{
			string uri = GetAppDetailsURI();
			if (!string.IsNullOrEmpty(uri))
			{
				if (null != m_AppDetailsOpened)
				{
					m_AppDetailsOpened();
				}
				UnityEngine.Application.OpenURL(uri);
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the app details URI. This should be overridden by daughter classes in order to properly identify 
		/// the correct URI to open.
		/// </summary>
		/// <returns>The app details URI.</returns>
		protected virtual string GetAppDetailsURI ()
		{
			return null;
		}

		#endregion
	}
}
