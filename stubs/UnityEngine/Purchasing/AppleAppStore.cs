// Stand-in for UnityEngine.Purchasing.AppleAppStore (Unity IAP, not available here): the store's name.
namespace UnityEngine.Purchasing
{
    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }
}
