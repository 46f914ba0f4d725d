using System;
using TelraTia.AgeGates;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.Telemetry;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Asks now and then whether the parent would rate the app. TriggerPopup shows the prompt when it
/// is due (never after the app was rated or the prompt declined, not more than once in a few
/// tries, and only online); "rate it" goes through the age gate to the store page, as the rate
/// button of the settings does through HandleRateItPressed.
/// </summary>
public class RateThisAppManager
{
	#region Constants
	private const string DEBUG_TAG = "RateThisApp";

	private const string RATED_SAVE_KEY = "RATE_THIS_APP_RATED";
	private const string DECLINED_SAVE_KEY = "RATE_THIS_APP_DECLINED";
	private const string TRIGGER_COUNT_SAVE_KEY = "RATE_THIS_APP_TRIGGER_COUNT";

	private const int TRIGGERS_BETWEEN_PROMPTS = 3;
	private const string STORE_URL_FORMAT = "market://details?id={0}";
	private const string FLOW_CLOSE = "CLOSE";

	private static class LocalizationKeys
	{
		public const string TITLE = "RATE_THIS_APP_TITLE";
		public const string MESSAGE = "RATE_THIS_APP_MSG";
		public const string RATE_IT = "RATE_THIS_APP_RATE_IT";
		public const string LATER = "RATE_THIS_APP_LATER";
		public const string NEVER = "RATE_THIS_APP_NEVER";
	}

	private static class TelemetryEvents
	{
		public const string SHOWN = "RateThisApp.Shown";
		public const string RATE_IT = "RateThisApp.RateIt";
		public const string LATER = "RateThisApp.Later";
		public const string NEVER = "RateThisApp.Never";
	}
	#endregion

	#region Fields
	private static RateThisAppManager m_Instance;
	#endregion

	#region Properties
	public static RateThisAppManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new RateThisAppManager();
			}
			return m_Instance;
		}
	}

	public static bool IsInstanceNull
	{
		get { return m_Instance == null; }
	}

	public bool HasRated
	{
		get { return SaveManager.Instance.Load(RATED_SAVE_KEY, false); }
	}

	public bool HasDeclined
	{
		get { return SaveManager.Instance.Load(DECLINED_SAVE_KEY, false); }
	}

	public string StoreUrl
	{
		get { return string.Format(STORE_URL_FORMAT, Application.identifier); }
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Counts a chance to ask and shows the prompt if it is due. Returns whether it was shown, so
	/// the caller can do something else (an interstitial) instead.
	/// </summary>
	public bool TriggerPopup()
	{
		if (HasRated || HasDeclined)
		{
			return false;
		}

		int count = SaveManager.Instance.Load(TRIGGER_COUNT_SAVE_KEY, 0) + 1;
		SaveManager.Instance.Save(TRIGGER_COUNT_SAVE_KEY, count);

		if (count % TRIGGERS_BETWEEN_PROMPTS != 0 || !RenmeRio.Instance.IsInternetReachable)
		{
			return false;
		}

		ShowPrompt();
		return true;
	}

	/// <summary>
	/// Sends the user to the app's store page to rate it, and stops the prompt from coming back.
	/// </summary>
	public void HandleRateItPressed()
	{
		SaveManager.Instance.Save(RATED_SAVE_KEY, true);
		EllaRix.LogEvent(TelemetryEvents.RATE_IT);

		Utils.OpenStore(Application.identifier, StoreUrl);
	}
	#endregion

	#region Private Methods
	private void ShowPrompt()
	{
		EllaRix.LogEvent(TelemetryEvents.SHOWN);

		DialogBuilder dialog = new DialogBuilder();
		dialog.IsLocalized = true;
		dialog.TitleText = LocalizationKeys.TITLE;
		dialog.MessageText = LocalizationKeys.MESSAGE;
		dialog.ConfirmButtonText = LocalizationKeys.RATE_IT;
		dialog.CancelButtonText = LocalizationKeys.LATER;
		dialog.AddButton(LocalizationKeys.NEVER, OnNeverPressed);
		dialog.Confirmed += OnRateItPressed;
		dialog.Cancelled += OnLaterPressed;
		dialog.ShowDialog();
	}

	private static void CloseDialog()
	{
		if (!FlowManager.IsInstanceNull)
		{
			FlowManager.Instance.TriggerAction(FLOW_CLOSE, null, null, LoadSceneMode.Additive);
		}
	}

	private void OnRateItPressed()
	{
		CloseDialog();

		AgeGateBuilder ageGate = new AgeGateBuilder();
		ageGate.ShowLeavingAgeGate = true;
		ageGate.Succeeded += HandleRateItPressed;
		ageGate.ShowAgeGate();
	}

	private void OnLaterPressed()
	{
		EllaRix.LogEvent(TelemetryEvents.LATER);
		CloseDialog();
	}

	private void OnNeverPressed()
	{
		SaveManager.Instance.Save(DECLINED_SAVE_KEY, true);
		EllaRix.LogEvent(TelemetryEvents.NEVER);
		CloseDialog();
	}
	#endregion
}
