/*
 * Builds the album screen's data from card master rows that have an album number and whose release
 * time is not after the current clock timestamp. GetCardMasters applies that cutoff and then
 * AlbumFilterSorterDM's filter and sort. The thumbnail list pairs each card with its step-1 image
 * and flags ownership, so it includes cards the user does not own. The full AlbumCard list keeps
 * only owned cards, because building an AlbumCard reads the user's unique-card record. The theme,
 * effect-path and text helpers return fixed values or localized strings for the album views.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel;

namespace Penguin.DM
{
    public static class AlbumDM
    {
        /// <summary>
        /// Takes a card master id, not an idol id: it looks up the card's IdolId and builds the
        /// idol theme from that.
        /// </summary>
        public static BackgroundTheme GetSystemBackgroundAssetTheme(int cardMasterId)
        {
            var idolId = CardMaster.Get(cardMasterId).IdolId;
            return new BackgroundTheme(idolId, true);
        }

        public static BackgroundTheme GetBackgroundImageAssetTheme()
        {
            return new BackgroundTheme();
        }

        public static string GetCardChangeEffectPath()
        {
            return "Effects/Card/Prefabs/08210200";
        }

        public static string GetDetailTitle()
        {
            return LocaleDM.GetText("album", "ui_View_Album_AlbumDetailDialogItem_1");
        }

        public static string GetDetailDescription()
        {
            return LocaleDM.GetText("album", "ui_View_Album_AlbumDetailDialogItem_2");
        }

        /// <summary>
        /// Only the thumbnail's CardMasterId is used. The AlbumCard constructor reads the user's
        /// unique-card entry by index, so this expects a card the user owns.
        /// </summary>
        public static AlbumCard GetAlbumCardById(AlbumCardThumbnail cardThumbnail)
        {
            var cardMaster = CardMaster.Get(cardThumbnail.CardMasterId);
            return new AlbumCard(cardMaster);
        }

        public static IList<AlbumCardThumbnail> GetAlbumCardThumbnailList(FilterSorterQuery query)
        {
            // An inner join on card id against step-1 image rows. A card with no step-1 image row
            // is dropped, and a card with several such rows appears once per row. Join keeps the
            // order of the outer sequence, so the filter and sort order is preserved. Ownership is
            // a ContainsKey test, so unowned cards still appear with Owned false.
            return GetCardMasters(query).Join(
                Penguin.DM.Dbapi.CardImageMaster.Select("WHERE step=?", Penguin.DM.Dbapi.CardImageStep.Step1),
                card => card.Id,
                cardImage => cardImage.CardId,
                (card, cardImage) => new AlbumCardThumbnail(card.Id, card.AlbumNo.Value, cardImage.ThumbnailSmallAssetPath, cardImage.ThumbnailSmallBackgroundAssetPath, Penguin.DM.SelmeVelDM.UserDM.UserCardUniqueByCardId.ContainsKey(card.Id))
            ).ToArray();
        }

        /// <summary>
        /// Owned cards only: cards missing from UserCardUniqueByCardId are removed before AlbumCard
        /// construction, which needs that entry.
        /// </summary>
        public static IList<AlbumCard> GetAlbumCardList(FilterSorterQuery query)
        {
            return GetCardMasters(query)
                .Where(card => Penguin.DM.SelmeVelDM.UserDM.UserCardUniqueByCardId.ContainsKey(card.Id))
                .Select(card => new AlbumCard(card))
                .ToArray();
        }

        /// <summary>
        /// Counts every released card that has an album number, ignoring filters and ownership. The
        /// WHERE text matches GetCardMasters, so this total agrees with an unfiltered album.
        /// </summary>
        public static int GetAllCardCount()
        {
            var query = string.Format("WHERE album_no IS NOT NULL AND released_at <= {0}", SelmeVel.Clock.Timestamp.Value);
            return CardMaster.Select(query).Count();
        }

        private static IEnumerable<CardMaster.Row> GetCardMasters(FilterSorterQuery query)
        {
            // The current clock timestamp is formatted straight into the SQL text. The album_no IS
            // NOT NULL condition is what lets callers read AlbumNo.Value without a null check.
            var sql = string.Format("WHERE album_no IS NOT NULL AND released_at <= {0}", SelmeVel.Clock.Timestamp.Value);
            var cardMasters = CardMaster.Select(sql);
            return Penguin.DM.SelmeVelDM.AlbumFilterSorterDM.FilterAndSortCardMaster(cardMasters, query);
        }

        /// <summary>
        /// Full detail view of one owned card, assembled from master tables plus the user's
        /// unique-card record for that card.
        /// </summary>
        public class AlbumCard
        {
            public AlbumCard(CardMaster.Row cardMaster)
            {
                CardMasterId      = cardMaster.Id;
                AlbumNo           = cardMaster.AlbumNo.Value;
                AlbumNoText       = LocaleDM.GetText("album", "album_album_no", AlbumNo);
                Name              = Penguin.DM.SelmeVelDM.ItemDM.GetCardItemNameWithoutRarity(IdolMaster.Get(cardMaster.IdolId).Name, cardMaster.Name);
                Rarity            = CardRaritySettingMaster.Get(cardMaster.Rarity).RarityText;
                Attribute         = cardMaster.LiveAttribute;
                AttributeName     = LiveAttributeSettingMaster.Get(cardMaster.LiveAttribute).AttributeName;
                DefaultImage      = new CardImage(cardMaster.Id, CardImageStep.Step1);
                // Follower skill text is always taken at skill level 1. It is null when the card
                // has no follower skill, and the same holds for the leader skill.
                SkillDetail       = (cardMaster.FollowerSkillId.HasValue ? CardFollowerSkillMaster.Get(cardMaster.FollowerSkillId.Value, 1).Description : null);
                LeaderSkillDetail = (cardMaster.LeaderSkillId.HasValue ? CardLeaderSkillMaster.Get(cardMaster.LeaderSkillId.Value).Description : null);

                // Read by index, not checked: the card must already be in the user's unique-card
                // map.
                var userCardUnique = Penguin.DM.SelmeVelDM.UserDM.UserCardUniqueByCardId[cardMaster.Id];
                LiveCount          = userCardUnique.LiveParticipationCount;
                Amount             = userCardUnique.AcquiredCount;
                // True only when the user's unlocked image step is exactly Step2. UnlockImage is
                // set only in that case and stays null otherwise.
                ShowAnotherShot    = Penguin.DM.SelmeVelDM.UserDM.UserCardUniqueByCardId[cardMaster.Id].UnlockedCardImageStep == CardImageStep.Step2;

                if (ShowAnotherShot)
                {
                    UnlockImage = new CardImage(cardMaster.Id, CardImageStep.Step2);
                }

                // Levels come back in ascending order, so Last() is the highest-level row, and its
                // abilities and level are shown as the card's maxed stats. At least one level row
                // must exist for the card.
                var cardLevelList = CardLevelMaster.Select("WHERE card_id = ? ORDER BY level", cardMaster.Id).ToArray();
                var maxLevel = cardLevelList.Last();
                Ability1 = maxLevel.Ability1;
                Ability2 = maxLevel.Ability2;
                Ability3 = maxLevel.Ability3;
                MaxLevel = maxLevel.Level;
                FirstAcquiredDate = LocaleDM.GetText("album", "album_first_acquired_date", Penguin.DM.SelmeVelDM.TimeDM.ToLocalTime(userCardUnique.FirstAcquiredAt));
            }

            public int           CardMasterId      { get; private set; }
            public int           AlbumNo           { get; private set; }
            public string        AlbumNoText       { get; private set; }
            public string        Name              { get; private set; }
            public string        Rarity            { get; private set; }
            public LiveAttribute Attribute         { get; private set; }
            public string        AttributeName     { get; private set; }
            public int           Ability1          { get; private set; }
            public int           Ability2          { get; private set; }
            public int           Ability3          { get; private set; }
            public CardImage     DefaultImage      { get; private set; }
            public CardImage     UnlockImage       { get; private set; }
            public bool          ShowAnotherShot   { get; private set; }
            public string        SkillDetail       { get; private set; }
            public string        LeaderSkillDetail { get; private set; }
            public int           LiveCount         { get; private set; }
            public int           Amount            { get; private set; }
            public int           MaxLevel          { get; private set; }
            public string        FirstAcquiredDate { get; private set; }
        }

        /// <summary>
        /// Lightweight grid entry. Rarity and attribute are fetched again from CardMaster by id
        /// rather than passed in.
        /// </summary>
        public class AlbumCardThumbnail
        {
            public AlbumCardThumbnail(int cardMasterId, int albumNo, string thumbnailAssetPath, string thumbnailBackgroundPath, bool owned)
            {
                CardMasterId = cardMasterId;
                // Stored as the localized album_no text filled with the number, not as the integer
                // itself.
                AlbumNo = LocaleDM.GetText("album", "album_album_no", albumNo);
                ThumbnailAssetPath = thumbnailAssetPath;
                Owned = owned;

                var card = CardMaster.Get(cardMasterId);
                Rarity = card.Rarity;
                Attribute = card.LiveAttribute;
                ThumbnailBackgroundAssetPath = thumbnailBackgroundPath;
            }

            public int CardMasterId { get; private set; }
            public CardRarity Rarity { get; private set; }
            public LiveAttribute Attribute { get; private set; }
            public string AlbumNo { get; private set; }
            public string ThumbnailAssetPath { get; private set; }
            public string ThumbnailBackgroundAssetPath { get; private set; }
            public bool Owned { get; private set; }
        }
    }
}
