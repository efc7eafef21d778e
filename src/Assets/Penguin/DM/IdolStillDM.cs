/*
 * Builds the still-image gallery for one idol, or for every idol when the id is 0, and filters and
 * sorts it for display. GetAllStillList joins story sides to cards released by the current clock
 * time and keeps only stills whose story side has such a card. It marks each still owned when the
 * user has a record for its story side. GetFilterStillList then narrows that list by the acquired
 * filter and orders it by rarity or acquisition time. Each Still decides from ownership whether it
 * exposes asset paths or a hint naming the card and episode.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public class IdolStillDM
    {
        public IdolStillDM()
        {
        }

        public static string HintTitle
        {
            get { return LocaleDM.GetText("idol", "ui_View_Idol_IdolStill_3"); }
        }

        public static List<Still> GetAllStillList(int idolId)
        {
            var storySideMaster = StorySideMaster.Select(string.Empty);
            var cardMaster = CardMaster.Select(string.Format("WHERE released_at <= {0}", Clock.Timestamp.Value));
            // Maps each story side id to the rarity and idol of its released card. Story sides
            // whose card is unreleased or missing are absent, and their stills are dropped below.
            var sotryStideRarity =
                storySideMaster.Join(cardMaster, s => s.CardId, c => c.Id,
                                     (s, c) => new
                                     {
                                         StorySideId = s.Id,
                                         c.Rarity,
                                         c.IdolId
                                     }).ToDictionary(a => a.StorySideId);

            var idol = string.Format("WHERE idol_id = {0}", idolId);
            var allId = string.Empty;
            // An id of 0 selects stills of every idol, since the empty condition puts no WHERE
            // clause on the query.
            var pram = idolId == 0 ? allId : idol;

            return StillImageMaster.Select(pram)
                .Where(m => sotryStideRarity.ContainsKey(m.StorySideId)).Select(m => {
                var owned = UserDM.UserStorySideById.ContainsKey(m.StorySideId);
                // Acquisition time is the user's ReadAt for the story side, or 0 when the still is
                // not owned.
                var acquiredAt = owned ? UserDM.UserStorySideById[m.StorySideId].ReadAt : 0L;
                var rarity = sotryStideRarity[m.StorySideId].Rarity;
                var idolId1 = sotryStideRarity[m.StorySideId].IdolId;
                return new Still(m, owned, acquiredAt, idolId1, rarity);
            }).ToList();
        }

        /// <summary>
        /// Only a Card filter whose first condition is Acquired narrows the list; other filter
        /// types and conditions leave it unchanged.
        /// </summary>
        public static List<Still> GetFilterStillList(List<Still> stillList, FilterSorterQuery query)
        {
            foreach (var filterPair in query.Filters)
            {
                var filterCondType = filterPair.Key;
                var filters = filterPair.Value;

                switch (filterCondType)
                {
                case FilterCondType.Card:
                    var cardCondition = (CardFilterCondition)filters.First();

                    if (cardCondition.Condition == CardFilterCond.Acquired)
                    {
                        // Acquired
                        stillList = stillList.Where(a => a.Owned).ToList();
                    }
                    break;
                }
            }

            // Stillリストをソートする
            var sorterCondition = (SorterInfoCondition)query.Sorter;

            // Owned stills always come first, because true sorts above false in a descending
            // order. Within each group the chosen key orders them, and CardMasterId breaks ties.
            // Unowned stills all have AcquiredAt 0, so under the acquisition sort they fall back
            // to card order.
            if (query.Order == SortOrder.Desc)
            {
                if (sorterCondition.Condition == SortCond.Rarity)
                {
                    // Rarity Desc
                    stillList =
                        stillList.OrderByDescending(a => a.Owned)
                                           .ThenByDescending(a => a.Rarity)
                                           .ThenBy(a => a.CardMasterId).ToList();
                }
                else
                {
                    // Acquire Desc
                    stillList =
                        stillList.OrderByDescending(a => a.Owned)
                                           .ThenByDescending(a => a.AcquiredAt)
                                           .ThenBy(a => a.CardMasterId).ToList();
                }
            }
            else
            {
                if (sorterCondition.Condition == SortCond.Rarity)
                {
                    // Rarity Asc
                    stillList =
                        stillList.OrderByDescending(a => a.Owned)
                                           .ThenBy(a => a.Rarity)
                                           .ThenBy(a => a.CardMasterId).ToList();
                }
                else
                {
                    // Acquire Asc
                    stillList =
                        stillList.OrderByDescending(a => a.Owned)
                                           .ThenBy(a => a.AcquiredAt)
                                           .ThenBy(a => a.CardMasterId).ToList();
                }
            }

            return stillList;
        }

        public static float CalculateFreeAspectRatio(float width, float height)
        {
            return AspectDM.CalculateFreeAspectRatio(width, height);
        }

        public class Still
        {
            public Still(StillImageMaster.Row stillImageMaster,bool owned, long acquiredAt, int idolId, CardRarity rarity)
            {
                // Story side, card and idol are looked up again here to build the hint and
                // CardMasterId. First relies on the story side row existing, which holds for
                // stills that passed the join in GetAllStillList.
                var storySide = StorySideMaster.Select("WHERE id = ?", stillImageMaster.StorySideId).First();
                var card = CardMaster.Get(storySide.CardId);
                var idol = IdolMaster.Get(card.IdolId);

                CardMasterId = card.Id;
                Number = stillImageMaster.Number;
                Owned = owned;
                // AcquiredAt is forced to 0 for unowned stills, whatever value was passed in.
                AcquiredAt = Owned ? acquiredAt : 0;

                IdolId = idolId;
                Rarity = rarity;

                // Owned stills expose their image and thumbnail paths with no hint. Unowned ones
                // get empty paths and a hint naming the card and its episode number.
                if (Owned)
                {
                    Hint = string.Empty;
                    ImagePath = stillImageMaster.StillAssetPath;
                    ThumbnailPath = stillImageMaster.ThumbnailAssetPath;
                }
                else
                {
                    Hint = LocaleDM.GetText("idol", "ui_View_Idol_IdolStill_4",
                                            ItemDM.GetCardItemNameWithoutRarity(idol.Name, card.Name),
                                            storySide.EpisodeNo);
                    ImagePath = string.Empty;
                    ThumbnailPath = string.Empty;
                }
            }

            public int CardMasterId { get; private set; }

            public int Number { get; private set; }

            public bool Owned { get; private set; }

            public string Hint { get; private set; }

            public string ImagePath { get; private set; }

            public string ThumbnailPath { get; private set; }

            public long AcquiredAt { get; private set; }

            public int IdolId { get; private set; }

            public CardRarity Rarity { get; private set; }

            /// <summary>
            /// Prefixes the file name after the last '/' with "still:". For example, "a/b/c.png"
            /// gives "still:c.png", a path with no '/' is used whole, and an unowned still's empty
            /// path gives just "still:".
            /// </summary>
            public string PackageName
            {
                get
                {
                    var number = ImagePath.LastIndexOf('/');
                    return "still:" + ImagePath.Substring(number+1);
                }
            }
        }
    }
}
