namespace Penguin.DM
{
    public interface ICard
    {
    }
}
