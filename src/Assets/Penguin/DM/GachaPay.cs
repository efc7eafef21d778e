using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// ガシャの支払い (有償・無償コイン、ガシャポイント) とその表示名
    /// </summary>
    public class GachaPay
    {
        public GachaPay(SelmeVel.Structure.GachaPay gachaPay)
        {
            PayType = gachaPay.PayType;
            PayId = gachaPay.PayId;
            var item = PayType == PayType.GachaPoint
                ? ItemDM.ToIItem(ItemType.GachaPoint, PayId, null, 0)
                : ItemDM.ToIItem(ItemType.SnsCoin, null, null, 0);
            Name = item.Name;
            IconAssetPath = item.ThumbnailAssetPath;
            var inlineImage = item as IInlineImage;
            IconTag = inlineImage == null ? string.Empty : inlineImage.InlineImageTag;
        }

        public PayType PayType { get; private set; }
        public int? PayId { get; private set; }
        public string Name { get; private set; }
        public string IconTag { get; private set; }
        public string IconAssetPath { get; private set; }
    }
}
