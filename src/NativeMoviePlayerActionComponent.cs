/*
 * Stops native movie playback when its own button fires, hides that button unless it is set to
 * stay visible, then invokes the view's action-button callback if one is registered.
 */
using UnityEngine;

public class NativeMoviePlayerActionComponent : NativeMoviePlayerComponent
{

	public NativeMoviePlayerActionComponent()
	{
	}

	// Methods
	public override void OnNotify(ISubject subject, System.Object args)
	{
		if (subject is UIButton)
		{
			UIButton uibutton = subject as UIButton;
			// For any button subject, args must be a ButtonState or this cast throws.
			ButtonComponent.ButtonState aS_Button = (ButtonComponent.ButtonState)args;
			if (uibutton == this.m_Button)
			{
				if (aS_Button == ButtonComponent.ButtonState.ButtonFire)
				{
					NativeMoviePlayer.Stop(false);
					if (!this.m_IsButtonAlwaysVisible)
					{
						this.SetButtonVisiblility(false);
					}
					if (NativeMoviePlayerView.OnActionButtonFire != null)
					{
						NativeMoviePlayerView.OnActionButtonFire();
					}
				}
			}
		}
	}
}
