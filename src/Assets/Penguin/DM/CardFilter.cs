using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ダイアログに並ぶ選択肢 (名前と選択状態)
    /// </summary>
    public class CardFilter : CardFilterCondition, IFilterSorter
    {
        public CardFilter(string name, CardFilterCond condition, bool isSelected)
            : base(condition)
        {
            Name = name;
            IsSelected = isSelected;
        }

        public string Name { get; private set; }
        public bool IsSelected { get; private set; }
    }
}
