using System;
using System.Collections.Generic;
using TelraTia.Telemetry;
using UnityEngine;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// Runs the more apps promotion: loads its configuration, fetches the button images, shows the
	/// more apps button at the locations the configuration names, and opens the more apps page
	/// (MoreAppsInterface) when the button or a settings entry asks for it, pausing the game while
	/// the page is up.
	/// </summary>
	public class MoreAppsManager : MonoBehaviour
	{
		#region Public

		public static MoreAppsManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					GameObject obj = new GameObject(typeof(MoreAppsManager).Name);
					DontDestroyOnLoad(obj);
					m_Instance = obj.AddComponent<MoreAppsManager>();
				}
				return m_Instance;
			}
		}

		public static bool IsInstanceNull
		{
			get { return m_Instance == null; }
		}

		public event Action OnMoreAppsTapped;
		public event Action OnMoreAppsFinished;

		public MoreAppsConfig Configuration
		{
			get
			{
				if (m_Configuration == null)
				{
					LoadConfiguration();
				}
				return m_Configuration;
			}
		}

		public string ContentURL
		{
			get { return Configuration.ContentUrl; }
		}

		public bool UseUnscaledTime
		{
			get { return Configuration.UseUnscaledTime; }
		}

		public string CustomOverlayPath
		{
			get { return m_CustomOverlayPath; }
		}

		public bool WebViewLostFocus
		{
			get { return m_WebViewLostFocus; }
			set { m_WebViewLostFocus = value; }
		}

		public bool IsPaused
		{
			get { return m_IsPaused; }
		}

		public MoreAppsButton CurrentButton
		{
			get { return m_Button; }
		}

		#endregion

		#region Const

		private const string LOCATION_PARAMETER = "Location";
		private const string MORE_APPS_INTERFACE_NAME = "MoreAppsInterface";

		#endregion

		#region Private Attributes

		private static MoreAppsManager m_Instance;

		private MoreAppsConfig m_Configuration;
		private string m_ButtonPrefabPath = string.Empty;
		private string m_CustomOverlayPath = string.Empty;
		private string m_CurrentLocation = string.Empty;
		private bool m_WebViewLostFocus;
		private bool m_IsPaused;
		private float m_TimeScaleBeforePause = 1f;
		private bool m_AreImagesRequested;

		private MoreAppsButton m_Button;
		private GameObject m_ButtonObject;
		private MoreAppsInterface m_Interface;

		#endregion

		#region Unity Lifecycle

		private void Awake()
		{
			if (m_Instance == null)
			{
				m_Instance = this;
			}
		}

		private void OnDestroy()
		{
			Pause(false);

			if (m_Instance == this)
			{
				m_Instance = null;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Loads the configuration and starts fetching the images of every configured location.
		/// </summary>
		public void Initialize(string buttonPrefabPath)
		{
			m_ButtonPrefabPath = buttonPrefabPath;
			LoadConfiguration();
			RequestImages();
		}

		public void SetCustomOverlayPath(string path)
		{
			m_CustomOverlayPath = path;
		}

		/// <summary>
		/// Shows the more apps button of a location, made from the prefab at prefabPath (or the
		/// initialized one) under parent. Nothing shows when the location is not configured.
		/// </summary>
		public void ShowMoreAppsButton(string location, string prefabPath, Transform parent)
		{
			MoreAppsConfig.LocationEntry entry = Configuration.GetLocationEntry(location);
			if (!Configuration.Enabled || entry == MoreAppsConfig.LocationEntry.Empty || entry.Apps.Count == 0)
			{
				return;
			}

			if (m_Button != null && m_CurrentLocation != location)
			{
				DestroyButton();
			}

			if (m_Button == null)
			{
				string path = string.IsNullOrEmpty(prefabPath) ? m_ButtonPrefabPath : prefabPath;
				GameObject prefab = string.IsNullOrEmpty(path) ? null : Resources.Load<GameObject>(path);
				if (prefab == null)
				{
					Debudge.LogWarningFormat("MoreApps", "More apps button prefab not found: \"{0}\".", path);
					return;
				}

				GameObject obj = (GameObject)Instantiate(prefab, parent, false);
				m_Button = obj.GetComponentInChildren<MoreAppsButton>(true);
				if (m_Button == null)
				{
					Destroy(obj);
					return;
				}

				m_ButtonObject = obj;
				m_CurrentLocation = location;
				m_Button.InitializeButton(entry, location);
				m_Button.Button.ButtonFiredResponse += OpenMoreApps;
			}

			m_Button.IsVisible = true;
			m_Button.ShowButton();
		}

		/// <summary>
		/// Hides the more apps button at once; destroyButton also removes it.
		/// </summary>
		public void HideMoreAppsButtonImmediately(bool destroyButton = false)
		{
			if (m_Button != null)
			{
				m_Button.HideImmediately();

				if (destroyButton)
				{
					DestroyButton();
				}
			}
		}

		/// <summary>
		/// Opens the more apps page, unless it is open already.
		/// </summary>
		public void OpenMoreApps()
		{
			if (m_Interface == null)
			{
				GameObject obj = new GameObject(MORE_APPS_INTERFACE_NAME);
				m_Interface = obj.AddComponent<MoreAppsInterface>();
				m_Interface.ShowMoreAppsWebView();
			}
		}

		/// <summary>
		/// Freezes game time while the more apps page is shown, and restores it after. With no page
		/// open (it closed on its way to the store), nothing is paused.
		/// </summary>
		public void Pause(bool isPaused)
		{
			if (isPaused && m_Interface == null)
			{
				return;
			}

			if (isPaused && !m_IsPaused)
			{
				m_TimeScaleBeforePause = Time.timeScale;
				Time.timeScale = 0f;
			}
			else if (!isPaused && m_IsPaused)
			{
				Time.timeScale = m_TimeScaleBeforePause;
			}

			m_IsPaused = isPaused;
		}

		public void LogTelemetryEventWithLocation(string eventName, Dictionary<string, string> parameters = null, bool ignoreWhitelist = true)
		{
			var eventParameters = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
			eventParameters[LOCATION_PARAMETER] = m_CurrentLocation;

			EllaRix.LogEvent(eventName, eventParameters, ignoreWhitelist);
		}

		public void MoreAppsOpeningCallback()
		{
			m_WebViewLostFocus = false;

			if (OnMoreAppsTapped != null)
			{
				OnMoreAppsTapped();
			}
		}

		public void MoreAppsFinishedCallback()
		{
			m_Interface = null;

			if (OnMoreAppsFinished != null)
			{
				OnMoreAppsFinished();
			}
		}

		#endregion

		#region Private Methods

		private void LoadConfiguration()
		{
			if (m_Configuration == null)
			{
				m_Configuration = ScriptableObject.CreateInstance<MoreAppsConfig>();
			}
			m_Configuration.Load();
		}

		private void RequestImages()
		{
			if (m_AreImagesRequested || !Configuration.Enabled)
			{
				return;
			}

			var keys = new HashSet<string>();
			foreach (MoreAppsConfig.LocationEntry entry in Configuration.Locations.Values)
			{
				keys.UnionWith(entry.Apps);
				keys.Add(entry.Mask);
				keys.Add(entry.Outline);
			}
			keys.Remove(string.Empty);

			foreach (string key in keys)
			{
				MoreAppsImageDownloader.AddImageRequest(key);
			}

			if (keys.Count > 0)
			{
				m_AreImagesRequested = true;
				StartCoroutine(MoreAppsImageDownloader.DownloadImages());
			}
		}

		private void DestroyButton()
		{
			if (m_Button != null)
			{
				m_Button.Button.ButtonFiredResponse -= OpenMoreApps;
				Destroy(m_ButtonObject);
			}

			m_Button = null;
			m_ButtonObject = null;
			m_CurrentLocation = string.Empty;
		}

		#endregion
	}
}
