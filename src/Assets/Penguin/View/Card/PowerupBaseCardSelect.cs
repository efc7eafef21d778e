/*
 * Shows the cards that can serve as the base of a power-up and hands the tapped one to the
 * PowerupCardSelect sub-scene through the bound EntryPoint. LoadDM fetches the campaign list and
 * completes only once the badge has been set up with it; OnLoad then starts the badge animation.
 * OnLoad also restores this scene's saved filter query and binds one cell per card, and closing
 * the filter dialog reloads and saves the new query. Cards failing CanLevelUpOrSkillUp are greyed,
 * and tapping them only plays the cannot-select sound, while a long press opens the card detail.
 * BindEntryPoint must be called before a tap or long press, since both use entryPoint.
 */
using Jigbox;
using Jigbox.Delegatable;
using Penguin.Loader;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Card;
using Penguin.View.Common.Effect;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Scroll;
using Penguin.View.Title;
using Penguin.Extends;
using System.Linq;
using UnityEngine;
using Penguin.AsyncRunner;
using CardThumbnail = Penguin.DM.CardThumbnail;

namespace Penguin.View.Card
{
	/// <summary>
    /// 強化対象カード選択
    /// </summary>
    public class PowerupBaseCardSelect : SubSceneBase
    {
        /// <summary>
        /// カード選択共通コンテンツ
        /// </summary>
        [SerializeField]
        private GameObject commonListNode;

        /// <summary>
        /// カードのタイルリスト
        /// </summary>
        [SerializeField]
        private PenguinTileList tileList;

        /// <summary>
        /// カードの絞り込み　並び替えコントロールボタン
        /// </summary>
        [SerializeField]
        private CardListControlButton cardListControlButton;

        /// <summary>
        /// メッセージテキスト
        /// </summary>
        [SerializeField]
        private LocalizedText messageText;

        /// <summary>
        /// 強化キャンペーンバッジ
        /// </summary>
        [SerializeField]
        private PowerupCampaignBadge campaignBadge;

		/// <summary>
        /// 親
        /// </summary>
        private EntryPoint entryPoint;

        /// <summary>
        /// 背景UIを表示するときのTransition情報のAssetPath
        /// </summary>
        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }

        /// <summary>
        /// 親を登録する
        /// </summary>
        /// <param name="entryPoint">親</param>
        public void BindEntryPoint(EntryPoint entryPoint)
        {
            this.entryPoint = entryPoint;
        }

        /// <summary>
        /// アセットロード
        /// </summary>
        /// <returns>IAsyncOperation</returns>
        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(
                AssetPath.CardThumbnailPath,
                (prefab) =>
                {
                    // Every card cell built when ReloadCardList binds adaptors comes from this
                    // prefab.
                    this.tileList.CellPrefab = prefab;
                });
        }

        public override ICompleter LoadDM()
        {
            return new Completer((complete) =>
            {
                // complete() runs inside the fetch callback, so loading does not finish until the
                // campaign list has arrived and the badge has been set up with it.
                CardLevelupDM.FetchCardLevelUpCampaignList((campaignList) =>
                {
                    this.campaignBadge.Setup(campaignList);
                    complete();
                });
            });
        }

        /// <summary>
        /// 準備終了時に呼ばれる
        /// </summary>
        public override void OnLoad()
        {
            this.commonListNode.SetActive(true);
            this.messageText.gameObject.SetActive(false);

            FilterSorterQuery savedQuery = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.BaseCardPowerUp);

            // Both callbacks of the control button go to the same handler, so any close of the
            // filter dialog reloads the list and saves the query.
            this.cardListControlButton.Initialize(FilterSorterScene.BaseCardPowerUp, savedQuery, this.OnCloseCardFilterDialog, this.OnCloseCardFilterDialog);
            this.ReloadCardList(savedQuery);

            // The badge content was set in LoadDM; here only its animation starts.
            this.campaignBadge.StartAnimation();
        }

        /// <summary>
        /// 終了時に呼ばれる
        /// </summary>
        public override void OnUnload()
        {
            this.commonListNode.SetActive(false);
            this.messageText.gameObject.SetActive(false);
            // Clearing the cells leaves the next OnLoad to rebuild them from the saved query.
            this.tileList.ClearAllCells();
        }

        /// <summary>
        /// カードリストをリロードする
        /// </summary>
        private void ReloadCardList(FilterSorterQuery cardQuery)
        {
            var cards = CardLevelupDM.GetLevelupBaseCardCards(cardQuery);
            var adaptors = cards.Select(x => CardThumbnailObject.Generate(x, CardThumbnailPattern.Default)).ToList();
            // These are plain cell adaptors with no selection state: a tap navigates at once and a
            // long press opens the detail.
            var cardAdaptors = CellAdaptor<CardThumbnailObject>.CreateAdaptorList(adaptors, this.OnClickCard, null, this.OnLongPressCard, this.GrayOutRule);
            this.tileList.BindAdaptors(cardAdaptors);
            // The empty message appears only when no card matches the query.
            this.messageText.gameObject.SetActive(adaptors.Count == 0);
        }

        /// <summary>
        /// ソート済みのカードリストを格納し、ファイルに保存する
        /// </summary>
        /// <param name="cardQuery">CardQuery</param>
        private void OnCloseCardFilterDialog(FilterSorterQuery cardQuery)
        {
            this.ReloadCardList(cardQuery);
            FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.BaseCardPowerUp, cardQuery);
        }

        /// <summary>
        /// カードが押されたときの処理
        /// </summary>
        /// <param name="adaptor">adaptor</param>
        private void OnClickCard(IAdaptor adaptor)
        {
            var castedAdaptor = (CellAdaptor<CardThumbnailObject>)adaptor;
            var thumbnail = castedAdaptor.ValueObject;
            var card = (CardThumbnail)thumbnail.Data;

            // カードレべルアップの対象カードであるかどうか
            if (!CardLevelupDM.CanLevelUpOrSkillUp(card.UserCardId))
            {
                // This is the same check GrayOutRule uses, so a greyed card only plays this sound
                // and the screen stays as it is.
                Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardCannotSelect));
                return;
            }

            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
			// Only the user card id is carried to the next sub-scene.
			var parameter = PowerupCardSelect.CreateSubSceneParameter(card.UserCardId);
            this.entryPoint.LoadSubScene(SubSceneInfo.PowerupCardSelect, parameter, true);
        }

        /// <summary>
        /// カードが長押しされたときの処理
        /// </summary>
        /// <param name="adaptor">adaptor</param>
        private void OnLongPressCard(IAdaptor adaptor)
        {
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
            // A long press is not checked against the grey-out rule, so greyed cards can still be
            // inspected.
            this.entryPoint.OpenCardDetail(adaptor);
        }

        /// <summary>
        /// グレーアウトかどうかを返す
        /// </summary>
        /// <param name="adaptor">アイドルまたはいずれでもないカードのアダプタ</param>
        /// <returns>グレーアウトかのフラグ</returns>
        private bool GrayOutRule(IAdaptor adaptor)
        {
            // A card is greyed exactly when the tap handler would refuse it, so what is drawn
            // matches how taps behave.
            var castedAdaptor = (CellAdaptor<CardThumbnailObject>)adaptor;
            var card = (CardThumbnail)castedAdaptor.ValueObject.Data;

            // カードレベルアップの対象カードであるかどうか
            return !CardLevelupDM.CanLevelUpOrSkillUp(card.UserCardId);
        }
    }
}
