/*
 * Runs the screen where a base card is powered up: the player picks exp items and other cards as
 * material, watches a live preview of the resulting level, skill level and abilities, then
 * confirms to run the level-up. CreateSubSceneParameter packs the base card id, and Setup reads it
 * back. LoadAssets supplies the list cell prefab, and LoadDM fetches the campaign list that the
 * preview and the confirm dialog both use. Every change to the selection goes through
 * UpdateSelected into UpdateCardPreview. That method recomputes the preview and four flags, which
 * decide which items can be tapped and whether the amount controller's plus button works.
 * Confirming runs the level-up, plays the effect, then reloads the list and preview.
 */
namespace Penguin.View.Card
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	using Penguin.DM;
	using Penguin.DM.Dbapi;
	using Penguin.Extends;
	using Penguin.Loader;
	using Penguin.AsyncRunner;
	using Penguin.View.Common.Card;
	using Penguin.View.Common.Dialog;
	using Penguin.View.Common.Effect;
	using Penguin.View.Common.Item;
	using Penguin.View.Common.Scroll;
	using Penguin.View.Common.CardList;
	using Penguin.View.Tutorial;
	using CardThumbnail = Penguin.DM.CardThumbnail;

	public class PowerupCardSelect: SubSceneBase
	{
		/// <summary>
		/// Memory key for the base card id: CreateSubSceneParameter writes it and Setup reads it,
		/// so both must use this same key.
		/// </summary>
		static private readonly string UserCardIdKey = "UserCardIdKey";

		/// <summary>
		/// User card id of the card being powered up; every CardLevelupDM call on this screen is
		/// made against it.
		/// </summary>
		private int baseUserCardId;
		public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

		private IList<CardThumbnail> cardValueObjects;

		[SerializeField]
		private CardListExecuteButton cardListExecuteButton;
		[SerializeField]
		private GameObject cardSelectCommonNode;
		[SerializeField]
		private SelectableTileList selectableList;


		[SerializeField]
		private Penguin.Extends.LocalizedText baseCardNameText;

		[SerializeField]
		private Penguin.Extends.LocalizedText previewLevelText;
		[SerializeField]
		private Penguin.Extends.LocalizedText maxLevelText;
		[SerializeField]
		private Penguin.Extends.LocalizedText acquiredExpText;
		[SerializeField]
		private Jigbox.Components.Gauge acquiredExpGauge;
		[SerializeField]
		private Penguin.Extends.LocalizedText expUpToNextLevelText;
		[SerializeField]
		private Penguin.Extends.LocalizedText ability1Text;
		[SerializeField]
		private Penguin.Extends.LocalizedText ability2Text;
		[SerializeField]
		private Penguin.Extends.LocalizedText ability3Text;

		[SerializeField]
		private Penguin.Extends.LocalizedText previewSkillLevelText;
		[SerializeField]
		private Penguin.Extends.LocalizedText maxSkillLevelText;
		[SerializeField]
		private Penguin.Extends.LocalizedText acquiredSkillExpText;
		[SerializeField]
		private Jigbox.Components.Gauge acquiredSkillExpGauge;
		[SerializeField]
		private Penguin.Extends.LocalizedText expUpToNextSkillLevelText;

		[SerializeField]
		private CardListControlButton cardListControlButton;

		[SerializeField]
		private Penguin.Extends.LocalizedText messageText;
		[SerializeField]
		private Penguin.Extends.LocalizedText selectedPowerupObjectText;

		[SerializeField]
		private Penguin.View.Common.Card.Card baseCard;

		[SerializeField]
		private PowerupCampaignBadge campaignBadge;

		private ItemAmountController itemAmountController;

		/// <summary>
		/// Adaptors currently bound to the list, rebuilt by each ReloadCardList; exp items come
		/// first, then material cards.
		/// </summary>
		private IList<SelectableAdaptor<PowerupObject>> selectableAdaptors;

		/// <summary>
		/// Campaigns stored by LoadDM; they drive the preview exp, the exp text colours and the
		/// confirm dialog.
		/// </summary>
		private IList<CardLevelupDM.CardLevelUpCampaign> campaigns;

		/// <summary>
		/// Whether tapping a level-exp or skill-exp item is allowed; recomputed at the end of
		/// UpdateCardPreview and reset to true on load and on clear.
		/// </summary>
		private bool levelUpItemSelectable;
		private bool skillUpItemSelectable;

		/// <summary>
		/// Whether the amount controller's plus button works for a level-exp or skill-exp item;
		/// read through ButtonClickableCondition.
		/// </summary>
		private bool levelUpItemAddable;
		private bool skillUpItemAddable;

		/// <summary>
		/// Item most recently tapped, against which the plus button is judged; null until an item
		/// is tapped, and again after load or clear.
		/// </summary>
		private ICardExpItem lastSelectedItem;

		private EntryPoint entryPoint;

		/// <summary>
		/// Execute button label, read once in OnAwake and reused when OnLoad sets the button up
		/// again.
		/// </summary>
		private string executeText;

		static public Jackpot.IMemory CreateSubSceneParameter(int userCardId)
		{
			var memory = new Jackpot.Memory();
			memory.Set<int>(UserCardIdKey, userCardId);
			return memory;
		}

		public void BindEntryPoint(EntryPoint entryPoint)
		{
			this.entryPoint = entryPoint;
		}

		public override IAsyncOperation LoadAssets()
		{
			// Loads the cell prefab asynchronously and hands it to the list, which builds its
			// cells from it.
			return Penguin.Loader.AssetLoader.LoadAsync<UnityEngine.GameObject>(AssetPath.PowerupItemCellPath, (prefab)=> {
				this.selectableList.CellPrefab = prefab;
			}, null);
		}

		public override ICompleter LoadDM()
		{
			// Completes only inside the fetch callback, so the campaigns and the badge are set
			// before completion is signalled.
			return new Penguin.AsyncRunner.Completer((complete) => {
				CardLevelupDM.FetchCardLevelUpCampaignList((campaignList) => {
					this.campaigns = campaignList;
					this.campaignBadge.Setup(campaignList);
					complete();
				});
			});
		}

		public override void Setup(object param)
		{
			// The parameter is expected to be the memory built by CreateSubSceneParameter.
			this.baseUserCardId = (param as Jackpot.IMemory).Get<int>(UserCardIdKey);
		}

		public override void OnLoad()
		{
			this.cardSelectCommonNode.SetActive(true);
			this.messageText.gameObject.SetActive(false);

			// Both filter dialog callbacks route to OnCloseCardFilterDialog, which reloads,
			// refreshes the preview and saves the query.
			FilterSorterQuery query = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.CardPowerUp);
			this.cardListControlButton.Initialize(FilterSorterScene.CardPowerUp, query, (x) => {
				this.OnCloseCardFilterDialog(x);
			}, (x) => {
				this.OnCloseCardFilterDialog(x);
			});

			// The list must be bound before UpdateCardPreview runs, because the preview reads the
			// selection from the list.
			this.ReloadCardList(query);

			this.baseCard.SetCardImage(CardLevelupDM.GetBaseCardImage(this.baseUserCardId));
			this.baseCard.SetParentSize();
			// Tapping the base card leaves this screen through the entry point.
			this.baseCard.SetClickEvent((c) => {
				this.entryPoint.Back();
			});
			this.baseCardNameText.text = CardLevelupDM.GetBaseCardName(this.baseUserCardId);

			this.lastSelectedItem = null;

			// Resets the flags to permissive so that UpdateCardPreview can recompute them from an
			// empty selection.
			this.levelUpItemSelectable = this.levelUpItemAddable = true;
			this.skillUpItemSelectable = this.skillUpItemAddable = true;
			this.UpdateCardPreview();

			this.campaignBadge.StartAnimation();

			this.cardListExecuteButton.Setup(this.OnLevelupButtonClicked, this.executeText, this.OnClickClearButton, 24);
		}

		public override void OnUnload()
		{
			this.cardSelectCommonNode.SetActive(false);
			this.messageText.gameObject.SetActive(false);

			this.selectableList.Unbind();
		}

		protected override void OnAwake()
		{
			// The amount controller is instantiated once under the list's parent, and its buttons
			// ask ButtonClickableCondition whether they may be pressed.
			this.executeText = CardLevelupDM.GetExcecuteButtonName();
			this.cardListExecuteButton.Setup(this.OnLevelupButtonClicked, this.executeText, this.OnClickClearButton, 24);

			// 個数コントローラ。
			GameObject prefab = Penguin.Loader.AssetLoader.Load<GameObject>(AssetPath.ItemAmountControllerPath);
			GameObject obj = GameObject.Instantiate<GameObject>(prefab);
			obj.transform.SetParent(this.selectableList.transform.parent, false);
			this.itemAmountController = obj.GetComponent<ItemAmountController>();
			this.itemAmountController.Initialize(this.ButtonClickableCondition);
		}

		private void ReloadCardList(FilterSorterQuery cardQuery)
		{
			// The execute button is disabled here; only UpdateSelected turns it back on, once
			// something is selected.
			this.itemAmountController.Hide();
			this.cardListExecuteButton.Clickable = false;

			// Exp items come first, followed by the cards that can be consumed under the current
			// filter query, each wrapped in a PowerupObject.
			var valueObjects = CardLevelupDM.GetCardExpItems().Select(x => new PowerupObject(x)).ToList();
			valueObjects.AddRange(CardLevelupDM.GetLevelupConsumedCards(this.baseUserCardId, cardQuery).Select(x => new PowerupObject(CardThumbnailObject.Generate(x, CardThumbnailPattern.Default))));

			// OpenCardDetail is the detail callback, and GrayOutRule decides which cells are drawn
			// greyed.
			this.selectableAdaptors = SelectableAdaptor<PowerupObject>.CreateAdaptorList(valueObjects, null, null, this.OpenCardDetail, this.GrayOutRule);

			for (var i = 0; i < this.selectableAdaptors.Count; i++) {
				// Each cell invokes this callback with a repeat flag, which OnClickCell uses to
				// ignore repeated presses on cards.
				this.selectableAdaptors[i].AddParameter<System.Action<Penguin.View.Common.Scroll.IAdaptor, GameObject, bool>>(PowerupItemCell.ClickCallbackKey, (Penguin.View.Common.Scroll.IAdaptor adaptor, GameObject cell, bool repeat) => {
					this.OnClickCell(adaptor, cell, repeat);
				});
			}

			// ベースカードがレベルアップやスキルアップできなかったら、素材カードを全部グレーアウト
			if (!CardLevelupDM.CanLevelUpOrSkillUp(baseUserCardId)) {
				for (var i = 0; i < this.selectableAdaptors.Count; i++) {
					this.selectableAdaptors[i].SetSelectable(false);
				}
			}

			this.selectableList.BindAdaptors(this.selectableAdaptors);
			// The empty-list message appears only when there are neither items nor cards.
			this.messageText.gameObject.SetActive(valueObjects.Count == 0);
		}

		private void OnClickClearButton()
		{
			this.itemAmountController.Hide();

			// Amounts are zeroed before ClearSelected, while the selected adaptors can still be
			// enumerated; otherwise a reopened item would start the controller at its old amount.
			foreach (var card in this.selectableList.GetSelectedAdaptors()) {
				(card as SelectableAdaptor<PowerupObject>).ValueObject.Amount = 0;
			}

			this.selectableList.ClearSelected();
			this.cardListExecuteButton.Clickable = false;

			this.lastSelectedItem = null;

			this.levelUpItemSelectable = this.levelUpItemAddable = true;
			this.skillUpItemSelectable = this.skillUpItemAddable = true;
			this.UpdateCardPreview();
		}

		private void OnLevelupButtonClicked()
		{
			this.itemAmountController.Hide();

			// OrderBy on "Card != null" puts items (false) before cards (true), then orders by
			// ObjectId. Example: item 5, card 2, item 3 becomes item 3, item 5, card 2.
			var levelupObjects = this.selectableList.GetSelectedAdaptors().Select(x => (x as SelectableAdaptor<PowerupObject>).ValueObject).OrderBy(x => x.Card != null).ThenBy(x => x.ObjectId).ToList();

			// Normally unreachable, because the execute button is disabled while nothing is
			// selected.
			if (levelupObjects.Count == 0) {
				PeLogger.Error("素材が１つも選択されていません");
				return;
			}

			// The same sorted list goes to the dialog for display and to the callback for
			// execution.
			var parameter = PowerupConfirmDialogItem.CreateParameter(this.baseUserCardId, levelupObjects, this.campaigns);
			CommonDialog.Open(AssetPath.PowerupConfirmDialogItemPath, parameter, (t, p) =>
			{
				this.LevelupConfirmDialogCallback(t, levelupObjects);
			});
		}

		private void LevelupConfirmDialogCallback(CommonDialog.ButtonType type, IList<PowerupObject> levelupObjects)
		{
			// Only Yes runs the level-up: cards are sent as user card ids and items with their
			// chosen amounts, and PlayPowerupAnimation runs on completion.
			if (type == CommonDialog.ButtonType.Yes) {
				var cardItemIds = levelupObjects.Where(x => x.Card != null).Select(x => (x.Card.Data as CardThumbnail).UserCardId).ToList();
				var items = levelupObjects.Where(x => x.Item != null).Select(x => new UseExpItem(x.Item, x.Amount) as ICardExpItem).ToList();
				CardLevelupDM.LevelUp(this.baseUserCardId, cardItemIds, items, this.PlayPowerupAnimation);
			}
		}

		// 強化アニメを再生する。
		private void PlayPowerupAnimation(SoundCueInfo levelUpVoice, bool isLevelup, bool isSkillLevelup, RewardEffectDM.RewardEffectInfo rewardEffect)
		{
			// The effect is positioned from the base card's rect.
			var param = PowerupEffect.CreateParameter(this.baseCard.transform as RectTransform, levelUpVoice, isLevelup, isSkillLevelup);
			UISimpleEffectDialog.SuspendOrOpen<PowerupEffect>(param, () => {
				this.FinishPowerupEffect(rewardEffect);
			});
		}

		private void FinishPowerupEffect(RewardEffectDM.RewardEffectInfo rewardEffect)
		{
			// Consumed cards and items have changed, so the list is rebuilt from the saved query
			// and the preview is redrawn.
			this.ReloadCardList(FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.CardPowerUp));
			this.UpdateCardPreview();

			// The reward dialog and tutorial are deferred by a frame; the tutorial opens after the
			// reward dialog closes, or at once if there is no reward.
			Jackpot.Scheduler.DelayFrame(() => {
				// レベルアップ後の演出
				if (rewardEffect != null) {
					RewardDialog.Open(rewardEffect, () => {
						TutorialManager.StackorOpenSceneTutorialDialog(string.Empty, GuideScene.MainPlayCardLevelUpResult, null);
					});
				} else {
					TutorialManager.StackorOpenSceneTutorialDialog(string.Empty, GuideScene.MainPlayCardLevelUpResult, null);
				}
			});
		}

		private void OnCloseCardFilterDialog(FilterSorterQuery cardQuery)
		{
			// Reloads before saving, so the screen reflects the query even if saving does
			// something further.
			this.ReloadCardList(cardQuery);
			this.UpdateCardPreview();
			FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.CardPowerUp, cardQuery);
		}

		private void OnClickCell(Penguin.View.Common.Scroll.IAdaptor adaptor, GameObject cell, bool isRepeat)
		{
			SelectableAdaptor<PowerupObject> sa = adaptor as SelectableAdaptor<PowerupObject>;
			PowerupObject vo = sa.ValueObject;
			CardThumbnail card = vo.Card == null ? null : vo.Card.Data as CardThumbnail;
			// Ignores taps on cards in a deck or locked, on unselectable adaptors, and on items
			// whose kind is currently not selectable.
			if ((card != null && (card.InDeck || card.IsLocked)) || (!sa.Selectable || !this.CardExpItemSelectableCondition(vo.Item))) {
				return;
			}

			if (card != null) {
				// カード
				if (!isRepeat) {
					SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
					this.UpdateSelected(sa, true);
				}
			} else {
				// アイテム
				this.lastSelectedItem = vo.Item;
				this.itemAmountController.UpdateButton();
				this.itemAmountController.Show(this.selectableList.GetComponent<RectTransform>(), cell, vo.Amount, vo.Item.Amount ?? 0, (amount) => {
					vo.Amount = amount;
					sa.UpdateValueObject(vo);
					// Toggles only when the mark disagrees with amount > 0. Unmarked and 0→3
					// selects it; marked and 3→5 only refreshes the preview; marked and 5→0
					// deselects it.
					this.UpdateSelected(sa, sa.SelectedMark != (amount > 0));
				});
			}
		}

		private bool GrayOutRule(Penguin.View.Common.Scroll.IAdaptor adaptor)
		{
			SelectableAdaptor<PowerupObject> sa = adaptor as SelectableAdaptor<PowerupObject>;
			PowerupObject vo = sa.ValueObject;
			CardThumbnail card = vo.Card == null ? null : vo.Card.Data as CardThumbnail;
			// Greys out adaptors marked unselectable, as well as cards that are in a deck or
			// locked.
			return (!sa.Selectable || (card != null && (card.InDeck || card.IsLocked)));
		}

		private void UpdateSelected(SelectableAdaptor<PowerupObject> selectableAdaptor, bool isChangeSelected)
		{
			if (isChangeSelected) {
				// IsMaxSelect is passed as the limit, so the list can refuse a new selection once
				// the cap is reached.
				this.selectableList.ToggleSelected(selectableAdaptor, this.IsMaxSelect);
			}
			this.cardListExecuteButton.Clickable = this.selectableList.GetSelectedCount() > 0;

			this.UpdateCardPreview();
		}

		// 選択したベースカードを強化した際のプレビューを表示する。
		private void UpdateCardPreview()
		{
			var items = this.selectableList.GetSelectedAdaptors().Select(x => x as SelectableAdaptor<PowerupObject>);
			var cardIds = items.Where(x => x.ValueObject.Card != null).Select(x => (x.ValueObject.Card.Data as CardThumbnail).UserCardId).ToList();
			var cardExpItems = items.Where(x => x.ValueObject.Item != null).Select(x => new UseExpItem(x.ValueObject.Item, x.ValueObject.Amount) as ICardExpItem).ToList();

			// レベルアップ画面は常に書き換えが必要。
			CardLevelupDM.LevelUpPreview preview = CardLevelupDM.GetLevelUpPreview(this.baseUserCardId, cardIds, cardExpItems, campaigns);

			this.previewLevelText.text = preview.LevelAfter.ToString();
			this.previewLevelText.color = preview.LevelBefore == preview.LevelAfter ? UIColorTypeExt.GetColor(UIColor.ColorType.BaseBlue) : UIColorTypeExt.GetColor(UIColor.ColorType.PosiPink);
			this.maxLevelText.text = preview.LevelMax.ToString();
			this.acquiredExpText.text = preview.AcquiredExp;
			this.acquiredExpGauge.Value = preview.AcquiredExpRatio;
			this.expUpToNextLevelText.text = preview.ExpUpToNextLevel;
			this.ability1Text.text = preview.Ability1After.ToString();
			this.ability1Text.color = preview.Ability1Before == preview.Ability1After ? UIColorTypeExt.GetColor(UIColor.ColorType.BaseBlue) : UIColorTypeExt.GetColor(UIColor.ColorType.PosiPink);
			this.ability2Text.text = preview.Ability2After.ToString();
			this.ability2Text.color = preview.Ability2Before == preview.Ability2After ? UIColorTypeExt.GetColor(UIColor.ColorType.BaseBlue) : UIColorTypeExt.GetColor(UIColor.ColorType.PosiPink);
			this.ability3Text.text = preview.Ability3After.ToString();
			this.ability3Text.color = preview.Ability3Before == preview.Ability3After ? UIColorTypeExt.GetColor(UIColor.ColorType.BaseBlue) : UIColorTypeExt.GetColor(UIColor.ColorType.PosiPink);

			this.previewSkillLevelText.text = preview.SkillLevelAfter.ToString();
			this.previewSkillLevelText.color = preview.SkillLevelBefore == preview.SkillLevelAfter ? UIColorTypeExt.GetColor(UIColor.ColorType.BaseBlue) : UIColorTypeExt.GetColor(UIColor.ColorType.PosiPink);
			this.maxSkillLevelText.text = preview.MaxSkillLevel.ToString();
			this.acquiredSkillExpText.text = preview.AcquiredSkillExp;
			this.acquiredSkillExpGauge.Value = preview.AcquiredSkillExpRatio;
			this.expUpToNextSkillLevelText.text = preview.SkillExpUpToNextSkillLevel;

			var maxSelectedCount = CardLevelupDM.GetMaxConsumedCard();
			var selectedCount = this.selectableList.GetSelectedCount();
			// Each count is right-aligned to width 2; for example, 3 of 10 shows as " 3/10".
			this.selectedPowerupObjectText.text = string.Format("{0,2}/{1,2}", selectedCount, maxSelectedCount);

			// 経験値キャンペーン時の色
			this.acquiredExpText.GetComponent<TextStyle>().FontColor = CardLevelupDM.IsLevelUpEvent(this.campaigns) ? TextStyle.FontColorType.ExpPlus : TextStyle.FontColorType.White;
			this.acquiredSkillExpText.GetComponent<TextStyle>().FontColor = CardLevelupDM.IsSkillLevelUpEvent(this.campaigns) ? TextStyle.FontColorType.ExpPlus : TextStyle.FontColorType.White;

			// 選択数に余裕が無い場合以外は素材カードのリセット。
			// ここまで書き換えなくても良い。
			if (this.IsMaxSelect()) return;

			// もうこれ以上レベルアップ、スキルレベルアップの可能性がない場合。
			if (preview.IsLevelMax && preview.IsSkillLevelMax) {
				var adaptors = this.selectableList.GetSelectedAdaptors();
				for (var i = 0; i < this.selectableAdaptors.Count; i++) {
					this.selectableAdaptors[i].SetSelectable(adaptors.Contains(this.selectableAdaptors[i]));
				}
			} else {
				for (var i = 0; i < this.selectableAdaptors.Count; i++) {
					this.selectableAdaptors[i].SetSelectable(true);
				}
			}
			// アイテムコントローラのボタンがしゅわしゅわ点滅するか
			this.levelUpItemSelectable = preview.LevelBefore < preview.LevelMax;
			this.levelUpItemAddable = !preview.IsLevelMax;
			this.skillUpItemSelectable = preview.SkillLevelBefore < preview.MaxSkillLevel;
			this.skillUpItemAddable = !preview.IsSkillLevelMax;
			this.itemAmountController.UpdateButton();
		}

		private bool IsMaxSelect()
		{
			// True when the selected count equals or exceeds the cap, which is counted across
			// items and cards together.
			return this.selectableList.GetSelectedCount() >= CardLevelupDM.GetMaxConsumedCard();
		}

		private bool ButtonClickableCondition(ItemAmountController.ButtonType button)
		{
			// Only the plus button is gated; every other button is always clickable.
			if (button == ItemAmountController.ButtonType.Plus) {
				return this.CardExpItemAddableCondition(this.lastSelectedItem);
			}

			return true;
		}

		private bool CardExpItemSelectableCondition(ICardExpItem selectedItem)
		{
			var isLevelUpItem = CardLevelupDM.IsLevelUpItem(selectedItem);
			var isSkillUpItem = CardLevelupDM.IsSkillUpItem(selectedItem);

			// An item giving both kinds of exp is allowed if either kind still applies; an item
			// giving neither is always allowed.
			if (isLevelUpItem && isSkillUpItem) {
				return this.levelUpItemSelectable || this.skillUpItemSelectable;
			} else if (isLevelUpItem) {
				return this.levelUpItemSelectable;
			} else if (isSkillUpItem) {
				return this.skillUpItemSelectable;
			} else {
				return true;
			}
		}

		private bool CardExpItemAddableCondition(ICardExpItem selectedItem)
		{
			var isLevelUpItem = CardLevelupDM.IsLevelUpItem(selectedItem);
			var isSkillUpItem = CardLevelupDM.IsSkillUpItem(selectedItem);

			// Same case split as CardExpItemSelectableCondition, but it reads the addable flags
			// that gate the plus button.
			if (isLevelUpItem && isSkillUpItem) {
				return this.levelUpItemAddable || this.skillUpItemAddable;
			} else if (isLevelUpItem) {
				return this.levelUpItemAddable;
			} else if (isSkillUpItem) {
				return this.skillUpItemAddable;
			} else {
				return true;
			}
		}

		// カード選択時に行なう処理。
		private void OpenCardDetail(Penguin.View.Common.Scroll.IAdaptor adaptor)
		{
			var selectableAdaptor = adaptor as SelectableAdaptor<PowerupObject>;
			// Items have no detail view; only cards open the detail dialog.
			if (selectableAdaptor.ValueObject.Card == null) {
				return;
			}
			var card = selectableAdaptor.ValueObject.Card.Data as CardThumbnail;

			FullScreenDialog.Open(AssetPath.CardDetailDialogItemPath, CardDetailDialogItem.CreateUserCardDetailParameter(card.UserCardId), (Jackpot.IMemory parameter) => {
				this.OnCloseCardDetailDialog(selectableAdaptor, parameter);
			});
		}

		private void OnCloseCardDetailDialog(SelectableAdaptor<PowerupObject> selectableAdaptor, Jackpot.IMemory parameter)
		{
			// A null parameter means the dialog closed without raising an event.
			if (parameter == null) return;

			var card = selectableAdaptor.ValueObject.Card.Data as CardThumbnail;

			switch (CardDetailDialogItem.GetDialogEventTypeFromParameter(parameter)) {
				// 覚醒に遷移
				case CardDetailDialogItem.DialogEventType.GradeUp:
					this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.GradeupCardSelect, GradeupCardSelect.CreateSubSceneParameter(card.UserCardId)), true);
					break;
				// 強化に遷移
				case CardDetailDialogItem.DialogEventType.LevelUp:
					// Reloads this same screen with the viewed card as the new base card.
					this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.PowerupCardSelect, PowerupCardSelect.CreateSubSceneParameter(card.UserCardId)), true);
					break;
				// カード解放演出を表示
				case CardDetailDialogItem.DialogEventType.UnlockContent:
					var parameter2 = new Jackpot.Memory();
					parameter2.Set<int>(ContentBoardDialogItem.CardIdParamKey, card.CardId);
					FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, parameter2);
					break;
				case CardDetailDialogItem.DialogEventType.CardInfoUpdate:
					var filterSorterQuery = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.CardPowerUp);
					var cardList = CardLevelupDM.GetLevelupConsumedCards(this.baseUserCardId, filterSorterQuery);
					// Fetches the card again under the saved query and swaps its value object into
					// the adaptor, so the tile shows the current state.
					CardThumbnail updatedCard = cardList.FirstOrDefault(x => x.UserCardId == card.UserCardId);
					selectableAdaptor.UpdateValueObject(new PowerupObject(CardThumbnailObject.Generate(updatedCard, CardThumbnailPattern.Default)));

					// お気に入り、もしくは所持数0のカードがタイルの上に表示されているので、そのマーカーを更新しなければいけない。
					if (selectableAdaptor.SelectedMark && updatedCard.IsLocked) UpdateSelected(selectableAdaptor, true);
					break;
			}
		}
	}
}
