/*
 * Lets the user pick cards to consume in grading up one base card, previews the result, and runs
 * the grade-up after confirmation. Setup reads baseUserCardId from the IMemory built by
 * CreateSubSceneParameter, and OnLoad uses it for the consumable list, base card image and name.
 * Each selection change goes through ToggleSelected with IsMaxSelect, then UpdateCardPreview
 * recomputes the stars, max level, acquired item and the selected/max counter from the current
 * selection. Confirming calls CardGradeupDM.MakeGradeup. Its callback either plays a GradeupEffect
 * first or goes straight to FinishGradeupEffect, which rebuilds the list and preview and opens the
 * reward dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using static Penguin.Extends.UIColor;
using Penguin.Loader;
using Penguin.View.Common.Card;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Effect;
using Penguin.View.Common.Item;
using Penguin.View.Common.Scroll;
using UnityEngine;
using UnityEngine.UI;
using CardThumbnail = Penguin.DM.CardThumbnail;

namespace Penguin.View.Card
{
    public class GradeupCardSelect : SubSceneBase
    {
        /// <summary>
        /// Shared key between CreateSubSceneParameter, which writes the id, and Setup, which reads
        /// it back.
        /// </summary>
        private static readonly string UserCardIdKey = "UserCardIdKey";

        /// <summary>
        /// Assigned in Setup and passed to every CardGradeupDM call. A different base card is shown
        /// only by loading this sub-scene again with a new parameter.
        /// </summary>
        private int baseUserCardId;

        [SerializeField]
        private LocalizedText baseCardNameText;

        [SerializeField]
        private CardListExecuteButton cardListExecuteButton;

        [SerializeField]
        private GameObject cardSelectCommonNode;

        [SerializeField]
        private SelectableTileList selectableList;

        [SerializeField]
        private GradeupStar gradeupStar;

        [SerializeField]
        private LocalizedText maxLevel;

        [SerializeField]
        private ItemElement itemElement;

        [SerializeField]
        private CardListControlButton cardListControlButton;

        [SerializeField]
        private LocalizedText messageText;

        [SerializeField]
        private LocalizedText selectedGradeupObjectText;

        [SerializeField]
        private Penguin.View.Common.Card.Card baseCard;

        private EntryPoint entryPoint;

        /// <summary>
        /// Cached in OnAwake so OnLoad can set up the execute button again with the same label.
        /// </summary>
        private string executeText;

        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        /// <summary>
        /// Builds the parameter Setup expects; the base-card screen and this class's own
        /// detail-dialog GradeUp branch both use it.
        /// </summary>
        public static IMemory CreateSubSceneParameter(int userCardId)
        {
            Memory memory = new Memory();
            memory.Set<int>(GradeupCardSelect.UserCardIdKey, userCardId);
            return memory;
        }

        public void BindEntryPoint(EntryPoint entryPoint)
        {
            this.entryPoint = entryPoint;
        }

        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(AssetPath.CardThumbnailPath, (GameObject prefab) => this.selectableList.CellPrefab = prefab);
        }

        public override void Setup(object param)
        {
            IMemory memory = param as IMemory;
            // param must be an IMemory holding UserCardIdKey; the id it carries decides which base
            // card the whole scene works on.
            this.baseUserCardId = memory.Get<int>(GradeupCardSelect.UserCardIdKey);
        }

        public override void OnLoad()
        {
            this.cardSelectCommonNode.SetActive(true);
            this.messageText.gameObject.SetActive(false);
            // Filter and sort are hidden while this scene is shown and made visible again in
            // OnUnload.
            this.cardListControlButton.SetVisibleFilterButton(false);
            this.cardListControlButton.SetVisibleSortButton(false);
            this.ReloadCardList();
            this.baseCard.SetCardImage(CardGradeupDM.GetBaseCardImage(this.baseUserCardId));
            this.baseCard.SetParentSize();
            // Tapping the base card returns to the previous sub-scene instead of opening its
            // details.
            this.baseCard.SetClickEvent((Penguin.View.Common.Card.Card c) => this.entryPoint.Back());
            this.baseCardNameText.text = CardLevelupDM.GetBaseCardName(this.baseUserCardId);
            // Runs after ReloadCardList, so the preview reflects an empty selection and the
            // counter starts at zero.
            this.UpdateCardPreview();
            this.cardListExecuteButton.Setup(new Action(this.OnClickGradeupButton), this.executeText, null, 20);
        }

        public override void OnUnload()
        {
            base.OnUnload();
            this.cardSelectCommonNode.SetActive(false);
            this.messageText.gameObject.SetActive(false);
            this.cardListControlButton.SetVisibleFilterButton(true);
            this.cardListControlButton.SetVisibleSortButton(true);
            this.selectableList.Unbind();
        }

        protected override void OnAwake()
        {
            this.executeText = CardGradeupDM.GetExcecuteButtonName();
            this.cardListExecuteButton.Setup(new Action(this.OnClickGradeupButton), this.executeText, null, 20);
        }

        private void OnClickGradeupButton()
        {
            // Without a selection, grading up has nothing to consume, so an error dialog opens
            // instead of the confirm dialog.
            if (this.selectableList.GetSelectedCount() == 0)
            {
                MessageDialog.Open(CardGradeupDM.GetExcecuteErrorTitle(), CardGradeupDM.GetExcecuteError());
            }
            else
            {
                OpenGradeupConfirmDialog();
            }
        }

        #region CardList

        private void ReloadCardList()
        {
            // The rebuilt list has no selection, so the button stays disabled until OnClickCard
            // sees at least one selected card.
            this.cardListExecuteButton.Clickable = false;
            IList<CardThumbnail> gradeupConsumedCards = CardGradeupDM.GetGradeupConsumedCards(this.baseUserCardId);
            List<CardThumbnailObject> adaptorObjectList = gradeupConsumedCards.Select((CardThumbnail x) => CardThumbnailObject.Generate(x, CardThumbnailPattern.Default)).ToList();
            IList<SelectableAdaptor<CardThumbnailObject>> adaptorList = SelectableAdaptor<CardThumbnailObject>.CreateAdaptorList(adaptorObjectList, new Action<IAdaptor>(this.OnClickCard), null, new Action<IAdaptor>(this.OnLongPressCard), (IAdaptor x) => this.GrayOutRule(x));
            this.selectableList.BindAdaptors<CardThumbnailObject>(adaptorList);
            this.messageText.gameObject.SetActive(adaptorObjectList.Count == 0);
        }

        private void OnClickCard(IAdaptor adaptor)
        {
            SelectableAdaptor<CardThumbnailObject> selectableAdaptor = adaptor as SelectableAdaptor<CardThumbnailObject>;
            CardThumbnail cardThumbnail = selectableAdaptor.ValueObject.Data as CardThumbnail;
            // Same conditions as GrayOutRule, so grayed cards ignore taps without sound or
            // feedback.
            if (cardThumbnail.InDeck || cardThumbnail.IsLocked || !selectableAdaptor.Selectable)
            {
                return;
            }

            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
            // IsMaxSelect is handed over as a method, not as its result, together with the adaptor
            // whose selection is toggled.
            this.selectableList.ToggleSelected(selectableAdaptor, this.IsMaxSelect);
            this.cardListExecuteButton.Clickable = this.selectableList.GetSelectedCount() > 0;
            UpdateCardPreview();
        }

        private void OnLongPressCard(IAdaptor adaptor)
        {
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
            SelectableAdaptor<CardThumbnailObject> selectableAdaptor = adaptor as SelectableAdaptor<CardThumbnailObject>;
            CardThumbnail cardThumbnail = selectableAdaptor.ValueObject.Data as CardThumbnail;
            // The closure keeps the tapped adaptor so the dialog's result can be applied to that
            // same cell.
            FullScreenDialog.Open(AssetPath.CardDetailDialogItemPath, CardDetailDialogItem.CreateUserCardDetailParameter(cardThumbnail.UserCardId), (IMemory parameter) => this.OnCloseCardDetailDialog(selectableAdaptor, parameter));
        }

        private void OnCloseCardDetailDialog(SelectableAdaptor<CardThumbnailObject> selectableAdaptor, IMemory parameter)
        {
            // A null parameter means the dialog closed without an event, and the scene is left as
            // it was.
            if (parameter == null)
            {
                return;
            }

            CardThumbnail card = selectableAdaptor.ValueObject.Data as CardThumbnail;
            CardDetailDialogItem.DialogEventType dialogEventTypeFromParameter = CardDetailDialogItem.GetDialogEventTypeFromParameter(parameter);
            switch (dialogEventTypeFromParameter)
            {
                case CardDetailDialogItem.DialogEventType.GradeUp:
                    // Loads a new instance of this sub-scene with the card from the detail dialog
                    // as the base.
                    this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.GradeupCardSelect, GradeupCardSelect.CreateSubSceneParameter(card.UserCardId)), true);
                    break;

                case CardDetailDialogItem.DialogEventType.LevelUp:
                    this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.PowerupCardSelect, PowerupCardSelect.CreateSubSceneParameter(card.UserCardId)), true);
                    break;

                case CardDetailDialogItem.DialogEventType.UnlockContent:
                    Memory parameter2 = new Memory();
                    parameter2.Set<int>(ContentBoardDialogItem.CardIdParamKey, card.CardId);
                    FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, parameter2, null);
                    break;

                // The list is fetched again only to find fresh data for this one card, and only
                // this cell's value object is replaced. Example: a selected card that was locked
                // in the detail dialog is deselected here, and the button and preview are
                // refreshed.
                case CardDetailDialogItem.DialogEventType.CardInfoUpdate:
                    IList<CardThumbnail> listCards = CardGradeupDM.GetGradeupConsumedCards(this.baseUserCardId);
                    CardThumbnail card2 = listCards.FirstOrDefault((CardThumbnail x) => x.UserCardId == card.UserCardId);
                    selectableAdaptor.UpdateValueObject(CardThumbnailObject.Generate(card2, CardThumbnailPattern.Default));
                    if (selectableAdaptor.SelectedMark && card2.IsLocked)
                    {
                        this.selectableList.ToggleSelected(selectableAdaptor, this.IsMaxSelect);
                        this.cardListExecuteButton.Clickable = this.selectableList.GetSelectedCount() > 0;
                        UpdateCardPreview();
                    }

                    break;
            }
        }

        private bool GrayOutRule(IAdaptor adaptor)
        {
            SelectableAdaptor<CardThumbnailObject> selectableAdaptor = adaptor as SelectableAdaptor<CardThumbnailObject>;
            CardThumbnail cardThumbnail = selectableAdaptor.ValueObject.Data as CardThumbnail;
            return cardThumbnail.InDeck || cardThumbnail.IsLocked || !selectableAdaptor.Selectable;
        }

        #endregion

        #region cardPreview

        private void UpdateCardPreview()
        {
            // The preview is computed from the user card ids of the currently selected cells.
            List<int> selectedCardIds = selectableList.GetSelectedAdaptors().Select((ISelectableAdaptor x) => ((x as SelectableAdaptor<CardThumbnailObject>).ValueObject.Data as CardThumbnail).UserCardId).ToList();
            CardGradeupDM.GradeupPreview gradeupPreview = CardGradeupDM.PreviewGradeupCard(baseUserCardId, selectedCardIds);
            gradeupStar.Setup(gradeupPreview.MaxGrade, gradeupPreview.GradeBefore, gradeupPreview.GradeAfter);
            maxLevel.text = gradeupPreview.MaxLevel.ToString();
            // Max level turns dark red only when the selection would change the grade, for example
            // grade 2 before and 3 after.
            maxLevel.color = ((gradeupPreview.GradeBefore != gradeupPreview.GradeAfter) ? ColorType.E_DARK_RED : ColorType.DEFAULT).GetColor();
            itemElement.ApplyItem(gradeupPreview.AcquiredItem, null, false, false, false);
            int maxConsumedCard = CardGradeupDM.GetMaxConsumedCard();
            int selectedCount = selectableList.GetSelectedCount();
            // Each number is padded to width 2, so 3 selected of 10 reads " 3/10".
            selectedGradeupObjectText.text = string.Format("{0,2}/{1,2}", selectedCount, maxConsumedCard);
        }

        private void OpenGradeupConfirmDialog()
        {
            // The selected ids are captured now, so the callback uses the selection as it was when
            // the dialog opened.
            List<ICardThumbnail> list = selectableList.GetSelectedAdaptors().Select((ISelectableAdaptor x) => (x as SelectableAdaptor<CardThumbnailObject>).ValueObject.Data).ToList<ICardThumbnail>();
            List<int> selectedCardIds = list.Select((ICardThumbnail x) => (x as CardThumbnail).UserCardId).ToList();
            IMemory parameter = GradeupConfirmDialogItem.CreateParameter(baseUserCardId, list);
            CommonDialog.Open(AssetPath.GradeupConfirmDialogItemPath, parameter, delegate (CommonDialog.ButtonType t, IMemory p)
            {
                GradeupConfirmDialogCallback(t, p, selectedCardIds);
            });
        }

        private void GradeupConfirmDialogCallback(CommonDialog.ButtonType type, IMemory parameter, IList<int> selectedCardIds)
        {
            if (type == CommonDialog.ButtonType.Yes)
            {
                // A base card already at max grade skips the animation and goes straight to
                // FinishGradeupEffect.
                if (CardGradeupDM.IsMaxGrade(this.baseUserCardId))
                {
                    CardGradeupDM.MakeGradeup(baseUserCardId, selectedCardIds, FinishGradeupEffect);
                }
                else
                {
                    CardGradeupDM.MakeGradeup(baseUserCardId, selectedCardIds, PlayGradeupAnimation);
                }
            }
        }

        private void PlayGradeupAnimation(RewardEffectDM.RewardEffectInfo info, string effectTrigger, SoundCueInfo gradeupVoice)
        {
            IMemory parameter = GradeupEffect.CreateParameter(baseCard.gameObject, effectTrigger, gradeupVoice);
            // FinishGradeupEffect runs from the effect dialog's completion callback, after the
            // animation ends.
            UISimpleEffectDialog.SuspendOrOpen<GradeupEffect>(parameter, delegate
            {
                FinishGradeupEffect(info);
            });
        }

        private void FinishGradeupEffect(RewardEffectDM.RewardEffectInfo info)
        {
            // Reloading clears the selection and disables the button; the preview then shows the
            // base card's new state.
            ReloadCardList();
            UpdateCardPreview();
            RewardDialog.Open(info);
        }

        private bool IsMaxSelect()
        {
            // Returns CardGradeupDM.IsMaxGrade for the base card combined with the currently
            // selected cards.
            List<int> selectedCardIds = selectableList.GetSelectedAdaptors().Select((ISelectableAdaptor x) => ((x as SelectableAdaptor<CardThumbnailObject>).ValueObject.Data as CardThumbnail).UserCardId).ToList();
            return CardGradeupDM.IsMaxGrade(this.baseUserCardId, selectedCardIds);
        }
        #endregion
    }
}
