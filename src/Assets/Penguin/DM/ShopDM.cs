/*
 * Turns server shop data into display-ready products and runs the checks and requests that lead up
 * to a purchase. GetProductList wraps each server row in a ShopProduct. The other methods then
 * derive confirmation texts, before/after balance rows and error texts from those products through
 * LocaleDM lookups. Each check reports its outcome only through the callback it picks, and
 * callbacks such as onCheckAge, onCheckBonus and onBuy let a caller chain CheckItemDialog,
 * CheckAgeDialog, CheckBonus and Buy. Shared state lives elsewhere: balances in SelmeVelDM.UserDM,
 * and age, monthly limit and this month's purchases in SelmeVel.State.Inst.UserBillingInfo, which
 * GetProductList and SaveAge overwrite from server replies.
 */
namespace Penguin.DM
{
    using System;
    using System.Linq;
    using System.Text;
    using Penguin.DM.Dbapi;

    /// <summary>
    /// Has no fields of its own. The static properties below read user and billing state held in
    /// other objects on every access, so their values follow any update to that state.
    /// </summary>
    public static class ShopDM
    {
        /// <summary>
        /// Fetched from LocaleDM on every read rather than cached in a field.
        /// </summary>
        public static string DialogDescriptionText
        {
            get
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopDialogItem_6");
            }
        }

        /// <summary>
        /// Paid part of the coin balance, read live from UserDM. BillingDetailChangeElement uses
        /// the same value as the "before" paid figure.
        /// </summary>
        public static int BillingSnsCoin
        {
            get
            {
                return SelmeVelDM.UserDM.BillingSnsCoin;
            }
        }

        /// <summary>
        /// Free part of the coin balance, read live from UserDM. BillingDetailChangeElement spends
        /// this part before the paid part.
        /// </summary>
        public static int FreeSnsCoin
        {
            get
            {
                return SelmeVelDM.UserDM.FreeSnsCoin;
            }
        }

        /// <summary>
        /// True once Age has a value. GetProductList sets Age for the Item and VirtualMoney
        /// categories, and SaveAge sets it from the server reply. CheckAgeDialog asks for a birth
        /// date when this is false.
        /// </summary>
        public static bool IsBirthInputed
        {
            get
            {
                return SelmeVel.State.Inst.UserBillingInfo.Age.HasValue;
            }
        }

        /// <summary>
        /// Null means no monthly limit in CanPurchase. CheckAgeDialog compares it with this month's
        /// total plus the product price.
        /// </summary>
        public static int? PurchaseLimit
        {
            get
            {
                return SelmeVel.State.Inst.UserBillingInfo.PurchaseLimit;
            }
        }

        /// <summary>
        /// Running total for the current month, replaced from the server reply by GetProductList
        /// (Item and VirtualMoney only) and SaveAge.
        /// </summary>
        public static int PurchasedSnsCoinInThisMonth
        {
            get
            {
                return SelmeVel.State.Inst.UserBillingInfo.PurchasedSnsCoinInThisMonth;
            }
        }

        /// <summary>
        /// Asked anew on each read. BillingResume skips the platform resume entirely when this is
        /// false.
        /// </summary>
        public static bool IsBillingSupported
        {
            get
            {
                return SelmeVel.Billing.IsBillingSupported();
            }
        }

        #region Domain

        /// <summary>
        /// Confirmation view for a single product. It holds the product name, icon, confirmation
        /// and button texts, and up to three before/after rows. Every value is computed once in the
        /// constructor, and the rows capture the user's balances at that moment.
        /// </summary>
        public class ProductPreview
        {
            /// <summary>
            /// The product must have at least one content entry: the confirmation and button setups
            /// call Contents.First(), which throws InvalidOperationException on an empty list. Each
            /// setup step writes its own properties and reads only the product and user state, so
            /// the order of the calls does not change the result.
            /// </summary>
            public ProductPreview(ShopDM.ShopProduct product)
            {
                this.SetUpConfirmation(product);
                this.SetUpProductItem(product);
                this.SetUpChangeElements(product);
                this.ItemIcon = product.ThumbnailAssetPath;
                this.SetUpButtonText(product);
            }

            public string ProductItem { get; protected set; }

            public int ProductAmountBeforePurchase { get; protected set; }

            public int ProductAmountAfterPurchase { get; protected set; }

            public string ItemIcon { get; protected set; }

            public string Confirmation { get; protected set; }

            public ShopDM.IChangeElement ItemChangeElement { get; protected set; }

            public ShopDM.IChangeElement BillingChangeElement { get; protected set; }

            public ShopDM.IChangeElement BillingDetailChangeElement { get; protected set; }

            public string ButtonText { get; protected set; }

            void SetUpProductItem(ShopDM.ShopProduct product)
            {
                this.ProductItem = product.Name;
            }

            /// <summary>
            /// Starts from the generic text (price, unit for the buy type, name). It then replaces
            /// that text based only on the first content's type. CardCase uses a price-only text,
            /// LivePoint a price-and-name text, and an unpaid GachaPoint the generic text with an
            /// empty unit. A paid GachaPoint, any other type and a null type keep the first text.
            /// </summary>
            void SetUpConfirmation(ShopDM.ShopProduct product)
            {
                this.Confirmation = LocaleDM.GetText("shop", "ui_View_Shop_ProductPreview_1", product.Price, SelmeVelDM.ItemDM.GetItemUnit(product.BuyType), product.Name);
                // Only the first content decides the wording, even when a product carries several
                // item types.
                ItemType? itemType = product.Contents.First().ItemType;
                if (itemType.HasValue)
                {
                    switch (itemType.Value)
                    {
                        case ItemType.CardCase:
                            this.Confirmation = LocaleDM.GetText("shop", "ui_View_Shop_ProductPreview_2", product.Price);
                            break;
                        case ItemType.LivePoint:
                            this.Confirmation = LocaleDM.GetText("shop", "ui_View_Shop_ProductPreview_5", product.Price, product.Name);
                            break;
                        case ItemType.GachaPoint:
                            if (!product.Contents.First().IsPaid)
                            {
                                this.Confirmation = LocaleDM.GetText("shop", "ui_View_Shop_ProductPreview_1", product.Price, string.Empty, product.Name);
                            }

                            break;
                    }
                }
            }

            /// <summary>
            /// Each LivePoint or CardCase content overwrites ItemChangeElement, so with several
            /// such contents the last one in Contents wins. With none, it stays null. The buy-type
            /// switch fills the billing rows separately.
            /// </summary>
            void SetUpChangeElements(ShopDM.ShopProduct product)
            {
                foreach (var content in product.Contents)
                {
                    ItemType? itemType = content.ItemType;
                    if (itemType.HasValue)
                    {
                        switch (itemType.Value)
                        {
                            case ItemType.LivePoint:
                                this.ItemChangeElement = new LivePointChangeElement(content.Amount);
                                break;
                            case ItemType.CardCase:
                                this.ItemChangeElement = new CardCaseChangeElement(content.Amount);
                                break;
                        }
                    }
                }

                // SnsCoin gets both a total row and a free/paid breakdown row. Medal gets only a
                // total row. Any other buy type, such as Money, leaves both billing rows null for
                // the view to handle.
                switch (product.BuyType)
                {
                    case ShopBuyType.SnsCoin:
                        this.BillingChangeElement = new ShopDM.BillingChangeElement(product.IntPrice);
                        this.BillingDetailChangeElement = new ShopDM.BillingDetailChangeElement(product.IntPrice);
                        break;
                    case ShopBuyType.Medal:
                        // BuyId is an int? and is cast to MedalType here; the explicit conversion
                        // throws InvalidOperationException if BuyId is null. The medal-shop
                        // ShopProduct constructor always sets it from the medal type.
                        this.BillingChangeElement = new MedalChangeElement((MedalType)product.BuyId, product.IntPrice);
                        break;
                }
            }

            /// <summary>
            /// A null first-content type compares unequal to CardCase, so null keeps the default
            /// button text. Only a CardCase first content switches to the alternate text.
            /// </summary>
            void SetUpButtonText(ShopDM.ShopProduct product)
            {
                this.ButtonText = LocaleDM.GetText("shop", "ui_View_Shop_ProductPreview_3");
                var itemType = product.Contents.First().ItemType;
                if (itemType == ItemType.CardCase && itemType.HasValue)
                {
                    this.ButtonText = LocaleDM.GetText("shop", "ui_View_Shop_ProductPreview_4");
                }
            }
        }

        /// <summary>
        /// Before/after row for live points. The before text shows current and maximum as returned
        /// by GetLivePoint(null). The after text adds the amount to the current value only and
        /// keeps the same maximum. For example, 40 of 100 plus an amount of 30 gives 70 and 100 in
        /// the after text.
        /// </summary>
        public class LivePointChangeElement : ShopDM.IChangeElement
        {
            public LivePointChangeElement(int amount)
            {
                var livePoint = SelmeVelDM.UserDM.GetLivePoint(null);
                Element = LocaleDM.GetText("item", "item_name_live_point");
                BeforeText = LocaleDM.GetText("shop", "ui_View_Shop_LivePointChangeElement_1", livePoint.LivePoint, livePoint.MaxLivePoint);
                // The after value is converted to a string before formatting and is shown in
                // Constant.PositiveStringColor to mark a gain.
                AfterText = LocaleDM.GetText("shop", "ui_View_Shop_LivePointChangeElement_2", Constant.PositiveStringColor, (livePoint.LivePoint + amount).ToString(), livePoint.MaxLivePoint);
            }

            public string Element { get; protected set; }

            public string BeforeText { get; protected set; }

            public string AfterText { get; protected set; }
        }

        /// <summary>
        /// Before/after row for card case capacity, read from UserDM.CardCase at construction. For
        /// example, 20 plus an amount of 5 gives before 20 and after 25 in the positive colour.
        /// </summary>
        public class CardCaseChangeElement : ShopDM.IChangeElement
        {
            public CardCaseChangeElement(int amount)
            {
                Element = LocaleDM.GetText("item", "item_name_card_case");
                BeforeText = LocaleDM.GetText("shop", "ui_View_Shop_CardCaseChangeElement_1", SelmeVelDM.UserDM.CardCase);
                AfterText = LocaleDM.GetText("shop", "ui_View_Shop_CardCaseChangeElement_2", Constant.PositiveStringColor, (SelmeVelDM.UserDM.CardCase + amount).ToString());
            }

            public string Element { get; protected set; }

            public string BeforeText { get; protected set; }

