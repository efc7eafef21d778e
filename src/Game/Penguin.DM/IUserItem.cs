namespace Penguin.DM
{
    public interface IUserItem
    {
        string Name { get; }
        string Detail { get; }
        string Date { get; }
        int? Amount { get; }
    }
}
