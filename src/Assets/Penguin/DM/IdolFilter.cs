using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ダイアログに並ぶ選択肢 (名前と選択状態)
    /// </summary>
    public class IdolFilter : IdolFilterCondition, IFilterSorter
    {
        public IdolFilter(string name, int idolId, bool isSelected)
            : base(idolId)
        {
            Name = name;
            IsSelected = isSelected;
        }

        public string Name { get; private set; }
        public bool IsSelected { get; private set; }
    }
}
