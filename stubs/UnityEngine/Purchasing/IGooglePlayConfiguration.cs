// Stand-in for UnityEngine.Purchasing.IGooglePlayConfiguration (Unity IAP, not available here).
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }
}
