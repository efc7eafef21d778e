/*
 * Builds the player's item list for display by gathering owned items from content unlock items,
 * card exp items, live marathon event points, the coin balance and gacha points, keeping only
 * entries that have an item-list setting. Each entry is wrapped with its configured display
 * priority, then all groups are merged, sorted by that priority, and returned as items only. Coin
 * and billing gacha point entries carry separate paid and free amounts. Passing one of those
 * entries to GetVirtualMoneyHistory requests its history from the server and turns the reply into
 * localized rows plus free and paid totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.SelmeVelDM;
using Penguin.DM.Dbapi;

namespace Penguin.DM {
  public static class ItemListDM {
    /// <summary>
    /// Pairs an item with its display priority so that entries from different sources can be sorted
    /// together before the priority is dropped.
    /// </summary>
    public class UserItemForSort {
      public UserItemForSort(int displayPriority, IUserItem userItem) {
        this.DisplayPriority = displayPriority;
        this.UserItem = userItem;
      }

      public int DisplayPriority { get; private set; }
      public IUserItem UserItem { get; private set; }
    }

    /// <summary>
    /// Returns the localized history info text with the path and name filled in.
    /// </summary>
    public static string GetInfo(string path, string name) {
      return LocaleDM.GetText("history", "history_info", path, name);
    }

    public static IList<IUserItem> GetUserItemList() {
      // ContentUnlock
      var userContentUnlockById = UserDM.UserContentUnlockItemById;
      // Selects master rows for the content unlock ids the user holds and keeps those with an
      // item-list setting. It then joins them with the user's records by id. Amounts above the
      // display maximum are shown as the maximum, and entries whose amount is null or zero are
      // dropped at the end.
      var userContentUnlockItemList = ContentUnlockItemMaster.Select(string.Format("WHERE id IN ({0}) ORDER BY display_priority",
        string.Join(",", (new List<int>(userContentUnlockById.Keys)
          .ConvertAll<string>(row => row.ToString()))
          .ToArray()))
      ).ToList().Where(master => SettingsItemListMaster.Get(ItemType.ContentUnlock, master.Id) != null
      ).Join(
        new List<UserContentUnlockItem>(userContentUnlockById.Values),
        master => master.Id,
        item => item.ContentUnlockItemId, (master, item) => {
          return new UserItemForSort(
            SettingsItemListMaster.Get(ItemType.ContentUnlock, master.Id).DisplayPriority,
            new UserItem(master.Name,
              master.ThumbnailAssetPath, 
              master.Description, 
              item.Amount <= Constant.DisplayMaxContentUnlock ? item.Amount : Constant.DisplayMaxContentUnlock, 
              string.Empty)
            );
          }
        ).Where(row => row.UserItem.Amount != null && row.UserItem.Amount > 0).ToList();

      // CardExp
      var userCardExpItemById = UserDM.UserCardExpItemById;
      // Card exp items go through the same select, filter, join, cap and zero-drop steps. The
      // query has no ordering because the merged list is sorted later anyway.
      var userCardExpItemList = CardExpItemMaster.Select(
        string.Format("WHERE id IN ({0})",
          string.Join(",",
            new List<int>(userCardExpItemById.Keys)
              .ConvertAll<string>(row => row.ToString()).ToArray()
          )
        )
      ).ToList().Where(
        master => SettingsItemListMaster.Get(ItemType.CardExp, master.Id) != null
      ).Join(
        new List<UserCardExpItem>(userCardExpItemById.Values),
        master => master.Id,
        item => item.CardExpItemId, (master, item) => {
          return new UserItemForSort(
            SettingsItemListMaster.Get(ItemType.CardExp, master.Id).DisplayPriority,
            new UserItem(master.Name,
              master.ThumnailAssetPath,
              master.Description,
              item.Amount > Constant.DisplayMaxCardExp ? Constant.DisplayMaxCardExp : item.Amount,
              string.Empty)
            );
          }
        ).Where(row => row.UserItem.Amount != null && row.UserItem.Amount > 0).ToList();

      // EventMarathonPoint
      var eventMarathonById = UserDM.UserEventMarathonById;
      // Event points are listed only for live events that have not yet ended, have an item-list
      // setting, and in which the user has more than zero points. Each entry's extra text gives
      // the event end time in local time.
      var userEventMarathonList = State.Inst.LiveEventList.Where(m => Clock.Timestamp < m.EndAt && SettingsItemListMaster.Get(ItemType.EventMarathonPoint, m.EventId) != null && eventMarathonById.ContainsKey(m.EventId) && eventMarathonById[m.EventId].Point > 0).Select(
        m => {
          return new UserItemForSort(
            SettingsItemListMaster.Get(ItemType.EventMarathonPoint, m.EventId).DisplayPriority,
            new UserItem(LocaleDM.GetText("item", "item_name_event_point"),
              Constant.EventMarathonPointThumbnailAssetPath,
              LocaleDM.GetText("item", "item_detail_event_point"),
              eventMarathonById[m.EventId].Point,
              LocaleDM.GetText("item_list", "item_list_deactivated_at", SelmeVelDM.TimeDM.ToLocalTime(m.EndAt)))
            );
          }
      ).ToList();

      // SnsCoin (billing / free)
      var snsCoinItem = new UserItemForSort(
        SettingsItemListMaster.Get(ItemType.SnsCoin, 0).DisplayPriority,
        new BillingUserItem(ItemType.SnsCoin,
          null,
          LocaleDM.GetText("item", "item_name_sns_coin"),
          Constant.SnsCoinThumbnailAssetPath, 
          LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey),
          LocaleDM.GetText("item", "item_detail_sns_coin"),
          UserDM.SnsCoin > Constant.DisplayMaxSnsCoin ? Constant.DisplayMaxSnsCoin : UserDM.SnsCoin,
          string.Empty,
          UserDM.BillingSnsCoin,
          UserDM.FreeSnsCoin,
          ItemDM.GetItemUnit(ItemType.SnsCoin))
        );

      // GachaPoint
      var billingItemList = GachaPointMaster.Select("WHERE is_billing = 1"
      ).ToList().Where(
        master => SettingsItemListMaster.Get(ItemType.GachaPoint, master.Id) != null
      ).Select(
        master => {
          // Billing gacha points are listed for every billing master that has a setting, even when
          // the user has no record for it. In that case all three amounts stay 0 and the entry is
          // still shown.
          var amount = 0;
          var billingAmount = 0;
          var freeAmount = 0;
          if (UserDM.UserGachaPointById.ContainsKey(master.Id)) {
            amount = UserDM.UserGachaPointById[master.Id].Amount;
            billingAmount = UserDM.UserGachaPointById[master.Id].BillingAmount;
            freeAmount = UserDM.UserGachaPointById[master.Id].FreeAmount;
          }
          // The deactivation text is empty when the master has no deactivation time, otherwise it
          // shows that time in local time.
          return new UserItemForSort(
            SettingsItemListMaster.Get(ItemType.GachaPoint, master.Id).DisplayPriority,
            new BillingUserItem(ItemType.GachaPoint,
              master.Id,
              master.Name,
              master.ThumbnailAssetPath,
              master.InlineImageTag,
              master.Description,
              amount > Constant.DisplayMaxGachaPoint ? Constant.DisplayMaxGachaPoint : amount,
              !master.DeactivatedAt.HasValue
                ? string.Empty
                : LocaleDM.GetText("item_list", "item_list_deactivated_at", SelmeVelDM.TimeDM.ToLocalTime(master.DeactivatedAt.Value)),
              billingAmount,
              freeAmount,
              ItemDM.GetItemUnit(ItemType.GachaPoint))
            );
          }
        ).ToList();

      // GachaPoint (not billing)
      var userGachaPointById = UserDM.UserGachaPointById;
      // Non-billing gacha points are limited to ids the user holds whose deactivation time is
      // unset or not yet past. Unlike billing ones, they drop out when the amount is zero.
      var notBillingItemList = GachaPointMaster.Select(string.Format(
        "WHERE id IN ({0}) AND is_billing = 0 AND (deactivated_at IS NULL OR deactivated_at >= {1})",
        string.Join(",", (new List<int>(userGachaPointById.Keys)
          .ConvertAll<string>(row => row.ToString()))
          .ToArray()), 
        SelmeVel.Clock.Timestamp)
      ).ToList().Where(master => SettingsItemListMaster.Get(ItemType.GachaPoint, master.Id) != null
      ).Join(
        userGachaPointById.Select(row => new { Id = row.Key, Amount = row.Value.Amount }),
        master => master.Id,
        item => item.Id, (master, item) => {
          return new UserItemForSort(
            SettingsItemListMaster.Get(ItemType.GachaPoint, master.Id).DisplayPriority,
            new UserItem(master.Name, 
              master.ThumbnailAssetPath, 
              master.Description, 
              item.Amount > Constant.DisplayMaxGachaPoint ? Constant.DisplayMaxGachaPoint : item.Amount, 
              !master.DeactivatedAt.HasValue 
                ? string.Empty 
                : LocaleDM.GetText("item_list", "item_list_deactivated_at", SelmeVelDM.TimeDM.ToLocalTime(master.DeactivatedAt.Value))
              )
            );
        }
      ).Where(row => row.UserItem.Amount != null && row.UserItem.Amount > 0).ToList();

      // The coin entry is always included regardless of its amount. Because List.Sort is not
      // stable, entries sharing a priority may come out in any order.
      var userItemList = new List<UserItemForSort>();
      userItemList.Add(snsCoinItem);
      userItemList.AddRange(billingItemList);
      userItemList.AddRange(notBillingItemList);

      userItemList.AddRange(userContentUnlockItemList);
      userItemList.AddRange(userCardExpItemList);
      userItemList.AddRange(userEventMarathonList);

      // Subtracting priorities sorts ascending; for example, priorities 3 and 10 give -7, so the
      // entry with priority 3 comes first.
      userItemList.Sort((a, b) => a.DisplayPriority - b.DisplayPriority);

      return userItemList.Select(row => row.UserItem).ToList();
    }

    /// <summary>
    /// Holds a billing item's history rows plus its free and paid balances as localized text. The
    /// balances are read from current user data, not from the server reply.
    /// </summary>
    public class VirtualMoneyHistory {
      public VirtualMoneyHistory(BillingUserItem userItem, List<SelmeVel.Structure.VirtualMoneyHistoryItem> virtualMoneyHistory) {
        IconSpritePath = userItem.InlineImageTag;
        var unit = ItemDM.GetItemUnit(userItem.ItemType);
        VirtualMoneyHistoryItems = virtualMoneyHistory.Select(
          row => new VirtualMoneyHistoryItem(row.Name, row.Amount, IconSpritePath, userItem.Name, unit)
        ).ToList();
        var free = 0;
        var billing = 0;
        // Only coin and gacha point types set balances. Any other type, or a gacha point the user
        // has no record for, shows 0 free and 0 paid.
        switch (userItem.ItemType) {
          case ItemType.SnsCoin:
            free = UserDM.FreeSnsCoin;
            billing = UserDM.BillingSnsCoin;
            break;
          case ItemType.GachaPoint:
            if (UserDM.UserGachaPointById.ContainsKey(userItem.ItemId.Value)) {
              free = UserDM.UserGachaPointById[userItem.ItemId.Value].FreeAmount;
              billing = UserDM.UserGachaPointById[userItem.ItemId.Value].BillingAmount;
            }
            break;
        }
        FreeSnsCoin = LocaleDM.GetText("history", "history_item_unit_text_item_unit", free, unit);
        PaymentSnsCoin = LocaleDM.GetText("history", "history_item_unit_text_item_unit", billing, unit);
      }
      public string IconSpritePath { get; private set; }
      public string FreeSnsCoin { get; private set; }
      public string PaymentSnsCoin { get; private set; }
      public IList<VirtualMoneyHistoryItem> VirtualMoneyHistoryItems { get; private set; }
    }

    /// <summary>
    /// One history row, whose amount is rendered as localized text combining the icon path, the
    /// number and the unit.
    /// </summary>
    public class VirtualMoneyHistoryItem {
      public VirtualMoneyHistoryItem(string name, int amount, string path, string itemName, string unit) {
        Name = name;
        Amount = LocaleDM.GetText("history", "history_item_unit_text_item_name_unit", path, amount, unit);
      }

      public string Name { get; private set; }
      public string Amount { get; private set; }
    }

    /// <summary>
    /// Expects a BillingUserItem, such as the coin or billing gacha point entries from
    /// GetUserItemList; the cast throws for other item types. onSuccess runs only when a response
    /// arrives, and no failure callback is passed here.
    /// </summary>
    public static void GetVirtualMoneyHistory(IUserItem item, Action<VirtualMoneyHistory> onSuccess) {
      var billingItem = (BillingUserItem)item;
      var request = new SelmeVel.SVAPI.GetVirtualMoneyHistory();
      request.Send(
        new GetVirtualMoneyHistoryRequest(billingItem.ItemType, billingItem.ItemId),
        res => {
          onSuccess(new VirtualMoneyHistory(billingItem, res.VirtualMoneyHistory));
        }
      );
    }
  }
}
