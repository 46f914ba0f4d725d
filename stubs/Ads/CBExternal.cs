// Stand-in for the Chartboost SDK's CBExternal (outside SDK, not available here), the bridge to the native SDK:
// init starts the SDK, which reports didInitialize a frame later.
namespace ChartboostSDK
{
    public static class CBExternal
    {
        public static void init(string appId, string appSignature)
        {
            AdNetworkDispatcher.Later(Chartboost.RaiseInitialized);
        }

        public static void setGameObjectName(string name)
        {
        }
    }
}
