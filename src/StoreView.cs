using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Add telemetry reporting to Store transactions
/// </summary>
public class StoreView : View
{
	private const float VO_DELAY_REPEAT = 10f;
	private const float VO_DELAY_IN_BETWEEN = 2f;
	public UIButton m_RestoreButton;
	
	public ScrollItemController m_ScrollItemController;
	public StoreItemManager m_StoreItemManager;
	private AgeGateSuccess m_AgeGateSuccess;
	private bool m_HadPurchaseSuccess = false;
	private string m_PackName = string.Empty;

	//Delegates needed to allow the AgeGate to push us into a game or play a VO back on this View
	public delegate void AgeGateSuccess();
	
	//***************************** FUNCTIONS **********************

	protected override void Start()
	{
		base.Start();
		InAppStore.Instance.m_PurchaseSucceeded += PurchaseSucceeded;
        Telemetry.MainMenuIAP_First_Served_Timer_End();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		InAppStore.Instance.m_PurchaseSucceeded -= PurchaseSucceeded;
		m_StoreItemManager = null;
	}
	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		// This view assumes its controller is a StoreScrollItemController; any other type makes
		// this null and the next calls throw.
		var storeScrollItemController = m_ScrollItemController  as StoreScrollItemController;
		
		if(parameters.ContainsKey("Product"))
		{
			// A "Product" parameter moves that pack to the front and selects which welcome VO
			// plays.
			m_PackName = parameters["Product"].ToString();
			storeScrollItemController.ReOrderPacks(m_PackName);
		}
		
		storeScrollItemController.ReOrderActivePacks();
		
		//Make sure the scroller is correct on iPhone			
		if(GenericFunctions.ScreenRatio() != GameEnums.eScreenRatio.iPad_4_3)
		{
			// This branch covers every ratio other than iPad 4:3, not only iPhone.
			m_ScrollItemController.FixedPadding = 25f;
			m_ScrollItemController.ResetScrollController();
			
			//On a game exit, if any pack other than UnlockAll was purchased, play the opening animation
			if(!string.IsNullOrEmpty(m_PackName) && m_PackName != "UnlockAll" && m_StoreItemManager != null)
			{
				m_StoreItemManager.StartOpeningSequence();
			}
		}
	}
	
	public override void GainFocus(Dictionary<string,object> parameters)
	{		
		//Get the delegates and overwrite the base ones
		if(parameters.ContainsKey("PARAMETER") 
			&& parameters["PARAMETER"] != null)
		{	
			// The stored delegate runs once on the next focus gain and is then cleared.
			m_AgeGateSuccess = (AgeGateSuccess)parameters["PARAMETER"];
		}
		
		base.GainFocus(parameters);
	}
	
	protected override void OnFocusGain()
	{
		base.OnFocusGain();
		
		//Start any VO sequences after regaining focus, done to allow users to leave a view quickly
		if(m_AgeGateSuccess != null)
		{
			m_AgeGateSuccess();
			m_AgeGateSuccess = null;
		}
		
		//When regaining focus, if a purchase succeeded, close the store
		if(m_HadPurchaseSuccess)
		{
			// After any purchase while this view exists, every later focus gain closes the store.
			FlowManager.Instance.TriggerAction("CLOSE");
		}
	}
	
	protected override void OnViewOpened()
	{
		base.OnViewOpened();
		
		//Play the VO anytime the view is opened
		PlayWelcomeVO();
		Telemetry.IAP_Timer_Start();
	}
	
	protected override void OnViewClosed()
	{
		base.OnViewClosed();
		
		//Kill any lingering VO
		VOController.Instance.StopVO();
		Telemetry.IAP_Timer_End();
	}
	
	//Play the proper VO depending on the pack we're viewing
	private void PlayWelcomeVO()
	{
		VOController.Instance.StopVO();
		if(string.IsNullOrEmpty(m_PackName))
		{
			//Only play VO once per session
			if(VOConstants.CanPlaySingleSessionVO("Store_Welcome01"))
			{
				VOController.Instance.PlayVOSequence(VOConstants.Store_WelcomeAll, false, true);
				VOConstants.SetSingleSessionVOAsPlayed("Store_Welcome01");
			}
			else
			{
				VOController.Instance.PlayVO(new VOController.sVOInfo("Store_Welcome01"));
			}
		}
		else if(m_PackName == PackDefinitionData.CuteFriendsManicurePack.ToString())
		{
			VOController.Instance.PlayVOSequence(VOConstants.Store_Pack_CuteAll, false, true);
		}
		else if(m_PackName == PackDefinitionData.NorleRiaSweetManicurePack.ToString())
		{
			VOController.Instance.PlayVOSequence(VOConstants.Store_Pack_SweetAll, false, true);
		}
	}
	
	//Mark that a purchase succeeded on this instance
	private void PurchaseSucceeded(string productName)
	{
		m_HadPurchaseSuccess = true;
	}
	
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);
		//Since we're modifying on click behavior, need a new check for a tap-release action
		if(m_RestoreButton != null && subject == m_RestoreButton && args is ButtonComponent.ButtonState && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.OnReleased)
		{
			if(!RenmeRio.Instance.IsInternetReachable)
			{
				GenericFunctions.ShowNoWifiPopup();
			}
			else if(InAppStore.Instance.IsPurchaseRestricted())
			{
				GenericFunctions.ShowMessageBox(LocalizationManager.Instance.GetLocalizedString("STORE_IAP_DISABLED"));
			}
			else
			{
				InAppStoreController.Instance.RestoreButtonPressed();
			}
		}
	}
}
