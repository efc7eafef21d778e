/*
 * Drives the card scene: the sub-views, the Live2D character, the title bar and the menus. OnAwake
 * hides the shared list and select nodes, wires the back button and binds every sub-view and the
 * Live2D view to this entry point. DownloadAssets fetches a voice package for the favorite idol,
 * and LoadAssets combines the background and Live2D loads into one operation. Each sub-scene load
 * then sets the title, the Live2D visibility and whether the global menu and user status show.
 * Card cells open a detail dialog, and its close result either loads a power-up or grade-up
 * sub-scene, opens the content board, or refreshes that cell.
 */
using UnityEngine;
using Jackpot;
using System.Linq;

using System.Collections.Generic;
using Penguin.View.Common.Card;
using SelmeVel.Structure;
using Jigbox.Components;
using Penguin.View.Common;
using Penguin.View.Common.Button;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.Loader;
using Penguin.DM;
using Penguin.DM.Dbapi;
using System;

namespace Penguin.View.Card
{
	public class EntryPoint : EntryPointBase, ILive2DEntryPoint
	{
		[SerializeField]
		CardTop cardTop = null;

		[SerializeField]
		DeckEdit deckEdit = null;

		[SerializeField]
		DeckCardSelect deckCardSelect = null;

		[SerializeField]
		PowerupBaseCardSelect powerupBaseCardSelect = null;
		[SerializeField]
		PowerupCardSelect powerupCardSelect = null;

		[SerializeField]
		GradeupBaseCardSelect gradeupBaseCardSelect = null;
		[SerializeField]
		GradeupCardSelect gradeupCardSelect = null;

		[SerializeField]
		CardList cardList = null;

		[SerializeField]
		ContentBoardSelect contentBoardSelect = null;

		[SerializeField]
		Live2D live2DView = null;

		[SerializeField]
		BackButton backButton = null;

		[SerializeField]
		SceneTitle title = null;

		/// <summary>
		/// Hidden in OnAwake; nothing in this class turns either node back on.
		/// </summary>
		[SerializeField]
		GameObject cardListCommonNode = null;
		[SerializeField]
		GameObject cardSelectCommonNode = null;

		/// <summary>
		/// Visibility of this and userStatus is recomputed on every sub-scene load in
		/// OnLoadSubScene.
		/// </summary>
		[SerializeField]
		GameObject globalMenu = null;
		[SerializeField]
		GameObject userStatus = null;

		/// <summary>
		/// Created in OnAwake with a change policy that treats every pair of values as changed.
		/// </summary>
		public BindableObject<VoiceMotion> VoiceMotion;

		public Live2D Live2DView { get { return live2DView; } }
		/// <summary>
		/// Uses activeInHierarchy, so an inactive parent also makes this false even when the Live2D
		/// object itself is active.
		/// </summary>
		public bool IsLive2DActive { get { return live2DView != null && live2DView.gameObject.activeInHierarchy; } }

		public bool IsTutorialGuideWait { get { return false; } }

		protected override SoundCueInfo SceneBgm
		{
			get
			{
				// The card scene plays the same cue as the home screen's configured BGM.
				return SoundDM.GetCueInfo(HomeDM.GetHomeBgm());
			}
		}

		public Camera GetUICamera()
		{
			// Requires the title's parent to carry a Canvas, whose world camera is the UI camera.
			return this.title.transform.parent.GetComponent<Canvas>().worldCamera;
		}

		public void OpenCardDetail(IAdaptor adaptor)
		{
			// The cell is kept and handed to the close callback, so a CardInfoUpdate result
			// refreshes exactly the cell that opened the dialog.
			CellAdaptor<CardThumbnailObject> cell = adaptor as CellAdaptor<CardThumbnailObject>;
			DM.CardThumbnail thumbnail = cell.ValueObject.Data as DM.CardThumbnail;

			FullScreenDialog.Open(AssetPath.CardDetailDialogItemPath, CardDetailDialogItem.CreateUserCardDetailParameter(thumbnail.UserCardId), parameter =>
			{
				OnCloseCardDetailDialog(cell, parameter);
			});
		}

