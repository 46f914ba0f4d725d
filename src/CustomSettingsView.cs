using UnityEngine;
using System.Collections.Generic;

public class CustomSettingsView : SettingsView
{	
	protected override void HandleRestorePurchasesPressed()
	{
		// When purchases are restricted, the restricted handler runs and the restore request is
		// never sent.
		if(InAppStore.Instance.IsPurchaseRestricted())
		{
			OnPurchaseRestricted();
		}
		else
		{
			InAppStoreController.Instance.RestoreButtonPressed();
		}
	}

	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		
		//Set the dynamic text
		if(m_VersionLabel != null)
		{
			m_VersionLabel.text = Utils.GetVersionLabelString();
		}

		//Start the menu music if there is music set, this allows users to return from settings back to the menu quickly
		if(m_Music != null)
		{
			AudioManager.Instance.PlayMenuMusic();
		}
		Telemetry.ParentsCornersettings_Tapped ();
	}
}
