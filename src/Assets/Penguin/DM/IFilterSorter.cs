namespace Penguin.DM
{
    public interface IFilterSorter : IFilterSorterCondition
    {
        string Name { get; }
        bool IsSelected { get; }
    }
}
