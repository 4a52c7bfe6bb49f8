// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductMetadata (library not available here).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// What the store tells about a product. No store is reached here, so it knows the product id
    /// and no price.
    /// </summary>
    public class ProductMetadata
    {
        public string localizedPriceString;
        public string localizedTitle;
        public string localizedDescription;

        public ProductMetadata(string priceString, string title, string description)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
        }
    }
}
