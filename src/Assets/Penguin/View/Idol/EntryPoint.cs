/*
 * Entry point of the idol scene, holding the selected idol (CurrentIdol), the shown background
 * image and the shared Live2D view. OnAwake binds itself into every sub-scene and into Live2D,
 * which then call back through it. Sub-scenes call SetSceneTitle, UpdateCurrentIdol,
 * ChangeBackgroundImage and the Live2D helpers. OnLoadSubScene toggles Live2D, still-viewer mode
 * and the user status panel for each sub-scene. A suit change fades out the Live2D image, saves
 * the suit, loads the new model and only then updates CurrentIdol and fades back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DM = Penguin.DM;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.View.Common.Effect;
using Penguin.View.Common.Card;
using Penguin.View.Common;
using Penguin.View.Common.Menu;
using UnityEngine;
using Jackpot;
using Penguin.View;
using Penguin.Extends;
using Penguin.Event;
using Penguin.Loader;
using Penguin.DM.Dbapi;
using UnityEngine.UI;

namespace Penguin.View.Idol
{
	public class EntryPoint : EntryPointBase, ILive2DEntryPoint
	{
		/// <summary>
		/// 選択したアイドルを保持しておくためのキー
		/// </summary>
		public readonly static string IdolKey = "PrevSelectIdolKey";

		/// <summary>
		/// Created in OnAwake; each raised bool is copied into sceneParts.FullScreenMode.
		/// </summary>
		public Jackpot.EventDispatcher<SingleEventArgs<bool>> FullScreenModeEvent { get; set; }

		[SerializeField]
		SceneParts sceneParts;

		/// <summary>
		/// アイドル選択
		/// </summary>
		[SerializeField]
		IdolSelect select;

		/// <summary>
		/// アイドル トップ
		/// </summary>
		[SerializeField]
		IdolTop info;

		/// <summary>
		/// アイドル静止画
		/// </summary>
		[SerializeField]
		IdolStill still;

		/// <summary>
		/// アイドルスーツ
		/// </summary>
		[SerializeField]
		IdolSuit suit;

		/// <summary>
		/// アイドルハートリンク
		/// </summary>
		[SerializeField]
		HeartLink heartLink;

		/// <summary>
		/// ストレージのスチル鑑賞
		/// </summary>
		[SerializeField]
		StillViewer stillViewer;

		/// <summary>
		/// アイドル背景切り替え
		/// </summary>
		[SerializeField]
		BackgroundChange idolBackground;

		/// <summary>
		/// ライブ2D用イメージ
		/// </summary>
		[SerializeField]
		RawImage live2dImage;

		/// <summary>
		/// Live2Dオブジェクト
		/// </summary>
		[SerializeField]
		Live2D live2D;

		/// <summary>
		/// ユーザー情報
		/// </summary>
		[SerializeField]
		GameObject userStatus;

		protected override DM.SoundCueInfo SceneBgm
		{
			get
			{
				return Penguin.DM.SoundDM.GetCueInfo(DM.HomeDM.GetHomeBgm());
			}
		}

		public Penguin.DM.Idol CurrentIdol { get; private set; }

		public Live2D Live2D { get { return live2D; } }

		/// <summary>
		/// True only when a Live2D object is assigned and active in the hierarchy.
		/// </summary>
		public bool IsLive2DActive { get { return live2D != null && live2D.gameObject.activeInHierarchy; } }

		public bool IsTutorialGuideWait { get { return false; } }

		public void SetSceneTitle(string title, string detail)
		{
			sceneParts.SetSceneTitle(title, detail);
		}

		/// <summary>
		/// 現在選択しているアイドルを更新
		/// </summary>
		/// <param name="idol">Idol.</param>
		public void UpdateCurrentIdol(DM.Idol idol)
		{
			CurrentIdol = idol;
		}

		/// <summary>
		/// シーンに表示しているアイドル背景を変更
		/// </summary>
		public void ChangeBackgroundImage(Texture2D image)
		{
			GetBGController().SetImage(image);
			// BackgroundImage is kept in step with the controller; BackgroundChange.FadeStart
			// reads it as the outgoing image, and null is passed when switching to the system
			// background.
			BackgroundImage = image;
		}

		/// <summary>
		/// スーツの変更
		/// </summary>
		public void SuitChange(int cardId, Action success)
		{
			// Selecting the card already worn does nothing, and success is then never invoked.
			if (CurrentIdol.SelectedCardId != cardId)
			{
				StartCoroutine(SuitChangeCoroutine(cardId, success));
			}
		}

		/// <summary>
		/// Live2Dの表示非表示
		/// </summary>
		/// <param name="active">表示／非表示</param>
		public void SetLive2DActive(bool active)
		{
			if (live2D == null) { return; }
			// Returns early when the state already matches, so the motion isn't reset and voice
			// isn't stopped again.
			if (active == IsLive2DActive){ return; }
			live2D.gameObject.SetActive(active);
			if (active)
			{
				live2D.ResetMotion();
			}
			else
			{
				// Hiding the model also stops any voice still playing.
				Sound.Instance.Stop(Penguin.DM.Dbapi.SoundCategory.Vox);
			}
		}

		/// <summary>
		/// Live2Dのモーションを先頭に戻す
		/// </summary>
		public void ResetLive2DMotion()
		{
			if (live2D == null) { return; }
			live2D.ResetMotion();
		}

		/// <summary>
		/// Live2Dのポジションを戻す
		/// </summary>
		public void ResetLive2DPosition()
		{
			if (live2D == null) { return; }
			live2D.ResetStandingPosition();
		}



		/// <summary>
		/// アイドル背景の読み込み
		/// </summary>
		/// <returns>The background assets.</returns>
		public IAsyncOperation LoadBackgroundAssets()
		{
			var theme = DM.IdolTopDM.GetBackgroundImageAssetTheme(CurrentIdol.IdolId);
			// The loaded texture goes straight to ChangeBackgroundImage, without a fade.
			return GetBGController().LoadBackground(theme, ChangeBackgroundImage);
		}

		/// <summary>
		/// live2dアセットの読み込み
		/// </summary>
		/// <returns>The live2 d assets.</returns>
		public IAsyncOperation LoadLive2DAssets()
		{
			// Loads the model for the suit card of CurrentIdol, so an idol must already be
			// selected.
			return Live2D.LoadAsset(CurrentIdol.SelectedCardId);
		}

		/// <see cref="EntryPointBase#OnAwake()"/>
		protected override void OnAwake()
		{
			FullScreenModeEvent = new Jackpot.EventDispatcher<SingleEventArgs<bool>>();
			FullScreenModeEvent.AddHandler((sender, obj) => sceneParts.FullScreenMode = obj.Value);

			sceneParts.BindEntryPoint(this);
			select.BindEntryPoint(this);
			info.BindEntryPoint(this);
			still.BindEntryPoint(this);
			suit.BindEntryPoint(this);
			heartLink.BindEntryPoint(this);
			stillViewer.BindEntryPoint(this);
			live2D.BindEntryPoint(this);
			idolBackground.BindEntryPoint(this);
		}

		protected override PackageManager.DownloadPackageOperation DownloadAssets()
		{
			// With no favorite idol no package is downloaded and null is returned; otherwise the
			// voice package for that idol's id and love level is downloaded.
			SelmeVel.Structure.UserIdol favorite = Penguin.DM.DownloadDM.FavoriteIdol;
			if (favorite == null)
			{
				return null;
			}
			return PackageDownload.StartDownloadingLoveLevelStageVoicePackage(favorite.IdolId, favorite.LoveLevel);
		}

		protected override void OnLoadSubScene(SubScene subScene)
		{
			sceneParts.StillViewerMode = (subScene.Info == SubSceneInfo.IdolStillViewer);
			// These four sub-scenes show Live2D; every other one hides it and resets motion and
			// position, so the next show starts from the beginning.
			if (subScene.Info == SubSceneInfo.IdolTop ||
				subScene.Info == SubSceneInfo.IdolSuit ||
				subScene.Info == SubSceneInfo.IdolLove ||
				subScene.Info == SubSceneInfo.HeartLink)
			{
				live2D.gameObject.SetActive(true);
			}
			else
			{
				live2D.gameObject.SetActive(false);
				ResetLive2DMotion();
				ResetLive2DPosition();
			}
			// The user status panel is shown only on the idol select sub-scene.
			userStatus.SetActive(subScene.Info == SubSceneInfo.IdolSelect);
		}

		private void Start()
		{
			// The RawImage displays what Live2D renders into its render texture.
			live2dImage.texture = live2D.RenderTexture;
		}

		/// <summary>
		/// スーツ切り替え
		/// </summary>
		/// <returns>The change coroutine.</returns>
		/// <param name="cardId">Card identifier.</param>
		private IEnumerator SuitChangeCoroutine(int cardId, Action success)
		{
			// The guarded loading screen stays up across the fade, the save call and the model
			// load, and is hidden only in the innermost callback.
			Loading.Show(Loading.LoadingType.GuardedText);
			// フェードアウト
			var transition = live2dImage.GetComponent<UITransitionBase>();
			transition.FadeOut();
			// Waits frame by frame for the fade-out so the model is swapped while hidden.
			while (!transition.IsDone) { yield return null; }

			// スーツ切り替え通信
			DM.IdolSuitDM.SaveIdolSuit(CurrentIdol.IdolId, cardId, (idol) =>
			{
				live2D.LoadAsset(cardId, () =>
				  {
					  // CurrentIdol is replaced with the idol returned by the save, and only after
					  // the new model has loaded.
					  UpdateCurrentIdol(idol);
					  Loading.Hide(Loading.LoadingType.GuardedText);
					  // フェードイン
					  transition.FadeIn();
					  success.NullSafeInvoke();
				  });
			});
		}
	}
}
