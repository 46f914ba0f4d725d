// Stand-in for UnityEngine.Purchasing.Security.IAPSecurityException (Unity IAP, not available here): what the
// validators throw for a receipt they refuse.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
