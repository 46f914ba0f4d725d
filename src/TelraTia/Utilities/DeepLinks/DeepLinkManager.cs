using TelraTia.Utilities;
using TelraTia.JsonUtilities;
using System.Collections;
using UnityEngine;

namespace TelraTia.Utilities.DeepLinks
{
    /// <summary>
    /// Class DeepLinkManager.
    /// Controls availability of initializing the DeepLink hooks.
    /// </summary>
    public class DeepLinkManager : SingletonComponent<DeepLinkManager>
    {
        const string DEBUG_TAG = "DeepLinkManager";
        const string URL_KEY = "url";

        // Whether the handlers have been initialized
        bool m_IsInitialized = false;

        public DeepLinkManager()
        {
        }

		/// <summary>
		/// Initialize DeepLink if it has not already been. Should only be called once at start.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			if (!m_IsInitialized)
			{
				NativeApp.SetListener(this);
				DeepLinkHandler.Load();
				m_IsInitialized = true;
			}
		}

        #region Editor Debugging Functions

		/// <summary>
		/// Opens a URI directly.
		/// </summary>
		public void OpenUri(string uri)
		{
			OnOpenUrl(uri);
		}
		#endregion

		#region Event Handlers

		#region Native App Events

		/// <summary>
		/// Opens a Unity view to handle deep links or notifications.
		/// </summary>
		/// <param name="uri"></param>
		void OnOpenUrl(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                if (LandanoJson.jsonDecode(uri) is Hashtable hash && hash.ContainsKey(URL_KEY))
                {
                    uri = hash[URL_KEY].ToString();
                }

                DeepLinkHandler.HandleUri(uri);
            }
        }

		#endregion

		#endregion
	}
}
