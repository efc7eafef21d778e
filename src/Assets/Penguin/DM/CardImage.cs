using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// カードの絵 (カードとその段階)
    /// </summary>
    public class CardImage
    {
        public CardImage(int cardId, CardImageStep cardImageStep)
        {
            var cardMaster = CardMaster.Get(cardId);
            var cardImageMaster = CardImageMaster.Get(cardId, cardImageStep);
            CardId = cardId;
            CardImageStep = cardImageStep;
            IdolId = cardMaster.IdolId;
            Rarity = cardMaster.Rarity;
            LiveAttribute = cardMaster.LiveAttribute;
            if (cardImageMaster != null)
            {
                CardAssetPath = cardImageMaster.CardAssetPath;
                SmallCardAssetPath = cardImageMaster.CardSmallAssetPath;
                IdolAssetPath = cardImageMaster.IdolAssetPath;
                ThumbnailSmallAssetPath = cardImageMaster.ThumbnailSmallAssetPath;
                ThumbnailSmallBackgroundAssetPath = cardImageMaster.ThumbnailSmallBackgroundAssetPath;
            }
            var thumbnailLarge = CardImageThumbnailLargeMaster.Get(cardId, cardImageStep);
            ThumbnailLargeTrimInfo = thumbnailLarge == null ? null : new CardImageTrimInfo(thumbnailLarge);
        }

        public int CardId { get; private set; }
        public CardImageStep CardImageStep { get; private set; }
        public int IdolId { get; private set; }
        public CardRarity Rarity { get; private set; }
        public LiveAttribute LiveAttribute { get; private set; }
        public string CardAssetPath { get; private set; }
        public string SmallCardAssetPath { get; private set; }
        public string IdolAssetPath { get; private set; }
        public string ThumbnailSmallAssetPath { get; private set; }
        public string ThumbnailSmallBackgroundAssetPath { get; private set; }
        public CardImageTrimInfo ThumbnailLargeTrimInfo { get; private set; }
    }
}
