namespace Penguin.DM
{
    /// <summary>
    /// 画面用のガシャ (サーバーの Gacha から作る)
    /// </summary>
    public class Gacha
    {
        public Gacha(SelmeVel.Structure.Gacha gacha)
        {
            Id = gacha.Id;
            Name = gacha.Name;
            DrawCount = gacha.DrawCount;
            Cost = gacha.Cost;
            IsSuperRareConfirm = gacha.IsSuperRareConfirm;
            IsSelectIdolConfirm = gacha.SelectIdolList != null && gacha.SelectIdolList.Count > 0;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int DrawCount { get; private set; }
        public int Cost { get; private set; }
        public bool IsSuperRareConfirm { get; private set; }
        public bool IsSelectIdolConfirm { get; private set; }
    }
}
