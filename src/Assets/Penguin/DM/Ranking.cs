namespace Penguin.DM
{
    /// <summary>
    /// 順位 (圏外は null)
    /// </summary>
    public class Ranking
    {
        public Ranking(int? number)
        {
            Number = number;
        }

        public int? Number { get; private set; }
    }
}
