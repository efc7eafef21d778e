using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public interface IFilterSorterGroup
    {
        IList<IFilterSorter> CondList { get; }
        FilterSorterSelectType SelectType { get; }
        int HorizontalCellCount { get; }
    }
}
