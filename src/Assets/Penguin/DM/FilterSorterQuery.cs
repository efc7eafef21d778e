using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// フィルタ・ソートの条件
    /// </summary>
    public class FilterSorterQuery
    {
        public FilterSorterQuery(Dictionary<FilterCondType, IList<IFilterSorterCondition>> filters, IFilterSorterCondition sorter, SortOrder order)
        {
            Filters = filters;
            Sorter = sorter;
            Order = order;
        }

        public Dictionary<FilterCondType, IList<IFilterSorterCondition>> Filters { get; private set; }
        public IFilterSorterCondition Sorter { get; private set; }
        public SortOrder Order { get; private set; }
    }
}
