/*
 * Supplies the support-player choices for a live. FetchLiveSupporters requests supporters from the
 * server, wraps each in LiveSupporter and sorts them for display. FilterLiveSupporters narrows an
 * already fetched list by idol conditions, and two getters return the screen's localized title and
 * message. A LiveSupporter takes its idol, attribute, rarity, leader skill and theme colour from
 * card master data keyed by the leader card id; the parameterless form uses the user's favorite
 * idol's UltraRare card instead. Returned lists end with a null entry that stands for choosing no
 * supporter, so consumers must accept null items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Penguin.DM
{
    public class LiveSupporterSelectDM
    {
        /// <summary>
        /// ライブのサポーターを取得
        /// </summary>
        /// <param name="callback"></param>
        public static void FetchLiveSupporters(LiveSelectDM.LiveIdentifer liveIdentifier, Action<IList<LiveSupporter>> callback)
        {
            // Until the tutorial main play is cleared, no request is sent.
            if(!SelmeVelDM.UserDM.IsTutorialMainPlayClear)
            {
                // The callback is invoked synchronously with only the favorite-idol placeholder
                // and the null "no supporter" entry.
                callback(new List<LiveSupporter>(){ new LiveSupporter() ,null});
                return;
            }

            SelmeVel.SVAPI.FetchLiveSupporters api = new SelmeVel.SVAPI.FetchLiveSupporters();
            api.Send(res =>
            {
                // With no callback the response is dropped, although the request has already been
                // sent.
                if (callback == null)
                {
                    return;
                }

                // Builds an attribute order that starts with the live's own attribute; for an
                // Attribute3 live the order is 3, 2, 1, so Attribute3 supporters get index 0 and
                // sort first. The else branch covers Attribute1 and any other value.
                List<Dbapi.LiveAttribute> attributePriority;
                if (liveIdentifier.Live.Attribute == Dbapi.LiveAttribute.Attribute2)
                {
                    attributePriority = new List<Dbapi.LiveAttribute>() {
                        Dbapi.LiveAttribute.Attribute2,
                        Dbapi.LiveAttribute.Attribute1,
                        Dbapi.LiveAttribute.Attribute3
                    };
                }
                else if (liveIdentifier.Live.Attribute == Dbapi.LiveAttribute.Attribute3)
                {
                    attributePriority = new List<Dbapi.LiveAttribute>() {
                        Dbapi.LiveAttribute.Attribute3,
                        Dbapi.LiveAttribute.Attribute2,
                        Dbapi.LiveAttribute.Attribute1
                    };
                }
                else
                {
                    attributePriority = new List<Dbapi.LiveAttribute>() {
                        Dbapi.LiveAttribute.Attribute1,
                        Dbapi.LiveAttribute.Attribute2,
                        Dbapi.LiveAttribute.Attribute3
                    };
                }
                // Friends come first (true sorts above false when descending), then attribute
                // priority, then higher rarity. LINQ ordering is stable, so ties keep the server's
                // order. For example, in an Attribute2 live a friend's Attribute1 card still comes
                // before a non-friend's Attribute2 card.
                var supporters = res.Supporters
                                    .Select(l =>
                                    {
                                        return new LiveSupporter(l);
                                    })
                                    .OrderByDescending(l => { return l.IsFriend; })  // フレンドを先頭に持ってくる
                                    .ThenBy(l => { return attributePriority.IndexOf(l.LiveAttribute); })  // 属性
                                    .ThenByDescending(l => { return l.Rarity; })  // レア度
                                    .ToList();
                // Appended after sorting so the "no supporter" entry always ends up last.
                supporters.Add(null);  // サポーターを設定しないものを末に追加
                // UI側は先頭から表示するためソートする
                callback(supporters);
            });
        }

        /// <summary>
        /// Filters are composed lazily over the unfiltered list, and only Idol conditions are
        /// applied; every other filter type is ignored. Each Idol entry narrows the result of the
        /// one before it.
        /// </summary>
        public static IList<LiveSupporter> FilterLiveSupporters(LiveSelectDM.LiveIdentifer liveIdentifier, Penguin.DM.FilterSorterQuery query, IList<LiveSupporter> noFilterSupporters)
        {
            IEnumerable<LiveSupporter> liveSupporters = noFilterSupporters.AsEnumerable();

            foreach (var filterCondition in query.Filters)
            {
                if (filterCondition.Key == Dbapi.FilterCondType.Idol)
                {
                    liveSupporters = FilterByIdol(liveSupporters, filterCondition.Value.Cast<IdolFilterCondition>());
                }
                //単体Live挑戦サポーター選択画面で『アクティビティを完了する』条件は仕様として絞り込みしない
            }
            // ToList runs the composed query here, so each filter is evaluated exactly once.
            var resultLiveSupporters = liveSupporters.ToList();
            resultLiveSupporters.Add(null);// サポーターを設定しないものを末に追加
            return resultLiveSupporters;
        }

        public static string GetSuppoterSelectTitle()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSupporterSelect_1");
        }

        public static string GetSuppoterSelectMessage()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSupporterSelect_2");
        }

        private static IEnumerable<DM.LiveSupporterSelectDM.LiveSupporter> FilterByIdol(IEnumerable<DM.LiveSupporterSelectDM.LiveSupporter> liveSupporter, IEnumerable<DM.IdolFilterCondition> conditions)
        {
            // Drops null entries, then inner-joins supporters on LeaderIdolId = IdolId, keeping
            // those whose leader idol matches any condition. Join keeps the outer sequence's
            // order, so the earlier sort survives; two conditions for the same idol would yield
            // that supporter twice.
            return (from supporter in liveSupporter where supporter != null select supporter).Join(conditions, supporter => supporter.LeaderIdolId, condition => condition.IdolId, (supporter, condition) => supporter);
        }

        public class LiveSupporter : IUserBasic
        {
            /// <summary>
            /// Builds the placeholder shown when no supporter is chosen: UserId 0, level 1, last
            /// login from the current clock, and the favorite idol's first UltraRare card as the
            /// thumbnail. First throws InvalidOperationException if no such card row exists.
            /// </summary>
            public LiveSupporter()
            {
                UserId = 0;
                Name = LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSupporterSelect_5");//noneにするので固定値
                Level = 1;
                LastLogin = SelmeVelDM.TimeDM.ConvertToLastLoginString(SelmeVel.Clock.Timestamp.Value);
                var favoriteIdol = DM.Dbapi.CardMaster.Select("Where idol_id = ? and rarity = ?", SelmeVelDM.UserDM.FavoriteIdolId, DM.Dbapi.CardRarity.UltraRare).First();
                LeaderCardThumbnail = new CardThumbnailLite(favoriteIdol.Id, 1, Dbapi.CardImageStep.Step1, 1); //なし表示用なので初期値
                // Leader skill text comes from the card's LeaderSkillId, with a fixed localized
                // text when the card has none; the other constructor uses the same rule.
                var cardSkill = Dbapi.CardMaster.Get(LeaderCardThumbnail.CardId).LeaderSkillId;
                if (cardSkill != null)
                {
                    LeaderSkill = Dbapi.CardLeaderSkillMaster.Get(cardSkill.Value).Description;
                }
                else
                {
                    LeaderSkill = LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSupporterSelect_4");
                }
                IsFriend = false;
                LeaderIdolId = favoriteIdol.IdolId;
                LiveAttribute = favoriteIdol.LiveAttribute;
                Rarity = favoriteIdol.Rarity;
                LeaderThemeColor = new RGBA(Dbapi.IdolMaster.Get(favoriteIdol.IdolId).ThemeColor);
                LeaderLoveLevel = 1;//なし表示なので初期値
            }

            /// <summary>
            /// Wraps a server supporter record. Only identity, level, last-played time, the leader
            /// card's display values and love level come from the server; the idol, attribute,
            /// rarity, skill and theme colour are all resolved from CardMaster by the leader card
            /// id.
            /// </summary>
            public LiveSupporter(SelmeVel.Structure.LiveSupporter liveSupporter)
            {
                UserId = liveSupporter.UserId;
                Name = liveSupporter.Name;
                Level = liveSupporter.Level;
                // The raw LastPlayedAt value is turned into a display string here, so LastLogin is
                // text rather than a timestamp.
                LastLogin = SelmeVelDM.TimeDM.ConvertToLastLoginString(liveSupporter.LastPlayedAt);
                LeaderCardThumbnail = new CardThumbnailLite(liveSupporter.MainDeckLeaderCardId, liveSupporter.MainDeckLeaderCardLevel, liveSupporter.MainDeckLeaderCardImageStep, liveSupporter.MainDeckLeaderCardGrade);
                var cardSkill = Dbapi.CardMaster.Get(LeaderCardThumbnail.CardId).LeaderSkillId;
                if (cardSkill != null)
                {
                    LeaderSkill = Dbapi.CardLeaderSkillMaster.Get(cardSkill.Value).Description;
                }
                else
                {
                    LeaderSkill = LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSupporterSelect_4");
                }

                IsFriend = liveSupporter.IsFriend;
                LeaderIdolId = Dbapi.CardMaster.Get(LeaderCardThumbnail.CardId).IdolId;
                LiveAttribute = Dbapi.CardMaster.Get(LeaderCardThumbnail.CardId).LiveAttribute;
                Rarity = Dbapi.CardMaster.Get(LeaderCardThumbnail.CardId).Rarity;
                LeaderThemeColor = new RGBA(Dbapi.IdolMaster.Get(Dbapi.CardMaster.Get(LeaderCardThumbnail.CardId).IdolId).ThemeColor);
                LeaderLoveLevel = liveSupporter.MainDeckLeaderCardIdolLoveLevel;
            }

            public int UserId { get; private set; }

            public string Name { get; private set; }

            public int Level { get; private set; }

            public string LastLogin { get; private set; }

            /// <summary>
            /// リーダーのカードサムネイル
            /// </summary>
            public CardThumbnailLite LeaderCardThumbnail { get; private set; }

            /// <summary>
            /// リーダーのアイドルID
            /// </summary>
            public int LeaderIdolId { get; private set; }

            /// <summary>
            /// リーダースキル説明文
            /// </summary>
            public string LeaderSkill { get; private set; }

            /// <summary>
            /// フレンドか
            /// </summary>
            public bool IsFriend { get; private set; }

            /// <summary>
            /// 属性
            /// </summary>
            public Dbapi.LiveAttribute LiveAttribute { get; private set; }

            /// <summary>
            /// レアリティ
            /// </summary>
            public Dbapi.CardRarity Rarity { get; private set; }

            /// <summary>
            /// リーダーのアイドルの色テーマ
            /// </summary>
            public RGBA LeaderThemeColor { get; private set; }

            /// <summary>
            /// リーダーの絆Lv
            /// </summary>
            public int LeaderLoveLevel { get; private set; }


        }


    }
}
