using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// カード画像をサムネイルに切り抜く位置・拡大率・回転 (マスターの値は 10000 倍の整数)
    /// </summary>
    public class CardImageTrimInfo
    {
        public CardImageTrimInfo(CardImageThumbnailLargeMaster.Row row)
        {
            PositionX = row.OffsetXToFixRate / 10000f;
            PositionY = row.OffsetYToFixRate / 10000f;
            Scale = row.ScaleToFixRate / 10000f;
            Rotate = row.DegreeToFixRate / 10000f;
        }

        public float PositionX { get; private set; }
        public float PositionY { get; private set; }
        public float Scale { get; private set; }
        public float Rotate { get; private set; }
    }
}
