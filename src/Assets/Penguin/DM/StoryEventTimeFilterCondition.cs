using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class StoryEventTimeFilterCondition : IFilterSorterCondition
    {
        public StoryEventTimeFilterCondition(int year, StoryEventTimeFilterCond condition)
        {
            Year = year;
            Condition = condition;
        }

        public int Year { get; private set; }
        public StoryEventTimeFilterCond Condition { get; private set; }
    }
}
