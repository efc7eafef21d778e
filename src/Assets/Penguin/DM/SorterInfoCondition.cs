using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class SorterInfoCondition : IFilterSorterCondition
    {
        public SorterInfoCondition(SortCond condition)
        {
            Condition = condition;
        }

        public SortCond Condition { get; private set; }
    }
}
