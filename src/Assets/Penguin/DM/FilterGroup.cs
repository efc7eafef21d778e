using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// フィルタの一群
    /// </summary>
    public class FilterGroup : IFilterSorterGroup
    {
        public FilterGroup(FilterCondType condType, List<IFilterSorter> condList, FilterSorterSelectType selectType)
        {
            CondType = condType;
            CondList = condList;
            SelectType = selectType;
        }

        public FilterCondType CondType { get; private set; }
        public IList<IFilterSorter> CondList { get; private set; }
        public FilterSorterSelectType SelectType { get; private set; }

        /// <summary>
        /// 横に並ぶセルの数 (選択肢が多い群は 2 列)
        /// </summary>
        public int HorizontalCellCount { get { return CondList.Count > 4 ? 2 : 1; } }
    }
}
