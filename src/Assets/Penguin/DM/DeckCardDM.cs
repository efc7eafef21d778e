/*
 * Holds the deck-editing logic used by the card screens. It reads deck state from the locally held
 * user model, checks whether a slot may be emptied or the main deck saved, builds candidate lists
 * for a slot, and sends deck changes to the server. Every server call follows the same pattern:
 * send a request, write the returned UserModel back through UserModelDiffDM.UpdateUserModel, then
 * call the caller's callback, so callbacks see the updated local state. Deck ids are 1-based.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{

    public static class DeckCardDM
    {
        /// <summary>
        /// Fetched from LocaleDM on each access rather than cached.
        /// </summary>
        public static string ErrorTitle { get { return LocaleDM.GetText("card", "ui_View_Card_DialogItem_DeckNameChangeDialogItem_1"); } }

        public static SoundCueInfo GetSystemVoiceCueInfo()
        {
            // Chooses a voice cue for the deck scene based on the user's current favorite idol, so
            // the result can change when the favorite changes.
            return Penguin.DM.SelmeVelDM.IdolVoiceDM.ChooseSoundCueInfo(Penguin.DM.Dbapi.VoiceScene.DeckScene, SelmeVelDM.UserDM.FavoriteIdol.IdolId);
        }

        #region Deck の状態

        /// <summary>
        /// メインデッキか
        /// </summary>
        /// <param name="deck"></param>
        /// <returns></returns>	
        public static bool IsMainDeck(Deck deck)
        {
            // UserDeckId is nullable. A deck with no id compares unequal here and is reported as
            // not the main deck.
            return deck.UserDeckId == State.Inst.UserModel.UserStatus.MainDeckId;
        }

        /// <summary>
        /// メインデッキのIDを返します
        /// </summary>
        /// <returns></returns>	
        public static int GetMainDeckId()
        {
            return State.Inst.UserModel.UserStatus.MainDeckId;
        }

        #endregion Deck の状態

        #region デッキから外せるかどうか

        /// <summary>
        /// デッキからカードを外せるか
        /// </summary>
        /// <returns></returns>	
        public static bool CanReleaseDeckCard(DeckCard deckCard)
        {
            // Only the leader slot of the main deck is locked. Leader slots of other decks, and
            // all other slots of the main deck, can be emptied.
            return !(deckCard.UserDeckId == State.Inst.UserModel.UserStatus.MainDeckId
            			&& deckCard.UserDeckCardIndexId == Constant.DeckLeaderCardIndexId);
        }

        /// <summary>
        /// メインデッキを保存して良いか
        /// リーダーにカードを設定していないときは保存しないでおく。
        /// </summary>
        /// <returns></returns>	
        public static bool CanSaveMainDeck(Deck deck)
        {
            // First throws if the deck has no slot with the leader index, so the deck must carry
            // its full slot list. An empty leader slot has a null CardThumbnail, which blocks
            // saving.
            var card = deck.Cards.First(c => c.UserDeckCardIndexId == Constant.DeckLeaderCardIndexId);
            return card.CardThumbnail != null;
        }

        #endregion デッキから外せるかどうか

        #region デッキ名

        /// <summary>
        /// デッキ名に入力可能な文字か
        /// </summary>
        /// <param name="text"></param>
        /// <param name="insertIndex"></param>
        /// <param name="addedChar"></param>
        /// <returns></returns>
        public static char ValidateDeckName(string text, int insertIndex, char addedChar)
        {
            // text and insertIndex are unused. The result depends only on the typed character and
            // is whatever ValidateChar returns for it.
            return SelmeVelDM.StringValidateDM.ValidateChar(addedChar);
        }

        #endregion デッキ名

        #region サーバ更新系

        public static void SaveMainDeck(Deck deck, System.Action callback)
        {
            // .Value throws if the deck has no UserDeckId. Only a success handler is passed to
            // Send here.
            new SaveMainDeck().Send(new SaveMainDeckRequest(deck.UserDeckId.Value),
                                    (UserModelResponse res) =>
            {
                SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
                callback();
            });
        }

        public static void SaveDeckName(Deck deck, string name, System.Action callback, System.Action<IList<string>> error)
        {
            new SaveDeckName().Send(new SaveDeckNameRequest(deck.UserDeckId.Value, name), 
            							(UserModelResponse res) =>
            {
                SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
                callback();
            },
            (UserRecoverableExceptionResponse res) =>
            {
                // The server's ErrorKey is localized and wrapped in a one-item list to match the
                // IList<string> that the error callback takes.
                error(new List<string>() { LocaleDM.GetText(res.ErrorKey) });

            });
        }

        public static void SaveDeckCard(DeckCard deckCard, CardThumbnail card, System.Action callback)
        {
            // A null card clears the slot: userCardId and replaceIndex are then both sent as null.
            var userCardId = card == null ? (int?)null : card.UserCardId;
            // Looks for the chosen card in another slot of the same deck. For example, placing
            // card 42 into slot 1 while it sits in slot 3 sends replaceIndex 3. The slot being
            // edited is excluded, so choosing the card it already holds gives null.
            var replaceIndex = userCardId == null ? null :
                      SelmeVelDM.DeckDM.GetDeckByUserDeckId(deckCard.UserDeckId.Value).Cards.FirstOrDefault(c =>
                             c.CardThumbnail != null && c.CardThumbnail.UserCardId == userCardId.Value
                             && c.UserDeckCardIndexId != deckCard.UserDeckCardIndexId)?.UserDeckCardIndexId;
            new SaveDeckCard().Send(new SaveDeckCardRequest(deckCard.UserDeckId.Value, deckCard.UserDeckCardIndexId, userCardId, replaceIndex),
                                    (UserModelResponse res) =>
            {
                SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
                callback();
            });
        }

		public static IList<Deck> GetDecks()
		{
			// Deck ids run from 1 to MaxDeckNum inclusive, and each one is looked up in the local
			// model.
			return Enumerable.Range(1, Constant.MaxDeckNum).Select(SelmeVelDM.DeckDM.GetDeckByUserDeckId).ToList();
		}

        /// <summary>
        /// デッキを自動編成する
        /// </summary>
        /// <param name="index">自動編成を行うデッキインデックス</param>
        /// <param name="ability">スキル補正を行うスキル</param>
        /// <param name="attribute">属性補正を行う属性</param>
        /// <param name="onSuccess">成功時にコールバックになるDeck</param>
        public static void SaveAutoOrganizedDeck(int index, CardAbilityType? ability, LiveAttribute? attribute, System.Action<Deck> onSuccess)
        {
            // index is 0-based while deck ids are 1-based, hence index + 1 throughout. Only the
            // name is kept from the existing deck.
            string deckName = SelmeVelDM.DeckDM.GetDeckByUserDeckId(index + 1).Name;
            // Scores every owned card: TotalAbility, plus a percentage of the ability that matches
            // the requested type, plus a further percentage of that sum when the card's attribute
            // matches. For example, TotalAbility 1000, Ability1 300 and a bonus rate of 20 give
            // 1060, and an attribute rate of 10 then adds 106 for 1166. A null ability or
            // attribute adds nothing.
            List<int> sortedCardId = SelmeVelDM.UserDM.UserCardById.ToDictionary(c => c.Key, c =>
            {
                var status = SelmeVelDM.CardStatusDM.GetUserCardStatus(c.Key);
                var isAbility = status.TotalAbility;
                if (ability == CardAbilityType.Ability1)
                {
                    isAbility += status.Ability1 * Constant.AbilityMatchingBonusRate / 100;
                }
                else if (ability == CardAbilityType.Ability2)
                {
                    isAbility += status.Ability2 * Constant.AbilityMatchingBonusRate / 100;
                }
                else if (ability == CardAbilityType.Ability3)
                {
                    isAbility += status.Ability3 * Constant.AbilityMatchingBonusRate / 100;
                }
                LiveAttribute cardAttribute = CardMaster.Get(c.Value.CardMasterId).LiveAttribute;
                if (cardAttribute == attribute)
                {
                    // 属性ボーナス分加算
                    isAbility += isAbility * Constant.AttributeMatchingBonusRate / 100;
                }
                return isAbility;
            }).OrderByDescending(m => m.Value).Select(c => c.Key).Take(Constant.MaxDeckCardNum).ToList();
            // RecommendDeckOrder maps rank i to a slot index, so it needs at least as many entries
            // as cards taken. The local list is then reordered by slot.
            var deckCards = sortedCardId.Select((c, i) => new DeckCard(index + 1, Constant.RecommendDeckOrder[i], new CardThumbnail(c))).OrderBy(c => c.UserDeckCardIndexId).ToList();

            new SaveRecommendDeckCard().Send(new SaveRecommendDeckCardRequest(index + 1, sortedCardId), (UserModelResponse res) =>
            {
                SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
                // The Deck passed to onSuccess is built from the locally computed ranking, not
                // read back from the response.
                onSuccess(new Deck(index + 1, deckName, deckCards));
            });
        }

        #endregion サーバ更新系

        #region DeckCard置き換え関連

        /// <summary>
        /// カード選択画面で使う置き換わったデッキの取得
        /// </summary>
        /// <param name="selectedDeckCard"></param>
        /// <param name="replaceCard"></param>
        /// <returns></returns>
        public static CardSwapPreview GetCardSwapPreview(DeckCard selectedDeckCard, CardThumbnail replaceCard)
        {
            return new CardSwapPreview(selectedDeckCard, replaceCard);
        }

        public class DeckCardThumbnail : CardThumbnail
        {
            public DeckCardThumbnail(int userCardId)
                : this(userCardId, null)
            {
            }

            /// <summary>
            /// deckCard is the slot being edited. Its deck id goes to the base constructor, or null
            /// when there is no slot.
            /// </summary>
            public DeckCardThumbnail(int userCardId, DeckCard deckCard)
                : base(userCardId, deckCard == null ? null : deckCard.UserDeckId)
            {
                if (deckCard == null || deckCard.CardThumbnail == null)
                {
                    CompareUp = false;
                    CompareDown = false;
                    return;
                }

                var oldStatus = SelmeVelDM.CardStatusDM.GetUserCardStatus(deckCard.CardThumbnail.UserCardId);
                var newStatus = SelmeVelDM.CardStatusDM.GetUserCardStatus(userCardId);
                // Both flags compare the candidate with the card now in the slot. Both stay false
                // on equal TotalAbility.
                CompareUp = oldStatus.TotalAbility < newStatus.TotalAbility;
                CompareDown = oldStatus.TotalAbility > newStatus.TotalAbility;
            }

            public bool CompareUp { get; private set; }
            public bool CompareDown { get; private set; }
        }


        public static IList<DeckCardThumbnail> GetDeckCards(DeckCard deckCard, FilterSorterQuery query)
        {
            // 0 marks an empty slot here.
            var baseUserCardId = deckCard.CardThumbnail != null ? deckCard.CardThumbnail.UserCardId : 0;

            var userCardIds = UserDM.UserCardById.Keys.Where(id => id != baseUserCardId);

            // For the main deck with an empty slot, the leader card is also removed from the
            // candidates. If the slot already holds a card, the leader stays selectable.
            if (SelmeVelDM.UserDM.MainDeckId == deckCard.UserDeckId.Value && baseUserCardId == 0)
            {
                var leaderCardId = SelmeVelDM.DeckDM.GetDeckByUserDeckId(deckCard.UserDeckId.Value).LeaderThumbnail?.UserCardId ?? 0;
                if (leaderCardId != 0)
                {
                    userCardIds = userCardIds.Where(id => id != leaderCardId);
                }
            }

            // The Where filters run lazily and are evaluated only here. Each remaining id gets a
            // DeckCardThumbnail, which looks up card status to set its compare flags.
            return UserCardFilterSorterDM.FilterAndSortUserCardIds(userCardIds, query).Select(id => new DeckCardThumbnail(id, deckCard)).ToList();
        }


        #endregion DeckCard置き換え関連

        #region 
		
		/// <summary>
		/// メインデッキの保存失敗フォーマットを取得
		/// </summary>
		/// <returns></returns>
		public static string GetMessageSaveMainDeckError()
		{
			// Each of these getters reads the "card" locale table on every call.
			return LocaleDM.GetText("card", "ui_View_Card_DeckEdit_1");
		}

		/// <summary>
		/// メインデッキの保存失敗するかどうかをダイアログの表示用タイトルを取得
		/// </summary>
		/// <returns></returns>
		public static string GetMessageSaveMainDeckDialogTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_DeckEdit_3");
		}

		/// <summary>
		/// メインデッキの保存成功のフォーマットを取得
		/// </summary>
		/// <returns></returns>
		public static string GetMessageMainDeckSaved()
		{
			return LocaleDM.GetText("card", "ui_View_Card_DeckEdit_2");
		}

		/// <summary>
		/// メインデッキの保存成功するかどうかをダイアログの表示用タイトルを取得
		/// </summary>
		/// <returns></returns>
		public static string GetMessageMainDeckSavedDialogTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_DeckEdit_4");
		}
		

		#endregion
    }
}
