using System.Collections;
using System.Collections.Generic;

namespace TelraTia.Configurations.JSON
{
	public abstract class UrlMap
	{
		#region Constants

		protected const string DEFAULT_KEY = "DEFAULT";
		protected const string DEFAULT_URL = "";

		#endregion

		#region Fields

		protected IDictionary<string, string> m_UrlMap = new Dictionary<string, string>();

		#endregion

		public UrlMap()
		{
			Load(null);
		}

		public UrlMap(Hashtable hashtable)
		{
			Load(hashtable);
		}

		#region Properties

		public string Url
		{
			get { return GetUrl(); }
		}

		#endregion

		public string GetValue(string key)
		{
			string value = null;

			if (m_UrlMap.ContainsKey(key))
			{
				value = m_UrlMap[key];
			}

			return value;
		}

		public void Load(Hashtable hashtable)
		{
			m_UrlMap.Clear();

			if (hashtable != null)
			{
				foreach (DictionaryEntry entry in hashtable)
				{
					string key = entry.Key as string;
					string url = entry.Value as string;

					if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(url))
					{
						m_UrlMap.Add(key, url);
					}
				}
			}
		}

		#region Utility Methods

		/// <summary>
		/// Overload return the corresponding url, by searching for the key returend by GetKey. If the key is not found, the default will be used.
		/// </summary>
		/// <returns>The URL.</returns>
		private string GetUrl()
		{
			string url = string.Empty;
			string key = GetKey();

			if (m_UrlMap.ContainsKey(key))
			{
				url = m_UrlMap[key];
			}
			else if (m_UrlMap.ContainsKey(DEFAULT_KEY))
			{
				url = m_UrlMap[DEFAULT_KEY];
			}

			return url;
		}

		/// <summary>
		/// Overrides to return the key used to select the corresponding url from the main map.
		/// </summary>
		/// <returns>The key.</returns>
		protected abstract string GetKey();

		#endregion  
	}
}
