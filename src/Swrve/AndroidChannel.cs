namespace Swrve
{
public class AndroidChannel
{
    /// <summary>
    /// Importance levels for a channel, where High would mean pop on screen along with possible sound/vibration,
    /// and None means immediate suppression from the notification tray.
    /// </summary>
    public enum ImportanceLevel
    {
        Default, High, Low, Max, Min, None
    }

    public readonly string Id;
    public readonly string Name;
    public readonly ImportanceLevel Importance;

    public AndroidChannel(string id, string name, ImportanceLevel importance)
    {
        this.Id = id;
        this.Name = name;
        this.Importance = importance;
    }
}
}
