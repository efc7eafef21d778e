using System.Collections.Generic;
using SelmeVel.Structure;

namespace Penguin.DM
{
    /// <summary>
    /// ガシャ一回分の引き方 (単発・10連など)
    /// </summary>
    public class Gacha
    {
        public Gacha(SelmeVel.Structure.Gacha gacha)
        {
            Id = gacha.Id;
            Name = gacha.Name;
            Title = gacha.Name;
            DrawCount = gacha.DrawCount;
            Cost = gacha.Cost;
            IsSuperRareConfirm = gacha.IsSuperRareConfirm;
            SelectIdolList = gacha.SelectIdolList;
            IsSelectIdolConfirm = gacha.SelectIdolList != null && gacha.SelectIdolList.Count > 0;
            GachaLimit = gacha.GachaLimit;
            GachaDiscount = gacha.GachaDiscount;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Title { get; private set; }
        public int DrawCount { get; private set; }
        public int Cost { get; private set; }
        public bool IsSuperRareConfirm { get; private set; }
        public bool IsSelectIdolConfirm { get; private set; }
        public List<SelmeVel.Structure.GachaSelectIdol> SelectIdolList { get; private set; }
        public GachaLimit GachaLimit { get; private set; }
        public GachaDiscount GachaDiscount { get; private set; }
    }
}
