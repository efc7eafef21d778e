using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ダイアログに並ぶ選択肢 (名前と選択状態)
    /// </summary>
    public class StoryEventTimeFilter : StoryEventTimeFilterCondition, IFilterSorter
    {
        public StoryEventTimeFilter(string name, int year, StoryEventTimeFilterCond condition, bool isSelected)
            : base(year, condition)
        {
            Name = name;
            IsSelected = isSelected;
        }

        public string Name { get; private set; }
        public bool IsSelected { get; private set; }
    }
}
