/*
 * Snapshots the outcome of a finished live for the result screen. It combines three inputs: the
 * user model captured before the live, the performance state of the play, and the finish-live
 * response. The constructor takes the previous best score and combo for the played difficulty from
 * the before model, copies the play's figures, and picks the card to display starting from the
 * deck's leader. It also compares the before model with the global State.Inst.UserModel to find
 * cards that reached max level for the first time, so that global model should already hold the
 * post-live data when the constructor runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Dbapi = Penguin.DM.Dbapi;

namespace SelmeVel
{
    public class LiveResultState
    {
        public int LiveId { get; private set; }

        public Penguin.DM.Dbapi.LiveDifficulty LiveDifficulty { get; private set; }

        public Penguin.DM.Dbapi.LiveCategory LiveCategory { get; private set; }

        public int UserLevelBeforeLive { get; private set; }

        public int UserExpBeforeLive { get; private set; }

        /// <summary>
        /// Previous best score for this live difficulty in the played category; it is 0 when the
        /// user had no record for it before this play.
        /// </summary>
        public int BeforeHighScore { get; private set; }

        public int BeforeMaxCombo { get; private set; }

        public int Score { get; private set; }

        public Dictionary<Dbapi.LiveScoreRank, int> ScoreConditionMap { get; private set; }

        public Dbapi.LiveScoreRank Rank { get; private set; }

        public int MaxCombo { get; private set; }

        public bool IsFullCombo { get; private set; }

        /// <summary>
        /// Holds the same dictionary instance as the performance state and, unlike the other
        /// properties, can be replaced from outside.
        /// </summary>
        public Dictionary<Dbapi.LiveScoreUpType, int> TapScoreUpResult { get; set; }

        public Structure.Reward Reward { get; private set; }

        /// <summary>
        /// These refer to the before model's own dictionaries, not copies, so they keep the
        /// pre-live state only while that model is left unchanged.
        /// </summary>
        public Dictionary<int, Structure.UserCard> BeforeUserCardById { get; private set; }

        public Dictionary<int, Structure.UserIdol> BeforeUserIdolByIdolId { get; private set; }

        public Deck SelectedDeck { get; private set; }

        public bool IsAuto { get; private set; }

        public LiveSupporterSelectDM.LiveSupporter LiveSupporter { get; private set; }

        public bool LiveSupporterCanFriendRequest { get; private set; }

        public int BoostMagnification { get; private set; }

        public int ResultCardId { get; private set; }

        public Penguin.DM.Dbapi.CardImageStep ResultCardImageStep { get; private set; }

        /// <summary>
        /// Card ids whose max-level count went from missing or 0 to exactly 1 during this live.
        /// </summary>
        public List<int> LevelMaxCardList { get; private set; }

        public LiveResultState(Structure.UserModel beforeUserModel, LivePerformanceState livePerformanceState, Structure.FinishLiveResponse res)
        {
            // Master row for the played live and difficulty; its Id is the key into the
            // per-category user records below.
            Dbapi.LiveDifficultyMaster.Row liveDifficultyRow = Dbapi.LiveDifficultyMaster.Get(livePerformanceState.LiveId, livePerformanceState.LiveDifficulty);
            int beforeHighScore = 0;
            int beforeMaxCombo = 0;
            // Each category keeps its own record dictionary. A missing key leaves both previous
            // values at 0, so a first clear shows 0 as the old high score.
            switch (livePerformanceState.LiveCategory)
            {
                case Penguin.DM.Dbapi.LiveCategory.Permanent:
                    if (beforeUserModel.UserLiveDifficultyPermanentById.ContainsKey(liveDifficultyRow.Id))
                    {
                        beforeHighScore = beforeUserModel.UserLiveDifficultyPermanentById[liveDifficultyRow.Id].MaxScore;
                        beforeMaxCombo = beforeUserModel.UserLiveDifficultyPermanentById[liveDifficultyRow.Id].MaxCombo;
                    }
                    break;
                case Penguin.DM.Dbapi.LiveCategory.Campaign:
                    if (beforeUserModel.UserLiveDifficultyCampaignById.ContainsKey(liveDifficultyRow.Id))
                    {
                        beforeHighScore = beforeUserModel.UserLiveDifficultyCampaignById[liveDifficultyRow.Id].MaxScore;
                        beforeMaxCombo = beforeUserModel.UserLiveDifficultyCampaignById[liveDifficultyRow.Id].MaxCombo;
                    }
                    break;
                case Penguin.DM.Dbapi.LiveCategory.EventMarathon:
                    if (beforeUserModel.UserLiveDifficultyEventMarathonById.ContainsKey(liveDifficultyRow.Id))
                    {
                        beforeHighScore = beforeUserModel.UserLiveDifficultyEventMarathonById[liveDifficultyRow.Id].MaxScore;
                        beforeMaxCombo = beforeUserModel.UserLiveDifficultyEventMarathonById[liveDifficultyRow.Id].MaxCombo;
                    }
                    break;
                default:
                    // Any category other than these three aborts construction with
                    // NotImplementedException.
                    throw new NotImplementedException();
            }

            this.LiveId = livePerformanceState.LiveId;
            this.LiveDifficulty = livePerformanceState.LiveDifficulty;
            this.LiveCategory = livePerformanceState.LiveCategory;
            this.UserLevelBeforeLive = beforeUserModel.UserStatus.Level;
            this.UserExpBeforeLive = beforeUserModel.UserStatus.Exp;
            this.BeforeHighScore = beforeHighScore;
            this.BeforeMaxCombo = beforeMaxCombo;
            this.Score = livePerformanceState.Score;
            this.Rank = livePerformanceState.Rank;
            this.MaxCombo = livePerformanceState.MaxCombo;
            this.IsFullCombo = livePerformanceState.IsFullCombo;
            this.TapScoreUpResult = livePerformanceState.TapScoreUpResult;
            this.SelectedDeck = livePerformanceState.SelectedDeck;
            this.IsAuto = livePerformanceState.IsAuto;
            LiveSupporter = livePerformanceState.LiveSupporter;
            this.SelectedDeck = livePerformanceState.SelectedDeck;
            this.Reward = res.Reward;
            LiveSupporterCanFriendRequest = res.CanFriendRequest;
            BoostMagnification = livePerformanceState.BoostMagnification;
            this.BeforeUserCardById = beforeUserModel.UserCardById;
            this.BeforeUserIdolByIdolId = beforeUserModel.UserIdolByIdolId;

            // 結果画面に表示するカードはリーダーカード
            var deckCardThumbnails = SelectedDeck.Cards.Where(c => c.UserDeckCardIndexId == Dbapi.Constant.DeckLeaderCardIndexId).First();
            // The leader lookup above throws InvalidOperationException if no deck card is at the
            // leader index. When the leader has no thumbnail, a random card with one is used
            // instead; if no card has a thumbnail, Next(0) returns 0 and indexing the empty list
            // throws ArgumentOutOfRangeException.
            if (deckCardThumbnails.CardThumbnail == null)
            {
                // nullのやつは除いて、ランダムに選ぶ
                List<DeckCard> cardThumbs = SelectedDeck.Cards.Where(row => row.CardThumbnail != null).ToList();
                // The upper bound is exclusive, so with 3 candidates rndValue is 0, 1 or 2.
                int rndValue = new System.Random().Next(cardThumbs.Count);
                deckCardThumbnails = cardThumbs[rndValue];
            }

            // 初回最大絆レベル獲得が無いかどうか検索
            List<int> levelMaxCardList = new List<int>();

            // Walks the post-live global model. For example, a card now at MaxLevelCount 1 that
            // was at 0 or missing before is added, while a card already at 1 before, or now at 2,
            // is not.
            foreach (var card in State.Inst.UserModel.UserCardUniqueByCardId)
            {
                // 最大レベル数が1ならば対象
                if (card.Value.MaxLevelCount == 1)
                {
                    // 結果画面の前にユーザーカードユニークに無かったカードか最大レベル数が0の場合は追加
                    if (beforeUserModel.UserCardUniqueByCardId.ContainsKey(card.Key) == false ||
                       beforeUserModel.UserCardUniqueByCardId[card.Key].MaxLevelCount == 0)
                    {
                        levelMaxCardList.Add(card.Key);
                    }
                }
            }
            this.LevelMaxCardList = levelMaxCardList;

            // Read last so the fallback above has already replaced a leader that had no thumbnail.
            this.ResultCardId = deckCardThumbnails.CardThumbnail.CardId;
            this.ResultCardImageStep = deckCardThumbnails.CardThumbnail.Image.CardImageStep;
        }
    }
}
