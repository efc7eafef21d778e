/*
 * Holds the platform and product category for a shop product list request; both are fixed in the
 * constructor through private setters.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class FetchShopProductListRequest : ISerializable
    {
        public FetchShopProductListRequest(Platform platform, ProductCategory category)
        {
            Platform = platform;
            Category = category;
        }

        public Platform Platform { get; private set; }
        public ProductCategory Category { get; private set; }
    }
}
