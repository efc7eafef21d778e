// Stands in for Jackpot billing's store product (id and prices as the store shows them).
namespace Jackpot.Billing
{
    public class Product
    {
        public string Id { get; set; }

        public string Price { get; set; }

        public string FormattedPrice { get; set; }
    }
}
