// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductDefinition (library not available here).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
        public ProductType type;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }
}
