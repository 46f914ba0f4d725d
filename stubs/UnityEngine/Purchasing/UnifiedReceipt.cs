// Stand-in for UnityEngine.Purchasing.UnifiedReceipt (Unity IAP, not available here): the store-agnostic receipt
// wrapper that Product.receipt holds as JSON.
using System;

namespace UnityEngine.Purchasing
{
    [Serializable]
    public class UnifiedReceipt
    {
        public string Payload;
        public string Store;
        public string TransactionID;
    }
}
