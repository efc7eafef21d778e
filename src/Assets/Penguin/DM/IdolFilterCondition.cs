namespace Penguin.DM
{
    public class IdolFilterCondition : IFilterSorterCondition
    {
        public IdolFilterCondition(int idolId)
        {
            IdolId = idolId;
        }

        public int IdolId { get; private set; }
    }
}
