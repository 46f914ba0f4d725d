// Stand-in for UnityEngine.Purchasing.IAmazonExtensions (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public interface IAmazonExtensions : IStoreExtension
    {
        string amazonUserId { get; }
        void NotifyUnableToFulfillUnavailableProduct(string transactionID);
    }
}
