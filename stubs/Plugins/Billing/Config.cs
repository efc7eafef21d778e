// Stands in for Jackpot billing's settings: how often a receipt refresh may be retried.
namespace Jackpot.Billing
{
    public static class Config
    {
        public static int MaxRetryRefreshReceiptCount = 3;
    }
}
