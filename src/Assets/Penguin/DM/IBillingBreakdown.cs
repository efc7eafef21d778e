namespace Penguin.DM
{
    public interface IBillingBreakdown
    {
    }
}
