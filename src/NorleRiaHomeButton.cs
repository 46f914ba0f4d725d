/*
 * Records a successful home-button tap with the current view's key, then returns to the main menu.
 */
using UnityEngine;

/// <summary>
/// Button that goes back to the Main Menu
/// </summary>
public class NorleRiaHomeButton : UIButton
{
    public override void OnButtonFire()
    {
        base.OnButtonFire();
        Telemetry.MainMenuHome_Button_Tap("Succeed", FlowManager.Instance.CurrentView.Key);
        GenericFunctions.GoToMainMenu();
    }
}
