// Stand-in for UnityEngine.Purchasing.Extension.IPurchasingModule (Unity IAP, not available here).
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
