using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// カードサムネイル (所持カード、またはマスターのみのカード)
    /// </summary>
    public class CardThumbnail : ICardThumbnail, ICard
    {
        public CardThumbnail(int userCardId)
            : this(userCardId, (int?)null)
        {
        }

        public CardThumbnail(int userCardId, int? userDeckId)
        {
            var userCard = UserDM.UserCardById[userCardId];
            UserCardId = userCardId;
            Level = userCard.Level;
            SkillLevel = userCard.SkillLevel;
            IsLocked = userCard.IsLock;
            InDeck = userDeckId.HasValue ? DeckDM.DeckContains(userCardId, userDeckId.Value) : DeckDM.DeckContains(userCardId);
            Setup(CardMaster.Get(userCard.CardMasterId), userCard.Grade, userCard.CurrentCardImageStep);
        }

        public CardThumbnail(int userCardId, int cardId)
        {
            UserCardId = userCardId;
            Level = 1;
            SkillLevel = 1;
            Setup(CardMaster.Get(cardId), 1, CardImageStep.Step1);
        }

        public CardThumbnail(CardMaster.Row cardMaster, int grade)
        {
            Level = 1;
            SkillLevel = 1;
            Setup(cardMaster, grade, CardImageStep.Step1);
        }

        private void Setup(CardMaster.Row cardMaster, int grade, CardImageStep cardImageStep)
        {
            CardId = cardMaster.Id;
            IdolId = cardMaster.IdolId;
            Rarity = cardMaster.Rarity;
            Attribute = cardMaster.LiveAttribute;
            Image = new CardImage(cardMaster.Id, cardImageStep);
            Grade = grade;
            IsMaxGrade = Rarity != CardRarity.Normal && grade == CardRaritySettingMaster.Get(Rarity).MaxGrade;
        }

        public int UserCardId { get; private set; }
        public int CardId { get; private set; }
        public int IdolId { get; private set; }
        public CardRarity Rarity { get; private set; }
        public LiveAttribute Attribute { get; private set; }
        public int Level { get; private set; }
        public int SkillLevel { get; private set; }
        public int Grade { get; private set; }
        public bool IsMaxGrade { get; private set; }
        public bool IsLocked { get; private set; }
        public bool InDeck { get; private set; }
        public CardImage Image { get; private set; }
    }
}
