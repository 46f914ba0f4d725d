// Stand-in for UnityEngine.Purchasing.IExtensionProvider (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
}
