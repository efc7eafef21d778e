using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class PresentBoxFilterCondition : IFilterSorterCondition
    {
        public PresentBoxFilterCondition(PresentBoxFilterCond condition)
        {
            Condition = condition;
        }

        public PresentBoxFilterCond Condition { get; private set; }
    }
}
