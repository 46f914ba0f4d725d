// Stand-in for UnityEngine.Purchasing.Security.IPurchaseReceipt (Unity IAP, not available here).
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }
}
