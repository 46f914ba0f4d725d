using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TelraTia.AgeGates.Telemetry;

namespace TelraTia.AgeGates
{
	public class AgeGateView : TelraTia.BelnoTra.Views.BUIView
	{
		/// <summary>
		/// The eAgeGate result.
		/// </summary>
		public enum eAgeGateResult
		{
			/// <summary>
			/// The success.
			/// </summary>
			SUCCESS,
			/// <summary>
			/// The failed.
			/// </summary>
			FAILED,
			/// <summary>
			/// The cancelled.
			/// </summary>
			CANCELLED
		}

		/// <summary>
		/// The flow action keys.
		/// </summary>
		public static class FlowActionKeys
		{
			/// <summary>
			/// The close.
			/// </summary>
			public const string CLOSE = "CLOSE";
			/// <summary>
			/// The success.
			/// </summary>
			public const string SUCCESS = "SUCCESS";
		}

		/// <summary>
		/// The flow parameter keys.
		/// </summary>
		public static class FlowParameterKeys
		{
			// Parameter Keys

			/// <summary>
			/// The age gate firing location.
			/// </summary>
			public const string AGE_GATE_FIRING_LOCATION = "AGE_GATE_FIRING_LOCATION";
			/// <summary>
			/// The type of the challenge.
			/// </summary>
			public const string CHALLENGE_TYPE = "CHALLENGE_TYPE";
			/// <summary>
			/// The location.
			/// </summary>
			public const string LOCATION = "LOCATION";
			/// <summary>
			/// The max attempts.
			/// </summary>
			public const string MAX_ATTEMPTS = "MAX_ATTEMPTS";
			/// <summary>
			/// The parameters.
			/// </summary>
			public const string PARAMETERS = "PARAMETER";
			/// <summary>
			/// The result.
			/// </summary>
			public const string RESULT = "RESULT";
			/// <summary>
			/// The save birth year.
			/// </summary>
			public const string SAVE_BIRTHYEAR = "SAVE_BIRTHYEAR";
			/// <summary>
			/// The show challenge message.
			/// </summary>
			public const string SHOW_CHALLENGE_MESSAGE = "SHOW_CHALLENGE_MESSAGE";
			/// <summary>
			/// The show title.
			/// </summary>
			public const string SHOW_TITLE = "SHOW_TITLE";
			/// <summary>
			/// The show close button.
			/// </summary>
			public const string SHOW_CLOSE_BUTTON = "SHOW_CLOSE_MESSAGE";
			/// <summary>
			/// The show result message.
			/// </summary>
			public const string SHOW_RESULT_MESSAGE = "SHOW_RESULT_MESSAGE";
			/// <summary>
			/// The show leaving note.
			/// </summary>
			public const string SHOW_LEAVING_NOTE = "SHOW_LEAVING_NOTE";
			/// <summary>
			/// The full screen close button.
			/// </summary>
			public const string FULL_SCREEN_CLOSE_BUTTON = "FULL_SCREEN_CLOSE_BUTTON";
			/// <summary>
			/// The style.
			/// </summary>
			public const string STYLE = "STYLE";
			/// <summary>
			/// The actions.
			/// </summary>
			public static class Actions
			{
				/// <summary>
				/// The closed.
				/// </summary>
				public const string CLOSED = "CLOSED_ACTION";
			}

			/// <summary>
			/// The text.
			/// </summary>
			public static class Text
			{
				/// <summary>
				/// The title.
				/// </summary>
				public const string TITLE = "TITLE";
			}
		}

		/// <summary>
		/// The messages.
		/// </summary>
		private static class Messages
		{
			/// <summary>
			/// The closed.
			/// </summary>
			public const string CLOSED = "OnAgeGateClosed";
		}

		/// <summary>
		/// The DEBU g_ TAG.
		/// </summary>
		private const string DEBUG_TAG = "AgeGate";

		/// <summary>
		/// The TELEMETr y_ use r_ propert y_ ag e_ gat e_ success.
		/// </summary>
		private const string TELEMETRY_USER_PROPERTY_AGE_GATE_SUCCESS = "{0}_AgeGateSuccess";
		/// <summary>
		/// The A g e_ GAT e_ SUCCESSE s_ SAV e_ KEY.
		/// </summary>
		private const string AGE_GATE_SUCCESSES_SAVE_KEY = "AGE_GATE_SUCCESSES";

		/// <summary>
		/// The result of the age gate.
		/// </summary>
		private AgeGate.eResult m_Result = AgeGate.eResult.CANCELLED;

		/// <summary>
		/// The age gate, if it's set this class is really just a view
		/// wrapper that links in flow and sets parameters
		/// </summary>
		[Header("Age Gate View")]
		[SerializeField]
		protected AgeGate m_AgeGate;

