/*
 * Back button that runs the base behaviour, then returns to the main menu from either full store
 * view or closes the in-game store popup; on other views it does nothing more.
 */
using UnityEngine;

public class NorleRiaBackButton : UIButton 
{
  //Name used for the main menu store
  private const string STORE_KEY_VALUE = "STORE";

  //Name used for the phone version of the main menu store
  private const string STORE_IPHONE_KEY_VALUE = "STORE_IPHONE";

  //Name used for the in-game store
  private const string STORE_POPUP_KEY_VALUE = "STORE_POPUP";

  public override void OnButtonFire() 
  {
    base.OnButtonFire();

    // An exact match on the current view key picks the action.
    if ( FlowManager.Instance.CurrentView.Key.CompareTo( STORE_KEY_VALUE ) == 0 || FlowManager.Instance.CurrentView.Key.CompareTo( STORE_IPHONE_KEY_VALUE ) == 0  ) {
      GenericFunctions.GoToMainMenu();
    }
    else if ( FlowManager.Instance.CurrentView.Key.CompareTo( STORE_POPUP_KEY_VALUE ) == 0 ) {
      FlowManager.Instance.TriggerAction( "CLOSE" );
    }
  }
}
