using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class CardFilterCondition : IFilterSorterCondition
    {
        public CardFilterCondition(CardFilterCond condition)
        {
            Condition = condition;
        }

        public CardFilterCond Condition { get; private set; }
    }
}
