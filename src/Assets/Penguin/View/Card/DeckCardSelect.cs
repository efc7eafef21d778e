using System.Linq;
using UnityEngine;
using Jackpot;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common.Card;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using CardThumbnail = Penguin.DM.CardThumbnail;

namespace Penguin.View.Card
{
	/// <summary>
	/// デッキに入れるカードの選択 (デッキ編集・ライブのデッキ選択から来る)
	/// </summary>
	public class DeckCardSelect : SubSceneBase
	{
		/// <summary>
		/// 入れ替える DeckCard のパラメータキー
		/// </summary>
		public static readonly string DeckCardKey = "DeckCardKey";

		[SerializeField]
		GameObject commonListNode = null;

		[SerializeField]
		PenguinTileList tileList = null;

		[SerializeField]
		CardListControlButton cardListControlButton = null;

		EntryPoint entryPoint;

		DeckCard deckCard;

		public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

		public void BindEntryPoint(EntryPoint entryPoint)
		{
			this.entryPoint = entryPoint;
		}

		public override void Setup(object param)
		{
			this.deckCard = ((IMemory)param).Get<DeckCard>(DeckCardKey);
		}

		public override IAsyncOperation LoadAssets()
		{
			return AssetLoader.LoadAsync<GameObject>(AssetPath.CardThumbnailPath, prefab =>
			{
				this.tileList.CellPrefab = prefab;
			});
		}

		public override void OnLoad()
		{
			this.commonListNode.SetActive(true);

			var savedQuery = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.DeckCardSelect);
			this.cardListControlButton.Initialize(FilterSorterScene.DeckCardSelect, savedQuery, this.OnCloseCardFilterDialog, this.OnCloseCardFilterDialog);
			this.ReloadCardList(savedQuery);
		}

		public override void OnUnload()
		{
			this.commonListNode.SetActive(false);
			this.tileList.ClearAllCells();
		}

		void ReloadCardList(FilterSorterQuery query)
		{
			var adaptors = DeckCardDM.GetDeckCards(this.deckCard, query).Select(x => CardThumbnailObject.Generate(x, CardThumbnailPattern.Default)).ToList();
			this.tileList.BindAdaptors(CellAdaptor<CardThumbnailObject>.CreateAdaptorList(adaptors, this.OnClickCard, null, this.OnLongPressCard, null));
		}

		void OnCloseCardFilterDialog(FilterSorterQuery query)
		{
			this.ReloadCardList(query);
			FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.DeckCardSelect, query);
		}

		void OnClickCard(IAdaptor adaptor)
		{
			var card = (CardThumbnail)((CellAdaptor<CardThumbnailObject>)adaptor).ValueObject.Data;
			Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));

			// 今入っているカードを選んだときは外す
			if (this.deckCard.CardThumbnail != null && this.deckCard.CardThumbnail.UserCardId == card.UserCardId)
			{
				if (DeckCardDM.CanReleaseDeckCard(this.deckCard))
				{
					DeckCardDM.SaveDeckCard(this.deckCard, null, this.entryPoint.Back);
				}
				return;
			}

			// 空きスロットには比較するカードがないのでそのまま入れる
			if (this.deckCard.CardThumbnail == null)
			{
				DeckCardDM.SaveDeckCard(this.deckCard, card, this.entryPoint.Back);
				return;
			}

			CommonDialog.Open(AssetPath.SwapDeckCardDialogItemPath, SwapDeckCardDialogItem.GetDialogParameter(this.deckCard, card, null), (buttonType, parameter) =>
			{
				if (buttonType == CommonDialog.ButtonType.Yes)
				{
					this.entryPoint.Back();
				}
			});
		}

		void OnLongPressCard(IAdaptor adaptor)
		{
			this.entryPoint.OpenCardDetail(adaptor);
		}
	}
}
