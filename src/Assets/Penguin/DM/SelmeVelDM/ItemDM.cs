/*
 * Turns a reward or cost entry, given as an item type plus an optional id, grade and amount, into
 * what the UI needs. That covers a display item, a rarity, the player's current holding, a
 * localized unit word, a limit check and formatted name strings. Display text comes from
 * master-table rows for items with ids, or from LocaleDM texts and Constant asset paths for plain
 * currencies and points. Player-side values are read from UserDM. Each method switches on the item
 * type, and any type it has no case for ends in NotImplementedException rather than a default
 * value.
 */
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using System;

namespace Penguin.DM.SelmeVelDM
{
    public static class ItemDM
    {
        /// <summary>
        /// Thrown by ValidateItemLimit when adding an amount would push a holding past its cap, so
        /// callers can tell a full inventory apart from an unsupported item type, which throws
        /// NotImplementedException instead.
        /// </summary>
        public class InvalidItemLimitException : Exception
        {
            public InvalidItemLimitException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Unpacks the stored item's type, id, grade and amount and defers to the field-based
        /// overload, so both entry points build identical display items.
        /// </summary>
        public static IItem ToIItem(Item item)
        {
            return ToIItem(item.ItemType, item.ItemId, item.Grade, item.Amount);
        }

        /// <summary>
        /// Builds a RewardItem whose six arguments are name, thumbnail path, inline image tag,
        /// amount, unit word and grade. Only Card passes the grade through; every other case passes
        /// null. Types that read a master row call itemId.Value, so a null id throws there.
        /// LivePoint, SnsCoin, StoryMainPoint, StoryEventPoint and EventMarathonPoint ignore itemId
        /// entirely.
        /// </summary>
        public static IItem ToIItem(ItemType itemType, int? itemId, int? grade, int amount)
        {
            switch (itemType)
            {
                case ItemType.Card:
                    {
                        // The card's name comes from its master row, but its thumbnail comes from
                        // CardImageMaster at Step1 keyed by the card id. The inline image tag is
                        // left empty, so cards render without an inline icon.
                        CardMaster.Row cardRow = CardMaster.Get(itemId.Value);
                        return new RewardItem(
                            cardRow.Name,
                            CardImageMaster.Get(cardRow.Id, CardImageStep.Step1).ThumbnailSmallAssetPath,
                            string.Empty,
                            amount,
                            GetItemUnit(itemType),
                            grade);
                    }
                case ItemType.CardExp:
                    {
                        CardExpItemMaster.Row cardExpItemRow = CardExpItemMaster.Get(itemId.Value);
                        return new RewardItem(cardExpItemRow.Name, cardExpItemRow.ThumnailAssetPath, cardExpItemRow.InlineImageTag, amount, GetItemUnit(itemType), null);
                    }
                case ItemType.ContentUnlock:
                    {
                        ContentUnlockItemMaster.Row contentUnlockItemRow = ContentUnlockItemMaster.Get(itemId.Value);
                        return new RewardItem(contentUnlockItemRow.Name, contentUnlockItemRow.ThumbnailAssetPath, contentUnlockItemRow.InlineImageTag, amount, GetItemUnit(itemType), null);
                    }
                // Currency-like items have no master row. The name and inline tag are localized
                // texts, and the thumbnail path is a fixed constant.
                case ItemType.LivePoint:
                    {
                        return new RewardItem(
                            LocaleDM.GetText("item", "item_name_live_point"),
                            Constant.LivePointThumbnailAssetPath,
                            LocaleDM.GetText("item", Constant.LivePointInlineImageTagDicKey),
                            amount,
                            GetItemUnit(itemType),
                            null);
                    }
                case ItemType.SnsCoin:
                    {
                        return new RewardItem(
                            LocaleDM.GetText("item", "item_name_sns_coin"),
                            Constant.SnsCoinThumbnailAssetPath,
                            LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey),
                            amount,
                            GetItemUnit(itemType),
                            null);
                    }
                case ItemType.GachaPoint:
                    {
                        GachaPointMaster.Row gachaPointRow = GachaPointMaster.Get(itemId.Value);
                        return new RewardItem(gachaPointRow.Name, gachaPointRow.ThumbnailAssetPath, gachaPointRow.InlineImageTag, amount, GetItemUnit(itemType), null);
                    }
                case ItemType.StoryMainPoint:
                    {
                        return new RewardItem(
                            LocaleDM.GetText("story", "story_main_point_name"),
                            Constant.StoryMainPointThumbnailAssetPath,
                            LocaleDM.GetText("story", Constant.StoryMainPointInlineImageTagDicKey),
                            amount,
                            GetItemUnit(itemType),
                            null);
                    }
                case ItemType.StoryEventPoint:
                    {
                        return new RewardItem(
                            LocaleDM.GetText("story", "story_event_point_name"),
                            Constant.StoryEventPointThumbnailAssetPath,
                            LocaleDM.GetText("story", Constant.StoryEventPointInlineImageTagDicKey),
                            amount,
                            GetItemUnit(itemType),
                            null);
                    }
                case ItemType.Medal:
                    {
                        // Medal ids are the integer value of a MedalType, so the id is cast to
                        // that enum before the lookup. GetItemRarity, GetItemAmount and
                        // ValidateItemLimit cast it the same way.
                        MedalTypeSettingMaster.Row medalItemRow = MedalTypeSettingMaster.Get((MedalType)itemId.Value);
                        return new RewardItem(medalItemRow.Name, medalItemRow.ThumbnailAssetPath, medalItemRow.InlineImageTag, amount, GetItemUnit(itemType), null);
                    }
                case ItemType.EventMarathonPoint:
                    {
                        // Reuses a text from the "story" table for the name and passes an empty
                        // inline tag, unlike the other point types, which look up a tag key.
                        return new RewardItem(
                            LocaleDM.GetText("story", "story_event_point_text"),
                            Constant.EventMarathonPointThumbnailAssetPath,
                            string.Empty,
                            amount,
                            GetItemUnit(itemType),
                            null);
                    }
            }

