// Stand-in for Unity IAP's UnityEngine.Purchasing.Product (library not available here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A configured product; receipt is set only when the store delivers a purchase.
    /// </summary>
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string receipt;

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }
}
