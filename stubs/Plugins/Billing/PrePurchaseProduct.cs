// Stands in for Jackpot billing's product about to be bought, with the payload the game server gives it.
namespace Jackpot.Billing
{
    public class PrePurchaseProduct
    {
        public string Id { get; set; }

        public string Payload { get; set; }
    }
}
