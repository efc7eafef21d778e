/*
 * Builds a card thumbnail from the local user card data without any network request. It picks the
 * image step the user has unlocked for the card and reads rarity and live attribute from the card
 * master.
 */
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
    /// <summary>
    /// 個別カードサムネイル
    /// </summary>
    /// <remarks>
    /// ユーザデータから計算する為、通信が発生しない
    /// </remarks>
    public class CardThumbnailUnique : ICardThumbnail, ICard {
        public CardThumbnailUnique(int cardId) {
            this.CardId = cardId;
            // When the user holds no unique record for this card, the image falls back to Step1
            // instead of failing on the dictionary lookup.
            bool exist = UserDM.UserCardUniqueByCardId.ContainsKey(cardId);
            if (exist) {
                UserCardUnique ucu = UserDM.UserCardUniqueByCardId[cardId];
                this.Image = new CardImage(cardId, ucu.UnlockedCardImageStep);
            } else {
                this.Image = new CardImage(cardId, CardImageStep.Step1);
            }
            // The master lookup runs whether or not the card is owned, so rarity and attribute are
            // set for unowned cards too.
            var cardMaster = CardMaster.Get(this.CardId);
            this.Rarity = cardMaster.Rarity;
            this.Attribute = cardMaster.LiveAttribute;
        }

        public int CardId {
            get;
            private set;
        }

        public CardRarity Rarity {
            get;
            private set;
        }

        /// <summary>
        /// ライブ属性
        /// </summary>
        public LiveAttribute Attribute {
            get;
            private set;
        }

        public CardImage Image {
            get; private set;
        }
    }
}
