using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ダイアログに並ぶ選択肢 (名前と選択状態)
    /// </summary>
    public class SorterInfo : SorterInfoCondition, IFilterSorter
    {
        public SorterInfo(string name, SortCond condition, bool isSelected)
            : base(condition)
        {
            Name = name;
            IsSelected = isSelected;
        }

        public string Name { get; private set; }
        public bool IsSelected { get; private set; }
    }
}
