// Stand-in for UnityEngine.Purchasing.Security.AppleReceipt (Unity IAP, not available here).
namespace UnityEngine.Purchasing.Security
{
    public class AppleReceipt
    {
        public AppleInAppPurchaseReceipt[] inAppPurchaseReceipts { get; internal set; }
    }
}
