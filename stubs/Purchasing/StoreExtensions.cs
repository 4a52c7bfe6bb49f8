// Stand-in for Unity IAP's extension provider behind IExtensionProvider (library not available here).
namespace UnityEngine.Purchasing
{
    internal class StoreExtensions : IExtensionProvider
    {
        AppleExtensions _apple = new AppleExtensions();

        public T GetExtension<T>()
        {
            return (T)(object)_apple;
        }
    }
}
