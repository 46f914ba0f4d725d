namespace TelraTia.AgeGates.UI
{
    using System;

    /// <summary>
    /// The frame around an age gate that its view's parameters switch on and off.
    /// </summary>
    public interface IAgeGateViewUI
    {
        event Action CloseButtonAction;

        bool ShowChallengeMessage { set; }
        bool ShowCloseButton { set; }
        bool ShowTitle { set; }
        bool FullScreenCloseButtonEnabled { set; }
        bool ShowLeavingAppDisclaimer { set; }
    }
}
