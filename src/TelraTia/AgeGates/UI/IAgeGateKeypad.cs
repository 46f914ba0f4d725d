namespace TelraTia.AgeGates.UI
{
    using System;

    /// <summary>
    /// The keys an age gate reads: one for each character a challenge takes, OK and reset.
    /// </summary>
    public interface IAgeGateKeypad
    {
        event Action<string> ButtonReleased;
        event Action OKButtonReleased;
        event Action ResetInputButtonReleased;

        bool EnableOkButton { set; }
        bool EnableResetInputButton { set; }
        bool IsInteractable { set; }
    }
}