		/// <summary>
		/// The UI that wraps the age gate
		/// </summary>
		[SerializeField]
		protected TelraTia.AgeGates.UI.IAgeGateViewUI m_UI;

		/// <summary>
		/// The m closed.
		/// </summary>
		private Action<AgeGate.eResult> m_Closed;

		/// <summary>
		/// The location for the age gate.  This is used as a
		/// custom parameter for the telemetry events sent out
		/// by the age gate
		/// </summary>
		private string m_FiringLocation = string.Empty;

		/// <summary>
		/// The m view loaded parameters.
		/// </summary>
		private object m_ViewLoadedParameters;

		/// <summary>
		/// The m location.
		/// </summary>
		private string m_Location;

		/// <summary>
		/// The m input multitouch enabled value.
		/// </summary>
		private bool m_InputMultitouchEnabledValue;

		/// <summary>
		/// Safety measure in case the Age Gate was backgrounded
		/// without a close since certain challenges use 
		/// Random.Range and these ranges can be deterministic
		/// </summary>
		private UnityEngine.Random.State m_RandomState;

		/// <summary>
		/// The age gates successes tracker.
		/// </summary>
		private Hashtable m_AgeGateSuccessesTracker = new Hashtable();

		/// <summary>
		/// The awake.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			m_UI = GetComponentInChildren<TelraTia.AgeGates.UI.IAgeGateViewUI>(true);
			m_InputMultitouchEnabledValue = Input.multiTouchEnabled;
			Input.multiTouchEnabled = false;

			SingletonComponent<TouchManager>.Instance.CancelAllTouches();
		}

		/// <summary>
		/// Closes the view.
		/// </summary>
		/// <param name="parameters">Parameters.</param>
		public override void CloseView(Dictionary<string, object> parameters)
		{
			UnregisterDelegates();

			if (m_Parameters.ContainsKey(FlowParameterKeys.PARAMETERS) == true)
			{
				GameObject target = m_Parameters[FlowParameterKeys.PARAMETERS] as GameObject;
				if (target != null)
				{
					// Post events back to the original call site
					string action = parameters["ACTION"] as string;
					target.SendMessage(Messages.CLOSED, action);
				}
			}

			base.CloseView(parameters);

			if (m_Result == AgeGate.eResult.CANCELLED)
			{
				// The challenge was cancelled by the user
				LogResultTelemetry();
			}

			// Call our completion call back.
			if (m_Closed != null)
			{
				m_Closed(m_Result);
			}

			Input.multiTouchEnabled = m_InputMultitouchEnabledValue;
		}

		/// <summary>
		/// Raises the view loaded event.
		/// </summary>
		/// <param name="parameters">Parameters.</param>
		public override void OnViewLoaded(Dictionary<string, object> parameters)
		{
			base.OnViewLoaded(parameters);

			// For Challenge types that use Random.Range this will random the sequence with 
			// that is deterministic based on the date & expected (inputed) values by calling
			// Random.InitState.  We reset this on close so we don't effect the state of
			// Random process outside the Age Gate
			BackupRandomState();
			ReseedRandom();

			m_Closed = this.GetParameterValue<Action<AgeGate.eResult>>(FlowParameterKeys.Actions.CLOSED);
			m_Location = FromViewKey;
			m_ViewLoadedParameters = this.GetParameterValue<object>(FlowParameterKeys.PARAMETERS);

			if (parameters != null)
			{
				if (parameters.ContainsKey(FlowParameterKeys.SAVE_BIRTHYEAR) == true)
				{
					m_AgeGate.SaveBirthYear = this.GetParameterValue<bool>(FlowParameterKeys.SAVE_BIRTHYEAR);
				}

				if (parameters.ContainsKey(FlowParameterKeys.SHOW_CHALLENGE_MESSAGE) == true)
				{
					bool value = this.GetParameterValue<bool>(FlowParameterKeys.SHOW_CHALLENGE_MESSAGE);
					SetChallengeMessageActive(value);
				}

				if (parameters.ContainsKey(FlowParameterKeys.SHOW_CLOSE_BUTTON) == true)
				{
					bool value = this.GetParameterValue<bool>(FlowParameterKeys.SHOW_CLOSE_BUTTON);
					SetCloseButtonActive(value);
				}

				if (parameters.ContainsKey(FlowParameterKeys.FULL_SCREEN_CLOSE_BUTTON) == true)
				{
					bool value = this.GetParameterValue<bool>(FlowParameterKeys.FULL_SCREEN_CLOSE_BUTTON);
					SetFullScreenCloseButtonEnabled(value);
				}

				if (parameters.ContainsKey(FlowParameterKeys.SHOW_RESULT_MESSAGE) == true)
				{
					m_AgeGate.ShowResultMessage = this.GetParameterValue<bool>(FlowParameterKeys.SHOW_RESULT_MESSAGE);
				}

				if (parameters.ContainsKey(FlowParameterKeys.SHOW_LEAVING_NOTE) == true)
				{
					bool value = this.GetParameterValue<bool>(FlowParameterKeys.SHOW_LEAVING_NOTE);
					SetLeavingAppDisclaimerTextActive(value);
				}

				if (parameters.ContainsKey(FlowParameterKeys.SHOW_TITLE) == true)
				{
					bool value = this.GetParameterValue<bool>(FlowParameterKeys.SHOW_TITLE);
					SetShowTitle(value);
				}

				if (parameters.ContainsKey(FlowParameterKeys.AGE_GATE_FIRING_LOCATION))
				{
					m_FiringLocation = this.GetParameterValue<string>(FlowParameterKeys.AGE_GATE_FIRING_LOCATION);
				}
			}

			// Set the challenge type
			object challengeTypeParameter = this.GetParameterValue<object>(FlowParameterKeys.CHALLENGE_TYPE);
			AgeGate.eChallengeType challengeType = ParseChallengeType(challengeTypeParameter);

			// Check for a server override
			if (!string.IsNullOrEmpty(m_FiringLocation))
			{
				m_AgeGate.CheckOverrideLocation(m_FiringLocation);
			}

			if (challengeType != AgeGate.eChallengeType.DEFAULT)
			{
				SetChallengeType(challengeType);
			}

			// Set the attempt max
			int attemptMaximum = this.GetParameterValue<int>(FlowParameterKeys.MAX_ATTEMPTS);
			if ((m_AgeGate != null) &&
				(attemptMaximum > 0))
			{
				m_AgeGate.MaxRetryCount = attemptMaximum;
			}

			SendTelemetryAgeGateOpen();

			RegisterDelegates();
		}

