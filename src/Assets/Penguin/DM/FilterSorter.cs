using System.Collections.Generic;

namespace Penguin.DM
{
    /// <summary>
    /// フィルタ・ソートダイアログの中身
    /// </summary>
    public class FilterSorter
    {
        public FilterSorter(List<FilterGroup> filterGroups, SorterGroup sorterGroup)
        {
            FilterGroups = filterGroups;
            SorterGroup = sorterGroup;
        }

        public List<FilterGroup> FilterGroups { get; private set; }
        public SorterGroup SorterGroup { get; private set; }
    }
}
