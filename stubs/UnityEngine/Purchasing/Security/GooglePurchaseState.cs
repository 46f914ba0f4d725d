// Stand-in for UnityEngine.Purchasing.Security.GooglePurchaseState (Unity IAP, not available here).
namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState
    {
        Purchased,
        Cancelled,
        Refunded
    }
}
