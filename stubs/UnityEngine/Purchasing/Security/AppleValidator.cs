// Stand-in for UnityEngine.Purchasing.Security.AppleValidator (Unity IAP, not available here): the stand-in store
// never issues an Apple receipt, so every one is refused.
namespace UnityEngine.Purchasing.Security
{
    public class AppleValidator
    {
        public AppleValidator(byte[] appleRootCertificate)
        {
        }

        public AppleReceipt Validate(byte[] receiptData)
        {
            throw new IAPSecurityException("The Apple receipt was not issued by this store.");
        }
    }
}
