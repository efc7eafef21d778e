/*
 * Builds the display data for the gacha screens from the gacha group list cached in
 * State.Inst.GachaGroupList, and sends the list and draw requests that refresh that cache.
 * FetchGachaList fills the cache, and the Get helpers read it, so they rely on a successful fetch
 * having run first; several of them look a group up with First, which throws when the Id is
 * absent. Draw sends the ids of every cached group with the request. On success it applies the
 * returned user model, patches the drawn gacha in the cache and reports which cards are new. The
 * nested classes compute their text, costs, balloons and drawability once in the constructor and
 * expose them through read-only properties.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
    /// <summary>
    /// Holds no fields of its own: all state it reads or writes lives in State.Inst and UserDM, so
    /// the same call can give different results after a fetch or a draw.
    /// </summary>
    public static class GachaTopDM
    {
        /// <summary>
        /// ガシャ トップ用の背景パスを返します
        /// </summary>
        /// <returns>背景パス</returns>
        public static string GetBackgroundImagePath()
        {
            // The same fixed path is returned for every group; no gacha data is consulted.
            return "Textures/Background/UI/ui_bg_0001_12";
        }

        /// <summary>
        /// ガシャ一覧取得
        /// </summary>
        /// <param name="onSuccess">成功時の処理</param>
        /// <param name="onUpdateAssets">アセット更新時の処理</param>
        public static void FetchGachaList(Action onSuccess, Action onUpdateAssets)
        {
            var fetch = new SelmeVel.SVAPI.FetchGachaList();
            // Send is given only a success callback here, so this method adds no failure handling
            // of its own.
            fetch.Send(res =>
            {
                // The asset database check runs before anything is stored. When the database is
                // not the latest, onUpdateAssets runs instead, neither the user model nor the
                // cached list is touched, and onSuccess does not fire.
                if (!MasterData.IsLatestAssetDb)
                {
                    onUpdateAssets();
                    return;
                }
                UserModelDiffDM.UpdateUserModel(res.UserModel);

                // Clears the home screen's new-gacha flag, then replaces the whole cached group
                // list; every lookup in this class reads that list.
                State.Inst.HomeState.IsNewGacha = false;
                State.Inst.GachaGroupList          = res.GachaGroupList;

                // onSuccess runs only after the cache has been replaced, so callers can call
                // GetGachaList inside it.
                onSuccess();
            });
        }

        /// <summary>
        /// ガシャ一覧を取得します
        /// </summary>
        public static List<GachaGroup> GetGachaList()
        {
            // Wraps each cached structure in a new GachaGroup on every call, so callers get fresh
            // wrapper objects. An empty cached list gives an empty result.
            return State.Inst.GachaGroupList.Select(f => new GachaGroup(f)).ToList();
        }

        /// <summary>
        /// ガシャを支払いに使っている場合のアイテムの所持数を返します
        /// </summary>
        public static GachaPayAmount GetGachaPayAmount(GachaPay gachaPay)
        {
            // The amount is read from UserDM at call time. See GachaPayAmount for how each PayType
            // is counted and for the exception thrown on other types.
            return new GachaPayAmount(gachaPay);
        }

        /// <summary>
        /// ガシャグループの有効期限が切れているかを返します
        /// </summary>
        public static bool IsGachaExpired(GachaGroup gachaGroup)
        {
            // A group whose Id is no longer in the cached list counts as expired. Otherwise the
            // group is expired once the remaining time to EndAt is zero or negative, so a group
            // that ends exactly now is already expired.
            if (State.Inst.GachaGroupList.Any(m => m.Id == gachaGroup.Id))
                return TimeDM.GetRemainingTime(gachaGroup.EndAt) <= TimeSpan.Zero;
            return true;
        }

        /// <summary>
        /// Sends a draw request for one gacha. On success it updates the user state, then hands the
        /// caller the group, a wrapper for the refreshed gacha (or null) and the result cards. On
        /// failure it passes onFailure a localized title and the text localized from the server's
        /// error key.
        /// </summary>
        public static void Draw(
            GachaGroup gachaGroup,
            Gacha gacha,
            GachaSelectIdol selectIdol,
            Action<GachaGroup, Gacha, List<GachaResultDM.GachaResultCard>> onSuccess,
            Action<string, string> onFailure)
        {
            var gachaDraw = new SelmeVel.SVAPI.GachaDraw();
            // The request carries the ids of all cached groups, not only the drawn group's id.
            // selectIdol?.Id passes null when no idol was chosen.
            var req = new GachaDrawRequest(
                gacha.Id,
                State.Inst.GachaGroupList.Select(m => m.Id).ToList(),
                selectIdol?.Id);
            gachaDraw.Send(
                req,
                res =>
                {
                    // Builds a UserModel from the current one before the response is applied, and
                    // passes it to SetInfoTrigger as the prior state.
                    var before = new UserModel(State.Inst.UserModel);
                    // These are the card ids held before the response is applied. After
                    // UpdateUserModel, the Except query yields the ids absent from this set. It is
                    // deferred, so it is evaluated inside each card's isNew check. Example:
                    // holding cards 1 and 2 and drawing 2 and 5 leaves keys 1, 2 and 5, so only
                    // card 5 is new; a second copy of card 5 in the same draw is also marked new.
                    IEnumerable<int> newCardIds = UserDM.UserCardUniqueByCardId.Keys;
                    UserModelDiffDM.UpdateUserModel(res.UserModel);
                    InfoTriggerCoreDM.SetInfoTrigger(before);
                    newCardIds = UserDM.UserCardUniqueByCardId.Keys.Except(newCardIds);
                    // When the server returns ActiveGacha, it replaces the matching entry inside
                    // the cached group, found by the group's Id and the gacha's Id. Later
                    // GetGachaDraw calls then build from the returned data. Both entries are
                    // expected to still be in the cache.
                    if (res.ActiveGacha != null)
                    {
                        var i = State.Inst.GachaGroupList.FindIndex(m => m.Id == gachaGroup.Id);
                        var j = State.Inst.GachaGroupList[i].GachaList.FindIndex(g => g.Id == gacha.Id);

                        State.Inst.GachaGroupList[i].GachaList[j] = res.ActiveGacha;
                    }
                    // onSuccess may be null; the result list is built only when a callback is set.
                    if (onSuccess != null)
                    {
                        // Result cards keep the server's order. Only the last card is flagged
                        // special, and only for a gacha with IsSuperRareConfirm; for example, a
                        // ten-card draw flags index 9. The gacha argument is null when the
                        // response had no ActiveGacha.
                        onSuccess(
                            gachaGroup,
                            res.ActiveGacha != null ? new Gacha(res.ActiveGacha) : null,
                            res
                                .CardList
                                .Select(f => new { resultCard = f, cardId = f.CardId })
                                .Select((f, i) => new GachaResultDM.GachaResultCard(
                                    resultCard: f.resultCard,
                                    isNew: newCardIds.Any(c => c == f.cardId),
                                    isSpecial: gacha.IsSuperRareConfirm && i == res.CardList.Count - 1))
                                .ToList());
                    }
                },
                res => onFailure(LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_8"),
                                 LocaleDM.GetText(res.ErrorKey)));
        }

        /// <summary>
        /// Returns an empty string for groups without a time limit; otherwise TimeDM formats the
        /// text from EndAt.
        /// </summary>
        public static string FormatRemainingTimeText(GachaGroup gachaGroup)
        {
            if (!gachaGroup.IsTimeLimited)
                return string.Empty;

            return TimeDM.ConvertToGachaRemainingTimeString(gachaGroup.EndAt);
        }

        public static string GachaErrorTitle()
        {
            return LocaleDM.GetText("gacha", "ui_View_Gacha_GachaTop_1");
        }

        public static string GetGachaExpiredMessage()
        {
            return LocaleDM.GetText("gacha", "m_gacha_expired_message");
        }

        /// <summary>
        /// ガシャ タブ関係の DM です
        /// </summary>
        public class GachaTab
        {
            /// <summary>
            /// Copies the tab images and name from the group's GachaVisual, plus the new-arrival
            /// flag. GachaVisual is dereferenced, so it must be set.
            /// </summary>
            public GachaTab(SelmeVel.Structure.GachaGroup gachaGroup)
            {
                Name         = gachaGroup.GachaVisual.Name;
                TabOnImageAssetPath  = gachaGroup.GachaVisual.TabOnImageAssetPath;
                TabOffImageAssetPath = gachaGroup.GachaVisual.TabOffImageAssetPath;
                IsNewArrival = gachaGroup.IsNewArrival;
            }

            public string Name { get; private set; }
            public string TabOnImageAssetPath { get; private set; }
            public string TabOffImageAssetPath { get; private set; }
            public bool IsNewArrival { get; private set; }
        }

        public static GachaTab GetGachaTab(GachaGroup gachaGroup)
        {
            // Looks the group up again by Id in the cache so the tab reflects the latest fetch.
            // First throws InvalidOperationException when the Id is missing.
            return new GachaTab(State.Inst.GachaGroupList.First(i => i.Id == gachaGroup.Id));
        }

        /// <summary>
        /// ガシャドロップ関係の DM です
        /// </summary>
        public class GachaDrop
        {
            /// <summary>
            /// Builds the drop-rate page for one group. The parts are the rarities (highest first),
            /// the titles, the lottery rules, a rate line per rarity, a limitation block built line
            /// by line, and the total card count. RarityList is set first because the rate text and
            /// the card count are both derived from it. The title dictionary keeps only gachas with
            /// a discount, a limit, super rare confirmation or an idol list, and ToDictionary
            /// throws if two share an Id.
            /// </summary>
            public GachaDrop(SelmeVel.Structure.GachaGroup gachaGroup)
            {
                // レアリティ一覧
                RarityList = gachaGroup.GachaRarityList.Select(m => new GachaRarity(gachaGroup, m))
                                       .OrderByDescending(m => m.Rarity)
                                       .ToList();

                // ガシャ名称一覧
                var gachaTitleList = gachaGroup.GachaList
                                               .Where(i => i.GachaDiscount != null || i.GachaLimit != null || i.IsSuperRareConfirm || i.SelectIdolList != null)
                                               .Select(i => new Gacha(i))
                                               .ToDictionary(i => i.Id);

                Title    = LocaleDM.GetText("gacha", "m_gacha_card_drop_list");
                GachaName = gachaGroup.GachaVisual.Name;

                // 抽選ルール
                LotteryRuleTitle = LocaleDM.GetText("gacha", "m_gacha_lottery_rule");
                LotteryRuleDescription = LocaleDM.GetText("gacha", "m_gacha_lottery_rule_description");

                // レアリティ排出確率
                RarityRateTitle       = LocaleDM.GetText("gacha", "m_gacha_rarity_rate");
                // Each rarity adds one localized line plus a newline, and TrimEnd removes the
                // final newline. Two rarities give two lines with no trailing break; with no
                // rarities the text is empty.
                RarityRateDescription = RarityList.Aggregate(string.Empty, (m, n) => m + LocaleDM.GetText("gacha", "m_gacha_rarity_rate_description", n.RarityName, n.RarityRate) + "\n").TrimEnd();

                LimitationTitle = LocaleDM.GetText("gacha", "m_gacha_limitation");
                LimitationDescription = string.Empty;

                // EndLimit is divided by 60, 60 and 24 using integer division to give whole days.
                // For example, 172800 gives 2, and 100000 gives 1 because the remainder is
                // dropped.
                if (gachaGroup.EndLimit.HasValue)
                {
                    // 制限 時間
                    LimitationDescription += LocaleDM.GetText("gacha", "m_gacha_limitation_time_description", gachaGroup.EndLimit.HasValue && gachaGroup.EndLimit.Value != 0 ? gachaGroup.EndLimit.Value / 60 / 60 / 24 : 0) + "\n";
                }

                // Only the first gacha with a paid discount (Cost above 0) is described; Cost 0
                // discounts are skipped here. OnlyOne picks the one-time text and any other
                // DiscountType picks the per-day text. The title lookup succeeds because
                // discounted gachas are always in the title dictionary.
                if (gachaGroup.GachaList.Any(i => i.GachaDiscount != null && i.GachaDiscount.Cost > 0))
                {
                    var gacha = gachaGroup.GachaList.First(i => i.GachaDiscount != null && i.GachaDiscount.Cost > 0);
                    LimitationDescription += LocaleDM.GetText("gacha", gacha.GachaDiscount.DiscountType == GachaDiscountType.OnlyOne ? "m_gacha_limitation_discount_only_one_description"
                                                                                                                : "m_gacha_limitation_discount_per_day_description", gachaTitleList[gacha.Id].Title) + "\n";
                }
                // Only the first limited gacha is described. PerDay picks the daily text and any
                // other LimitType picks the total text. Both show the configured Count, not the
                // remaining count.
                if (gachaGroup.GachaList.Any(i => i.GachaLimit != null))
                {
                    var gacha = gachaGroup.GachaList.First(i => i.GachaLimit != null);
                    LimitationDescription += LocaleDM.GetText("gacha", gacha.GachaLimit.LimitType == GachaLimitType.PerDay ? "m_gacha_limitation_limit_per_day_description"
                                                                                                            : "m_gacha_limitation_limit_per_total_description", gachaTitleList[gacha.Id].Title, gacha.GachaLimit.Count) + "\n";
                }

                if (gachaGroup.GachaPay.PayType == PayType.BillingSnsCoin) LimitationDescription += "\n";

                // Strips the trailing newline left by the last appended line; when no limitation
                // applied, the description stays empty.
                LimitationDescription = LimitationDescription.TrimEnd();

                // ラインナップ一覧
                CardListTitle = LocaleDM.GetText("gacha", "m_gacha_card_list_all", RarityList.Sum(m => m.CardList.Count));
            }

            public string Title { get; private set; }
            public string GachaName { get; private set; }
            public string LotteryRuleTitle { get; private set; }                    // 抽選ルール：見出し
            public string LotteryRuleDescription { get; private set; }              // 抽選ルール：説明
            public string RarityRateTitle { get; private set; }                     // レアリティ排出確率：見出し
            public string RarityRateDescription { get; private set; }               // レアリティ排出確率：説明
            public string LimitationTitle { get; private set; }                     // ガシャ制限：見出し
            public string LimitationDescription { get; private set; }               // ガシャ制限：説明
            public string CardListTitle { get; private set; }                       // ラインナップ：見出し

            /// <summary>
            /// Sorted by Rarity descending; each entry carries its own sorted card list.
            /// </summary>
            public List<GachaRarity> RarityList { get; private set; }
        }

        public static GachaDrop GetGachaDrop(GachaGroup gachaGroup)
        {
            // Same Id lookup as GetGachaTab, so a missing group throws.
            return new GachaDrop(State.Inst.GachaGroupList.First(i => i.Id == gachaGroup.Id));
        }

        /// <summary>
        /// ガシャドロー関係の DM です
        /// </summary>
        public class GachaDraw
        {
            /// <summary>
            /// isDailyReset is true when the date, shifted by AppDateOffsetSecs, has changed since
            /// UserDM.LastGachaFetchedAt. The constructor, the balloons and the drawability check
            /// all use it to treat per-day discounts and limits as already reset.
            /// </summary>
            public GachaDraw(SelmeVel.Structure.Gacha gacha, GachaPay gachaPay)
            {
                var isDailyReset = TimeDM.HasChangedDate(UserDM.LastGachaFetchedAt, Constant.AppDateOffsetSecs);

                Id           = gacha.Id;
                Name         = gacha.Name;
                Cost         = gacha.Cost;
                if (gacha.GachaDiscount != null)
                {
                    // The discounted cost applies when the server marks the discount enabled. It
                    // also applies to a PerDay discount once the date has rolled over since the
                    // last fetch. Example: Cost 300 and a PerDay discount Cost of 150 with
                    // IsEnabled false still give 150 when isDailyReset is true.
                    if (gacha.GachaDiscount.IsEnabled
                        || (gacha.GachaDiscount.DiscountType == GachaDiscountType.PerDay && isDailyReset))
                    {
                        Cost = gacha.GachaDiscount.Cost;
                    }
                }

                // Uses the effective Cost computed above, so it must come after the discount step.
                Description   = LocaleDM.GetText("gacha", "m_gacha_draw_description", gacha.DrawCount, gachaPay.IconTag, Cost);
                // Starts empty so BalloonList is non-null even when the tutorial is not cleared
                // and SetBalloonList never runs.
                BalloonList   = new List<GachaBalloon>();

                // ポップアップ
                if (UserDM.IsTutorialMainPlayClear)
                    SetBalloonList(gacha, gachaPay, isDailyReset);

                // Gacha が有効か判定する
                IsDrawable = CalcIsDrawable(gacha, gachaPay, isDailyReset);
            }

            /// <summary>
            /// Collects every balloon that applies, then sorts them by type. An exhausted limit
            /// returns early with only the End balloon, so no other balloon shows beside it.
            /// </summary>
            private void SetBalloonList(SelmeVel.Structure.Gacha gacha, GachaPay gachaPay, bool isDailyReset)
            {
                // 表示条件は 残日数無し＞無料一度切り＞限定英知＞制限＞割引 の順
                if (gacha.GachaLimit != null)
                {
                    // After a date change the full Count replaces the cached RemainingCount, for
                    // any LimitType. Example: Count 1 and RemainingCount 0 give the End balloon on
                    // the same day and no End balloon after the reset.
                    var remainingCount = isDailyReset ? gacha.GachaLimit.Count : gacha.GachaLimit.RemainingCount;
                    if (remainingCount <= 0)
                    {
                        // 終了
                        BalloonList.Add(new GachaBalloon(GachaBalloonType.End, LocaleDM.GetText("gacha", "m_gacha_draw_balloon_end")));
                        return;
                    }
                }

                // The free one-time balloon needs an enabled discount with Cost 0; DiscountType is
                // not checked.
                if (gacha.GachaDiscount != null && gacha.GachaDiscount.IsEnabled && gacha.GachaDiscount.Cost == 0)
                {
                    // 一度きりの無料
                    BalloonList.Add(new GachaBalloon(GachaBalloonType.FreeOnlyOne, LocaleDM.GetText("gacha", "m_gacha_draw_balloon_free_only_one")));
                }

                if (gacha.IsSuperRareConfirm)
                {
                    // 限定英知
                    BalloonList.Add(new GachaBalloon(GachaBalloonType.OptionalRarity, LocaleDM.GetText("gacha", "m_gacha_draw_balloon_optional_rarity")));
                }

                if (gacha.GachaLimit != null)
                {
                    // PerDay shows the configured Count; any other type shows RemainingCount.
                    if (gacha.GachaLimit.LimitType == GachaLimitType.PerDay)
                    {
                        // 一日n回
                        BalloonList.Add(new GachaBalloon(GachaBalloonType.LimitPerDay, LocaleDM.GetText("gacha", "m_gacha_draw_balloon_limit_per_day", gacha.GachaLimit.Count)));
                    }
                    else
                    {
                        // 残りn回
                        BalloonList.Add(new GachaBalloon(GachaBalloonType.LimitPerTotal, LocaleDM.GetText("gacha", "m_gacha_draw_balloon_limit_per_total", gacha.GachaLimit.RemainingCount)));
                    }
                }

                if (gacha.GachaDiscount != null)
                {
                    // The one-time balloon appears only while the discount is enabled and paid, so
                    // a free discount does not also get this balloon. The per-day balloon also
                    // appears after a date change while the server still reports it disabled,
                    // matching the cost rule in the constructor.
                    if (gacha.GachaDiscount.DiscountType == GachaDiscountType.OnlyOne)
                    {
                        // 一度だけn石
                        if (gacha.GachaDiscount.IsEnabled && gacha.GachaDiscount.Cost > 0)
                        {
                            BalloonList.Add(new GachaBalloon(GachaBalloonType.DiscountOnlyOne, LocaleDM.GetText("gacha", "m_gacha_draw_balloon_discount_only_one", gachaPay.IconTag, gacha.Cost, gacha.GachaDiscount.Cost)));
                        }
                    }
                    else
                    {
                        // 一日n石
                        if (gacha.GachaDiscount.IsEnabled || isDailyReset)
                            BalloonList.Add(new GachaBalloon(GachaBalloonType.DiscountPerDay, LocaleDM.GetText("gacha", "m_gacha_draw_balloon_discount_per_day", gachaPay.IconTag, gacha.Cost, gacha.GachaDiscount.Cost)));
                    }
                }

                // OrderBy sorts by GachaBalloonType's underlying values and is stable, so the
                // display order comes from the enum rather than from the insertion order above.
                BalloonList = BalloonList.OrderBy(m => m.BalloonType).ToList();
            }

            /// <summary>
            /// Returns false in three cases: an exhausted limit (except PerDay after a date
            /// change), an idol list with no active idol, or a GachaPoint payment with no point
            /// entry or a zero total. It does not compare the cost with the balance;
            /// ValidateGachaPayAmount does that separately.
            /// </summary>
            private static bool CalcIsDrawable(SelmeVel.Structure.Gacha gacha, GachaPay gachaPay, bool isDailyReset)
            {
                // 回数
                if (gacha.GachaLimit != null && gacha.GachaLimit.RemainingCount == 0)
                {
                    // 上限に達した
                    // 1日ガシャで 1日1回制限のものは
                    // 上限に達して場合でも日次値は 1なので
                    // クライアント側で DailyReset の認識も追加
                    if (gacha.GachaLimit.LimitType != GachaLimitType.PerDay || !isDailyReset)
                    {
                        return false;
                    }
                }

                // 限定アイドルが全て非活性化状態
                if (gacha.SelectIdolList != null &&
                    !gacha.SelectIdolList.Any(i => i.IsActive))
                {
                    // An empty SelectIdolList also ends here, because Any is false. A null list
                    // means there is no idol selection, and the check is skipped.
                    return false;
                }

                // For GachaPoint payments PayId must have a value, because .Value is read
                // unconditionally.
                if (gachaPay.PayType == PayType.GachaPoint)
                {
                    // 交換ポイントの有無
                    if (State.Inst.UserModel.UserGachaPointById.ContainsKey(gachaPay.PayId.Value))
                    {
                        var gachaPoint = State.Inst.UserModel.UserGachaPointById[gachaPay.PayId.Value];

                        // 所持数計算
                        var amount = gachaPoint.FreeAmount + gachaPoint.AppleAmount + gachaPoint.GoogleAmount;
                        // The total is the free, Apple and Google amounts added together. For
                        // example, 0, 0 and 5 give 5, which is drawable, while all zeros block the
                        // draw.
                        if (amount == 0)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // もともと交換ポイントが存在しない
                        return false;
                    }
                }

                return true;
            }

            public int Id { get; private set; }
            public string Name { get; private set; }
            public string Description { get; private set; }
            /// <summary>
            /// The effective cost after any discount. ValidateGachaPayAmount and GachaDrawConfirm
            /// read this value rather than the gacha's list price.
            /// </summary>
            public int Cost { get; private set; }
            public List<GachaBalloon> BalloonList { get; private set; }
            public bool IsDrawable { get; private set; }
        }

        public static GachaDraw GetGachaDraw(GachaGroup gachaGroup, Gacha gacha)
        {
            // Takes the gacha from the cache rather than from the passed wrapper, so the
            // ActiveGacha patched in by Draw is used; the payment settings come from the passed
            // group.
            return new GachaDraw(
                    State.Inst.GachaGroupList.First(i => i.Id == gachaGroup.Id).GachaList.First(m => m.Id == gacha.Id),
                    gachaGroup.GachaPay);
        }

        /// <summary>
        /// Pairs a balloon kind with its localized text; the kind alone decides the sort order in
        /// SetBalloonList.
        /// </summary>
        public class GachaBalloon
        {
            public GachaBalloon(GachaBalloonType balloonType, string text)
            {
                this.BalloonType = balloonType;
                this.Text = text;
            }
            public GachaBalloonType BalloonType { get; private set; }
            public string Text { get; private set; }
        }

        public class GachaPayAmountShortage
        {
            /// <summary>
            /// BillingSnsCoin and SnsCoin shortages offer the shop; any other pay type does not.
            /// The billing text receives the icon tag three times, the shortage and the current
            /// amount.
            /// </summary>
            public GachaPayAmountShortage(GachaPay gachaPay, int payAmount, int shortage)
            {
                switch (gachaPay.PayType)
                {
                    case PayType.BillingSnsCoin:
                        Title = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_1");
                        Description = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_2", gachaPay.IconTag, gachaPay.IconTag, shortage, gachaPay.IconTag, payAmount);
                        ForwardToShop = true;
                        break;
                    case PayType.SnsCoin:
                        Title = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_3");
                        Description = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_4", gachaPay.IconTag, shortage);
                        ForwardToShop = true;
                        break;
                    default:
                        Title = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_5");
                        Description = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawButton_6", gachaPay.IconTag, shortage);
                        ForwardToShop = false;
                        break;
                }
            }

            public string Title { get; private set; }
            public string Description { get; private set; }
            public bool ForwardToShop { get; private set; }
        }
        public static GachaPayAmountShortage ValidateGachaPayAmount(GachaGroup gachaGroup, GachaDraw gachaDraw)
        {
            // Returns null when the balance covers the effective cost, so an exact match passes.
            // Otherwise it reports the gap: Cost 300 with 250 held gives a shortage of 50 and a
            // payAmount of 250. Unsupported pay types throw inside GachaPayAmount.
            var gachaPayAmount = GetGachaPayAmount(gachaGroup.GachaPay).Amount;
            if (gachaDraw.Cost <= gachaPayAmount)
                return null;
            return new GachaPayAmountShortage(gachaGroup.GachaPay, gachaPayAmount, gachaDraw.Cost - gachaPayAmount);
        }

        /// <summary>
        /// ガシャ アイドル選択確認ポップアップ
        /// </summary>
        public class GachaSelectIdolConfirm
        {
            public GachaSelectIdolConfirm(SelmeVel.Structure.Gacha gacha)
            {
                Title       = LocaleDM.GetText("gacha", "m_gacha_select_idol_confirm");
                // The first description text is used for gachas with super rare confirmation, the
                // second for the rest.
                Description = gacha.IsSuperRareConfirm ? LocaleDM.GetText("gacha", "m_gacha_select_idol_confirm_description") :
                                                       LocaleDM.GetText("gacha", "m_gacha_select_idol_confirm_description_2");

                // Keeps IdolMaster's display_priority order and filters to idols in the gacha's
                // SelectIdolList, which must be non-null. Each idol takes the IsActive flag from
                // the first list entry with its IdolId.
                IdolList    = IdolMaster.Select("ORDER BY display_priority")
                                        .Where(i => gacha.SelectIdolList.Select(m => m.IdolId).Contains(i.Id))
                                        .Select(i => new GachaSelectIdol(i, gacha.SelectIdolList.First(m => m.IdolId == i.Id).IsActive))
                                        .ToList();
            }

            public string Title { get; private set; }
            public string Description { get; private set; }
            public List<GachaSelectIdol> IdolList { get; private set; }
        }

        public static GachaSelectIdolConfirm GetGachaSelectIdolConfirm(GachaGroup gachaGroup, Gacha gacha)
        {
            // Reads the gacha from the cache by group and gacha Id; First throws when either is
            // missing.
            return new GachaSelectIdolConfirm(State.Inst.GachaGroupList.First(i => i.Id == gachaGroup.Id).GachaList.First(m => m.Id == gacha.Id));
        }

        /// <summary>
        /// ガシャドロー確認ポップアップ
        /// </summary>
        public class GachaDrawConfirm
        {
            /// <summary>
            /// WarningText and IdolSelectInfo start null and are built by appending, so they stay
            /// null when no branch adds text. BeforeAfterText and BeforeAfterDetailText are set
            /// only inside the pay-type branches.
            /// </summary>
            public GachaDrawConfirm(GachaGroup gachaGroup, Gacha gacha, GachaDraw gachaDraw, GachaSelectIdol selectIdol)
            {
                var cost = gachaDraw.Cost;

                Title = gachaGroup.Title;
                Description = LocaleDM.GetText("gacha", "m_gacha_confirm_description", gachaGroup.GachaPay.IconTag, gachaGroup.GachaPay.Name, cost, ItemDM.GetItemUnit(gachaGroup.GachaPay.PayType), gacha.DrawCount);

                // アイドル指定
                if (selectIdol != null)
                {
                    // The chosen idol is shown with the ultra rare rarity label taken from the
                    // card text table.
                    IdolSelectInfo += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_18", selectIdol.Name, LocaleDM.GetText("card", "m_card_rarity_setting_ultra_rare"));
                }

                // 残り limit 回表記が関わるため先に評価
                if (gacha.GachaLimit != null)
                {
                    // PerDay and PerTotal each add their own line; any other LimitType adds
                    // nothing.
                    if (gacha.GachaLimit.LimitType == GachaLimitType.PerDay)
                    {
                        // 1日 n回まで
                        WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_16");
                    }
                    else if (gacha.GachaLimit.LimitType == GachaLimitType.PerTotal)
                    {
                        // あと n回
                        WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_17", gacha.GachaLimit.RemainingCount);
                    }
                }

                // Only discounts the server marks enabled add a warning here, unlike GachaDraw,
                // which also treats a PerDay discount as active after a date change.
                if (gacha.GachaDiscount != null && gacha.GachaDiscount.IsEnabled)
                {
                    if (gacha.GachaDiscount.DiscountType == GachaDiscountType.PerDay)
                    {
                        // 本日1回まで割引
                        WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_21");
                    }
                    else if (gacha.GachaDiscount.DiscountType == GachaDiscountType.OnlyOne)
                    {
                        // 1度きり無料
                        if (gacha.GachaDiscount.Cost == 0)
                        {
                            WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_19");
                        }
                        // 1度きり割引
                        else
                        {
                            WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_20");
                        }
                    }
                }

                if (gachaGroup.GachaPay.PayType == PayType.SnsCoin)
                {
                    // 使用後所持数計算（無償分から先に消費）
                    var billings = UserDM.BillingSnsCoin;
                    var frees = UserDM.FreeSnsCoin;
                    // Free coins are spent before billed ones. Example: billed 100, free 30, cost
                    // 50: free is below the cost, so billed becomes 100 minus 20, which is 80, and
                    // free becomes 0. With free 0 the whole cost comes from billed coins; with
                    // free 60 only free drops, to 10.
                    if (frees == 0)
                    {
                        billings -= cost;
                    }
                    else if (frees >= cost)
                    {
                        frees -= cost;
                    }
                    else
                    {
                        billings -= cost - frees;
                        frees = 0;
                    }

                    // テキスト作る
                    if (cost != 0)
                        WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_2");
                    // Warns when the drawn cards would overflow the card case: a case of 100
                    // holding 95 cards, with 10 draws, gives 105, which triggers the warning.
                    if (UserDM.CardCase < (UserDM.UserCardCount + gacha.DrawCount))
                        WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_3");

                   // The before and after total uses UserDM.SnsCoin, and the detail line shows the
                   // billed and free counts after the split computed above.
                   BeforeAfterText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_4", LocaleDM.GetText("item", "item_name_sns_coin"), UserDM.SnsCoin, UserDM.SnsCoin - cost);
                   BeforeAfterDetailText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_5", UserDM.BillingSnsCoin, billings, UserDM.FreeSnsCoin, frees);
                }
                else if (gachaGroup.GachaPay.PayType == PayType.BillingSnsCoin)
                {
                    // This warning is always added for BillingSnsCoin. The detail line takes the
                    // whole cost from billed coins and shows the free count unchanged.
                    WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_6");
                    if (UserDM.CardCase < (UserDM.UserCardCount + gacha.DrawCount))
                        WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_7");

                    BeforeAfterText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_8", LocaleDM.GetText("item", "item_name_sns_coin"), UserDM.SnsCoin, UserDM.SnsCoin - cost);
                    BeforeAfterDetailText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_9", UserDM.BillingSnsCoin, UserDM.BillingSnsCoin - cost, UserDM.FreeSnsCoin, UserDM.FreeSnsCoin);
                }
                else if (gachaGroup.GachaPay.PayType == PayType.GachaPoint)
                {
                    // With no point entry for PayId, text is set only when the effective cost is
                    // 0; a nonzero cost adds no balance text at all.
                    if (UserDM.UserGachaPointById.ContainsKey(gachaGroup.GachaPay.PayId.Value))
                    {
                        var gachaPoint = UserDM.UserGachaPointById[gachaGroup.GachaPay.PayId.Value];
                        var gachaPointData = GachaPointMaster.Get(gachaGroup.GachaPay.PayId.Value);

                        // Billing and non-billing point types use different warning and balance
                        // texts; both show the point balance before and after subtracting the
                        // cost.
                        if (gachaPointData.IsBilling)
                        {
                            // テキスト作る
                            WarningText += string.Empty;
                            if (UserDM.CardCase < (UserDM.UserCardCount + gacha.DrawCount))
                                WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_11");

                            BeforeAfterText       = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_12", gachaPointData.Name, gachaPoint.Amount, gachaPoint.Amount - cost);
                            BeforeAfterDetailText = string.Empty;
                        }
                        else
                        {
                            if (UserDM.CardCase < (UserDM.UserCardCount + gacha.DrawCount))
                                WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_14");
                            BeforeAfterText       = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_15", gachaPointData.InlineImageTag, gachaPointData.Name, gachaPoint.Amount, gachaPoint.Amount - cost);
                        }
                    }
                    else if (gachaDraw.Cost == 0)
                    {
                        // 無料がある場合は制限が存在しないはず
                        WarningText = string.Empty;
                        // WarningText was just reset, so any limit or discount warnings added
                        // earlier are dropped and only this text remains.
                        WarningText += LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_11");
                        BeforeAfterText = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaDrawConfirm_12", LocaleDM.GetText("gacha", "gacha_point_104"), 0, 0);
                        BeforeAfterDetailText = string.Empty;
                    }
                }

                // Only trailing newline characters are stripped; the null check keeps the property
                // null when nothing was appended.
                if(WarningText != null)
                    WarningText = WarningText.TrimEnd('\n');
            }

            public string Title { get; private set; }                   // タイトル
            public string Description { get; private set; }             // 説明
            public string IdolSelectInfo { get; private set; }          // アイドル指定情報
            public string WarningText { get; private set; }            // 注意情報
            public string BeforeAfterText { get; private set; }         // 使用前後情報
            public string BeforeAfterDetailText { get; private set; }   // 使用前後詳細
        }

        public static GachaDrawConfirm GetGachaDrawConfirm(GachaGroup gachaGroup, Gacha gacha, GachaDraw gachaDraw, GachaSelectIdol selectIdol = null)
        {
            return new GachaDrawConfirm(
                gachaGroup: gachaGroup,
                gacha: gacha,
                gachaDraw: gachaDraw,
                selectIdol: selectIdol
                );
        }

        public class GachaRarity
        {
            /// <summary>
            /// Cards of this rarity are sorted by DisplayPriority descending, then by IdolId,
            /// LiveAttribute and card Id ascending, so ties still give a fixed order. CardRate is
            /// the Rate of the first group card of this rarity in the unsorted list. First throws
            /// when the group has no card of this rarity.
            /// </summary>
            public GachaRarity(SelmeVel.Structure.GachaGroup gachaGroup, SelmeVel.Structure.GachaRarity gachaRarity)
            {
                var cardRaritySetting = CardRaritySettingMaster.Get(gachaRarity.Rarity);

                Rarity = cardRaritySetting.Rarity;
                RarityName = cardRaritySetting.RarityText;
                RarityRate = gachaRarity.Rate;
                CardRate = gachaGroup.GachaCardList.First(m => CardMaster.Get(m.CardId).Rarity == gachaRarity.Rarity).Rate;

                // 一覧
                CardList = gachaGroup.GachaCardList.Select(m => new { CardMaster = CardMaster.Get(m.CardId), GachaCard = m })
                                            .Where(m => m.CardMaster.Rarity == gachaRarity.Rarity)
                                            .OrderByDescending(m => m.GachaCard.DisplayPriority)
                                            .ThenBy(m => m.CardMaster.IdolId)
                                            .ThenBy(m => m.CardMaster.LiveAttribute)
                                            .ThenBy(m => m.CardMaster.Id)
                                            .Select(m => new GachaCard(m.CardMaster, m.GachaCard))
                                            .ToList();
                CardListTitle = LocaleDM.GetText("gacha", "m_gacha_card_list_rarity", RarityName, CardList.Count);
            }

            public CardRarity Rarity { get; private set; }                          // レアリティ
            public string RarityName { get; private set; }                          // レアリティ名
            public string CardListTitle { get; private set; }                       // カードのヘッダー
            public string RarityRate { get; private set; }                          // レアリティ排出率
            public string CardRate { get; private set; }                            // カード排出率

            public List<GachaCard> CardList { get; private set; }
        }


        public class GachaCard
        {
            public GachaCard(CardMaster.Row cardMaster, SelmeVel.Structure.GachaCard gachaCard)
            {
                string atributeIcon;
                // Attribute1 and Attribute2 each map to their own inline icon tag; any other
                // attribute uses the default tag.
                switch ((cardMaster.LiveAttribute))
                {
                    case LiveAttribute.Attribute1:
                        atributeIcon = "inline_element_star_l";
                        break;

                    case LiveAttribute.Attribute2:
                        atributeIcon = "inline_element_shine_l";
                        break;
                    default:
                        atributeIcon = "inline_element_dream_l";
                        break;
                }
                // IdolMaster.Get finds the idol by the card's IdolId; its name is passed ahead of
                // the icon tag and the card name.
                CardName = LocaleDM.GetText("gacha", "ui_View_Gacha_GachaCard_info", IdolMaster.Get(cardMaster.IdolId).Name , atributeIcon, cardMaster.Name);
                CardRate = gachaCard.Rate;
            }
            public string CardName { get; private set; }            // カード名
            public string CardRate { get; private set; }            // カードレート
        }

        public class GachaPayAmount
        {
            /// <summary>
            /// For coin types FreeAmount is the total minus the billed count; for example, SnsCoin
            /// 1200 with 200 billed gives 1000 free. Gacha points count as entirely free, and a
            /// missing entry counts as 0. Any other PayType throws NotImplementedException.
            /// </summary>
            public GachaPayAmount(GachaPay gachaPay)
            {
                switch (gachaPay.PayType)
                {
                    case PayType.SnsCoin:
                        Amount = UserDM.SnsCoin;
                        FreeAmount = UserDM.SnsCoin - UserDM.BillingSnsCoin;
                        BillingAmount = UserDM.BillingSnsCoin;
                        DisplayAmount = (Amount > Constant.DisplayMaxSnsCoin) ? Constant.DisplayMaxSnsCoin : Amount;
                        break;
                    case PayType.BillingSnsCoin:
                        // Amount here is only the billed count, while FreeAmount still reports the
                        // free remainder.
                        Amount = UserDM.BillingSnsCoin;
                        FreeAmount = UserDM.SnsCoin - UserDM.BillingSnsCoin;
                        BillingAmount = UserDM.BillingSnsCoin;
                        DisplayAmount = (Amount > Constant.DisplayMaxSnsCoin) ? Constant.DisplayMaxSnsCoin : Amount;
                        break;
                    case PayType.GachaPoint:
                        UserDM.UserGachaPoint userGachaPoint = null;
                        Amount          = UserDM.UserGachaPointById.TryGetValue(gachaPay.PayId.Value, out userGachaPoint) ? userGachaPoint.Amount : 0;
                        FreeAmount      = Amount;
                        BillingAmount   = 0;
                        DisplayAmount   = (Amount > Constant.DisplayMaxGachaPoint) ? Constant.DisplayMaxGachaPoint : Amount;
                        break;
                    default:
                        throw new NotImplementedException();
                }

                // True only when the display cap lowered the shown value, for example when Amount
                // exceeds DisplayMaxSnsCoin.
                IsDisplayLimit = (DisplayAmount < Amount);
            }
            public int Amount { get; private set; }
            public int DisplayAmount { get; private set; }
            public int FreeAmount { get; private set; }
            public int BillingAmount { get; private set; }
            public bool IsDisplayLimit { get; private set; }
        }

        public class GachaStory
        {
            public GachaStory(SelmeVel.Structure.GachaGroup gachaGroup)
            {
                BackgroundPath = gachaGroup.GachaVisual.StoryBackgroundAssetPath;
                // A null StoryAlignment falls back to Center.
                Alignment      = gachaGroup.GachaVisual.StoryAlignment ?? TextHorizontalAlignment.Center;
                ContentDetail  = gachaGroup.GachaVisual.StoryDescription;
                BannerPath     = gachaGroup.GachaVisual.StoryBannerAssetPath;
            }
            public string BackgroundPath { get; private set; }                          // コンテンツ：背景画像
            public TextHorizontalAlignment Alignment { get; private set; }              // コンテンツ：文章揃え位置
            public string ContentDetail { get; private set; }                           // コンテンツ：ストーリー詳細
            public string BannerPath { get; private set; }                              // コンテンツ：バナー画像
        }

        public static GachaStory GetGachaStory(GachaGroup gachaGroup)
        {
            // Returns null when the group is not cached or has no story text, unlike the
            // First-based lookups, which throw.
            return State.Inst.GachaGroupList.Where(i => i.Id == gachaGroup.Id && !string.IsNullOrEmpty(i.GachaVisual.StoryDescription))
                .Select(i => new GachaStory(i))
                .FirstOrDefault();
        }

        public static GachaStory GetNewGachaStory()
        {
            // Of the new-arrival groups with story text, the one with the latest StartAt wins; the
            // result is null when no group qualifies.
            return State.Inst.GachaGroupList
                            .Where(i => i.IsNewArrival && !string.IsNullOrEmpty(i.GachaVisual.StoryDescription))
                            .OrderByDescending(i => i.StartAt)
                            .Select(i => new GachaStory(i))
                            .FirstOrDefault();
        }
    }
}
