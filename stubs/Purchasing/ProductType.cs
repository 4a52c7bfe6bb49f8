// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductType (library not available here).
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }
}
