/*
 * Holds the shop product list reply: the product list, the user's billing info and an age that may
 * be null.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    public class FetchShopProductListResponse : IDeserializable
    {
        public FetchShopProductListResponse()
        {
        }

        public List<ShopProduct> ProductList { get; set; }
        public UserBilling UserBillingInfo { get; set; }
        public int? Age { get; set; }
    }
}
