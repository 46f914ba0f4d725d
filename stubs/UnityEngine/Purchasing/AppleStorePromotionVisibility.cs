// Stand-in for UnityEngine.Purchasing.AppleStorePromotionVisibility (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public enum AppleStorePromotionVisibility
    {
        Default,
        Hide,
        Show
    }
}