            // Reached for any type without a case above, such as CardCase, so a new ItemType must
            // be added here before it can be shown as a reward.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Item types with master rows read their rarity from that row. SnsCoin, LivePoint and
        /// EventMarathonPoint are fixed at Normal. Any other type, including StoryMainPoint,
        /// StoryEventPoint and CardCase, reaches the throw at the end.
        /// </summary>
        public static ItemRarity GetItemRarity(ItemType itemType, int? itemId)
        {
            switch (itemType)
            {
                case ItemType.Card:
                    {
                        // A card row stores a card rarity, not an item rarity, so it is mapped
                        // through CardRaritySettingMaster to get the shared ItemRarity scale.
                        CardMaster.Row cardRow = CardMaster.Get(itemId.Value);
                        return CardRaritySettingMaster.Get(cardRow.Rarity).ItemRarity;
                    }
                case ItemType.CardExp:
                    {
                        CardExpItemMaster.Row cardExpItemRow = CardExpItemMaster.Get(itemId.Value);
                        return cardExpItemRow.ItemRarity;
                    }
                case ItemType.ContentUnlock:
                    {
                        ContentUnlockItemMaster.Row contentUnlockItemRow = ContentUnlockItemMaster.Get(itemId.Value);
                        return contentUnlockItemRow.ItemRarity;
                    }
                case ItemType.GachaPoint:
                    {
                        GachaPointMaster.Row gachaPointRow = GachaPointMaster.Get(itemId.Value);
                        return gachaPointRow.ItemRarity;
                    }
                case ItemType.Medal:
                    {
                        MedalTypeSettingMaster.Row itemRow = MedalTypeSettingMaster.Get((MedalType)itemId.Value);
                        return itemRow.ItemRarity;
                    }
                case ItemType.SnsCoin:
                case ItemType.LivePoint:
                case ItemType.EventMarathonPoint:
                    {
                        return ItemRarity.Normal;
                    }
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns how much of the item the player holds now, read from UserDM. Single-value
        /// currencies ignore itemId. Per-id holdings return 0 when the player has no entry yet, so
        /// a missing entry and an empty one look the same to callers.
        /// </summary>
        public static int GetItemAmount(ItemType itemType, int? itemId)
        {
            switch (itemType)
            {
                case ItemType.LivePoint:
                    // Live points are read through GetLivePoint with a null argument rather than
                    // from a stored field.
                    return UserDM.GetLivePoint(null).LivePoint;
                case ItemType.SnsCoin:
                    return UserDM.SnsCoin;
                case ItemType.CardCase:
                    return UserDM.CardCase;
                case ItemType.Card:
                    // For cards this is the total number of cards owned, not the count of the
                    // specific card id, which fits the card-case capacity check in
                    // ValidateItemLimit.
                    return UserDM.UserCardCount;
                case ItemType.CardExp:
                    return UserDM.UserCardExpItemById.ContainsKey(itemId.Value) ? UserDM.UserCardExpItemById[itemId.Value].Amount : 0;
                case ItemType.ContentUnlock:
                    return UserDM.UserContentUnlockItemById.ContainsKey(itemId.Value) ? UserDM.UserContentUnlockItemById[itemId.Value].Amount : 0;
                case ItemType.GachaPoint:
                    return UserDM.UserGachaPointById.ContainsKey(itemId.Value) ? UserDM.UserGachaPointById[itemId.Value].Amount : 0;
                case ItemType.StoryMainPoint:
                    return UserDM.StoryMainPoint;
                case ItemType.StoryEventPoint:
                    return UserDM.StoryEventPoint;
                case ItemType.Medal:
                    return UserDM.UserMedalByType.ContainsKey((MedalType)itemId.Value) ? UserDM.UserMedalByType[(MedalType)itemId.Value].Amount : 0;
                case ItemType.EventMarathonPoint:
                    // Event marathon holdings are keyed by the id passed in and report the entry's
                    // Point field rather than an Amount.
                    return UserDM.UserEventMarathonById.ContainsKey(itemId.Value) ? UserDM.UserEventMarathonById[itemId.Value].Point : 0;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps each item type to a localized unit word from the "item" text table. ToIItem calls
        /// it to fill RewardItem's unit, and GetItemNameWithUnit calls it again for the formatted
        /// string.
        /// </summary>
        public static string GetItemUnit(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.SnsCoin:
                    return LocaleDM.GetText("item", "sns_coin_unit");
                case ItemType.ContentUnlock:
                    return LocaleDM.GetText("item", "content_unlock_unit");
                case ItemType.CardExp:
                    return LocaleDM.GetText("item", "card_exp_unit");
                case ItemType.LivePoint:
                    return LocaleDM.GetText("item", "live_point_unit");
                case ItemType.CardCase:
                    return LocaleDM.GetText("item", "card_case_unit");
                case ItemType.StoryMainPoint:
                    return LocaleDM.GetText("item", "story_main_point_unit");
                case ItemType.StoryEventPoint:
                    return LocaleDM.GetText("item", "story_event_point_unit");
                case ItemType.Card:
                    return LocaleDM.GetText("item", "card_unit");
                case ItemType.GachaPoint:
                    return LocaleDM.GetText("item", "gacha_point_unit");
                case ItemType.Medal:
                    return LocaleDM.GetText("item", "medal_unit");
                case ItemType.EventMarathonPoint:
                    return LocaleDM.GetText("item", "event_marathon_point_unit");
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Unit word for a shop price type. Money returns an empty string, so real-money prices get
        /// no unit suffix.
        /// </summary>
        public static string GetItemUnit(ShopBuyType shopBuyType)
        {
            switch (shopBuyType)
            {
                case ShopBuyType.SnsCoin:
                    return LocaleDM.GetText("item", "sns_coin_unit");
                case ShopBuyType.Money:
                    return string.Empty;
                case ShopBuyType.GachaPoint:
                    return LocaleDM.GetText("item", "gacha_point_unit");
                case ShopBuyType.Medal:
                    return LocaleDM.GetText("item", "medal_unit");
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// SnsCoin and BillingSnsCoin share the same unit word, so paid and free coins read alike
        /// on screen.
        /// </summary>
        public static string GetItemUnit(PayType payType)
        {
            switch (payType)
            {
                case PayType.SnsCoin:
                case PayType.BillingSnsCoin:
                    return LocaleDM.GetText("item", "sns_coin_unit");
                case PayType.GachaPoint:
                    return LocaleDM.GetText("item", "gacha_point_unit");
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks whether adding the amount keeps the player's holding within its cap, and throws
        /// InvalidItemLimitException if not. The check is a strict "greater than", so reaching the
        /// cap exactly is allowed. With 90 held, adding 10 against a cap of 100 gives 100 and
        /// passes, while adding 11 gives 101 and throws. Nothing is changed; callers must still
        /// apply the grant themselves.
        /// </summary>
        public static void ValidateItemLimit(ItemType itemType, int? itemId, int amount)
        {
            switch (itemType)
            {
                case ItemType.LivePoint:
                    {
                        // Live points are capped by the player maximum, while most other types use
                        // a Constant named DisplayMax.
                        if ((UserDM.GetLivePoint(null).LivePoint + amount) > Constant.UserMaxLivePoint)
                        {
                            throw new InvalidItemLimitException("live_point limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.SnsCoin:
                    {
                        if ((UserDM.SnsCoin + amount) > Constant.DisplayMaxSnsCoin)
                        {
                            throw new InvalidItemLimitException("sns_coin limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.CardCase:
                    {
                        if ((UserDM.CardCase + amount) > Constant.MaxCardCaseNum)
                        {
                            throw new InvalidItemLimitException("card_case limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.Card:
                    {
                        // The card limit is the player's own card-case size, not a constant.
                        // Owning 48 cards in a 50 case, a grant of 3 gives 51 and throws.
                        if (UserDM.UserCardCount + amount > UserDM.CardCase)
                        {
                            throw new InvalidItemLimitException("card limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.CardExp:
                    {
                        // Per-id holdings are only checked when the player already has an entry.
                        // With no entry the check is skipped and any amount passes, even one above
                        // the cap by itself.
                        if (UserDM.UserCardExpItemById.ContainsKey(itemId.Value) && (UserDM.UserCardExpItemById[itemId.Value].Amount + amount) > Constant.DisplayMaxCardExp)
                        {
                            throw new InvalidItemLimitException("card_exp limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.ContentUnlock:
                    {
                        if (UserDM.UserContentUnlockItemById.ContainsKey(itemId.Value) && (UserDM.UserContentUnlockItemById[itemId.Value].Amount + amount) > Constant.DisplayMaxContentUnlock)
                        {
                            throw new InvalidItemLimitException("content_unlock limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.GachaPoint:
                    {
                        if (UserDM.UserGachaPointById.ContainsKey(itemId.Value) && (UserDM.UserGachaPointById[itemId.Value].Amount + amount) > Constant.DisplayMaxGachaPoint)
                        {
                            throw new InvalidItemLimitException("gacha_point limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.StoryMainPoint:
                    {
                        if ((UserDM.StoryMainPoint + amount) > Constant.DisplayMaxStoryMainPoint)
                        {
                            throw new InvalidItemLimitException("story_main_point limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.StoryEventPoint:
                    {
                        if ((UserDM.StoryEventPoint + amount) > Constant.DisplayMaxStoryEventPoint)
                        {
                            throw new InvalidItemLimitException("story_event_point limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.Medal:
                    {
                        if (UserDM.UserMedalByType.ContainsKey((MedalType)itemId.Value) && (UserDM.UserMedalByType[(MedalType)itemId.Value].Amount + amount) > Constant.DisplayMaxMedal)
                        {
                            throw new InvalidItemLimitException("medal limit is exceeded.");
                        }

                        break;
                    }
                case ItemType.EventMarathonPoint:
                    {
                        // Event marathon points have no cap here, so every amount passes.
                        break;
                    }

                // An explicit default makes unknown types throw instead of silently passing
                // validation.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Fills the card-name template with the rarity, idol and suit texts. The word order comes
        /// from the locale text, not from this code.
        /// </summary>
        public static string GetCardItemNameWithRarity(string rarityText, string idolName, string suitName)
        {
            return LocaleDM.GetText("card", "ui_DM_SelmeVelDM_ItemDM_GetCardItemNameWithRarity_1", rarityText, idolName, suitName);
        }

        /// <summary>
        /// Same template idea as above but without the rarity argument, for places that show a card
        /// name without its rarity.
        /// </summary>
        public static string GetCardItemNameWithoutRarity(string idolName, string suitName)
        {
            return LocaleDM.GetText("card", "ui_DM_SelmeVelDM_ItemDM_GetCardItemNameWithoutRarity_1", idolName, suitName);
        }

        /// <summary>
        /// Builds a display item first so the name and amount come from the same source as the
        /// reward UI. The unit word is looked up again from the item type.
        /// </summary>
        public static string GetItemNameWithUnit(Item item)
        {
            IItem iItem = ItemDM.ToIItem(item);
            string imageTag = string.Empty;
            // Only display items that implement IInlineImage carry a tag. Anything else keeps the
            // empty string, so the template still gets four arguments.
            if (iItem is IInlineImage)
            {
                imageTag = ((IInlineImage)iItem).InlineImageTag;
            }
            return GetItemNameWithUnit(imageTag, iItem.Name, iItem.Amount, GetItemUnit(item.ItemType));
        }

        /// <summary>
        /// The amount is nullable and is passed as-is to the template, so how a null amount is
        /// shown depends on LocaleDM's formatting.
        /// </summary>
        public static string GetItemNameWithUnit(string imageTag, string name, int? amount, string unit)
        {
            return LocaleDM.GetText("item", "ui_DM_SelmeVelDM_ItemDM_GetItemNameWithUnit", imageTag, name, amount, unit);
        }
    }
}
