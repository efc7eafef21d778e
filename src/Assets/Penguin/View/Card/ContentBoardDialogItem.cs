/*
 * Builds a full-screen dialog for one card's content board: the card art, a carousel of
 * content-group cells ordered by stage, and, for the selected group, its required items and unlock
 * buttons. Setup takes the card id, and DownloadAssets fetches the card's still package when it is
 * not yet present. OnAwake loads the prefabs and wires the buttons, and OnOpen builds the board.
 * From then on, each carousel index change redraws the detail panel and the buttons. An unlock by
 * coin or by items goes through ContentBoardDM.UnlockContent and plays an effect on each unlocked
 * cell. It then runs each content's presentation in turn and rebuilds the board with animation.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using static Penguin.DM.ContentBoardDM;
using Penguin.DM.Dbapi;
using static Penguin.DM.UserInfoDM;
using Penguin.Extends;
using Penguin.Loader;
using static Penguin.Loader.PackageManager;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using Penguin.View.Common.Dialog;
using Penguin.View.Shop;
using Penguin.View.StorySelect;
using Penguin.View.Tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Penguin.View.Card
{
  public class ContentBoardDialogItem : FullScreenDialogItemBase, IObservable
  {
    [SerializeField]
    private Transform cardContainer;
    [SerializeField]
    private Carousel carouselFlow;
    [SerializeField]
    private TextView contentName;
    [SerializeField]
    private TextView cardNameText;
    [SerializeField]
    private Transform itemContainer;
    [SerializeField]
    private SimpleButton consumeSnsCoinButton;
    [SerializeField]
    private TextView consumeSnsCoinText;
    [SerializeField]
    private TextView consumeItemText;
    [SerializeField]
    private SimpleButton consumeItemButton;
    [SerializeField]
    private SimpleButton unlockedStoryReadButton;
    [SerializeField]
    private Transform startFlowCell;
    [SerializeField]
    private GameObject unlockedText;
    public static readonly string CardIdParamKey = "CardIdKey";
    /// <summary>
    /// The same tutorial key is used for both the opening guide and the not-enough-resource guide.
    /// </summary>
    private static readonly string TutorialKey = "ContentBoardDialog";
    private int cardId;
    private ContentBoard contentBoard;
    /// <summary>
    /// This index is shared by ContentGroups and flowCells, which are built in the same order, so
    /// one index addresses both lists.
    /// </summary>
    private int contentCellIndex;
    private GameObject cardPrefab;
    private GameObject requiredItemPrefab;
    private GameObject flowCellPrefab;
    private Penguin.View.Common.Card.Card card;
    private List<ContentBoardRequiredItemCell> requiredItems = new List<ContentBoardRequiredItemCell>();
    private List<ContentBoardFlowCell> flowCells = new List<ContentBoardFlowCell>();
    [SerializeField]
    private SimpleButton coinButton;
    [SerializeField]
    private LocalizedText coinLabel;
    /// <summary>
    /// This is the stagger, in seconds, between consecutive unlock effects.
    /// </summary>
    private static readonly float DelayTime = 0.2f;
    private UserInfo userInfo;
    /// <summary>
    /// The ViewObserver reads this map through OnNotified; its only entry routes SnsCoin
    /// notifications to UpdateSnsCoinUI.
    /// </summary>
    private Dictionary<ObserveType, Action<bool?>> onNotified;

    public override bool HasTitle => false;

    public override BackgroundTheme BackgroundTheme
    {
      get
      {
        return ContentBoardDM.GetBackgroundImageAssetTheme();
      }
    }

    public override SoundCueInfo OnOpenSE
    {
      get
      {
        return null;
      }
    }

    public Dictionary<ObserveType, Action<bool?>> OnNotified
    {
      get
      {
        return onNotified;
      }
    }

    public override void Setup(IMemory parameter)
    {
      base.Setup(parameter);
      cardId = parameter.Get<int>(CardIdParamKey);
      Parameter = parameter;
    }

    public override DownloadPackageOperation DownloadAssets()
    {
      string stillPackageName = ContentBoardDM.GetStillPackageName(cardId);
      // Returns null without starting a download when the card has no still package name or the
      // package is already downloaded.
      if (string.IsNullOrEmpty(stillPackageName) || PackageManager.IsPackageDownloaded(stillPackageName))
        return null;
      // The success callback is empty, and SystemMessageDialog.ConnectionErrorRetry handles
      // connection errors.
      DownloadPackageOperation downloadPackageOperation = PackageManager.DownloadPackage(stillPackageName, () =>
      {
      }, SystemMessageDialog.ConnectionErrorRetry);
      return downloadPackageOperation;
    }

    public override void OnOpen()
    {
      SetupContentBoard(false);
      TutorialManager.StackorOpenSceneTutorialDialog(TutorialKey, GuideScene.Current, null);
    }

    public override void OnClose()
    {
      // The cast to UnityEngine.Object makes the comparison use Unity's equality, which also
      // treats a destroyed card as null.
      if ((UnityEngine.Object) card != (UnityEngine.Object) null)
      {
        UnityEngine.Object.Destroy((UnityEngine.Object) card.gameObject);
        card = null;
      }
      // Cells and required items are torn down here so that the next OnOpen rebuilds them from
      // fresh data.
      carouselFlow.RemoveAllCell();
      flowCells.Clear();
      ClearRequiredItems();
    }

    protected override void OnAwake()
    {
      cardPrefab = AssetLoader.Load<GameObject>(AssetPath.CardPath);
      flowCellPrefab = AssetLoader.Load<GameObject>(AssetPath.ContentBoardFlowCellPath);
      requiredItemPrefab = AssetLoader.Load<GameObject>(AssetPath.ContentBoardRequiredItemCellPath);
      carouselFlow.AddChangeIndexEvent(OnContentCellIndexChanged);
      consumeSnsCoinButton.AddEvent(InputEventType.OnClick, OnConsumeSnsCoinButtonClick);
      consumeItemButton.AddEvent(InputEventType.OnClick, OnConsumeItemsClick);
      unlockedStoryReadButton.AddEvent(InputEventType.OnClick, OnUnlockedStoryReadClick);
      coinButton.AddEvent(InputEventType.OnClick, (() => ShopDialog.Open(ProductCategory.VirtualMoney, null, false, null)));
      onNotified = new Dictionary<ObserveType, Action<bool?>>();
      onNotified.Add(ObserveType.SnsCoin, UpdateSnsCoinUI);
    }

    protected override void OnStart()
    {
      // The coin label is drawn once at start, and later changes arrive through the observer until
      // OnFinish unregisters this dialog.
      UpdateSnsCoinUI();
      SingletonMonoBehaviour<ViewObserver>.Instance.Register(this);
    }

    protected override void OnFinish() => SingletonMonoBehaviour<ViewObserver>.Instance.UnRegister(this);

    private void ClearRequiredItems()
    {
      foreach (ContentBoardRequiredItemCell requiredItem in requiredItems)
        UnityEngine.Object.Destroy(requiredItem.gameObject);
      requiredItems.Clear();
    }

    private void SetupContentBoard(bool playCellAnimation)
    {
      contentBoard = ContentBoardDM.GetContentBoard(cardId);
      // The index is reset before the cells are rebuilt so that OnContentCellIndexChanged always
      // starts from an index that is valid in the new flowCells list.
      contentCellIndex = 0;
      SetupCard();
      SetupContentCells(playCellAnimation);
    }

    private void SetupCard()
    {
      // The card is built only while the container is empty, so later rebuilds keep the existing
      // card, including an image that was swapped during an unlock effect.
      if (cardContainer.childCount != 0)
        return;
      GameObject instance = UnityEngine.Object.Instantiate(cardPrefab);
      instance.transform.SetParent(cardContainer, false);
      card = instance.GetComponent<Penguin.View.Common.Card.Card>();
      card.SetCardImage(contentBoard.CardImage);
      card.SetParentSize();
      cardNameText.Text = contentBoard.ContentTitle;
    }

    private void SetupContentCells(bool playAnimation)
    {
      // The last Unlockable group becomes the target. For groups [Unlocked, Unlockable, Locked,
      // Unlockable], index ends at 3. When no group is Unlockable, the last group is chosen and
      // animation is turned off.
      int index = 0;
      bool flag = false;
      flowCells.Clear();
      carouselFlow.RemoveAllCell();
      for (int index1 = 0; index1 < contentBoard.ContentGroups.Count; ++index1)
      {
        GameObject instance = UnityEngine.Object.Instantiate(flowCellPrefab);
        carouselFlow.AddCell(instance);
        ContentBoardFlowCell component = instance.GetComponent<ContentBoardFlowCell>();
        int stage = contentBoard.ContentGroups[index1].Stage;
        int index2 = index1;
        ContentGroup contentGroup = contentBoard.ContentGroups[index1];
        bool isBottomCell = index1 == contentBoard.ContentGroups.Count - 1;
        System.Action<int> cellClickEvent = OnContentCellClicked;
        component.UpdateView(stage, index2, contentGroup, isBottomCell, cellClickEvent);
        flowCells.Add(component);
        if (contentBoard.ContentGroups[index1].UnlockStatus == ContentBoardUnlockStatus.Unlockable)
        {
          index = index1;
          flag = true;
        }
      }
      // The start marker is placed under the first cell, so the board needs at least one content
      // group here.
      startFlowCell.SetParent(flowCells[0].transform, false);
      startFlowCell.SetAsFirstSibling();
      carouselFlow.Relayout();
      if (!flag)
      {
        index = contentBoard.ContentGroups.Count - 1;
        playAnimation = false;
      }
      // When the carousel already sits at the target, no index-change event fires, so the handler
      // is called directly to fill the detail panel.
      if (carouselFlow.CurrentIndex == index)
      {
        OnContentCellIndexChanged(index);
      }
      else
      {
        // With animation, the carousel jumps to the previous cell first and then scrolls to the
        // target. For example, a target of 2 shows cell 1 instantly and then animates to cell 2.
        if (playAnimation && index > 0)
        {
          carouselFlow.ShowCellAt(index - 1, false);
          carouselFlow.ShowCellAt(index, true);
          return;
        }
        carouselFlow.ShowCellAt(index, false);
      }
    }

    private void SetupContentDetail()
    {
      ContentGroup contentGroup = contentBoard.ContentGroups[contentCellIndex];
      IList<RequiredItem> simpleItemList = contentGroup.Requirement.SimpleItemList;
      contentName.Text = contentGroup.Name;
      ClearRequiredItems();
      for (int index = 0; index < simpleItemList.Count; ++index)
      {
        GameObject instance = UnityEngine.Object.Instantiate(requiredItemPrefab);
        instance.transform.SetParent(itemContainer, false);
        ContentBoardRequiredItemCell component = instance.GetComponent<ContentBoardRequiredItemCell>();
        component.Setup(simpleItemList[index]);
        requiredItems.Add(component);
      }
    }

    private void SetupUnlockButtons()
    {
      ContentGroup contentGroup = contentBoard.ContentGroups[contentCellIndex];
      // For an Unlocked group, the read button appears only if the group contains a
      // SideStoryContent; otherwise the unlocked text is shown. Both unlock buttons are hidden.
      if (contentGroup.UnlockStatus == ContentBoardUnlockStatus.Unlocked)
      {
        bool flag = contentGroup.Contents.Any(c => c as SideStoryContent != null);
        unlockedStoryReadButton.gameObject.SetActive(flag);
        unlockedText.SetActive(!flag);
        consumeSnsCoinButton.gameObject.SetActive(false);
        consumeItemButton.gameObject.SetActive(false);
      }
      else
      {
        unlockedStoryReadButton.gameObject.SetActive(false);
        unlockedText.SetActive(false);
        // Clickable is restored here because UnlockContent disables both buttons while a request
        // is in flight.
        consumeSnsCoinButton.Clickable = true;
        consumeItemButton.Clickable = true;
        consumeItemButton.gameObject.SetActive(true);
        consumeSnsCoinButton.gameObject.SetActive(contentGroup.Requirement.CanUseSnsCoin);
        // A Locked group gets the bundle messages, and only an Unlockable group shows its own
        // SnsCoin amount on the coin button.
        if (contentGroup.UnlockStatus == ContentBoardUnlockStatus.Locked)
        {
          consumeSnsCoinText.Text = ContentBoardDM.GetPrismBundleUnlockButtonMessage();
          consumeItemText.Text = ContentBoardDM.GetItemBundleUnlockMessage();
        }
        else
        {
          consumeSnsCoinText.Text = ContentBoardDM.GetPrismUnlockButtonMessage(contentGroup.Requirement.SnsCoin);
          consumeItemText.Text = ContentBoardDM.GetItemUnlockButtonMessage();
        }
        // When items are short, the not-enough-resource tutorial is stacked or opened.
        if (contentGroup.Requirement.HasEnoughItems)
          return;
        TutorialManager.StackorOpenSceneTutorialDialog(ContentBoardDialogItem.TutorialKey, GuideScene.ContentUnlockNotEnoughResource, null);
      }
    }

    private void OnContentCellIndexChanged(int index)
    {
      // The highlight is moved by clearing it on the old cell before the index changes.
      flowCells[contentCellIndex].ShowSelectedEffect(false);
      contentCellIndex = index;
      flowCells[contentCellIndex].ShowSelectedEffect(true);
      SetupContentDetail();
      SetupUnlockButtons();
    }

    private void OnContentCellClicked(int index)
    {
      // A tap on the current cell is ignored; otherwise the carousel animates to the tapped cell,
      // and the resulting index change updates the panel.
      if (contentCellIndex == index)
        return;
      carouselFlow.ShowCellAt(index, true);
    }

    private void OnConsumeSnsCoinButtonClick()
    {
      ContentGroup contentGroup = contentBoard.ContentGroups[contentCellIndex];
      // Any nonzero shortage opens the charge dialog with that shortage; only a zero shortage
      // proceeds to the coin-use confirmation and the unlock.
      int coinShotage = contentGroup.Requirement.GetCoinShotage();
      if (coinShotage != 0)
      {
        IMemory parameter = SnsCoinChargeDialogItem.CreateParameter(coinShotage);
        CommonDialog.Open(AssetPath.SnsCoinChargeDialogItem, parameter);
      }
      else
      {
        SnsCoinUseInfo contentSnsCoinUseInfo = ContentBoardDM.GetContentSnsCoinUseInfo(contentGroup);
        SnsCointUseDialogItem.Open(contentSnsCoinUseInfo, (() => UnlockContent(false)));
      }
    }

    private void OnConsumeItemsClick()
    {
      ContentGroup contentGroup = contentBoard.ContentGroups[contentCellIndex];
      CommonDialogItemBase.CustomDialogParameter parameter = new CommonDialogItemBase.CustomDialogParameter();
      // With too few items, the dialog has only a Yes button and acts as a notice. The callback
      // checks HasEnoughItems again before unlocking.
      CommonDialog.DialogAttribute attribute = CommonDialog.DialogAttribute.YesButton;
      if (contentGroup.Requirement.HasEnoughItems)
      {
        attribute |= CommonDialog.DialogAttribute.NoButton;
        parameter.YesButtonText = ContentBoardDM.GetItemBundleUnlockConfirmYesText();
      }
      MessageDialog.Open(ContentBoardDM.GetItemBundleUnlockConfirmTitle(), contentGroup.Requirement.GetItemUnlockConfirmMessage(), parameter, attribute, (buttonType, _) =>
      {
        if (buttonType != CommonDialog.ButtonType.Yes || !contentGroup.Requirement.HasEnoughItems)
          return;
        UnlockContent(true);
      });
    }

    private void UnlockContent(bool consumeItem)
    {
      // Both buttons stay unclickable until the board is rebuilt and SetupUnlockButtons makes them
      // clickable again.
      consumeSnsCoinButton.Clickable = false;
      consumeItemButton.Clickable = false;
      ContentGroup contentGroup = contentBoard.ContentGroups[contentCellIndex];
      // The callback receives the list of groups that were unlocked, which can hold more than the
      // selected group.
      ContentBoardDM.UnlockContent(contentGroup, consumeItem, unlockedList => ShowCommonUnlockEffect(unlockedList));
    }

    private void ShowCommonUnlockEffect(IList<ContentGroup> contentGroupList)
    {
      // The guarded loading overlay is hidden only after the completion callback of every started
      // effect has been counted.
      Loading.Show(Loading.LoadingType.Guarded);
      int count = 0;
      int delaya = 0;
      foreach (ContentGroup contentGroup in contentGroupList)
      {
        // Each unlocked group is matched to the first flow cell with the same Stage. Its effect is
        // delayed by delaya times DelayTime, so the third match starts after 0.4 seconds.
        foreach (ContentBoardFlowCell flowCell in flowCells)
        {
          if (contentGroup.Stage == flowCell.Stage)
          {
            this.StartCoroutine(flowCell.PlayUnlockEffect(contentGroup,
                () =>
                {
                  ++count;
                  if (contentGroupList.Count == count)
                  {
                    Runner.Run(OnContentListUnlockedRunner(contentGroupList));
                    Loading.Hide(Loading.LoadingType.Guarded);
                  }
                }, (float) delaya * DelayTime));
            ++delaya;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Yields one completer for each content, and each completer waits for its complete callback,
    /// so presentations play one after another. When all have finished, the board is rebuilt with
    /// animation.
    /// </summary>
    private IEnumerator<ICompleter> OnContentListUnlockedRunner(IList<ContentGroup> contentGroups)
    {
      foreach (ContentGroup contentGroup in contentGroups)
      {
        foreach (ContentBase content in contentGroup.Contents)
        {
          yield return CreateCompleter(
            complete =>
            {
              CardImageContent imageContent = content as CardImageContent;
              SideStoryContent sideStoryContent = content as SideStoryContent;
              HomeVoiceMotionSetContent voiceContent = content as HomeVoiceMotionSetContent;
              SuitContent suitContent = content as SuitContent;
              AbilityContent abilityContent = content as AbilityContent;
              // An image content opens the unlock effect dialog and swaps the card art to
              // ImageAfter before it completes.
              if (imageContent != null)
                CardImageUnlockEffectDialog.Open(imageContent, (() =>
                {
                  card.SetCardImage(imageContent.ImageAfter);
                  complete();
                }));
              // Side story, voice and suit contents push an info trigger and pass complete along
              // as its callback.
              if (sideStoryContent != null || voiceContent != null || suitContent != null)
                InfoTriggerDM.PushInfoTrigger(SubSceneInfo.ContentBoardSelect.SceneName, SubSceneInfo.ContentBoardSelect.SubSceneName, complete);
              if (abilityContent != null)
                complete();
              // A content of any other type logs an error and completes anyway, so the sequence is
              // not stalled.
              if (imageContent == null && sideStoryContent == null && voiceContent == null && suitContent == null && abilityContent == null)
              {
                PeLogger.Error("コンテンツ演出が再生出来ませんでした。");
                complete();
              }
            });
        }
      }
      SetupContentBoard(true);
    }

    private void OnUnlockedStoryReadClick()
    {
      // The first SideStoryContent of the selected group is used; the dialog closes before the
      // episode scene loads.
      SideStoryContent sideStoryContent = contentBoard.ContentGroups[contentCellIndex].Contents.Where(c => c as SideStoryContent != null).FirstOrDefault() as SideStoryContent;
      if (sideStoryContent == null)
      {
        PeLogger.Error("サイドストーリーが選択されませんでした");
      }
      else
      {
        DialogBase.Close();
        IMemory parameter = SideStoryEpisode.CreateParameter(ContentBoardDM.GetSideStoryCard(sideStoryContent));
        Transition.LoadScene(SubSceneInfo.SideStoryEpisode, parameter);
      }
    }

    private void UpdateSnsCoinUI(bool? increased = null)
    {
      // The user info is fetched fresh on every call; the increased flag is not read.
      userInfo = UserInfoDM.GetUserInfo();
      coinLabel.text = userInfo.SnsCoinAmount.ToString();
    }

    /// <summary>
    /// Wraps an action that receives a completion callback into a Completer, so the runner can wait
    /// on it.
    /// </summary>
    private ICompleter CreateCompleter(System.Action<System.Action> action)
    {
      return new Completer(complete =>
      {
        action(complete);
        return;
      });
    }
  }
}