		/// <summary>
		/// Live2Dを再生状態を停止可能
		/// </summary>
		public void SetLive2DActive(bool active)
		{
			if (live2DView == null)
			{
				return;
			}

			// Returning early when the state already matches avoids resetting the motion or
			// stopping voices a second time.
			if (active == IsLive2DActive)
			{
				return;
			}

			live2DView.gameObject.SetActive(active);

			if (active)
			{
				//表示の場合Idleを再生する
				live2DView.ResetMotion();
			}
			else
			{
				//非表示の場合Live2dのボイスは停止する
				Sound.Instance.Stop(SoundCategory.Vox);
			}
		}

		/// <summary>
		/// Live2D再生状態を停止中はIdleへ再開
		/// </summary>
		public void ResetLive2DMotion()
		{
			if (live2DView == null)
			{
				return;
			}

			live2DView.ResetMotion();
		}

		public void ResetLive2DPosition()
		{
			if (live2DView == null)
			{
				return;
			}

			live2DView.ResetStandingPosition();
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			//ボイスモーション
			VoiceMotion = new BindableObject<VoiceMotion>();
			// With a policy that always returns true, setting the same motion again still counts
			// as a change.
			VoiceMotion.SetChangesPolicy((x, y) => { return true; });

			cardListCommonNode.SetActive(false);
			cardSelectCommonNode.SetActive(false);

			// Pressing the back button takes the same path as the escape handler.
			backButton.SetClickEvent(OnEscapeEvent);

			// Every sub-view receives this entry point, so it can call back into it, for example
			// to open card details or control Live2D.
			cardTop.BindEntryPoint(this);
			deckEdit.BindEntryPoint(this);
			deckCardSelect.BindEntryPoint(this);
			powerupBaseCardSelect.BindEntryPoint(this);
			powerupCardSelect.BindEntryPoint(this);
			gradeupBaseCardSelect.BindEntryPoint(this);
			gradeupCardSelect.BindEntryPoint(this);
			cardList.BindEntryPoint(this);
			contentBoardSelect.BindEntryPoint(this);
			live2DView.BindEntryPoint(this);
		}

		protected override Loader.PackageManager.DownloadPackageOperation DownloadAssets()
		{
			var license = DownloadDM.FavoriteIdol;
			// With no favorite idol, null is returned in place of a download operation.
			if (license == null)
			{
				return null;
			}

			// The package is picked by the idol's id together with its love level.
			return PackageDownload.StartDownloadingLoveLevelStageVoicePackage(license.IdolId, license.LoveLevel);
		}

		protected override IAsyncOperation LoadAssets()
		{
			List<IAsyncOperation> operationList = new List<IAsyncOperation>();

			var background = CardTopDM.GetBackgroundImageAssetTheme();
			// The loaded texture is stored in BackgroundImage when the load completes.
			operationList.Add(GetBGController().LoadBackground(background, tex => BackgroundImage = tex));
			operationList.Add(live2DView.LoadAsset());

			return new MixedAsyncOperation(operationList.ToArray());
		}

		protected override void OnLoadSubScene(SubScene subScene)
		{
			// Live2D is shown only on CardTop; it is toggled directly here, so unlike
			// SetLive2DActive no motion reset or voice stop happens.
			var isLive2DSubScene = subScene.Info == SubSceneInfo.CardTop;

			SetupTitle(subScene);

			live2DView.gameObject.SetActive(isLive2DSubScene);

			// The global menu is hidden on the five select and list sub-scenes and shown on all
			// others, such as CardTop or DeckEdit.
			globalMenu.SetActive
				(
					subScene.Info != SubSceneInfo.DeckCardSelect &&
					subScene.Info != SubSceneInfo.PowerupBaseCardSelect &&
					subScene.Info != SubSceneInfo.GradeupBaseCardSelect &&
					subScene.Info != SubSceneInfo.ContentBoardSelect &&
					subScene.Info != SubSceneInfo.CardList
				);

			// User status appears only on CardTop, DeckEdit and DeckCardSelect.
			userStatus.SetActive
				(
					subScene.Info == SubSceneInfo.CardTop ||
					subScene.Info == SubSceneInfo.DeckEdit ||
					subScene.Info == SubSceneInfo.DeckCardSelect
				);
		}