		/// <summary>
		/// Raises the view closed event.
		/// </summary>
		protected override void OnViewClosed()
		{
			base.OnViewClosed();
			RestoreRandomState();
		}

		/// <summary>
		/// Parses the type of the challenge.
		/// </summary>
		/// <returns>The challenge type.</returns>
		/// <param name="value">Value.</param>
		private static AgeGate.eChallengeType ParseChallengeType(object value)
		{
			AgeGate.eChallengeType challengeType = AgeGate.eChallengeType.DEFAULT;

			if (value != null)
			{
				if (value is string)
				{
					string challengeTypeString = value as string;
					challengeType = AgeGate.GetChallengeType(challengeTypeString);
				}
				else
				{
					challengeType = (AgeGate.eChallengeType)value;
				}
			}

			return challengeType;
		}

		/// <summary>
		/// Triggers the flow action.
		/// </summary>
		/// <param name="action">Action.</param>
		/// <param name="parameters">Parameters.</param>
		private static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null)
		{
			// Trigger an action, if specified, if the result was successful
			if ((FlowManager.IsInstanceNull == false) &&
				(string.IsNullOrEmpty(action) == false))
			{
				FlowManager.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
			}
		}

		/// <summary>
		/// Backups the random state.
		/// </summary>
		private void BackupRandomState()
		{
			m_RandomState = UnityEngine.Random.state;
		}

		/// <summary>
		/// Registers delegates.
		/// </summary>
		private void RegisterDelegates()
		{
			if (m_AgeGate != null)
			{
				m_AgeGate.ResultReceived += OnAgeGateResultReceived;
			}

			if (m_UI != null)
			{
				m_UI.CloseButtonAction += OnCloseButtonReleased;
			}
		}

		/// <summary>
		/// Reseeds the random.
		/// </summary>
		private void ReseedRandom()
		{
			System.DateTime now = System.DateTime.Now;
			long time = now.Ticks;
			int timeInSeconds = (int)time;
			UnityEngine.Random.InitState(timeInSeconds);
		}

		/// <summary>
		/// Restores the random state.
		/// </summary>
		private void RestoreRandomState()
		{
			UnityEngine.Random.state = m_RandomState;
		}

		/// <summary>
		/// Sets the type of the challenge.
		/// </summary>
		/// <param name="challengeType">Challenge type.</param>
		private void SetChallengeType(AgeGate.eChallengeType challengeType)
		{
			if (m_AgeGate != null)
			{
				m_AgeGate.ChallengeType = challengeType;
			}
		}

		/// <summary>
		/// Sets the challenge message active.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		private void SetChallengeMessageActive(bool isActive)
		{
			if (m_UI != null)
			{
				m_UI.ShowChallengeMessage = isActive;
			}
		}

		/// <summary>
		/// Sets the close button active.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		private void SetCloseButtonActive(bool isActive)
		{
			if (m_UI != null)
			{
				m_UI.ShowCloseButton = isActive;
			}
		}

		/// <summary>
		/// Sets the show title.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		private void SetShowTitle(bool isActive)
		{
			if (m_UI != null)
			{
				m_UI.ShowTitle = isActive;
			}
		}

		/// <summary>
		/// Sets the full screen close button enabled.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		private void SetFullScreenCloseButtonEnabled(bool isActive)
		{
			if (m_UI != null)
			{
				m_UI.FullScreenCloseButtonEnabled = isActive;
			}
		}

		/// <summary>
		/// Sets the leaving app disclaimer text active.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		private void SetLeavingAppDisclaimerTextActive(bool isActive)
		{
			if (m_UI != null)
			{
				m_UI.ShowLeavingAppDisclaimer = isActive;
			}
		}

		/// <summary>
		/// Unregisters the delegates.
		/// </summary>
		private void UnregisterDelegates()
		{
			if (m_AgeGate != null)
			{
				m_AgeGate.ResultReceived -= OnAgeGateResultReceived;
			}

			if (m_UI != null)
			{
				m_UI.CloseButtonAction -= OnCloseButtonReleased;
			}
		}

		/// <summary>
		/// Sends telemetry age gate success.
		/// </summary>
		protected void SendTelemetryAgeGateSuccess()
		{
			if (!m_AgeGateSuccessesTracker.Contains(m_FiringLocation))
			{
				m_AgeGateSuccessesTracker.Add(m_FiringLocation, 0);
			}

			m_AgeGateSuccessesTracker[m_FiringLocation] = SaveManager.Instance.Load((AGE_GATE_SUCCESSES_SAVE_KEY + "_" + m_FiringLocation), 0);
			m_AgeGateSuccessesTracker[m_FiringLocation] = (int)m_AgeGateSuccessesTracker[m_FiringLocation] + 1;
			SaveManager.Instance.Save((AGE_GATE_SUCCESSES_SAVE_KEY + "_" + m_FiringLocation), (int)m_AgeGateSuccessesTracker[m_FiringLocation]);

			TelraTia.Telemetry.EllaRix.SetUserProperties(new Dictionary<string, string>()
			{
				{ string.Format(TELEMETRY_USER_PROPERTY_AGE_GATE_SUCCESS, m_FiringLocation), m_AgeGateSuccessesTracker[m_FiringLocation].ToString() }
			});
		}

		/// <summary>
		/// Sends telemetry age gate open event.
		/// </summary>
		private void SendTelemetryAgeGateOpen()
		{
			string firingLocationString = string.Empty;

			if (!string.IsNullOrEmpty(m_FiringLocation))
			{
				firingLocationString = m_FiringLocation + ".";
			}

			TelraTia.Telemetry.EllaRix.LogEvent(string.Format("{0}AgeGate.{1}.{2}", firingLocationString, m_AgeGate.ChallengeType, "Open"), null, true);
		}

		/// <summary>
		/// Logs the result telemetry.
		/// </summary>
		private void LogResultTelemetry()
		{
			if (m_TelemetryContext != null)
			{
				TelemetryEvents.LogResult(m_TelemetryContext.ContextName, m_Location, m_AgeGate.ChallengeType,
										  m_Result, m_AgeGate.Challenge.AttemptsCount, m_FiringLocation);
			}
		}

		/// <summary>
		/// Ons the age gate result received.
		/// </summary>
		/// <param name="result">Result.</param>
		private void OnAgeGateResultReceived(AgeGate.eResult result)
		{
			m_Result = result;
			LogResultTelemetry();

			// Create the parameters
			Dictionary<string, object> parameters = new Dictionary<string, object>()
			{
				{ FlowParameterKeys.PARAMETERS, m_ViewLoadedParameters },
				{ FlowParameterKeys.RESULT, result }
			};

			// Determine the action type
			string action = FlowActionKeys.CLOSE;
			if (result == AgeGate.eResult.SUCCESS)
			{
				action = FlowActionKeys.SUCCESS;

				if (!string.IsNullOrEmpty(m_FiringLocation))
				{
					SendTelemetryAgeGateSuccess();
				}
			}

			// Trigger an action, if specified, if the result was successful
			TriggerFlowAction(action, parameters);
		}

		/// <summary>
		/// Ons the close button released.
		/// </summary>
		private void OnCloseButtonReleased()
		{
			TriggerFlowAction(FlowActionKeys.CLOSE);
		}
	}
}
