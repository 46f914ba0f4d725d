// Stand-in for UnityEngine.Purchasing.AppStore (Unity IAP, not available here): the stores a module can target.
namespace UnityEngine.Purchasing
{
    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        AppleAppStore
    }
}
