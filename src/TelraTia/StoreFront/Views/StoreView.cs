/*
 * Base view for the store. On load it logs a StoreEntry telemetry event naming the view it was
 * opened from. It also tells every buy button whether the age gate applies. When focus returns
 * with a failed age-gate result, it closes itself, either by popping back or by going to the
 * origin view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TelraTia.AgeGates;
using TelraTia.Telemetry;

namespace TelraTia.StoreFront.Views
{
  public class StoreView : View
  {
    protected const string FLOW_CLOSE_KEY = "CLOSE";
    protected const string GO_TO_PREFIX = "GO_TO_";

    private const string DUPLICATE_PARAMETER_KEY_WARNING = "Tried to overwrite parameter '{0}' for telemetry event '{1}'";
    private const string FROM_VIEW_KEY_NAME = "FromView";
    private const string STORE_ENTRY_EVENT_NAME = "StoreEntry";
    private const string AGE_GATE_RESULT_KEY = "RESULT";

		[Header("Store View")]
		[SerializeField]protected string m_SettingsViewKey = "SETTINGS";

    /// <summary>
    /// Static, so one event object is shared by every StoreView. It is cleared before each log.
    /// </summary>
    private static readonly TelemetryEvent m_FromViewTelemetryEvent = new TelemetryEvent(STORE_ENTRY_EVENT_NAME);


    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
      base.OnViewLoaded(parameters);

      OnViewLoadedTelemetry();
			InitializeButtons(IsAgeGateEnabled());
    }

    public override void GainFocus(Dictionary<string, object> parameters)
    {
      base.GainFocus(parameters);

      // The RESULT value must be a boxed AgeGate.eResult, since the unboxing cast throws for any
      // other type.
      if (parameters.ContainsKey(AGE_GATE_RESULT_KEY)
          && (AgeGate.eResult)parameters[AGE_GATE_RESULT_KEY] == AgeGate.eResult.FAILED)
      {
        CloseStore();
      }
    }

    protected virtual void OnViewLoadedTelemetry()
    {
      LogStoreEntry();
    }

    protected virtual void LogStoreEntry()
    {
      //Only log from-view if it exists and is not empty
      if (!string.IsNullOrEmpty(FromViewKey))
      {
        m_FromViewTelemetryEvent.ClearParameters();
        m_FromViewTelemetryEvent.AddParameter(FROM_VIEW_KEY_NAME, FromViewKey);

        AddCustomStoreEntryParameters();

        EllaRix.LogEvent(m_FromViewTelemetryEvent, false);
      }
    }

    protected virtual void AddCustomStoreEntryParameters()
    {
      // FromView is added before this runs, so a subclass can never replace it.
      IDictionary<string, string> allParameters = m_FromViewTelemetryEvent.GetParameters;
      IDictionary<string, string> customParameters = GetCustomStoreEntryParameters();
      if (customParameters != null
          && customParameters.Count > 0)
      {
        foreach (KeyValuePair<string, string> customParameter in customParameters)
        {
          if (!allParameters.ContainsKey(customParameter.Key))
          {
            m_FromViewTelemetryEvent.AddParameter(customParameter.Key, customParameter.Value);
          }
          else
          {
            //Prevent overwriting parameters
            string warning =
                          string.Format(DUPLICATE_PARAMETER_KEY_WARNING, customParameter.Key, m_FromViewTelemetryEvent.EventName);
            Debug.LogWarning(warning);
          }
        }
      }
    }

    /// <summary>
    /// Subclasses override this to add parameters. Null or an empty dictionary adds nothing.
    /// </summary>
    protected virtual IDictionary<string, string> GetCustomStoreEntryParameters()
    {
      return null;
    }

    protected virtual void CloseStore()
    {
      // If the origin view is still stacked, CLOSE returns to it. Otherwise the action name is
      // built, e.g. FromViewKey "MAP" gives "GO_TO_MAP".
      if (FlowManager.Instance.IsViewOnTheStack(FromViewKey))
      {
        FlowManager.Instance.TriggerAction(FLOW_CLOSE_KEY, null, null, LoadSceneMode.Additive);
      }
      else
      {
        FlowManager.Instance.TriggerAction(GO_TO_PREFIX + FromViewKey, null, null, LoadSceneMode.Additive);
      }
    }

		private void InitializeButtons(bool isAgeGateEnabled)
		{
			// The true argument includes buttons under inactive children, so hidden buttons are
			// configured too.
			StoreBuyButton[] buyButtons = gameObject.GetComponentsInChildren<StoreBuyButton>(true);
			foreach(StoreBuyButton buyButton in buyButtons)
			{
				if(buyButton != null)
				{
					buyButton.IsAgeGateEnabled = isAgeGateEnabled;
				}
			}
		}

    private bool IsAgeGateEnabled()
    {
      // Substring match: any origin key containing m_SettingsViewKey, e.g. "SETTINGS_MENU",
      // disables the age gate.
      return !FromViewKey.Contains(m_SettingsViewKey);
    }
  }
}
