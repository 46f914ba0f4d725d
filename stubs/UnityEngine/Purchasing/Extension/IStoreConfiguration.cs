// Stand-in for UnityEngine.Purchasing.Extension.IStoreConfiguration (Unity IAP, not available here): the base of
// the per-store configurations that ConfigurationBuilder.Configure hands out.
namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreConfiguration
    {
    }
}
