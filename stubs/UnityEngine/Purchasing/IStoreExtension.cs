// Stand-in for UnityEngine.Purchasing.IStoreExtension (Unity IAP, not available here): the base of the per-store
// extensions that IExtensionProvider hands out.
namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }
}
