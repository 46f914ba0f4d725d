namespace TelraTia.Utilities.DeepLinks
{
    /// <summary>
    /// Marks a class whose static methods carry <see cref="DeepLinkAttribute"/>s.
    /// DeepLinkHandler looks for handlers only in the classes that implement it.
    /// </summary>
    public interface IDeepLinkHandler
    {
    }
}
