namespace Penguin.DM
{
    public interface IFilterSorterCondition
    {
    }
}
