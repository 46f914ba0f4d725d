namespace TelraTia.AgeGates.UI
{
    /// <summary>
    /// The texts an age gate writes: what the user typed (or the result message), the challenge and its title.
    /// </summary>
    public interface IAgeGateLabels
    {
        string UserInput { set; }
        string ChallengePrompt { set; }
        string Title { set; }
    }
}
