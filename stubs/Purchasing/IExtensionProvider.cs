// Stand-in for Unity IAP's UnityEngine.Purchasing.IExtensionProvider (library not available here).
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }
}
