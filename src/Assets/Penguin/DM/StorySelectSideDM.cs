/*
 * Builds the view data for choosing side stories: idols flagged for unread stories, per-idol card
 * lists and per-card episode lists. Each builder matches CardMaster and StorySideMaster rows
 * against the user's owned cards and read stories. An owned card's StorySideNo is its count of
 * unlocked episodes, and read stories are the keys of UserStorySideById. The view classes compute
 * their flags once, in their constructors. The class also sets the local app-review flag and sends
 * the review answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public class StorySelectSideDM
    {
        public class SideStoryIdol
        {
            /// <summary>
            /// Unlocked episodes are summed as StorySideNo over the idol's owned cards and compared
            /// with how many of those cards' side-story rows are read; e.g. StorySideNo 2 and 1
            /// give 3, and 2 read rows make HasUnreadStory true.
            /// </summary>
            public SideStoryIdol(Idol idol, IEnumerable<SelmeVel.Structure.UserCardUnique> userCardUnique)
            {
                this.Idol = idol;

                var rows = StorySideMaster.Select($"WHERE card_id IN ({string.Join(",", userCardUnique.Select(row => row.CardMasterId.ToString()).ToArray())})");
                var cardNo = userCardUnique.Sum(row => row.StorySideNo);
                this.HasUnreadStory = cardNo > rows.ToList().Count(row => UserDM.UserStorySideById.ContainsKey(row.Id));
            }

            public Idol Idol { get; private set; }

            public bool HasUnreadStory { get; private set; }
        }

        public class SideStoryCard
        {
            /// <summary>
            /// s holds the StorySideMaster rows of this one card. The flags are set only for owned
            /// cards, so unowned ones keep IsCompleted and IsNew false; e.g. 3 episodes,
            /// StorySideNo 2 and 1 read give IsCompleted false and IsNew true.
            /// </summary>
            public SideStoryCard(CardMaster.Row c, IGrouping<int, StorySideMaster.Row> s)
            {
                var unlockStory = UserDM.UserStorySideById;
                this.CardId = c.Id;
                this.Total = s.Count();
                this.Title = c.Name;
                this.IdolId = c.IdolId;
                this.Owned = UserDM.UserCardUniqueByCardId.ContainsKey(this.CardId);

                this.CardImage = new CardThumbnailUnique(this.CardId);

                if (this.Owned)
                {
                    var cardUnique = UserDM.UserCardUniqueByCardId[this.CardId];
                    var count = s.Count(u => unlockStory.ContainsKey(u.Id));
                    var total = s.Count();
                    this.IsCompleted = cardUnique.StorySideNo == total;
                    this.IsNew = cardUnique.StorySideNo > count;
                }
            }

            public int CardId { get; private set; }

            public int Total { get; private set; }

            public string Title { get; private set; }

            public int IdolId { get; private set; }

            public CardThumbnailUnique CardImage { get; private set; }

            public bool IsCompleted { get; private set; }

            public bool IsNew { get; private set; }

            public bool Owned { get; private set; }
        }

        public class SideStoryEpisode
        {
            /// <summary>
            /// An episode is locked when its number exceeds the card's StorySideNo, so StorySideNo
            /// 2 unlocks episodes 1 and 2; IsNew marks only unlocked episodes not yet in
            /// UserStorySideById. The card must be in UserCardUniqueByCardId for the lookup.
            /// </summary>
            public SideStoryEpisode(StorySideMaster.Row s)
            {
                this.Id = s.Id;
                this.No = s.EpisodeNo;
                this.CardId = s.CardId;

                this.IsLocked = UserDM.UserCardUniqueByCardId[s.CardId].StorySideNo < s.EpisodeNo;
                this.IsNew = this.IsLocked ? false : !UserDM.UserStorySideById.ContainsKey(s.Id);
                this.Name = LocaleDM.GetText("story", "ui_View_Story_SideStoryEpisode_1", this.No);
            }

            public int Id { get; private set; }

            public int No { get; private set; }

            public int CardId { get; private set; }

            public bool IsNew { get; private set; }

            public bool IsLocked { get; private set; }

            public string Name { get; private set; }
        }

        /// <summary>
        /// Maps each idol id to its card ids as strings, then gives each IdolMaster row the owned
        /// unique cards whose key string is in that idol's list. cardDict[i.Id] needs every idol to
        /// have at least one card, and the lazy Where runs inside the SideStoryIdol constructor.
        /// </summary>
        public static List<SideStoryIdol> GetSideStoryIdolList()
        {
            var cardDict = new Dictionary<int, List<string>>();
            foreach (var card in CardMaster.Select())
            {
                if (cardDict.ContainsKey(card.IdolId))
                {
                    cardDict[card.IdolId].Add(card.Id.ToString());
                }
                else
                {
                    cardDict.Add(card.IdolId, new List<string>() { card.Id.ToString() });
                }
            }

            var sList = IdolMaster.Select().Select(i => new SideStoryIdol(
                     new Idol(i),
                     UserDM.UserCardUniqueByCardId.Where(d => cardDict[i.Id].Contains(d.Key.ToString())).Select(d => d.Value)));

            return sList.ToList();
        }

        public static SoundCueInfo GetIdolSelectSystemVoiceCueInfo(Idol idol)
        {
            return IdolVoiceDM.ChooseSoundCueInfo(VoiceScene.IdolThumbnailTap, idol.IdolId);
        }

        public static SoundCueInfo GetUnlockEffectCueInfo()
        {
            return SoundDM.GetCueInfo(SoundEvent.StoryContentUnlockEffect);
        }

        /// <summary>
        /// Takes the idol's cards released by the current server timestamp, highest rarity first,
        /// and inner-joins them with side-story rows grouped by card; cards without side stories
        /// drop out, and Join keeps the rarity order.
        /// </summary>
        public static List<SideStoryCard> GetSideStoryCardList(int idolId)
        {
            var rows = CardMaster.Select("WHERE idol_id = ? AND released_at <= ? ORDER BY rarity DESC", idolId, SelmeVel.Clock.Timestamp.Value).ToList();

            var sList = rows.Join(StorySideMaster.Select().GroupBy(s => s.CardId), c => c.Id, s => s.Key,
                (c, s) => new SideStoryCard(c, s));

            return sList.ToList();
        }

        public static List<SideStoryCard> GetSideStoryCardOwnedList(int idolId)
        {
            // Returns early when nothing is owned, so the id list below is never empty; unlike
            // GetSideStoryCardList, no release-time filter applies here.
            var cardIds = UserDM.UserCardUniqueByCardId.Select(s => s.Value.CardMasterId.ToString()).ToArray();

            if (cardIds.Count() == 0)
            {
                return new List<SideStoryCard>();
            }

            var cards = CardMaster.Select($"WHERE idol_id = ? AND id IN ({string.Join(",", cardIds)}) ORDER BY rarity DESC", idolId);

            var sList = cards.Join(StorySideMaster.Select().GroupBy(s => s.CardId), c => c.Id, s => s.Key,
                (c, s) => new SideStoryCard(c, s));

            return sList.ToList();
        }

        public static SideStoryCard GetSideStoryCard(int cardMasterId)
        {
            var c = CardMaster.Get(cardMasterId);
            // Grouping one card's rows yields at most one group, which becomes that card's episode
            // set.
            var s = StorySideMaster.Select("WHERE card_id = ?", cardMasterId).GroupBy(u => u.CardId);
            return new SideStoryCard(c, s.FirstOrDefault());
        }

        public static List<SideStoryEpisode> GetSideStoryEpisodeList(int cardId)
        {
            var rows = StorySideMaster.Select("WHERE card_id = ?", cardId);

            return rows.Select(s => new SideStoryEpisode(s)).ToList();
        }

        public static StorySideParam GetStorySideParam(SideStoryEpisode sideStoryEpisode)
        {
            return new StorySideParam(sideStoryEpisode.CardId, sideStoryEpisode.No);
        }

        /// <summary>
        /// Acts only while HasAppReviewed is unset and at least one side story has been read. It
        /// then sets the flag to 1, so it fires once, and passes a UserModel built from the current
        /// state to InfoTriggerCoreDM.
        /// </summary>
        public static void IsRequiredAppReview()
        {
            var isFC = false;
            if (SelmeVel.PeLocalStorage.HasAppReviewed == null)
            {
                if (UserDM.UserStorySideById.Count() >= 1)
                {
                    isFC = true;
                    SelmeVel.PeLocalStorage.HasAppReviewed = 1;

                    var userModel = new SelmeVel.Structure.UserModel(SelmeVel.State.Inst.UserModel);
                    InfoTriggerCoreDM.SetInfoTrigger(userModel);
                }
            }
        }

        /// <summary>
        /// Sends the review answer with the current platform; on response onSuccess receives the
        /// store URL, and a null onSuccess just sends.
        /// </summary>
        public static void LogAppReview(bool isReviewed, Action<string> onSuccess)
        {
            var platform = PlatformDM.GetPlatform();

            new SelmeVel.SVAPI.SendAppReview().Send(new SelmeVel.Structure.SendAppReviewRequest(isReviewed, platform), res =>
            {
               if (onSuccess != null)
               {
                   onSuccess(res.StoreURL);
               }
            });
        }
    }
}
