using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ソート条件の一群
    /// </summary>
    public class SorterGroup : IFilterSorterGroup
    {
        public SorterGroup(List<IFilterSorter> condList, SortOrder order)
        {
            CondList = condList;
            Order = order;
        }

        public IList<IFilterSorter> CondList { get; private set; }
        public SortOrder Order { get; private set; }
        public FilterSorterSelectType SelectType { get { return FilterSorterSelectType.Unique; } }

        /// <summary>
        /// 横に並ぶセルの数 (選択肢が多い群は 2 列)
        /// </summary>
        public int HorizontalCellCount { get { return CondList.Count > 4 ? 2 : 1; } }
    }
}
