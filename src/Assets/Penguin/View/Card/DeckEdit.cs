using System.Collections.Generic;
using UnityEngine;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Card
{
	/// <summary>
	/// デッキ編集 (デッキの切り替え・カードの入れ替え・名前変更・メインデッキ設定・おすすめ編成)
	/// </summary>
	public class DeckEdit : SubSceneBase
	{
		[SerializeField]
		Transform deckContainer = null;

		[SerializeField]
		LocalizedText deckNameText = null;

		[SerializeField]
		SimpleButton prevDeckButton = null;

		[SerializeField]
		SimpleButton nextDeckButton = null;

		[SerializeField]
		SimpleButton deckNameChangeButton = null;

		[SerializeField]
		SimpleButton mainDeckButton = null;

		[SerializeField]
		SimpleButton recommendButton = null;

		EntryPoint entryPoint;

		GameObject deckGroupPrefab;

		DeckGroup deckGroup;

		IList<Deck> decks;

		int deckIndex = -1;

		public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

		public void BindEntryPoint(EntryPoint entryPoint)
		{
			this.entryPoint = entryPoint;
			this.prevDeckButton.AddEvent(InputEventType.OnClick, () => this.ShowDeck(this.deckIndex - 1));
			this.nextDeckButton.AddEvent(InputEventType.OnClick, () => this.ShowDeck(this.deckIndex + 1));
			this.deckNameChangeButton.AddEvent(InputEventType.OnClick, this.OnClickDeckNameChangeButton);
			this.mainDeckButton.AddEvent(InputEventType.OnClick, this.OnClickMainDeckButton);
			this.recommendButton.AddEvent(InputEventType.OnClick, () => RecommandDialogItem.OpenDialog(this.deckIndex, deck => this.Reload()));
		}

		public override IAsyncOperation LoadAssets()
		{
			return AssetLoader.LoadAsync<GameObject>(AssetPath.DeckGroupPath, prefab =>
			{
				this.deckGroupPrefab = prefab;
			});
		}

		public override void OnLoad()
		{
			this.deckGroup = Instantiate(this.deckGroupPrefab).GetComponent<DeckGroup>();
			this.deckGroup.transform.SetParent(this.deckContainer, false);
			this.Reload();
		}

		public override void OnUnload()
		{
			if (this.deckGroup != null)
			{
				Destroy(this.deckGroup.gameObject);
				this.deckGroup = null;
			}
		}

		void Reload()
		{
			this.decks = DeckCardDM.GetDecks();
			if (this.deckIndex < 0)
			{
				var mainDeckId = DeckCardDM.GetMainDeckId();
				this.deckIndex = 0;
				for (int i = 0; i < this.decks.Count; i++)
				{
					if (this.decks[i].UserDeckId == mainDeckId)
					{
						this.deckIndex = i;
					}
				}
			}
			this.ShowDeck(this.deckIndex);
		}

		void ShowDeck(int index)
		{
			this.deckIndex = (index + this.decks.Count) % this.decks.Count;
			var deck = this.decks[this.deckIndex];
			this.deckGroup.ApplyCards(deck, this.OnClickCard, this.OnLongPressCard);
			this.deckNameText.text = deck.Name;
			this.mainDeckButton.Clickable = !DeckCardDM.IsMainDeck(deck);
		}

		void OnClickCard(DeckGroup group, DeckCard card)
		{
			Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
			var param = new Memory();
			param.Set(DeckCardSelect.DeckCardKey, card);
			this.entryPoint.LoadSubScene(SubSceneInfo.DeckCardSelect, param, true);
		}

		void OnLongPressCard(DeckGroup group, DeckCard card)
		{
			if (card.CardThumbnail == null)
			{
				return;
			}
			FullScreenDialog.Open(AssetPath.CardDetailDialogItemPath, CardDetailDialogItem.CreateUserCardDetailParameter(card.CardThumbnail.UserCardId), parameter => this.Reload());
		}

		void OnClickDeckNameChangeButton()
		{
			CommonDialog.Open(AssetPath.DeckNameChangeDialogItem, DeckNameChangeDialogItem.GetDeckIndexParameter(this.decks[this.deckIndex]), (buttonType, parameter) => this.Reload());
		}

		void OnClickMainDeckButton()
		{
			var deck = this.decks[this.deckIndex];
			if (!DeckCardDM.CanSaveMainDeck(deck))
			{
				MessageDialog.Open(DeckCardDM.GetMessageSaveMainDeckDialogTitle(), DeckCardDM.GetMessageSaveMainDeckError());
				return;
			}
			DeckCardDM.SaveMainDeck(deck, () =>
			{
				MessageDialog.Open(DeckCardDM.GetMessageMainDeckSavedDialogTitle(), string.Format(DeckCardDM.GetMessageMainDeckSaved(), deck.Name));
				this.Reload();
			});
		}
	}
}
