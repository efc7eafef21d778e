/*
 * Builds the data behind a card's content board from the card master tables and the user's
 * per-card state. Static helpers return localized dialog text, sound cues and effect paths.
 * ContentBoard loads a card's flow groups in stage order and wraps each one in a ContentGroup.
 * Each ContentGroup works out its UnlockRequirement, its unlock status against the user's current
 * ContentFlowStage, and a list of typed content objects. UnlockContent sends the unlock request,
 * applies the response, then rebuilds the board to report the groups that were opened. Most
 * constructors index UserDM.UserCardUniqueByCardId directly, so they expect the user to hold the
 * card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.SelmeVelDM;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// コンテンツボード関連ロジック集
    /// </summary>
    public static class ContentBoardDM
    {
        /// <summary>
        /// SEの再生タイミングによって//
        /// タイムラグが生まれてしまうので、//
        /// 直前にprewarmをして読み込みを済ませる。//
        /// </summary>
        public static SoundCueInfo CueInfoCardStepUpEffect { get { return DM.SoundDM.GetCueInfo(SoundEvent.CardStepUpEffect); } }

        /// <summary>
        /// アンロック演出で使用するSECueInfo
        /// </summary>
        public static SoundCueInfo UnlockEffectSoundCueInfo { get { return DM.SoundDM.GetCueInfo(SoundEvent.CardContentUnlockEffect); } }
        
        /// <summary>
        /// 能力UPで使用するSECueInfo
        /// </summary>
        public static SoundCueInfo AbilityUpEffectSoundCueInfo { get { return DM.SoundDM.GetCueInfo(SoundEvent.CardContentAbilityUp); } }

        public static string CardStepUpEffectPath { get { return "Effects/Card/Prefabs/08310200"; } }
        public static string ContentsUnlockEffectPath { get { return "Effects/Card/Prefabs/08310100"; } }
        public static string AbilityUpEffectPath { get { return "Effects/Card/Prefabs/08310400"; } }

        public static string HintDialogTitle { get { return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardRequiredItemCell_2"); } }
        public static string HintDialogDetail { get { return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardRequiredItemCell_3"); } }
        
        /// <summary>
        /// The amount is passed as a format argument to the localized text, so the text entry
        /// decides how the number is shown.
        /// </summary>
        public static string GetHoldingItemAmountMessage(int amount)
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardRequiredItemCell_1", amount);
        }

        /// <summary>
        /// Takes every card the user holds (the keys of UserCardUniqueByCardId), filters and sorts
        /// them with cardQuery, and builds one thumbnail per remaining id. Each thumbnail runs its
        /// own master queries, so the cost grows with the number of cards.
        /// </summary>
        public static IList<CardContentThumbnail> GetCardList(FilterSorterQuery cardQuery)
        {
            return UserCardUniqueFilterSorterDM.FilterAndSortUserCardUniqueIds(UserDM.UserCardUniqueByCardId.Keys, cardQuery).Select(id => new CardContentThumbnail(id)).ToList();
        }
        
        public static BackgroundTheme GetBackgroundImageAssetTheme()
        {
            return new BackgroundTheme();
        }

        /// <summary>
        /// Builds a new board on every call with no caching, so the result reflects the user state
        /// at the moment of the call.
        /// </summary>
        public static ContentBoard GetContentBoard(int cardId)
        {
            return new ContentBoard(cardId);
        }

        /// <summary>
        /// コンテンツ解放
        /// </summary>
        /// <param name="usesItems">アイテム使用するか</param>
        /// <param name="callback">Argument：解放されたコンテンツグループ</param>
        public static void UnlockContent(ContentGroup contentGroup, bool usesItems, Action<IList<ContentGroup>> callback)
        {
            // The request names the card and the target group's stage. usesItems tells the server
            // whether to pay with items rather than coins.
            var request = new SelmeVel.Structure.UnlockContentRequest(contentGroup.CardId, contentGroup.Stage, usesItems);
            new SelmeVel.SVAPI.UnlockContent().Send(request, (res) =>
            {
                // This model is built before UpdateUserModel runs, because the group filter below
                // needs the ContentFlowStage the user had before the unlock.
                var beforeUserModel = new UserModel(SelmeVel.State.Inst.UserModel);
                UserModelDiffDM.UpdateUserModel(res.UserModel);
                // Runs after the new user model is applied and is given the pre-update model, so
                // this ordering has to stay as it is.
                InfoTriggerCoreDM.SetInfoTrigger(beforeUserModel);
                if (callback != null)
                {
                    // A new board is built after the update, so every group in it already reads
                    // the new stage.
                    var contentBoard = new ContentBoard(contentGroup.CardId);
                    // Keeps the groups above the old stage, up to and including the requested
                    // stage, in ascending order. Example: old stage 2 and target stage 5 give the
                    // groups at stages 3, 4 and 5, which covers unlocking several stages at once.
                    var list = contentBoard.ContentGroups.Where(row => beforeUserModel.UserCardUniqueByCardId[contentGroup.CardId].ContentFlowStage < row.Stage && row.Stage <= contentGroup.Stage)
                        .OrderBy(row => row.Stage).ToList();
                    callback(list);
                }
            });
        }

        public static int GetUserSnsCoinAmount()
        {
            return UserDM.SnsCoin;
        }

        public static StorySideParam GetStorySideParam(SideStoryContent sideStoryContent)
        {
            return new StorySideParam(sideStoryContent.CardId, sideStoryContent.StoryNo);
        }

        public static StorySelectSideDM.SideStoryCard GetSideStoryCard(SideStoryContent sideStoryContent)
        {
            var cardRows = Dbapi.CardMaster.Select("WHERE id = ?", sideStoryContent.CardId);
            return cardRows.Join(StorySideMaster.Select(string.Empty).GroupBy(s => s.CardId), c => c.Id, s => s.Key, (c, s) => new StorySelectSideDM.SideStoryCard(c, s)).FirstOrDefault();
        }

        public static string GetDialogTitle()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardConfirmDialogItem_1");
        }

        public static string GetPrismUnlockButtonMessage(int count)
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_2", DM.LocaleDM.GetText("item", Dbapi.Constant.SnsCoinInlineImageTagDicKey), count);
        }

        public static string GetItemUnlockButtonMessage()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_9");
        }

        public static string GetPrismBundleUnlockButtonMessage()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_10");
        }

        public static string GetItemBundleUnlockMessage()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_11");
        }

        public static string GetItemBundleUnlockConfirmTitle()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_18");
        }

        public static string GetItemBundleUnlockConfirmYesText()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_19");
        }

        public static string GetThumbnailResultDialogMessageVoice()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardUnlockResult_ThumbnailResultDialogItem_1");
        }

        public static string GetThumbnailResultDialogMessageSideStory(string cardName, int storyNo)
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardUnlockResult_ThumbnailResultDialogItem_2", cardName, storyNo);
        }

        public static string GetThumbnailResultDialogMessageSuit()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardUnlockResult_ThumbnailResultDialogItem_3");
        }

        public static string GetLowDiskSpaceDialogTitle()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardSelect_1");
        }

        public static string GetLowDiskSpaceDialogMessage()
        {
            return DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardSelect_2");
        }

        /// <summary>
        /// Works out the billing/free coin split after paying Requirement.SnsCoin, which is the sum
        /// over every stage from the current one up to this group. Free coins are spent first.
        /// </summary>
        public static SnsCoinUseInfo GetContentSnsCoinUseInfo(ContentGroup contentGroup)
        {
            var billingSnsCoin = UserDM.BillingSnsCoin;
            var freeSnsCoin = UserDM.FreeSnsCoin;

            // Example: free 0, billing 100, cost 30 leaves billing 70, free 0. The values are not
            // clamped, so a cost larger than the balance gives a negative figure.
            if (freeSnsCoin == 0)
            {
                billingSnsCoin -= contentGroup.Requirement.SnsCoin;
            }
            else if (freeSnsCoin >= contentGroup.Requirement.SnsCoin)
            {
                freeSnsCoin -= contentGroup.Requirement.SnsCoin;
            }
            else
            {
                billingSnsCoin -= contentGroup.Requirement.SnsCoin - freeSnsCoin;
                freeSnsCoin = 0;
            }

            // Arguments follow the constructor order: title, message, yes text, no text, total
            // before, billing/free split before, total after, and the split after as computed
            // above.
            return new SnsCoinUseInfo(
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_4"),
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_3", DM.LocaleDM.GetText("item", Dbapi.Constant.SnsCoinInlineImageTagDicKey), DM.LocaleDM.GetText("item", "item_name_sns_coin"), contentGroup.Requirement.SnsCoin),
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_5"),
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_6"),
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_8", DM.LocaleDM.GetText("item", Dbapi.Constant.SnsCoinInlineImageTagDicKey), UserDM.SnsCoin),
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_7", UserDM.BillingSnsCoin, UserDM.FreeSnsCoin),
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_8", DM.LocaleDM.GetText("item", Dbapi.Constant.SnsCoinInlineImageTagDicKey), UserDM.SnsCoin - contentGroup.Requirement.SnsCoin),
                DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_7", billingSnsCoin, freeSnsCoin)
                );
        }

        /// スチルイラスト取得用のオブジェクトキー作成
        public static string GetStillPackageName(int cardId)
        {
            // Normal and Rare cards return an empty string, meaning no still package. Every other
            // rarity gets a key of "stillcard:" plus the id, for example card 1234 gives
            // "stillcard:1234".
            var row = Dbapi.CardMaster.Get(cardId);
            if (row.Rarity == CardRarity.Normal || row.Rarity == CardRarity.Rare)
            {
                return string.Empty;
            }

            return "stillcard:" + cardId;
        }
        
        /// <summary>
        /// 必要アイテム
        /// </summary>
        public class RequiredItem : Penguin.DM.IItem
        {
            /// <summary>
            /// amount is the count one stage needs and total is the count summed over the stages
            /// being unlocked. The two are equal when a single stage is asked for. Display fields
            /// come from ContentUnlockItemMaster.
            /// </summary>
            public RequiredItem(int contentUnlockItemId, int? amount, int? total)
            {
                var id = contentUnlockItemId;
                var item = Dbapi.ContentUnlockItemMaster.Get(id);

                InlineImageTag = item.InlineImageTag;
                Name = item.Name;
                ThumbnailAssetPath = item.ThumbnailAssetPath;
                DisplayPriority = item.DisplayPriority;
                ThumbnailBackgroundAssetPath = Dbapi.Constant.ItemDefaultThumbnailBackgroundAssetPath;
                this.Amount = amount;
                this.Total = total;

                SelmeVel.Structure.UserContentUnlockItem userContentUnlockItem;
                if (UserDM.UserContentUnlockItemById.TryGetValue(id, out userContentUnlockItem))
                {
                    // A held count above DisplayMaxContentUnlock is stored as that cap. Every
                    // later comparison against Total, such as HasEnoughItems and the confirm
                    // message, uses this capped value.
                    HoldingAmount = userContentUnlockItem.Amount <= Penguin.DM.Dbapi.Constant.DisplayMaxContentUnlock ? userContentUnlockItem.Amount : Penguin.DM.Dbapi.Constant.DisplayMaxContentUnlock;
                }
                else
                {
                    // An item the user has never received has no entry in
                    // UserContentUnlockItemById, so it counts as zero held.
                    HoldingAmount = 0; // 未取得の場合は0
                }
            }
            
            public string Name { get; private set; }
            public string ThumbnailAssetPath { get; private set; }
            public string ThumbnailBackgroundAssetPath { get; private set; }
            public int? Amount { get; private set; }
            public int? Total { get; private set; }
            public int HoldingAmount { get; private set; }
            public int DisplayPriority { get; private set; }
            public string InlineImageTag { get; private set; }
        }

        /// <summary>
        /// Describes the cost of unlocking up to one group. When earlier stages are still locked,
        /// that includes every locked stage between the user's current stage and the group's own
        /// stage.
        /// </summary>
        public class UnlockRequirement
        {
            public UnlockRequirement(CardContentFlowGroupMaster.Row group, int cardId)
            {
                // Indexes the dictionary directly, so the user must hold the card.
                var currentStage = UserDM.UserCardUniqueByCardId[cardId].ContentFlowStage;
                // Covers the stages above currentStage up to group.Stage. Example: current 2 and
                // group 5 select stages 3, 4 and 5. If the group is already unlocked the range is
                // empty.
                var targetGroups = CardContentFlowGroupMaster.Select("WHERE flow_id = ? AND stage <= ? AND stage > ?", group.FlowId, group.Stage, currentStage);

                // A stage with no coin price adds 0 to the sum. CanUseSnsCoin is false if any
                // stage in the range has no price. An empty range gives 0 and true.
                this.SnsCoin = targetGroups.Sum(r => r.UseSnsCoin ?? 0);
                this.CanUseSnsCoin = targetGroups.All(row => row.UseSnsCoin != null);

                // Only the group's own stage is used, so each item's Amount and Total are the same
                // row value.
                this.SimpleItemList = CardContentFlowRestrictionMaster.Select("WHERE flow_id = ? AND stage = ? ORDER BY stage", group.FlowId, group.Stage)
                    .Select(r => new RequiredItem(r.ContentUnlockItemId, r.Amount, r.Amount)).OrderBy(r => r.DisplayPriority).ToList();

                // Rows are grouped per item across the whole range. Amount comes from the last row
                // in stage order and Total is the sum. Example: item A needs 3 at stage 3 and 5 at
                // stage 4, giving Amount 5 and Total 8.
                this.TotalItemList = CardContentFlowRestrictionMaster.Select("WHERE flow_id = ? AND stage <= ? AND stage > ? ORDER BY stage", group.FlowId, group.Stage, currentStage)
                    .GroupBy(r => r.ContentUnlockItemId).Select(r => new RequiredItem(r.Key, r.Last().Amount, r.Sum(row => row.Amount))).OrderBy(r => r.DisplayPriority)
                    .ToList();

                // True when every item's capped held count reaches its Total. A null Total counts
                // as not enough. An empty item list gives true.
                this.HasEnoughItems = TotalItemList.All(item => item.Total != null && item.HoldingAmount >= item.Total);

                // Counts the stages this unlock covers, which chooses the single or multiple
                // wording in the confirm message.
                this.GroupCount = targetGroups.Count();
            }

            /// <summary>
            /// 単体で必要となるアイテム
            /// </summary>
            public IList<RequiredItem> SimpleItemList { get; private set; }

            /// <summary>
            /// 前ステージも解放する場合に必要となるアイテム
            /// </summary>
            public IList<RequiredItem> TotalItemList { get; private set; }

            /// <summary>
            /// SNSコインが使用できるか
            /// </summary>
            public bool CanUseSnsCoin { get; private set; }
            
            /// <summary>
            /// 必要となるSNSコイン
            /// </summary>
            public int SnsCoin { get; private set; }

            /// <summary>
            /// アイテムが足りているか
            /// </summary>
            public bool HasEnoughItems { get; private set; }

            /// <summary>
            /// 解放するコンテンツ数
            /// </summary>
            public int GroupCount { get; private set; }

            /// <summary>
            /// Coins still missing, never negative. Example: requirement 300 with 120 held gives
            /// 180. Holding 500 gives 0.
            /// </summary>
            public int GetCoinShotage()
            {
                return Math.Max(SnsCoin - UserDM.SnsCoin, 0);
            }

            /// <summary>
            /// Builds a header line followed by one line per item in TotalItemList, in
            /// DisplayPriority order.
            /// </summary>
            public string GetItemUnlockConfirmMessage()
            {
                var builder = new StringBuilder();
                if (HasEnoughItems)
                {
                    // One stage gets its own header. Several stages use a header that is given
                    // GroupCount.
                    if (GroupCount == 1)
                    {
                        builder.Append(DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_12"));
                    }
                    else
                    {
                        builder.Append(DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_13", GroupCount));
                    }
                    foreach (var item in TotalItemList)
                    {
                        builder.Append(DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_14", item.InlineImageTag, item.Name, item.Total, item.HoldingAmount));
                    }
                }
                else
                {
                    // When items fall short, the header changes, and each item line is picked by
                    // whether that item is short.
                    builder.Append(DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_15"));
                    foreach (var item in TotalItemList)
                    {
                        // Short means Total exceeds the capped held count. Those items use the
                        // ContentBoardDialogItem_16 line and the rest use the
                        // ContentBoardDialogItem_17 line.
                        if (item.Total != null && item.Total > item.HoldingAmount)
                        {
                            builder.Append(DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_16", item.InlineImageTag, item.Name, item.Total, item.HoldingAmount));
                        }
                        else
                        {
                            builder.Append(DM.LocaleDM.GetText("card", "ui_View_Card_ContentBoardDialogItem_17", item.InlineImageTag, item.Name, item.Total, item.HoldingAmount));
                        }
                    }
                }

                return builder.ToString();
            }
        }

        public class SnsCoinUseInfo
        {
            /// <summary>
            /// Holds the eight display strings that GetContentSnsCoinUseInfo builds for the coin
            /// payment dialog.
            /// </summary>
            public SnsCoinUseInfo(string title, string message, string yesText, string noText, string beforeAmount, string beforeAmountDetail, string afterAmount, string afterAmountDetail)
            {
                this.Title = title;
                this.Message = message;
                this.YesText = yesText;
                this.NoText = noText;
                this.BeforeAmount = beforeAmount;
                this.BeforeAmountDetail = beforeAmountDetail;
                this.AfterAmount = afterAmount;
                this.AfterAmountDetail = afterAmountDetail;
            }

            public string Title { get; private set; }

            public string Message { get; private set; }

            public string YesText { get; private set; }

            public string NoText { get; private set; }

            public string BeforeAmount { get; private set; }

            public string BeforeAmountDetail { get; private set; }

            public string AfterAmount { get; private set; }

            public string AfterAmountDetail { get; private set; }
        }

        /// Content
        public abstract class ContentBase
        {
            /// <summary>
            /// Copies the card fields from the board. ContentBoard sets them before it builds its
            /// groups, so the values are present here.
            /// </summary>
            public ContentBase(ContentBoard contentBoard)
            {
                this.CardName = contentBoard.CardName;
                this.IdolName = contentBoard.IdolName;
                this.CardImage = contentBoard.CardImage;
            }

            public string CardName { get; private set; }

            public CardImage CardImage { get; private set; }

            public string IdolName { get; private set; }
        }

        public class HomeVoiceMotionSetContent : ContentBase
        {
            public HomeVoiceMotionSetContent(ContentBoard contentBoard, ContentGroup contentGroup) : base(contentBoard)
            {
                // The step is one past the user's current stage, not this group's stage. Example:
                // current stage 3 gives step 4 for any group.
                Step = UserDM.UserCardUniqueByCardId[contentGroup.CardId].ContentFlowStage + 1;
                ThumbnailAssetPath = contentGroup.FlowImage;
            }

            /// <summary>
            /// 何回目のボイス
            /// </summary>
            public int Step { get; private set; }

            public string ThumbnailAssetPath { get; private set; }
        }
        
        public class SideStoryContent : ContentBase
        {
            public SideStoryContent(ContentBoard contentBoard, ContentGroup contentGroup) : base(contentBoard)
            {
                this.CardId = contentBoard.CardId;
                // A user who does not hold the card gets story 1. Otherwise it is the side story
                // after the last one recorded for the card.
                if (!UserDM.UserCardUniqueByCardId.ContainsKey(contentBoard.CardId))
                {
                    this.StoryNo = 1;
                }
                else
                {
                    this.StoryNo = UserDM.UserCardUniqueByCardId[contentBoard.CardId].StorySideNo + 1;
                }
                ThumbnailAssetPath = contentGroup.FlowImage;
            }

            public int CardId { get; private set; }

            public int StoryNo { get; private set; }

            public string ThumbnailAssetPath { get; private set; }
        }


        public class SuitContent : ContentBase
        {
            public SuitContent(ContentBoard contentBoard, ContentGroup contentGroup, int id) : base(contentBoard)
            {
                ThumbnailAssetPath = contentGroup.FlowImage;
            }

            public string ThumbnailAssetPath { get; private set; }
        }

        /// カードイラスト
        public class CardImageContent : ContentBase
        {
            public CardImageContent(ContentBoard contentBoard, int id) : base(contentBoard)
            {
                // Step1 is the image before the unlock and Step2 the image after. Rarity is read
                // from the Step2 image.
                ImageBefore = new CardImage(id, CardImageStep.Step1);
                ImageAfter = new CardImage(id, CardImageStep.Step2);

                var idolId = CardMaster.Get(id).IdolId;

                UnlockVoice = IdolVoiceDM.ChooseSoundCueInfo(VoiceScene.CardImageUnlock, idolId);
                // Each of Rare, SuperRare and UltraRare has its own sound event. For any other
                // rarity UnlockSe stays null.
                switch (ImageAfter.Rarity)
                {
                    case CardRarity.Rare:
                        UnlockSe = SoundDM.GetCueInfo(SoundEvent.CardContentAnothershotUnlockR);
                    break;
                    case CardRarity.SuperRare:
                        UnlockSe = SoundDM.GetCueInfo(SoundEvent.CardContentAnothershotUnlockSr);
                        break;
                    case CardRarity.UltraRare:
                        UnlockSe = SoundDM.GetCueInfo(SoundEvent.CardContentAnothershotUnlockUr);
                        break;
                    default:
                        break;
                }
                // Defaults to the idol asset paths of the two images. The branches below replace
                // the after path for SuperRare, and both paths for UltraRare.
                UnlockBeforePath = ImageBefore.IdolAssetPath;
                UnlockAfterPath = ImageAfter.IdolAssetPath;

                // カードイラスト解放、解帯演出で使うのはスチルのアセットパス //
                // UR、SRの場合はStillImageMasterからアセットパスを取得する //

                // カードイラスト解放演出で使うアニメーション
                if (ImageAfter.Rarity == CardRarity.SuperRare) // SR
                {
                    // cardIdからスチル情報を取得 SR以上のカードは1枚だけなのでFirstで//
                    var stillData = (from ss in StorySideMaster.Select("WHERE card_id = ?", id)
                                     join si in StillImageMaster.Select(string.Empty) on ss.Id equals si.StorySideId
                                     select si).First();
                    
                    // 解放後の立ち絵
                    UnlockAfterPath = stillData.StillAssetPath;
                }
                else if(ImageAfter.Rarity == CardRarity.UltraRare)//　UR
                {
                    // カードIDからスチルIDを2つ持ってくる //
                    var stillIds = (from ss in StorySideMaster.Select("WHERE card_id = ? ORDER BY episode_no", id)
                                    join si in StillImageMaster.Select(string.Empty) on ss.Id equals si.StorySideId
                                    select si).ToList();

                    // For UltraRare the stills are joined through the card's side stories in
                    // episode_no order. The first becomes the before image and the second the
                    // after image, so the data must hold at least two.
                    UnlockBeforePath = stillIds[0].StillAssetPath;

                    UnlockAfterPath = stillIds[1].StillAssetPath;
                }

                // The gacha result rows store offset, rotation and scale as integers scaled by
                // 10000. Dividing by 10000f gives the float values, for example 2500 becomes 0.25
                // and 10000 becomes 1.0.
                var beforeResult = CardImageGachaResultMaster.Get(id, CardImageStep.Step1);
                var afterResult = CardImageGachaResultMaster.Get(id, CardImageStep.Step2);
                UnlockIdolBeforeOffsetX = beforeResult.OffsetXToFixRate / 10000f;
                UnlockIdolBeforeOffsetY = beforeResult.OffsetYToFixRate / 10000f;
                UnlockIdolBeforeRotationDegree = beforeResult.DegreeToFixRate / 10000f;
                UnlockIdolBeforeScale = beforeResult.ScaleToFixRate / 10000f;
                UnlockIdolAfterOffsetX = afterResult.OffsetXToFixRate / 10000f;
                UnlockIdolAfterOffsetY = afterResult.OffsetYToFixRate / 10000f;
                UnlockIdolAfterRotationDegree = afterResult.DegreeToFixRate / 10000f;
                UnlockIdolAfterScale = afterResult.ScaleToFixRate / 10000f;
            }

            /// <summary>
            /// 解放前の画像
            /// </summary>
            public CardImage ImageBefore { get; private set; }

            /// <summary>
            /// 解放後の画像
            /// </summary>
            public CardImage ImageAfter { get; private set; }

            public SoundCueInfo UnlockVoice { get; private set; }

            public SoundCueInfo UnlockSe { get; private set; }

            /// 画像はCardImageMasterを介さず、AssetPathを使う
            public string UnlockBeforePath { get; private set; }

            public string UnlockAfterPath { get; private set; }

            /// <summary>
            /// 解放前画像X座標
            /// </summary>
            public float UnlockIdolBeforeOffsetX { get; private set; }

            /// <summary>
            /// 解放前画像Y座標
            /// </summary>
            public float UnlockIdolBeforeOffsetY { get; private set; }

            /// <summary>
            /// 解放前画像回転度
            /// </summary>
            public float UnlockIdolBeforeRotationDegree { get; private set; }

            /// <summary>
            /// 解放前画像スケール
            /// </summary>
            public float UnlockIdolBeforeScale { get; private set; }

            /// <summary>
            /// 解放後画像X座標
            /// </summary>
            public float UnlockIdolAfterOffsetX { get; private set; }

            /// <summary>
            /// 解放後画像Y座標
            /// </summary>
            public float UnlockIdolAfterOffsetY { get; private set; }

            /// <summary>
            /// 解放後画像回転度
            /// </summary>
            public float UnlockIdolAfterRotationDegree { get; private set; }

            /// <summary>
            /// 解放後画像スケール
            /// </summary>
            public float UnlockIdolAfterScale { get; private set; }
        }
        
        /// ライブ能力アップ
        public class AbilityContent : ContentBase
        {
            /// <summary>
            /// stage counts the Ability-type rows in this flow up to the current flow row's stage,
            /// giving which ability upgrade this is. Example: ability rows at stages 2 and 5, with
            /// this row at stage 5, give stage 2. Before then reads level 1 and after reads level
            /// 2.
            /// </summary>
            public AbilityContent(ContentBoard contentBoard, int id, CardContentFlowMaster.Row flow) : base(contentBoard)
            {
                // flow内のaddabilityの数 -1 が開放前のAbilityの情報 //
                var stage = CardContentFlowMaster.Select("WHERE id = ? AND stage <= ? AND content_type = ?", flow.Id, flow.Stage, (int)ContentType.Ability).Count();

                // On the first upgrade there is no earlier level, so the Before values stay 0.
                if (stage - 1 != 0)
                {
                    var before = CardAddAbilityMaster.Get(id, stage - 1);

                    BeforeAbility1 = before.Ability1;
                    BeforeAbility2 = before.Ability2;
                    BeforeAbility3 = before.Ability3;
                }

                // addabilityの数が開放後の情報 //
                var after = CardAddAbilityMaster.Get(id, stage);

                // With no row for the new level, After copies Before, so no deltas and no triggers
                // result.
                if (after == null) // nullだったら 開放前でやる //
                {
                    AfterAbility1 = BeforeAbility1;
                    AfterAbility2 = BeforeAbility2;
                    AfterAbility3 = BeforeAbility3;
                }
                else
                {
                    AfterAbility1 = after.Ability1;
                    AfterAbility2 = after.Ability2;
                    AfterAbility3 = after.Ability3;
                }

                // 能力が上がったスキルのみタイムラインに指示を送る用
                this.AbilityEffectTriggers = new List<string>();

                // A label is added only for an ability that rose. Example: before 100/200/300 and
                // after 120/200/310 give "dance" and "act".
                if (AfterAbility1 - BeforeAbility1 > 0)
                {
                    AbilityEffectTriggers.Add("dance");
                }

                if (AfterAbility2 - BeforeAbility2 > 0)
                {
                    AbilityEffectTriggers.Add("vocal");
                }

                if (AfterAbility3 - BeforeAbility3 > 0)
                {
                    AbilityEffectTriggers.Add("act");
                }
            }

            /// <summary>
            /// Unlock 前のダンス能力
            /// </summary>
            public int BeforeAbility1 { get; private set; }

            /// <summary>
            /// Unlock 前のボーカル能力
            /// </summary>
            public int BeforeAbility2 { get; private set; }

            /// <summary>
            /// Unlock 前の表現力能力
            /// </summary>
            public int BeforeAbility3 { get; private set; }

            /// <summary>
            /// Unlock 後のダンス能力
            /// </summary>
            public int AfterAbility1 { get; private set; }

            /// <summary>
            /// Unlock 後のボーカル能力
            /// </summary>
            public int AfterAbility2 { get; private set; }

            /// <summary>
            /// Unlock 後の表現力能力
            /// </summary>
            public int AfterAbility3 { get; private set; }

            public List<string> AbilityEffectTriggers { get; private set; }
        }

        /// <summary>
        /// ContentGroup
        /// </summary>
        public class ContentGroup
        {
            /// <summary>
            /// Pulls the group's display data and requirement from the master rows and builds one
            /// content object per flow row. The board passed in supplies the card fields that each
            /// content reads.
            /// </summary>
            public ContentGroup(ContentBoard contentBoard, CardContentFlowGroupMaster.Row groupMaster, CardMaster.Row cardMaster)
            {
                var iddolMaster = IdolMaster.Get(cardMaster.IdolId);

                this.CardId = cardMaster.Id;
                this.Stage = groupMaster.Stage;
                this.Name = DM.LocaleDM.GetText("card", "ui_View_Card_ContentGroup_Name", ItemDM.GetCardItemNameWithoutRarity(iddolMaster.Name, cardMaster.Name), groupMaster.Name);
                this.FlowImage = groupMaster.FlowAssetPath;
                this.Requirement = new UnlockRequirement(groupMaster, cardMaster.Id);
                // Depends on this.Stage, so it must run after Stage is assigned.
                this.UnlockStatus = GetUnlockStatus(CardId);

                // Reads the flow rows for this card at this stage in order_no order. An
                // unrecognised content type becomes a null entry, so Contents can contain nulls.
                this.Contents = CardContentFlowMaster.Select("WHERE id = ? AND stage = ? ORDER BY order_no", cardMaster.ContentFlowId, groupMaster.Stage).Select<CardContentFlowMaster.Row, ContentBase>(c =>
                {
                    switch (c.ContentType)
                    {
                        case ContentType.HomeVoiceMotionSet:
                            // The content constructors receive this group while it is still being
                            // built. They read CardId and FlowImage, so both assignments must stay
                            // above this query.
                            return new HomeVoiceMotionSetContent(contentBoard, this);
                        case ContentType.SideStory:
                            return new SideStoryContent(contentBoard, this);
                        case ContentType.Suit:
                            return new SuitContent(contentBoard, this, cardMaster.SuitId);
                        case ContentType.CardImage:
                            return new CardImageContent(contentBoard, CardId);
                        case ContentType.Ability:
                            return new AbilityContent(contentBoard, cardMaster.AddAbilityId, c);
                        default:
                            return null;
                    }
                }).ToList();

                this.FrameImage = groupMaster.FrameAssetPath;
                this.IsColorIcon = groupMaster.IsWhiteColorIcon;
            }

            public int CardId { get; private set; }

            public int Stage { get; private set; }

            public string Name { get; private set; }

            public string FlowImage { get; private set; }

            public string FrameImage { get; private set; }

            public bool IsColorIcon { get; private set; }
            
            /// <summary>
            /// 必要アイテム情報
            /// </summary>
            public UnlockRequirement Requirement { get; private set; }

            /// <summary>
            /// 解放状態
            /// </summary>
            public ContentBoardUnlockStatus UnlockStatus { get; private set; }

            /// <summary>
            /// コンテンツ情報
            /// </summary>
            public IList<ContentBase> Contents { get; private set; }

            /// <summary>
            /// 解放状態を獲得
            /// </summary>
            private ContentBoardUnlockStatus GetUnlockStatus(int cardId)
            {
                // Example with current stage 3: stages up to 3 are Unlocked, stage 4 is
                // Unlockable, and stage 5 and above are Locked.
                var cuc = UserDM.UserCardUniqueByCardId[cardId];

                if (cuc.ContentFlowStage >= this.Stage)
                {
                    return ContentBoardUnlockStatus.Unlocked;
                }

                if (cuc.ContentFlowStage < this.Stage - 1)
                {
                    return ContentBoardUnlockStatus.Locked;
                }

                return ContentBoardUnlockStatus.Unlockable;
            }
        }

        /// ContentBoard
        public class ContentBoard
        {
            /// <summary>
            /// Needs the user to hold the card, because the dictionary is indexed without a check.
            /// </summary>
            public ContentBoard(int cardId)
            {
                var cardMaster = CardMaster.Get(cardId);
                var cuc = UserDM.UserCardUniqueByCardId[cardId];

                this.CardId = cardId;
                this.CardName = cardMaster.Name;
                // Shows the image at the step the user has unlocked.
                this.CardImage = new CardImage(cardId, cuc.UnlockedCardImageStep);
                var idolMaster = IdolMaster.Get(cardMaster.IdolId);
                this.IdolName = idolMaster.Name;
                this.ContentTitle = ItemDM.GetCardItemNameWithoutRarity(IdolName, CardName);

                // CardName, IdolName and CardImage are set above because each group's contents
                // copy them from this board during construction. Groups are built in stage order.
                this.ContentGroups = CardContentFlowGroupMaster.Select("WHERE flow_id = ? ORDER BY stage", cardMaster.ContentFlowId).Select(g => new ContentGroup(this, g, cardMaster))
                    .ToList();
            }

            public int CardId { get; private set; }

            public string ContentTitle { get; private set; }

            public string CardName { get; private set; }

            public CardImage CardImage { get; private set; }

            public string IdolName { get; private set; }

            public IList<ContentGroup> ContentGroups { get; private set; }
        }

        /// CardContentThumbnailクラス
        public class CardContentThumbnail : ICardThumbnail, ICard
        {
            /// <summary>
            /// Summarises a held card for a list: its image, rarity and attribute, progress through
            /// its flow, and whether the next stage can be paid for with items.
            /// </summary>
            public CardContentThumbnail(int cardId)
            {
                var cuc = UserDM.UserCardUniqueByCardId[cardId];

                this.CardId = cardId;
                this.Image = new CardImage(cardId, cuc.UnlockedCardImageStep);
                
                var cardMaster = CardMaster.Get(cardId);
                this.Rarity = cardMaster.Rarity;
                this.Attribute = cardMaster.LiveAttribute;

                // 現在の解放ステージ
                var currentStage = UserDM.UserCardUniqueByCardId[cardId].ContentFlowStage;

                // 解放可能なフローのアンロックアイテム数は一様だと思われる
                var groups = CardContentFlowGroupMaster.Select("WHERE flow_id = ? AND stage > ? ORDER BY stage", cardMaster.ContentFlowId, currentStage).ToArray();

                // With no stage above the current one, the card is complete at 100 percent and is
                // reported as not having items to spend.
                if (!groups.Any())
                {
                    ProgressRate = 100;
                    this.IsCompleted = true;
                    HasEnoughItems = false;
                    return;
                }

                var maxStage = groups.Last().Stage;

                // maxStage is the highest stage in the flow. Integer division rounds down, for
                // example stage 2 of 5 gives 40 and stage 1 of 3 gives 33.
                ProgressRate = currentStage * 100 / maxStage;

                var firstGroup = groups.First();

                // Only the next locked stage is checked, not the stages after it.
                this.HasEnoughItems = ContentDM.HasEnoughUnlockItems(firstGroup);
            }

            public int CardId { get; private set; }

            public CardRarity Rarity { get; private set; }

            public LiveAttribute Attribute { get; private set; }

            public CardImage Image { get; private set; }

            /// <summary>
            /// 解放の進捗率（%）
            /// </summary>
            public int ProgressRate { get; private set; }

            public bool IsCompleted { get; private set; }

            public bool HasEnoughItems { get; private set; }
        }
    }
}