		void SetupTitle(SubScene subScene)
		{
			// Sub-scenes without a branch below keep these empty values, so the title is still
			// shown but set with an empty title and an empty message.
			string titleText = string.Empty;
			string message = string.Empty;

			title.gameObject.SetActive(true);

			if (subScene.Info == SubSceneInfo.CardTop)
			{
				titleText = CardTopDM.GetCardTopTitle();
				message = CardTopDM.GetCardTopMessage();
			}
			else if (subScene.Info == SubSceneInfo.CardList)
			{
				titleText = CardTopDM.GetCardDetailTitle();
				message = CardTopDM.GetCardDetailMessage();
			}
			else if (subScene.Info == SubSceneInfo.PowerupBaseCardSelect)
			{
				titleText = CardTopDM.GetCardLessonBaseTitle();
				message = CardTopDM.GetCardLessonBaseMessage();
			}
			else if (subScene.Info == SubSceneInfo.PowerupCardSelect)
			{
				titleText = CardTopDM.GetCardLessonTitle();
				message = CardTopDM.GetCardLessonMessage();
			}
			else if (subScene.Info == SubSceneInfo.GradeupBaseCardSelect)
			{
				titleText = CardTopDM.GetCardSpecialLessonBaseTitle();
				message = CardTopDM.GetCardSpecialLessonBaseMessage();
			}
			else if (subScene.Info == SubSceneInfo.GradeupCardSelect)
			{
				titleText = CardTopDM.GetCardSpecialLessonTitle();
				message = CardTopDM.GetCardSpecialLessonMessage();
			}
			else if (subScene.Info == SubSceneInfo.MedalExchange)
			{
				titleText = CardTopDM.GetCardMedalTitle();
				message = CardTopDM.GetCardMedalMessage();
			}
			else if (subScene.Info == SubSceneInfo.DeckEdit)
			{
				titleText = CardTopDM.GetCardDeckEditTitle();
				message = CardTopDM.GetCardDeckEditMessage();
			}
			else if (subScene.Info == SubSceneInfo.DeckCardSelect)
			{
				titleText = CardTopDM.GetCardDeckSelectTitle();
				message = CardTopDM.GetCardDeckSelectMessage();
			}
			else if (subScene.Info == SubSceneInfo.ContentBoardSelect)
			{
				titleText = CardTopDM.GetContentboardTitle();
				message = CardTopDM.GetContentboardMessage();
			}

			title.SetTitle(titleText, message);
		}

		void OnCloseCardDetailDialog(CellAdaptor<CardThumbnailObject> cellAdaptor, IMemory parameter)
		{
			// A null parameter means the dialog closed with no event, so nothing changes.
			if (parameter == null)
			{
				return;
			}

			var card = cellAdaptor.ValueObject.Data as DM.CardThumbnail;

			switch (CardDetailDialogItem.GetDialogEventTypeFromParameter(parameter))
			{
				case CardDetailDialogItem.DialogEventType.GradeUp:
					LoadSubScene(new SubScene(SubSceneInfo.GradeupCardSelect, GradeupCardSelect.CreateSubSceneParameter(card.UserCardId)), true);
					break;

				case CardDetailDialogItem.DialogEventType.LevelUp:
					LoadSubScene(new SubScene(SubSceneInfo.PowerupCardSelect, PowerupCardSelect.CreateSubSceneParameter(card.UserCardId)), true);
					break;

				case CardDetailDialogItem.DialogEventType.UnlockContent:
					// The content board is keyed by the card's CardId, not by the UserCardId that
					// the other branches use.
					var param = new Memory();
					param.Set(ContentBoardDialogItem.CardIdParamKey, card.CardId);
					FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, param);
					break;

				case CardDetailDialogItem.DialogEventType.CardInfoUpdate:
					// The list is queried again with the card list's current filter and sort. If
					// the card is no longer in the results, a thumbnail built from just its user
					// card id is used, so the cell is always replaced in place.
					var query = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.CardList);
					var cards = CardListDM.GetCardListCards(query);
					var item = cards.FirstOrDefault(x => x.UserCardId == card.UserCardId) ?? new DM.CardThumbnail(card.UserCardId);
					cellAdaptor.UpdateValueObject(CardThumbnailObject.Generate(item, CardThumbnailPattern.Default));
					break;
			}
		}
	}
}
