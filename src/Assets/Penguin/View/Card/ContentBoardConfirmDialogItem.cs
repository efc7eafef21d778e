/*
 * Shows a Yes/No confirmation dialog that lists every item a content group's requirement totals,
 * with one thumbnail for each item. LoadAssets fetches the thumbnail prefab asynchronously, and
 * Setup reads the ContentGroup stored under ContentParamKey. Both must have finished before
 * OnOpen, because SetupContents instantiates the prefab once for each entry in TotalItemList and
 * fills each thumbnail with the item's total and held amounts.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using static Penguin.DM.ContentBoardDM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Item;
using Penguin.View.Common.Scroll;
using Penguin.View.Shop;
using Penguin.View.StorySelect;
using Penguin.View.Tutorial;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Card
{
  public class ContentBoardConfirmDialogItem : CommonDialogItemBase
  {
    [SerializeField]
    private RectTransform thumbnailContainer;
    /// <summary>
    /// This is the key that callers must use to store the ContentGroup in the IMemory parameter
    /// passed to Setup.
    /// </summary>
    public static readonly string ContentParamKey = "ContentKey";
    private ContentGroup contentGroup;
    private GameObject prefab;

    public override CommonDialog.DialogAttribute Attribute
    {
      get
      {
        return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton;
      }
    }

    public override string Title => ContentBoardDM.GetDialogTitle();

    public override IAsyncOperation LoadAssets()
    {
      // The prefab is stored from inside the load callback, so it is only available after the
      // operation completes.
      return AssetLoader.LoadAsync<GameObject>(AssetPath.ItemThumbnailPath, (prefab) =>
      {
        this.prefab = prefab;
        return;
      }, null);
    }

    public override void Setup(IMemory parameter)
    {
      contentGroup = parameter.Get<ContentGroup>(ContentParamKey);
    }

    public override void OnOpen() => SetupContents();

    private void SetupContents()
    {
      // This dialog uses TotalItemList, while the board dialog's detail panel lists
      // SimpleItemList.
      IList<RequiredItem> requiredItemList = contentGroup.Requirement.TotalItemList;
      foreach (RequiredItem requiredItem in requiredItemList)
      {
        GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
        gameObject.transform.SetParent(thumbnailContainer, false);
        ItemElement component = gameObject.GetComponent<ItemElement>();
        // ApplyItem is called with no amount, and the amounts are then set separately by
        // ChangeSelectAmount.
        component.ApplyItem(requiredItem, new int?(), false, false, false);
        ItemElement itemElement = component;
        int? total = requiredItem.Total;
        // A null Total counts as 0. For example, Total 5 with HoldingAmount 3 passes 5 and 3 to
        // ChangeSelectAmount.
        int selectAmount = total.HasValue ? total.Value : 0;
        int holdingAmount = requiredItem.HoldingAmount;
        itemElement.ChangeSelectAmount(selectAmount, holdingAmount);
      }
    }
  }
}
