namespace Penguin.DM
{
    public interface IUserItem : IItem
    {
        string Name { get; }
        string Detail { get; }
        string Date { get; }
        int? Amount { get; }
    }
}
