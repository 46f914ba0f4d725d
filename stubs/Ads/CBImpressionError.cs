// Stand-in for the Chartboost SDK's CBImpressionError (outside SDK, not available here): why an ad did not load.
namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        Internal,
        InternetUnavailable,
        NoAdFound
    }
}