            public string AfterText { get; protected set; }
        }

        /// <summary>
        /// Total coin row: the current SnsCoin balance before and after subtracting the price, with
        /// the after value in the negative colour. For example, 500 coins and a price of 120 show
        /// 500 and 380. No check happens here, so affordability must be checked first, as
        /// CheckItemDialog does before confirmation.
        /// </summary>
        public class BillingChangeElement : ShopDM.IChangeElement
        {
            public BillingChangeElement(int price)
            {
                Element = LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey);
                BeforeText = LocaleDM.GetText("shop", "ui_View_Shop_BillingChangeElement_1", SelmeVelDM.UserDM.SnsCoin);
                AfterText = LocaleDM.GetText("shop", "ui_View_Shop_BillingChangeElement_2", Constant.NagativeStringColor, (SelmeVelDM.UserDM.SnsCoin - price).ToString());
            }

            public string Element { get; protected set; }

            public string BeforeText { get; protected set; }

            public string AfterText { get; protected set; }
        }

        /// <summary>
        /// Breakdown row that shows how a coin price splits across free and paid balances, spending
        /// free coins first. Element is empty, so this row carries no item label of its own.
        /// </summary>
        public class BillingDetailChangeElement : ShopDM.IChangeElement
        {
            public BillingDetailChangeElement(int price)
            {
                Element = string.Empty;
                var beforeBilling = SelmeVelDM.UserDM.BillingSnsCoin;
                var beforeFree = SelmeVelDM.UserDM.FreeSnsCoin;
                var afterBilling = SelmeVelDM.UserDM.BillingSnsCoin;
                var afterFree = SelmeVelDM.UserDM.FreeSnsCoin;
                // Strict comparison. When the price equals the free balance, the else branch runs,
                // zeroes free and subtracts price minus free (zero) from paid, which matches the
                // first branch. Example: free 50, paid 200, price 80 gives free 0 and paid 200 -
                // 30 = 170. A price of 30 gives free 20 and paid 200.
                if (price < afterFree)
                {
                    afterFree = afterFree - price;
                }
                else
                {
                    afterFree = 0;
                    afterBilling = afterBilling - (price - SelmeVelDM.UserDM.FreeSnsCoin);
                }

                var afterFreeText = afterFree.ToString();
                var afterBillingText = afterBilling.ToString();
                // Only a balance that actually dropped is wrapped in the negative-colour template.
                // An untouched balance stays a bare number, so the view highlights just the part
                // that is spent.
                if (afterFree < beforeFree)
                {
                    afterFreeText = LocaleDM.GetText("shop", "ui_View_Shop_BillingDetailChangeElement_1", Constant.NagativeStringColor, afterFree);
                }

                if (afterBilling < beforeBilling)
                {
                    afterBillingText = LocaleDM.GetText("shop", "ui_View_Shop_BillingDetailChangeElement_2", Constant.NagativeStringColor, afterBilling);
                }

                // Both templates receive free first and paid second, for before and after alike.
                BeforeText = LocaleDM.GetText("shop", "ui_View_Shop_BillingDetailChangeElement_3", beforeFree, beforeBilling);
                AfterText = LocaleDM.GetText("shop", "ui_View_Shop_BillingDetailChangeElement_4", afterFreeText, afterBillingText);
            }

            public string Element { get; protected set; }

            public string BeforeText { get; protected set; }

            public string AfterText { get; protected set; }
        }

        /// <summary>
        /// Medal row. Element is the medal type's inline image tag from MedalTypeSettingMaster.
        /// Before and after are the held amount and that amount minus the price. Unlike
        /// CheckItemDialog, which checks ContainsKey first, this indexes UserMedalByType directly,
        /// so the medal type must already have an entry.
        /// </summary>
        public class MedalChangeElement : ShopDM.IChangeElement
        {
            public MedalChangeElement(MedalType medalType, int price)
            {
                var medalTypeMaster = MedalTypeSettingMaster.Get(medalType);
                Element = medalTypeMaster.InlineImageTag;
                BeforeText = LocaleDM.GetText("shop", "ui_View_Shop_MedalChangeElement_1", SelmeVelDM.UserDM.UserMedalByType[medalType].Amount);
                AfterText = LocaleDM.GetText("shop", "ui_View_Shop_MedalChangeElement_2", Constant.NagativeStringColor, (SelmeVelDM.UserDM.UserMedalByType[medalType].Amount - price).ToString());
            }

            public string Element { get; protected set; }

            public string BeforeText { get; protected set; }

            public string AfterText { get; protected set; }
        }

        /// <summary>
        /// A failure dialog with a fixed localized title and a caller-supplied body.
        /// CheckItemDialog sends it to onFailure for item-limit and shortage cases.
        /// </summary>
        public class FailureMessage : ShopDM.IFailureMessage
        {
            public FailureMessage(string message)
            {
                Title = LocaleDM.GetText("shop", "ui_View_Shop_FailureMessage_1");
                Message = message;
            }

            public string Title { get; private set; }

            public string Message { get; private set; }
        }

        /// <summary>
        /// Failure dialog for a coin or billing gacha point purchase that would exceed the item
        /// limit. It also exposes the current balances through IBillingItem.
        /// </summary>
        public class VirtualMoneyLimitMessage : ShopDM.IFailureMessage, ShopDM.IBillingItem
        {
            /// <summary>
            /// The constructor takes paid before free, but DetailAmount's template receives free
            /// before paid. Keep the argument order straight when adding callers.
            /// </summary>
            public VirtualMoneyLimitMessage(string message, string thumbnailPath, int amount, int billingAmount, int freeAmount)
            {
                Title = LocaleDM.GetText("shop", "ui_View_Shop_VirtualMoneyLimitMessage_1");
                Message = message;
                ThumbnailPath = thumbnailPath;
                Amount = amount;
                BillingAmount = billingAmount;
                FreeAmount = freeAmount;
                DetailAmount = LocaleDM.GetText("shop", "ui_View_Shop_VirtualMoneyLimitMessage_2", FreeAmount, BillingAmount);
            }

            public string Title { get; private set; }

            public string Message { get; private set; }

            public string ThumbnailPath { get; private set; }

            public int Amount { get; private set; }

            public int BillingAmount { get; private set; }

            public int FreeAmount { get; private set; }

            public string DetailAmount { get; private set; }
        }

        /// <summary>
        /// Values for the minor-purchase dialogs. The month total and limit are stored already
        /// converted with ToString(). CheckAgeDialog passes an empty Message2 in the over-limit
        /// case.
        /// </summary>
        public class CheckChildMessage
        {
            public CheckChildMessage(string message1, string message2, int purchasedSnsCoinInThisMonth, int purchaseLimit)
            {
                Message1 = message1;
                Message2 = message2;
                PurchasedSnsCoinInThisMonth = purchasedSnsCoinInThisMonth.ToString();
                PurchaseLimit = purchaseLimit.ToString();
            }

            public string Message1 { get; private set; }

            public string Message2 { get; private set; }

            public string PurchasedSnsCoinInThisMonth { get; private set; }

            public string PurchaseLimit { get; private set; }
        }

        /// <summary>
        /// Warning shown before a bonus purchase when the present box is nearly full.
        /// </summary>
        public class PresentBoxSpaceMessage
        {
            /// <summary>
            /// presentCount is the number of bonus items about to arrive (CheckBonus passes the
            /// bonus list size). PresentCountMessage separately reads the box's current count from
            /// HomeState. The warning also shows Constant.MaxPresentsCount.
            /// </summary>
            public PresentBoxSpaceMessage(int presentCount)
            {
                this.Title = LocaleDM.GetText("shop", "m_shop_present_box_space_message_title");
                this.WarningMessage = LocaleDM.GetText("shop", "m_shop_present_box_space_warning_message", Constant.MaxPresentsCount, presentCount);
                this.PresentCountMessage = LocaleDM.GetText("shop", "m_shop_present_box_present_count_message", SelmeVel.State.Inst.HomeState.PresentCount);
                this.ConfirmMessage = LocaleDM.GetText("shop", "m_shop_present_box_space_confirm_message");
            }

            public string Title { get; private set; }

            public string WarningMessage { get; private set; }

            public string PresentCountMessage { get; private set; }

            public string ConfirmMessage { get; private set; }
        }

        /// <summary>
        /// Confirmation view for a product with several contents. ItemList pairs each item with a
        /// label for icon display, and ItemListMessage is the same content as newline-joined text.
        /// </summary>
        public class ProductMultiPreview
        {
            /// <summary>
            /// Bonus variant, used by CheckBonus. Paid contents and bonus contents are listed
            /// apart. ItemList gets each paid content with a positive-colour label, then each bonus
            /// with a bonus-colour label. The confirm text wraps the name/price line and a bonus
            /// line in an outer template.
            /// </summary>
            public ProductMultiPreview(ShopDM.ShopProduct product, System.Collections.Generic.List<ShopDM.ShopProductContent> bonusList)
            {
                this.Title = LocaleDM.GetText("shop", "m_shop_product_multi_preview_title");
                this.ConfirmMessage = LocaleDM.GetText("shop", "ui_View_Shop_BonusMessage_1", LocaleDM.GetText("shop", "m_shop_product_multi_preview_confirm_message", product.Name, product.Price), LocaleDM.GetText("shop", "m_shop_product_multi_preview_bonus_confirm_message"));
                // A deferred query over Contents, enumerated twice: once for ItemList and once for
                // ItemListMessage. Contents does not change in between, so both passes see the
                // same rows.
                System.Collections.Generic.IEnumerable<ShopDM.ShopProductContent> list = product.Contents.Where(row => row.IsPaid);
                this.ItemList = new System.Collections.Generic.List<Jackpot.Tuple<IItem, string>>();
                foreach (ShopDM.ShopProductContent content in list)
                {
                    // The (ItemType) cast unwraps a nullable type, so every paid or bonus content
                    // reaching this point needs a non-null ItemType, or the cast throws.
                    this.ItemList.Add(new Jackpot.Tuple<IItem, string>(SelmeVelDM.ItemDM.ToIItem((ItemType)content.ItemType, content.ItemId, content.ItemGrade, content.Amount), LocaleDM.GetText("shop", "ui_View_Shop_BonusMessage_2", Constant.PositiveStringColor)));
                }

                foreach (ShopDM.ShopProductContent bonus in bonusList)
                {
                    this.ItemList.Add(new Jackpot.Tuple<IItem, string>(SelmeVelDM.ItemDM.ToIItem((ItemType)bonus.ItemType, bonus.ItemId, bonus.ItemGrade, bonus.Amount), LocaleDM.GetText("shop", "ui_View_Shop_BonusMessage_3", Constant.BonusStringColor)));
                }

                // Paid GachaPoint rows use their own line template, and every other paid type uses
                // the billing-item template. Each ToIItem result is cast to RewardItem for its
                // tag, name, amount and unit, so ToIItem must return that type for these contents.
                this.ItemListMessage = string.Join("\n", list.Select(row =>
                {
                    RewardItem ri = (RewardItem)SelmeVelDM.ItemDM.ToIItem((ItemType)row.ItemType, row.ItemId, row.ItemGrade, row.Amount);
                    if (row.ItemType != ItemType.GachaPoint)
                    {
                        return LocaleDM.GetText("shop", "m_shop_product_multi_preview_billing_item_list", ri.InlineImageTag, ri.Name, ri.Amount, ri.Unit);
                    }
                    else
                    {
                        return LocaleDM.GetText("shop", "m_shop_product_multi_preview_gacha_ticket_list", ri.InlineImageTag, ri.Name, ri.Amount, ri.Unit);
                    }
                }).ToArray()) + "\n" + string.Join("\n", bonusList.Select(row => SelmeVelDM.ItemDM.ToIItem((ItemType)row.ItemType, row.ItemId, row.ItemGrade, row.Amount)).Select(item =>
                {
                    RewardItem ri = (RewardItem)item;
                    return LocaleDM.GetText("shop", "m_shop_product_multi_preview_bonus_list", ri.InlineImageTag, ri.Name, ri.Amount, ri.Unit);
                }).ToArray());
                this.BonusMessage = LocaleDM.GetText("shop", "ui_View_Shop_BonusMessage_4");
            }

            /// <summary>
            /// Variant without bonuses. CheckItemDialog uses it for coin and medal bundles, and
            /// CheckBonus uses it for multi-content products that have no unpaid content. Labels
            /// and BonusMessage are empty strings.
            /// </summary>
            public ProductMultiPreview(ShopDM.ShopProduct product)
            {
                this.Title = LocaleDM.GetText("shop", "m_shop_product_multi_preview_title");
                // Money shows name and price. SnsCoin also shows the paid balance, and the free
                // balance only when it is above zero. Any other buy type takes the medal branch.
                if (product.BuyType == ShopBuyType.Money)
                {
                    this.ConfirmMessage = LocaleDM.GetText("shop", "m_shop_product_multi_preview_confirm_message", product.Name, product.Price);
                }
                else if (product.BuyType == ShopBuyType.SnsCoin)
                {
                    if (SelmeVelDM.UserDM.FreeSnsCoin > 0)
                    {
                        this.ConfirmMessage = LocaleDM.GetText("shop", "m_shop_product_multi_preview_sns_coin_confirm_message", product.Name, product.PayTypeIconTag, product.Price, SelmeVelDM.UserDM.BillingSnsCoin, SelmeVelDM.UserDM.FreeSnsCoin);
                    }
                    else
                    {
                        this.ConfirmMessage = LocaleDM.GetText("shop", "m_shop_product_multi_preview_billing_sns_coin_confirm_message", product.Name, product.PayTypeIconTag, product.Price, SelmeVelDM.UserDM.BillingSnsCoin);
                    }
                }
                else
                {
                    // The medal branch indexes UserMedalByType by BuyId cast to MedalType. The
                    // icon tag is the last argument here, while in the coin templates it comes
                    // second.
                    this.ConfirmMessage = LocaleDM.GetText("shop", "m_shop_product_multi_preview_medal_confirm_message", product.Name, product.Price, SelmeVelDM.ItemDM.GetItemUnit(ItemType.Medal), SelmeVelDM.UserDM.UserMedalByType[(MedalType)product.BuyId].Amount, product.PayTypeIconTag);
                }

                this.ItemList = new System.Collections.Generic.List<Jackpot.Tuple<IItem, string>>();
                foreach (ShopDM.ShopProductContent content in product.Contents)
                {
                    this.ItemList.Add(new Jackpot.Tuple<IItem, string>(SelmeVelDM.ItemDM.ToIItem((ItemType)content.ItemType, content.ItemId, content.ItemGrade, content.Amount), string.Empty));
                }

                // One line per content, in Contents order, using the plain item-list template. The
                // RewardItem cast needs every content to have a non-null type that ToIItem maps to
                // a RewardItem.
                this.ItemListMessage = string.Join("\n", product.Contents.Select(row => SelmeVelDM.ItemDM.ToIItem((ItemType)row.ItemType, row.ItemId, row.ItemGrade, row.Amount)).Select(item =>
                {
                    RewardItem ri = (RewardItem)item;
                    return LocaleDM.GetText("shop", "m_shop_product_multi_preview_item_list", ri.InlineImageTag, ri.Name, ri.Amount, ri.Unit);
                }).ToArray());
                this.BonusMessage = string.Empty;
            }

            public string Title { get; private set; }

            public string ConfirmMessage { get; private set; }

            public System.Collections.Generic.List<Jackpot.Tuple<IItem, string>> ItemList { get; private set; }

            public string ItemListMessage { get; private set; }

            public string BonusMessage { get; private set; }
        }

        /// <summary>
        /// Result view after a completed purchase. Buy methods build it inside the response
        /// callback before UpdateUserModel runs, so the change rows it creates read balances from
        /// before the server's update.
        /// </summary>
        public class BuyMessage
        {
            public BuyMessage(ShopDM.ShopProduct product)
            {
                this.Title = LocaleDM.GetText("shop", "ui_View_Shop_BuyMessage_1");
                this.Message = LocaleDM.GetText("shop", "m_shop_buy", product.Name);
                // Only Money purchases get warning texts. The bonus warning is added only when at
                // least one content is unpaid, and for other buy types both warnings stay null.
                if (product.BuyType == ShopBuyType.Money)
                {
                    if (product.Contents.Any(row => !row.IsPaid))
                    {
                        this.BonusWarningMessage = LocaleDM.GetText("shop", "m_shop_buy_bonus_warning");
                    }

                    this.InMoneyWarningMessage = LocaleDM.GetText("shop", "m_shop_buy_in_money_warning");
                }

                this.ChangeElements = new System.Collections.Generic.List<ShopDM.IChangeElement>();
                // Rows are collected only for SnsCoin purchases, one per LivePoint or CardCase
                // content, in Contents order. For other buy types the list exists but is empty,
                // never null.
                if (product.BuyType == ShopBuyType.SnsCoin)
                {
                    foreach (var content in product.Contents)
                    {
                        ItemType? itemType = content.ItemType;
                        if (itemType.HasValue)
                        {
                            switch (itemType.Value)
                            {
                                case ItemType.LivePoint:
                                    this.ChangeElements.Add(new LivePointChangeElement(content.Amount));
                                    break;
                                case ItemType.CardCase:
                                    this.ChangeElements.Add(new CardCaseChangeElement(content.Amount));
                                    break;
                            }
                        }
                    }
                }
            }

            public string Title { get; private set; }

            public string Message { get; private set; }

            public string BonusWarningMessage { get; private set; }

            public string InMoneyWarningMessage { get; private set; }

            public System.Collections.Generic.IList<ShopDM.IChangeElement> ChangeElements { get; protected set; }
        }

        /// <summary>
        /// Outcome of a failed product query. Each flag marks one failure stage, and more than one
        /// may be set. The list holds the ids of products that failed.
        /// </summary>
        public class BillingQueryError
        {
            public BillingQueryError(bool isFailedOnQueryRequest, bool isMaintenanceAppServer, bool isStillPurchasing, bool isFailedOnPlatformRequest, bool isInvalidOperation, string message, System.Collections.Generic.List<string> failurProductIdList)
            {
                this.IsFailedOnQueryRequest = isFailedOnQueryRequest;
                this.IsMaintenanceAppServer = isMaintenanceAppServer;
                this.IsStillPurchasing = isStillPurchasing;
                this.IsFailedOnPlatformRequest = isFailedOnPlatformRequest;
                this.IsInvalidOperation = isInvalidOperation;
                this.Message = message;
                // The list reference is stored as given, so later changes made through the
                // caller's reference show up here.
                this.FailurProductIdList = failurProductIdList;
            }

            public bool IsFailedOnQueryRequest { get; private set; }

            public bool IsMaintenanceAppServer { get; private set; }

            public bool IsStillPurchasing { get; private set; }

            public bool IsFailedOnPlatformRequest { get; private set; }

            public bool IsInvalidOperation { get; private set; }

            public string Message { get; private set; }

            public System.Collections.Generic.List<string> FailurProductIdList { get; private set; }

            /// <summary>
            /// Log text: the first set flag in the checks below wins, prefixed with its label. With
            /// no flag set, the bare Message is returned. GetBillingQueryErrorMessage uses its own
            /// priority, maintenance before still-purchasing, for the user-facing text.
            /// </summary>
            public override string ToString()
            {
                if (this.IsFailedOnQueryRequest)
                {
                    return string.Format("FailedOnQueryRequest: {0}", this.Message);
                }

                if (this.IsStillPurchasing)
                {
                    return string.Format("StillPurchasing: {0}", this.Message);
                }

                if (this.IsFailedOnQueryRequest)
                {
                    return string.Format("FailedOnQueryRequest: {0}", this.Message);
                }

                if (this.IsFailedOnPlatformRequest)
                {
                    return string.Format("FailedOnPlatformRequest: {0}", this.Message);
                }

                if (this.IsInvalidOperation)
                {
                    return string.Format("InvalidOperation: {0}", this.Message);
                }

                if (this.IsMaintenanceAppServer)
                {
                    return string.Format("IsMaintenaceAppServer: {0}", this.Message);
                }

                return this.Message;
            }
        }

        /// <summary>
        /// Failed purchase outcome. The two constructors fill different subsets of flags;
        /// everything a constructor does not set keeps its default (false or null).
        /// </summary>
        public class PurchaseError
        {
            /// <summary>
            /// Short form used by the buy methods' own checks: sale ended, nothing remaining, or a
            /// failed request. Message stays null, and the other flags and QueryError keep their
            /// defaults.
            /// </summary>
            public PurchaseError(string productId, bool isSaleEnd, bool noRemainingAmount, bool isFailedOnPrePurchase)
            {
                ProductId = productId;
                IsSaleEnd = isSaleEnd;
                NoRemainingAmount = noRemainingAmount;
                IsFailedOnPrePurchase = isFailedOnPrePurchase;
            }

            /// <summary>
            /// Full form with one flag per purchase stage. PurchasedResponseKind adds three more
            /// cases through the derived properties below. QueryError is assigned only when given;
            /// otherwise it stays null.
            /// </summary>
            public PurchaseError(bool isBillingNotSupported, bool isFailedOnPrePurchase, bool isDeferredOnPlatformPurchase, bool isFailedOnPlatformPurchase, bool isFailedOnPurchasedRequest, bool isFailedOnPlatformFinishPurchase, bool isFailedOnReQuery, bool isCancelled, bool isInvalidOperation, bool isMaintenanceAppServer, bool isFailedOnRefreshReceipt, bool isCanceledByAppPausing, string productId, string message, PurchasedResponseKind purchasedResponseKind, ShopDM.BillingQueryError queryError = null)
            {
                IsBillingNotSupported = isBillingNotSupported;
                IsFailedOnPrePurchase = isFailedOnPrePurchase;
                IsDeferredOnPlatformPurchase = isDeferredOnPlatformPurchase;
                IsFailedOnPlatformPurchase = isFailedOnPlatformPurchase;
                IsFailedOnPurchasedRequest = isFailedOnPurchasedRequest;
                IsFailedOnPlatformFinishPurchase = isFailedOnPlatformFinishPurchase;
                IsFailedOnReQuery = isFailedOnReQuery;
                IsCancelled = isCancelled;
                IsInvalidOperation = isInvalidOperation;
                IsMaintenanceAppServer = isMaintenanceAppServer;
                IsFailedOnRefreshReceipt = isFailedOnRefreshReceipt;
                IsCanceledByAppPausing = isCanceledByAppPausing;
                ProductId = productId;
                Message = message;
                PurchasedResponseKind = purchasedResponseKind;
                if (queryError != null)
                {
                    QueryError = queryError;
                }
            }

            public bool IsSaleEnd { get; private set; }

            public bool NoRemainingAmount { get; private set; }

            public bool IsBillingNotSupported { get; private set; }

            public bool IsFailedOnPrePurchase { get; private set; }

            public bool IsDeferredOnPlatformPurchase { get; private set; }

            public bool IsFailedOnPlatformPurchase { get; private set; }

            public bool IsFailedOnPurchasedRequest { get; private set; }

            public bool IsFailedOnPlatformFinishPurchase { get; private set; }

            public bool IsFailedOnReQuery { get; private set; }

            public bool IsCancelled { get; private set; }

            public bool IsInvalidOperation { get; private set; }

            public bool IsMaintenanceAppServer { get; private set; }

            public bool IsFailedOnRefreshReceipt { get; private set; }

            public bool IsCanceledByAppPausing { get; private set; }

            /// <summary>
            /// Derived from PurchasedResponseKind rather than stored. Because that property has a
            /// public setter, changing it after construction changes this result and the two below.
            /// </summary>
            public bool IsOldRecipe
            {
                get { return PurchasedResponseKind == Penguin.DM.Dbapi.PurchasedResponseKind.ReceiptOutOfDate; }
            }

            public bool IsFailedToConnectToAppStore
            {
                get { return PurchasedResponseKind == Penguin.DM.Dbapi.PurchasedResponseKind.FailedToConnectToAppStore; }
            }

            public bool IsUserDifferent
            {
                get { return PurchasedResponseKind == Penguin.DM.Dbapi.PurchasedResponseKind.UserDifferent; }
            }

            public string ProductId { get; private set; }

            public string Message { get; private set; }

            /// <summary>
            /// Publicly settable, unlike the flags, so a caller can attach the server's response
            /// kind after construction.
            /// </summary>
            public Penguin.DM.Dbapi.PurchasedResponseKind PurchasedResponseKind { get; set; }

            /// <summary>
            /// Publicly settable as well. It carries the query failure when a purchase step
            /// included a product re-query.
            /// </summary>
            public ShopDM.BillingQueryError QueryError { get; set; }

            /// <summary>
            /// Returns log text for the first match in a fixed priority: stored flags first, then
            /// the three response-kind checks. IsSaleEnd, NoRemainingAmount and
            /// IsDeferredOnPlatformPurchase have no case here, so they fall through to the later
            /// checks or to Message.
            /// </summary>
            public override string ToString()
            {
                if (this.IsBillingNotSupported)
                {
                    return string.Format("BillingNotSupported({0}): {1}", ProductId, Message);
                }

                if (this.IsFailedOnPrePurchase)
                {
                    return string.Format("FailedOnPrePurchase({0}): {1}", ProductId, Message);
                }

                if (this.IsFailedOnPlatformPurchase)
                {
                    return string.Format("FailedOnPlatformPurchase({0}): {1}", ProductId, Message);
                }

                if (this.IsFailedOnPurchasedRequest)
                {
                    return string.Format("FailedOnPurchasedRequest({0}): {1}", ProductId, Message);
                }

                if (this.IsFailedOnPlatformFinishPurchase)
                {
                    // The platform-finish flag is logged under the label FailedOnPlatformConsume,
                    // not under its property name.
                    return string.Format("FailedOnPlatformConsume({0}): {1}", ProductId, Message);
                }

                if (this.IsFailedOnReQuery)
                {
                    return string.Format("FailedOnRequery({0}): {1}", ProductId, Message);
                }

                if (this.IsCancelled)
                {
                    return string.Format("Cancelled({0}): {1}", ProductId, Message);
                }

                if (this.IsInvalidOperation)
                {
                    return string.Format("InvalidOperation({0}): {1}", ProductId, Message);
                }

                if (this.IsMaintenanceAppServer)
                {
                    return string.Format("IsMaintenanceAppServer({0}): {1}", ProductId, Message);
                }

                if (this.IsFailedOnRefreshReceipt)
                {
                    return string.Format("IsFailedOnRefreshReceipt({0}): {1}", ProductId, Message);
                }

                if (this.IsCanceledByAppPausing)
                {
                    return string.Format("IsCanceledByAppPausing({0}): {1}", ProductId, Message);
                }

                if (this.IsOldRecipe)
                {
                    return string.Format("IsOldRecipe({0}): {1}", ProductId, Message);
                }

                if (this.IsFailedToConnectToAppStore)
                {
                    return string.Format("FailedToConnectToAppStore({0}): {1}", ProductId, Message);
                }

                if (this.IsUserDifferent)
                {
                    return string.Format("UserDifferent({0}): {1}", ProductId, Message);
                }

                return this.Message;
            }
        }
        #endregion Domain

        #region Entity

        /// <summary>
        /// Display-ready copy of a server shop row that also serves as an IItem. Price text, icon
        /// tag and the fixed sale lines are resolved once at construction. GetSaleDetail renders
        /// remaining-time lines fresh on each call.
        /// </summary>
        public class ShopProduct : IItem
        {
            /// <summary>
            /// When price is null or empty, Price becomes the pay-type icon tag plus the number
            /// through the m_shop_snscoin_unite template. GetProductList passes a ready string for
            /// Money products instead.
            /// </summary>
            public ShopProduct(SelmeVel.Structure.ShopProduct shopProduct, string price = null)
            {
                this.Id = shopProduct.Id;
                this.PlatformProductMasterId = shopProduct.PlatformProductMasterId;
                this.PlatformProductId = shopProduct.PlatformProductId;
                this.Name = shopProduct.Name;
                this.ShopDisplayName = shopProduct.ShopDisplayName;
                this.ThumbnailAssetPath = shopProduct.ThumbnailAssetPath;
                this.IsBackgroundImageThumbnail = false;
                this.Amount = null;
                this.BuyType = shopProduct.BuyType;
                this.BuyId = shopProduct.BuyId;
                // The pay-type icon depends on the buy type: the small coin tag for SnsCoin, the
                // gacha point's own tag for GachaPoint, and empty for Money and anything else. The
                // GachaPoint branch casts BuyId to int, which throws if BuyId is null.
                if (this.BuyType == ShopBuyType.SnsCoin)
                {
                    this.PayTypeIconTag = LocaleDM.GetText("item", "inline_prism_small");
                }
                else if (this.BuyType == ShopBuyType.Money)
                {
                    this.PayTypeIconTag = string.Empty;
                }
                else if (this.BuyType == ShopBuyType.GachaPoint)
                {
                    this.PayTypeIconTag = GachaPointMaster.Get((int)this.BuyId).InlineImageTag;
                }
                else
                {
                    this.PayTypeIconTag = string.Empty;
                }

                this.Price = string.IsNullOrEmpty(price) ? LocaleDM.GetText("shop", "m_shop_snscoin_unite", this.PayTypeIconTag, shopProduct.Price) : price;
                this.IntPrice = shopProduct.Price;
                this.IsNewCommerSale = shopProduct.IsNewCommerSale;
                this.IsDayLimitedSale = shopProduct.IsDayLimitedSale;
                this.IsWeekLimitedSale = shopProduct.IsWeekLimitedSale;
                this.IsMonthLimitedSale = shopProduct.IsMonthLimitedSale;
                this.IsTotalLimitedSale = shopProduct.IsTotalLimitedSale;
                this.IsExistTimelimit = shopProduct.IsExistTimelimit;
                this.SaleEndTime = shopProduct.SaleEndTime;
                this.LimitedRemainingAmount = shopProduct.LimitedRemainingAmount;
                // Contents are rebuilt as new ShopProductContent objects, so the settable
                // ItemType, ItemId and ItemGrade on them can change without touching the server
                // structure.
                this.Contents = new System.Collections.Generic.List<ShopDM.ShopProductContent>(shopProduct.Contents.Select(c => new ShopDM.ShopProductContent(c)));
                this.ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
                this.saleDetails = new System.Collections.Generic.List<string>();
                this.saleEndTimeFormats = new System.Collections.Generic.List<string>();
                // Each limited-sale flag adds one fixed line. Day and total lines show LimitAmount
                // only; week and month lines also show the remaining amount. Nullable.Value throws
                // InvalidOperationException when the needed amount is null, so the server row must
                // supply it whenever the flag is set.
                if (shopProduct.IsDayLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_shop_sale_is_day_limited_sale", shopProduct.LimitAmount.Value));
                }

                if (shopProduct.IsWeekLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_shop_sale_is_week_limited_sale", shopProduct.LimitAmount.Value, shopProduct.LimitedRemainingAmount.Value));
                }

                if (shopProduct.IsMonthLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_shop_sale_is_month_limited_sale", shopProduct.LimitAmount.Value, shopProduct.LimitedRemainingAmount.Value));
                }

                // A new-comer sale with an end time gets a remaining-time template. Without an end
                // time it gets a fixed line. IsExistTimelimit is consulted only when the product
                // is not a new-comer sale, so a product with both flags still gets at most one
                // remaining-time line.
                if (shopProduct.IsNewCommerSale)
                {
                    if (shopProduct.SaleEndTime != null)
                    {
                        this.saleEndTimeFormats.Add(LocaleDM.GetText("shop", "m_shop_sale_is_new_commer_sale"));
                    }
                    else
                    {
                        this.saleDetails.Add(LocaleDM.GetText("shop", "m_shop_sale_is_new_commer_sale_2"));
                    }
                }
                else if (shopProduct.IsExistTimelimit)
                {
                    this.saleEndTimeFormats.Add(LocaleDM.GetText("shop", "m_shop_sale_is_exist_time_limit"));
                }

                if (shopProduct.IsTotalLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_shop_sale_is_total_limited_sale", shopProduct.LimitAmount.Value));
                }
            }

            /// <summary>
            /// Builds a product from a medal-shop row. BuyType is always Medal, BuyId is the medal
            /// type's number, and there is no platform product (master id 0, empty id). Contents is
            /// a single entry made from the row itself.
            /// </summary>
            public ShopProduct(SelmeVel.Structure.MedalShopProduct medalShopProduct)
            {
                this.Id = medalShopProduct.Id;
                this.PlatformProductMasterId = 0;
                this.PlatformProductId = string.Empty;
                this.Name = medalShopProduct.Name;
                this.ShopDisplayName = medalShopProduct.ShopDisplayName;
                this.ThumbnailAssetPath = medalShopProduct.ThumbnailAssetPath;
                // A background thumbnail is flagged whenever the row names a background image. The
                // regular constructor always sets this false.
                this.IsBackgroundImageThumbnail = medalShopProduct.BackgroundImageId != null;
                this.Amount = null;
                this.BuyType = ShopBuyType.Medal;
                this.BuyId = (int)medalShopProduct.MedalType;
                // Premier, Gold and Silver each map to their small inline tag. Any other medal
                // type gets an empty tag, which then also appears empty in Price.
                this.PayTypeIconTag = medalShopProduct.MedalType == MedalType.Premier ? LocaleDM.GetText("item", "item_inline_image_tag_medal_premier_small")
                                     : medalShopProduct.MedalType == MedalType.Gold ? LocaleDM.GetText("item", "item_inline_image_tag_medal_gold_small")
                                     : medalShopProduct.MedalType == MedalType.Silver ? LocaleDM.GetText("item", "item_inline_image_tag_medal_silver_small")
                                     : string.Empty;
                this.Price = LocaleDM.GetText("shop", "m_shop_medal_unite", this.PayTypeIconTag, medalShopProduct.Price);
                this.IntPrice = medalShopProduct.Price;
                this.IsNewCommerSale = false;
                this.IsDayLimitedSale = medalShopProduct.IsDayLimitedSale;
                this.IsWeekLimitedSale = medalShopProduct.IsWeekLimitedSale;
                this.IsMonthLimitedSale = medalShopProduct.IsMonthLimitedSale;
                this.IsTotalLimitedSale = medalShopProduct.IsTotalLimitedSale;
                this.IsExistTimelimit = medalShopProduct.IsExistTimelimit;
                this.SaleEndTime = medalShopProduct.SaleEndTime;
                this.LimitedRemainingAmount = medalShopProduct.LimitedRemainingAmount;
                this.SoldOut = false;
                this.Contents = new System.Collections.Generic.List<ShopDM.ShopProductContent>() { new ShopDM.ShopProductContent(medalShopProduct) };
                this.ThumbnailBackgroundAssetPath = Constant.ItemDefaultThumbnailBackgroundAssetPath;
                this.saleDetails = new System.Collections.Generic.List<string>();
                this.saleEndTimeFormats = new System.Collections.Generic.List<string>();
                if (medalShopProduct.IsDayLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_medal_shop_sale_is_day_limited_sale", medalShopProduct.LimitAmount.Value));
                }

                if (medalShopProduct.IsWeekLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_medal_shop_sale_is_week_limited_sale", medalShopProduct.LimitAmount.Value, medalShopProduct.LimitedRemainingAmount.Value));
                }

                if (medalShopProduct.IsMonthLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_medal_shop_sale_is_month_limited_sale", medalShopProduct.LimitAmount.Value, medalShopProduct.LimitedRemainingAmount.Value));
                }

                // Unlike the regular constructor, the total-limit line here shows
                // LimitedRemainingAmount rather than LimitAmount. The time-limit template does not
                // depend on any new-comer flag.
                if (medalShopProduct.IsTotalLimitedSale)
                {
                    this.saleDetails.Add(LocaleDM.GetText("shop", "m_medal_shop_sale_is_total_limited_sale", medalShopProduct.LimitedRemainingAmount.Value));
                }

                if (medalShopProduct.IsExistTimelimit)
                {
                    this.saleEndTimeFormats.Add(LocaleDM.GetText("shop", "m_medal_shop_sale_is_exist_time_limit"));
                }
            }

            public int Id { get; private set; }

            public int PlatformProductMasterId { get; private set; }

            public string PlatformProductId { get; private set; }

            public string Name { get; private set; }

            public string ShopDisplayName { get; private set; }

            public string ThumbnailAssetPath { get; private set; }

            public string ThumbnailBackgroundAssetPath { get; private set; }

            public bool IsBackgroundImageThumbnail { get; private set; }

            public int? Amount { get; private set; }

            public ShopBuyType BuyType { get; private set; }

            public int? BuyId { get; private set; }

            public string PayTypeIconTag { get; private set; }

            public string Price { get; private set; }

            public int IntPrice { get; private set; }

            /// <summary>
            /// True only for real-money products. Coin, medal and gacha point products return
            /// false.
            /// </summary>
            public bool IsPurchace
            {
                get { return BuyType == ShopBuyType.Money; }
            }

            /// <summary>
            /// True when any sale flag is set. The buy methods run their remaining-stock and
            /// end-time checks only when this is true.
            /// </summary>
            public bool IsSale
            {
                get { return IsNewCommerSale || IsDayLimitedSale || IsWeekLimitedSale || IsMonthLimitedSale || IsTotalLimitedSale || IsExistTimelimit; }
            }

            /// <summary>
            /// False when the product contains LivePoint and the user's live points are already at
            /// or above Constant.UserMaxLivePoint. Also false when ValidateLivePointItemLimit finds
            /// a grouped LivePoint amount over the item limit. Item-limit failures of other types
            /// do not affect this value.
            /// </summary>
            public bool IsPurchasable
            {
                get
                {
                    if (Contents.Any(row => row.ItemType == ItemType.LivePoint && row.ItemType != null) && SelmeVelDM.UserDM.GetLivePoint(null).LivePoint >= Constant.UserMaxLivePoint)
                    {
                        return false;
                    }

                    if (!ShopDM.ValidateLivePointItemLimit(this))
                    {
                        return false;
                    }

                    return true;
                }
            }

            public bool IsNewCommerSale { get; private set; }

            public bool IsDayLimitedSale { get; private set; }

            public bool IsWeekLimitedSale { get; private set; }

            public bool IsMonthLimitedSale { get; private set; }

            public bool IsTotalLimitedSale { get; private set; }

            public bool IsExistTimelimit { get; private set; }

            public long? SaleEndTime { get; private set; }

            public int? LimitedRemainingAmount { get; private set; }

            public bool SoldOut { get; private set; }

            public System.Collections.Generic.List<ShopDM.ShopProductContent> Contents { get; private set; }

            /// <summary>
            /// Fixed sale lines, complete at construction and copied into every GetSaleDetail
            /// result.
            /// </summary>
            System.Collections.Generic.List<string> saleDetails;

            /// <summary>
            /// Templates that GetSaleDetail fills with the remaining time at call time, so the
            /// countdown text is current whenever it is asked for.
            /// </summary>
            System.Collections.Generic.List<string> saleEndTimeFormats;

            /// <summary>
            /// Returns a new array on each call: the fixed lines first, then each template rendered
            /// against SaleEndTime. The (long) cast throws if SaleEndTime is null. The new-comer
            /// path adds a template only when an end time exists, while the time-limit paths expect
            /// the server to send one.
            /// </summary>
            public string[] GetSaleDetail()
            {
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                list.AddRange(this.saleDetails);
                if (this.saleEndTimeFormats.Count() > 0)
                {
                    foreach (string saleEndTimeFormat in this.saleEndTimeFormats)
                    {
                        list.Add(SelmeVelDM.TimeDM.ConvertToLastRemainingTimeString(saleEndTimeFormat, (long)this.SaleEndTime));
                    }
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// One item line of a product. ItemType is null for content with no item type. Such content
        /// is skipped by the limit grouping, and for medal products it leads CheckItemDialog to the
        /// simple confirm.
        /// </summary>
        public class ShopProductContent
        {
            public ShopProductContent(SelmeVel.Structure.ShopProductContent content)
            {
                this.Name = content.Name;
                // The server value is cast to the nullable local ItemType, so a missing type stays
                // null instead of a default enum value.
                this.ItemType = (ItemType?)content.ItemType;
                this.ItemId = content.ItemId;
                this.ItemGrade = content.ItemGrade;
                this.Amount = content.Amount;
                this.IsPaid = content.IsPaid;
            }

            /// <summary>
            /// A medal product is its own single content, and IsPaid is always false for it.
            /// </summary>
            public ShopProductContent(SelmeVel.Structure.MedalShopProduct product)
            {
                this.Name = product.Name;
                this.ItemType = product.ItemType;
                this.ItemId = product.ItemId;
                this.ItemGrade = product.ItemGrade;
                this.Amount = product.Amount;
                this.IsPaid = false;
            }

            public string Name { get; private set; }

            public ItemType? ItemType { get; set; }

            public int? ItemId { get; set; }

            public int? ItemGrade { get; set; }

            public int Amount { get; private set; }

            public bool IsPaid { get; private set; }
        }

        /// <summary>
        /// Balance figures for a limit dialog. VirtualMoneyLimitMessage fills them from either the
        /// coin balances or the gacha point balances.
        /// </summary>
        public interface IBillingItem
        {
            string ThumbnailPath { get; }

            int Amount { get; }

            int BillingAmount { get; }

            int FreeAmount { get; }
        }

        /// <summary>
        /// One before/after row in a preview or result dialog: an item label plus two formatted
        /// texts. Each implementing class computes all three in its constructor.
        /// </summary>
        public interface IChangeElement
        {
            string Element { get; }

            string BeforeText { get; }

            string AfterText { get; }
        }

        /// <summary>
        /// Minimal title/body pair that CheckItemDialog hands to onFailure. Both FailureMessage and
        /// VirtualMoneyLimitMessage implement it.
        /// </summary>
        public interface IFailureMessage
        {
            string Title { get; }

            string Message { get; }
        }
        #endregion Entity

        #region Shop
        #region UseCase

        /// <summary>
        /// Builds the preview now, so its change rows capture the user's balances at the moment of
        /// this call.
        /// </summary>
        public static ShopDM.ProductPreview GetProductPreview(ShopDM.ShopProduct product)
        {
            return new ShopDM.ProductPreview(product);
        }
        #endregion UseCase

        /// <summary>
        /// ショップアイテム一覧取得
        /// </summary>
        /// <param name="productCategory">商品カテゴリー</param>
        /// <param name="onSuccess">成功時</param>
        /// <param name="onFailure">失敗時</param>
        public static void GetProductList(Penguin.DM.Dbapi.ProductCategory productCategory, System.Action<System.Collections.Generic.List<ShopDM.ShopProduct>> onSuccess, System.Action<ShopDM.BillingQueryError> onFailure, System.Action onUpdateAsset)
        {
            // Asks the server for one category's products for the current platform. The reply is
            // handled entirely in the response callback below, so all callbacks run asynchronously
            // after this method returns.
            var platform = SelmeVelDM.PlatformDM.GetPlatform();

            new SelmeVel.SVAPI.FetchShopProductList().Send(new SelmeVel.Structure.FetchShopProductListRequest(platform, productCategory), res =>
            {
                // A stale asset database stops here: onUpdateAsset runs, onSuccess does not, and
                // no product is built against outdated master data.
                if (!SelmeVel.MasterData.IsLatestAssetDb)
                {
                    onUpdateAsset();
                    return;
                }

                // An empty reply returns an empty list. In that case billing info is not
                // refreshed, even for the Item and VirtualMoney categories.
                if (res.ProductList.Count == 0)
                {
                    onSuccess(new System.Collections.Generic.List<ShopDM.ShopProduct>());
                    return;
                }

                // Categories other than Item and VirtualMoney get plain products without a price
                // override and leave the stored billing info as it was.
                if (productCategory != Penguin.DM.Dbapi.ProductCategory.Item && productCategory != Penguin.DM.Dbapi.ProductCategory.VirtualMoney)
                {
                    System.Collections.Generic.List<ShopDM.ShopProduct> shopProductList = new System.Collections.Generic.List<ShopDM.ShopProduct>();
                    shopProductList = res.ProductList.Select(p => new ShopDM.ShopProduct(p)).ToList();
                    onSuccess(shopProductList);
                }
                else
                {
                    // Item and VirtualMoney replies carry age and monthly billing figures. Storing
                    // them before building products means IsBirthInputed, PurchaseLimit and
                    // CanPurchase see fresh values by the time onSuccess runs.
                    SelmeVel.State.Inst.UserBillingInfo.Age = res.Age;
                    SelmeVel.State.Inst.UserBillingInfo.PurchaseLimit = res.UserBillingInfo.PurchaseLimit;
                    SelmeVel.State.Inst.UserBillingInfo.PurchasedSnsCoinInThisMonth = res.UserBillingInfo.PurchasedSnsCoinInThisMonth;
                    System.Collections.Generic.List<ShopDM.ShopProduct> shopProductList = new System.Collections.Generic.List<ShopDM.ShopProduct>();
                    foreach (SelmeVel.Structure.ShopProduct p in res.ProductList)
                    {
                        if (p.BuyType == ShopBuyType.Money)
                        {
                            // Money products get a ready price text. The "#,0" format inserts
                            // group separators under the current culture and drops decimals, so
                            // 1200 becomes "¥1,200".
                            shopProductList.Add(new ShopDM.ShopProduct(p, string.Format("¥{0:#,0}", p.Price)));
                        }
                        else
                        {
                            shopProductList.Add(new ShopDM.ShopProduct(p));
                        }
                    }

                    onSuccess(shopProductList);
                }
            });
        }

        /// <summary>
        /// ショップ商品購入の確認ダイアログの情報取得
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="onCheckAge">現金購入 -> 年齢確認</param>
        public static void CheckItemDialog(ShopDM.ShopProduct product, System.Action onPurchaseConfirm, System.Action<ShopDM.ProductMultiPreview> onPurchaseMultiConfirm, System.Action onCheckAge, System.Action<ShopDM.IFailureMessage> onFailure)
        {
            // Contents with a non-null type are grouped by type and id, and their amounts are
            // summed, so each item is validated once for its full quantity. For example, two
            // LivePoint rows of 10 and 20 are checked as a single 30.
            System.Collections.Generic.IEnumerable<ItemAmountTuple<Penguin.DM.Dbapi.ItemType, int?, int>> tupleList = product.Contents.Where(a => a.ItemType != null).GroupBy(x => new ItemKeyTuple<Penguin.DM.Dbapi.ItemType, int?>((ItemType)x.ItemType, x.ItemId)).Select(y => new ItemAmountTuple<Penguin.DM.Dbapi.ItemType, int?, int>(y.Key.ItemType, y.Key.ItemId, y.Sum(z => z.Amount)));

            // 各商品制限
            foreach (ItemAmountTuple<ItemType, int?, int> tuple in tupleList)
            {
                // ValidateItemLimit signals an overflow by throwing InvalidItemLimitException. The
                // first failing group ends the whole method through onFailure, and later groups
                // are not checked.
                try
                {
                    SelmeVelDM.ItemDM.ValidateItemLimit(tuple.ItemType, tuple.ItemId, tuple.Amount);
                }
                catch (SelmeVelDM.ItemDM.InvalidItemLimitException)
                {
                    ShopDM.IFailureMessage message;
                    // The failure message depends on the item type. SnsCoin and billing gacha
                    // points show their balances. LivePoint and CardCase get fixed texts.
                    // Everything else shows the item and how many the user already holds.
                    if (tuple.ItemType == ItemType.SnsCoin)
                    {
                        var iItem = SelmeVelDM.ItemDM.ToIItem(tuple.ItemType, tuple.ItemId, null, tuple.Amount);
                        message = new ShopDM.VirtualMoneyLimitMessage(LocaleDM.GetText("shop", "m_shop_item_limit_virtual_money", iItem.Name), iItem.ThumbnailAssetPath, SelmeVelDM.UserDM.SnsCoin, SelmeVelDM.UserDM.BillingSnsCoin, SelmeVelDM.UserDM.FreeSnsCoin);
                    }
                    else if (tuple.ItemType == ItemType.GachaPoint && GachaPointMaster.Get((int)tuple.ItemId).IsBilling)
                    {
                        var iItem = SelmeVelDM.ItemDM.ToIItem(tuple.ItemType, tuple.ItemId, null, tuple.Amount);
                        message = new ShopDM.VirtualMoneyLimitMessage(LocaleDM.GetText("shop", "m_shop_item_limit_virtual_money", iItem.Name), iItem.ThumbnailAssetPath, SelmeVelDM.UserDM.UserGachaPointById[(int)tuple.ItemId].Amount, SelmeVelDM.UserDM.UserGachaPointById[(int)tuple.ItemId].BillingAmount, SelmeVelDM.UserDM.UserGachaPointById[(int)tuple.ItemId].FreeAmount);
                    }
                    else if (tuple.ItemType == ItemType.LivePoint)
                    {
                        message = new ShopDM.FailureMessage(LocaleDM.GetText("shop", "m_shop_item_limit_live_point"));
                    }
                    else if (tuple.ItemType == ItemType.CardCase)
                    {
                        message = new ShopDM.FailureMessage(LocaleDM.GetText("shop", "m_shop_item_limit_card_case"));
                    }
                    else
                    {
                        // The generic branch casts to RewardItem for the inline tag and name.
                        // GetItemAmount supplies the amount currently held for the message.
                        RewardItem iItem = (RewardItem)SelmeVelDM.ItemDM.ToIItem(tuple.ItemType, tuple.ItemId, null, tuple.Amount);
                        message = new ShopDM.FailureMessage(LocaleDM.GetText("shop", "m_shop_item_limit_other_type", iItem.InlineImageTag, iItem.Name, SelmeVelDM.ItemDM.GetItemAmount(tuple.ItemType, tuple.ItemId)));
                    }

                    onFailure(message);
                    return;
                }
            }

            // Reached only when every item limit passes. From here the buy type decides which
            // dialog comes next.
            if (product.BuyType == ShopBuyType.SnsCoin)
            {
                // Affordability compares the price with the total SnsCoin balance, so a balance
                // equal to the price passes.
                if (product.IntPrice > SelmeVelDM.UserDM.SnsCoin)
                {
                    onFailure(new ShopDM.FailureMessage(LocaleDM.GetText("shop", "m_shop_dont_have_enough_sns_coin", LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey))));
                    return;
                }
                else if (product.Contents.Any(row => row.ItemType == ItemType.CardCase && row.ItemType != null))
                {
                    onPurchaseConfirm();
                }
                else if (product.Contents.Any(row => row.ItemType == ItemType.LivePoint && row.ItemType != null) || product.Contents.Any(row => row.ItemType == ItemType.GachaPoint && row.ItemType != null))
                {
                    onPurchaseConfirm();
                }
                else
                {
                    onPurchaseMultiConfirm(new ProductMultiPreview(product));
                }
            }
            else if (product.BuyType == ShopBuyType.Money)
            {
                // Money purchases skip any balance check here and hand off to the age check, which
                // also enforces the monthly limit.
                onCheckAge();
            }
            else if (product.BuyType == ShopBuyType.Medal)
            {
                // A medal type the user has no entry for counts as zero medals, so any positive
                // price fails with the shortage message.
                var medal = product.BuyId;
                MedalType medalType = (MedalType)medal;
                int userMedal = 0;
                if (SelmeVelDM.UserDM.UserMedalByType.ContainsKey(medalType))
                {
                    userMedal = SelmeVelDM.UserDM.UserMedalByType[medalType].Amount;
                }

                if (product.IntPrice > userMedal)
                {
                    onFailure(new ShopDM.FailureMessage(LocaleDM.GetText("shop", "m_shop_dont_have_enough_medal", product.PayTypeIconTag)));
                    return;
                }
                else if (product.Contents.Any(row => row.ItemType == null))
                {
                    onPurchaseConfirm();
                }
                else
                {
                    onPurchaseMultiConfirm(new ProductMultiPreview(product));
                }
            }
        }

        /// <summary>
        /// 年齢入力ダイアログの情報取得
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="onInputAge">年齢が未入力 -> 年齢入力ダイアログ</param>
        /// <param name="onCheckBonus">成人 -> ボーナス確認</param>
        /// <param name="onCheckChild">未成年かつ月上限額以下 -> 購入確認子供</param>
        /// <param name="onPurchaseLimit">未成年かつ月上限額超過</param>
        public static void CheckAgeDialog(ShopDM.ShopProduct product, System.Action onInputAge, System.Action onCheckBonus, System.Action<ShopDM.CheckChildMessage> onCheckChild, System.Action<ShopDM.CheckChildMessage> onPurchaseLimit)
        {
            // A stored age below Constant.AdultAge follows the minor path. A minor may continue
            // only when the limit covers this month's total plus this price. With a limit of 5000
            // and 4000 bought, a price of 1000 passes (5000 >= 5000) and a price of 1200 goes to
            // onPurchaseLimit.
            if (IsBirthInputed)
            {
                var age = SelmeVel.State.Inst.UserBillingInfo.Age;
                if (age != null && age < Constant.AdultAge)
                {
                    var purchaseLimit = PurchaseLimit;
                    if (purchaseLimit != null && purchaseLimit >= PurchasedSnsCoinInThisMonth + product.IntPrice)
                    {
                        onCheckChild(new ShopDM.CheckChildMessage(LocaleDM.GetText("shop", "m_shop_check_child_message"), LocaleDM.GetText("shop", "m_shop_check_child_message_2"), PurchasedSnsCoinInThisMonth, (int)PurchaseLimit));
                    }
                    else
                    {
                        onPurchaseLimit(new ShopDM.CheckChildMessage(LocaleDM.GetText("shop", "m_shop_purchase_limit_message"), string.Empty, PurchasedSnsCoinInThisMonth, (int)PurchaseLimit));
                    }
                }
                else
                {
                    // Adults skip the limit check entirely and go on to the bonus check.
                    onCheckBonus();
                }
            }
            else
            {
                // Without a stored age no other check runs. Once SaveAge stores the server's
                // reply, this method can run again.
                onInputAge();
            }
        }

        /// <summary>
        /// ボーナスの有無のチェック
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="onBuy">単一商品 -> 購入処理</param>
        /// <param name="onPresentBoxSpace">ボーナス付き商品 -> プレゼントボックスのスペース確認</param>
        /// <param name="onPurchaseMultiConfirm">ボーナス付き商品 -> 購入確認</param>
        public static void CheckBonus(ShopDM.ShopProduct product, System.Action onBuy, System.Action<ShopDM.PresentBoxSpaceMessage, ShopDM.ProductMultiPreview> onPresentBoxSpace, System.Action<ShopDM.ProductMultiPreview> onPurchaseMultiConfirm)
        {
            // A single-content product goes straight to onBuy, even when that one content is
            // unpaid. Only multi-content products are checked for bonuses.
            if (product.Contents.Count > 1)
            {
                var bonusList = product.Contents.Where(content => !content.IsPaid).ToList();
                if (bonusList.Count > 0)
                {
                    // A present count above Constant.AlertPresentsCount routes to the space
                    // warning. The multi preview is passed along with it, so the next step can
                    // show the same confirmation without rebuilding it.
                    if (SelmeVel.State.Inst.HomeState.PresentCount > Constant.AlertPresentsCount)
                    {
                        onPresentBoxSpace(new ShopDM.PresentBoxSpaceMessage(bonusList.Count), new ShopDM.ProductMultiPreview(product, bonusList));
                    }
                    else
                    {
                        onPurchaseMultiConfirm(new ShopDM.ProductMultiPreview(product, bonusList));
                    }
                }
                else
                {
                    onPurchaseMultiConfirm(new ShopDM.ProductMultiPreview(product));
                }
            }
            else
            {
                onBuy();
            }
        }

        /// <summary>
        /// 購入
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="onSuccess">Success.</param>
        /// <param name="onFailure">Failure.</param>
        public static void Buy(ShopDM.ShopProduct product, System.Action<ShopDM.BuyMessage> onSuccess, System.Action<ShopDM.PurchaseError> onFailure)
        {
            // Dispatches on buy type. Buy types without a case here, such as GachaPoint, fall
            // through the switch without calling either callback.
            switch (product.BuyType)
            {
                case ShopBuyType.SnsCoin:
                    BuyInSnsCoin(product, buyMessage =>
                    {
                        onSuccess(buyMessage);
                    }, onFailure);
                    break;
                case ShopBuyType.Money:
                    BuyInMoney(product, buyMessage =>
                    {
                        onSuccess(buyMessage);
                    }, onFailure);
                    break;
                case ShopBuyType.Medal:
                    BuyInMedal(product, buyMessage =>
                    {
                        onSuccess(buyMessage);
                    }, onFailure);
                    break;
            }
        }

        /// <summary>
        /// 月の購入上限内で購入可能か判定
        /// </summary>
        /// <returns>true: 購入可能, false: 購入不可</returns>
        public static bool CanPurchase()
        {
            // A null limit means no monthly cap, so this returns true. Otherwise the month total
            // must be strictly below the limit: 5000 bought against a limit of 5000 returns false.
            var limit = SelmeVel.State.Inst.UserBillingInfo.PurchaseLimit;
            if (limit == null)
            {
                return true;
            }

            return limit != null && SelmeVel.State.Inst.UserBillingInfo.PurchasedSnsCoinInThisMonth < limit.Value;
        }

        #region SaveUserBirth

        /// <summary>
        /// 現在の年を取得
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentYear()
        {
            // Uses the game clock's timestamp converted by TimeDM, not the device's DateTime. The
            // (long) cast throws if Timestamp is null.
            var x = SelmeVelDM.TimeDM.ToDateTimeOffset((long)SelmeVel.Clock.Timestamp);
            return x.Year;
        }

        /// <summary>
        /// 現在の月を取得
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentMonth()
        {
            var x = SelmeVelDM.TimeDM.ToDateTimeOffset((long)SelmeVel.Clock.Timestamp);
            return x.Month;
        }

        /// <summary>
        /// 初期表示の月
        /// </summary>
        /// <returns></returns>
        public static int GetDefaultMonthInPurchase()
        {
            // Returns 0 when no birth month is stored, so the picker starts with no month chosen.
            return SelmeVelDM.UserDM.BirthMonth != null ? (int)SelmeVelDM.UserDM.BirthMonth : 0;
        }

        /// <summary>
        /// 初期表示の年齢
        /// </summary>
        /// <returns></returns>
        public static int GetDefaultAgeInPurchase()
        {
            // Adds one to Constant.DefaultAgeInPurchase when the stored birth month is the current
            // month or later, matching GetAge, which counts such a birthday as not yet reached
            // this year.
            var result = Constant.DefaultAgeInPurchase;
            var current = SelmeVelDM.TimeDM.ToDateTimeOffset((long)SelmeVel.Clock.Timestamp);
            if (SelmeVelDM.UserDM.BirthMonth != null)
            {
                if ((int)SelmeVelDM.UserDM.BirthMonth >= current.Month)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// 年齢を計算
        /// </summary>
        /// <param name="year">Year.</param>
        /// <param name="month">Month.</param>
        /// <returns></returns>
        public static string GetAge(int year, int month)
        {
            // Year difference, minus one when the birth month is the current month or later. In
            // month 6, someone born 20 years earlier in month 6 gets 19 and in month 5 gets 20.
            // Negative results are shown as 0.
            var current = SelmeVelDM.TimeDM.ToDateTimeOffset((long)SelmeVel.Clock.Timestamp);
            var age = current.Year - year;
            if (current.Month <= month)
            {
                age--;
            }

            return LocaleDM.GetText("shop", "m_shop_age", age > 0 ? age : 0);
        }

        /// <summary>
        /// 生年月日情報送信
        /// </summary>
        /// <param name="year">Year.</param>
        /// <param name="month">Month.</param>
        /// <param name="callback">Callback.</param>
        public static void SaveAge(int year, int month, System.Action callback)
        {
            // Year and month are sent as UTF-8 decimal text, each session-encrypted and
            // Base64-encoded on its own. On success the server's age, limit and month total
            // replace the local billing info before callback runs. The error handler leaves
            // billing info as it was and does not run callback.
            new SelmeVel.SVAPI.SaveUserBirth().Send(new SelmeVel.Structure.SaveUserBirthRequest(System.Convert.ToBase64String(SelmeVel.DMCryptography.SessionEncrypt(System.Text.Encoding.UTF8.GetBytes(year.ToString()))), System.Convert.ToBase64String(SelmeVel.DMCryptography.SessionEncrypt(System.Text.Encoding.UTF8.GetBytes(month.ToString())))), res =>
            {
                SelmeVel.State.Inst.UserBillingInfo.Age = res.Age;
                SelmeVel.State.Inst.UserBillingInfo.PurchaseLimit = res.UserBillingInfo.PurchaseLimit;
                SelmeVel.State.Inst.UserBillingInfo.PurchasedSnsCoinInThisMonth = res.UserBillingInfo.PurchasedSnsCoinInThisMonth;
                callback();
            }, err =>
            {
                // DO NOTHING
            });
        }
        #endregion SaveUserBirth

        /// <summary>
        /// Billingの再開
        /// </summary>
        public static void BillingResume(System.Action callback = null)
        {
            // When billing is unsupported, callback runs at once, with no loading indicator and no
            // resume.
            if (!IsBillingSupported)
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            // OnStart and OnFinish are paired around Resume. The indicator is closed before
            // callback runs, so a dialog opened by callback is not covered by it.
            SelmeVel.LoadingSubject.OnStart(true);
            SelmeVel.Billing.Resume(() =>
            {
                SelmeVel.LoadingSubject.OnFinish(true);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 復旧成功メッセージタイトルを取得
        /// </summary>
        public static string GetResumeSuccessTitle()
        {
            // These six getters give the title and body texts for the resume-success,
            // resume-failure and receipt-resend dialogs. Each is a fresh LocaleDM lookup.
            return LocaleDM.GetText("shop", "ui_View_Shop_BillingSubject_4");
        }

        /// <summary>
        /// 復旧成功メッセージ本文を取得
        /// </summary>
        public static string GetResumeSuccessMessage()
        {
            return LocaleDM.GetText("shop", "ui_View_Shop_BillingSubject_1");
        }

        /// <summary>
        /// 復旧失敗メッセージタイトルを取得
        /// </summary>
        public static string GetResumeFailureTitle()
        {
            return LocaleDM.GetText("shop", "ui_View_Shop_BillingSubject_5");
        }

        /// <summary>
        /// 復旧失敗メッセージ本文を取得
        /// </summary>
        public static string GetResumeFailureMessage()
        {
            return LocaleDM.GetText("shop", "ui_View_Shop_BillingSubject_2");
        }

        /// <summary>
        /// 購入レシート再送通知タイトルを取得
        /// </summary>
        public static string GetReceiptReloadTitle()
        {
            return LocaleDM.GetText("shop", "ui_View_Shop_BillingSubject_6");
        }

        /// <summary>
        /// 購入レシート再送通知本文を取得
        /// </summary>
        public static string GetReceiptReloadMessage()
        {
            return LocaleDM.GetText("shop", "ui_View_Shop_BillingSubject_3");
        }

        /// <summary>
        /// 購入不可能通知タイトルを取得
        /// </summary>
        public static string GetBillingNotSupportedTitle()
        {
            // Same title key as GetBillingQueryErrorTitle and the default of
            // GetPurchaseErrorTitle, so every shop error dialog shares one title unless
            // overridden.
            return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_8");
        }

        /// <summary>
        /// 購入不可能通知本文を取得
        /// </summary>
        public static string GetBillingNotSupported()
        {
            // Same text GetPurchaseErrorMessage returns for a PurchaseError with
            // IsBillingNotSupported.
            return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_1_android");
        }

        /// <summary>
        /// 商品取得でエラーがあった場合のメッセージ
        /// </summary>
        /// <returns></returns>
        public static string GetBillingQueryErrorTitle()
        {
            return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_8");
        }

        /// <summary>
        /// 商品取得でエラーがあった場合のメッセージ
        /// </summary>
        /// <returns></returns>
        public static string GetBillingQueryErrorMessage(ShopDM.BillingQueryError error)
        {
            // Maintenance takes priority over still-purchasing. Every other query failure,
            // including platform and invalid-operation errors, gets the generic text.
            if (error.IsMaintenanceAppServer)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopDialogItem_3");
            }

            if (error.IsStillPurchasing)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopDialogItem_4");
            }

            return LocaleDM.GetText("shop", "ui_View_Shop_ShopDialogItem_5");
        }

        /// <summary>
        /// 購入でエラーがあった場合のメッセージ
        /// </summary>
        /// <returns></returns>
        public static string GetPurchaseErrorTitle(ShopDM.PurchaseError error)
        {
            // Store-connection failures and cancellations get their own title. Everything else
            // uses the shared error title.
            if (error.IsFailedToConnectToAppStore || error.IsCancelled)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_7");
            }

            return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_8");
        }

        /// <summary>
        /// 購入でエラーがあった場合のメッセージ
        /// </summary>
        /// <returns></returns>
        public static string GetPurchaseErrorMessage(ShopDM.PurchaseError error)
        {
            // Checked in this priority; the first match wins. Flags with no case, such as sale
            // ended, sold out or a different user, get the generic purchase-error text.
            if (error.IsBillingNotSupported)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_1_android");
            }

            if (error.IsCancelled)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_3");
            }

            if (error.IsMaintenanceAppServer)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_4");
            }

            if (error.IsFailedOnRefreshReceipt)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_5");
            }

            if (error.IsFailedToConnectToAppStore)
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_6");
            }

            return LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_2");
        }

        #region Private Methods

        /// <summary>
        /// SNSコインから購入
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="onSuccess">Success.</param>
        /// <param name="onFailure">Failure.</param>
        static void BuyInSnsCoin(ShopDM.ShopProduct product, System.Action<ShopDM.BuyMessage> onSuccess, System.Action<ShopDM.PurchaseError> onFailure)
        {
            // Local sale checks run before any request. A day, week, month or total limited
            // product with zero or fewer remaining fails with NoRemainingAmount. If either value
            // is null, that check passes and the request is sent.
            if (product.IsSale)
            {
                if (product.IsDayLimitedSale || product.IsWeekLimitedSale || product.IsMonthLimitedSale || product.IsTotalLimitedSale)
                {
                    if (product.LimitedRemainingAmount != null && (int)product.LimitedRemainingAmount <= 0)
                    {
                        onFailure(new ShopDM.PurchaseError(product.PlatformProductId, false, true, false));
                        return;
                    }
                }

                // An end time equal to the clock's timestamp already counts as ended. A null end
                // time or a null clock skips this check.
                if (product.SaleEndTime != null && SelmeVel.Clock.Timestamp != null && (long)product.SaleEndTime <= (long)SelmeVel.Clock.Timestamp)
                {
                    onFailure(new ShopDM.PurchaseError(product.PlatformProductId, true, false, false));
                    return;
                }
            }

            new SelmeVel.SVAPI.PurchaseBySnsCoin().Send(new SelmeVel.Structure.PurchaseBySnsCoinRequest(product.Id), res =>
            {
                // The BuyMessage is built before UpdateUserModel, so its change rows show the
                // pre-purchase balances as "before". Swapping these two lines would base both
                // before and after on the updated model.
                var buyMessage = new ShopDM.BuyMessage(product);
                SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
                onSuccess(buyMessage);
            });
        }

        /// <summary>
        /// 現金から購入
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="onSuccess">Success.</param>
        /// <param name="onFailure">Failure.</param>
        static void BuyInMoney(ShopDM.ShopProduct product, System.Action<ShopDM.BuyMessage> onSuccess, System.Action<ShopDM.PurchaseError> onFailure)
        {
            // Same local remaining-stock and end-time checks as the coin path, with the same
            // PurchaseError flags.
            if (product.IsSale)
            {
                if (product.IsDayLimitedSale || product.IsWeekLimitedSale || product.IsMonthLimitedSale || product.IsTotalLimitedSale)
                {
                    if (product.LimitedRemainingAmount != null && (int)product.LimitedRemainingAmount <= 0)
                    {
                        onFailure(new ShopDM.PurchaseError(product.PlatformProductId, false, true, false));
                        return;
                    }
                }

                if (product.SaleEndTime != null && SelmeVel.Clock.Timestamp != null && (long)product.SaleEndTime <= (long)SelmeVel.Clock.Timestamp)
                {
                    onFailure(new ShopDM.PurchaseError(product.PlatformProductId, true, false, false));
                    return;
                }
            }

            // Completes the purchase with a single DebugBilling request carrying Platform.Google
            // and PlatformProductMasterId. Any error is reported through the short PurchaseError
            // constructor as IsFailedOnPrePurchase.
            new SelmeVel.SVAPI.DebugBilling().Send(new SelmeVel.Structure.DebugBillingRequest(Platform.Google, product.PlatformProductMasterId), res =>
            {
                var buyMessage = new ShopDM.BuyMessage(product);

                SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);

                onSuccess(buyMessage);
            }, error =>
            {
                onFailure(new ShopDM.PurchaseError(product.PlatformProductId, false, false, true));
            });
        }

        /// <summary>
        /// メダルから購入
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="onSuccess">Success.</param>
        /// <param name="onFailure">Failure.</param>
        static void BuyInMedal(ShopDM.ShopProduct product, System.Action<ShopDM.BuyMessage> onSuccess, System.Action<ShopDM.PurchaseError> onFailure)
        {
            // Only day and total limited medal sales are checked for remaining stock here. The
            // end-time check is the same as on the other paths.
            if (product.IsSale)
            {
                if (product.IsDayLimitedSale || product.IsTotalLimitedSale)
                {
                    if (product.LimitedRemainingAmount != null && (int)product.LimitedRemainingAmount <= 0)
                    {
                        onFailure(new ShopDM.PurchaseError(product.PlatformProductId, false, true, false));
                        return;
                    }
                }

                if (product.SaleEndTime != null && SelmeVel.Clock.Timestamp != null && (long)product.SaleEndTime <= (long)SelmeVel.Clock.Timestamp)
                {
                    onFailure(new ShopDM.PurchaseError(product.PlatformProductId, true, false, false));
                    return;
                }
            }

            // As with coin purchases, the result message is built before the user model is updated
            // so it keeps the pre-purchase balances.
            new SelmeVel.SVAPI.PurchaseByMedal().Send(new SelmeVel.Structure.PurchaseByMedalRequest(product.Id), res =>
            {
                var buyMessage = new ShopDM.BuyMessage(product);
                SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
                onSuccess(buyMessage);
            });
        }

        /// <summary>
        /// Sends a purchase-operation status for one platform product master id. callback runs only
        /// from the success response.
        /// </summary>
        static void SaveOperation(int platformProductMasterId, Penguin.DM.Dbapi.PurchaseOperationStatus status, System.Action callback)
        {
            new SelmeVel.SVAPI.SavePurchaseOperation().Send(new SelmeVel.Structure.SavePurchaseOperationRequest(platformProductMasterId, status), res =>
            {
                callback();
            });
        }

        /// <summary>
        /// Groups contents the same way CheckItemDialog does, but only a LivePoint limit failure
        /// returns false. InvalidItemLimitException for any other type is caught and ignored, so
        /// those items never make IsPurchasable false.
        /// </summary>
        static bool ValidateLivePointItemLimit(ShopDM.ShopProduct product)
        {
            var tupleList = product.Contents.Where(a => a.ItemType != null).GroupBy(x => new ItemKeyTuple<Penguin.DM.Dbapi.ItemType, int?>((ItemType)x.ItemType, x.ItemId)).Select(y => new ItemAmountTuple<Penguin.DM.Dbapi.ItemType, int?, int>(y.Key.ItemType, y.Key.ItemId, y.Sum(z => z.Amount)));

            // 各商品制限
            foreach (ItemAmountTuple<ItemType, int?, int> tuple in tupleList)
            {
                try
                {
                    SelmeVelDM.ItemDM.ValidateItemLimit(tuple.ItemType, tuple.ItemId, tuple.Amount);
                }
                catch (SelmeVelDM.ItemDM.InvalidItemLimitException)
                {
                    if (tuple.ItemType == ItemType.LivePoint)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion Private Methods
        #endregion Shop
    }
}
