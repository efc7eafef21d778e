/*
 * Shows the current idol's home backgrounds as a thumbnail grid, marks the one in use and lets the
 * user switch to another. BindEntryPoint must run first, since Setup, OnLoad and the click
 * handlers all go through the entry point. OnLoad builds the adaptor list, and each thumbnail
 * click goes to OnClickThumbnail. That handler ignores the current background, shows a hint for a
 * locked one, or opens a confirm dialog. After a Yes, the update call's callback moves the
 * selected mark, refreshes CurrentIdol and loads the new background. FadeStart then cross-fades to
 * it through the fadeImage overlay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Effect;
using Penguin.View.Common.Scroll;
using UnityEngine;
using HomeBackground = Penguin.DM.HomeBackgroundDM.HomeBackground;
namespace Penguin.View.Idol
{
	public class BackgroundChange : SubSceneBase
	{
		/// <summary>
		/// 背景名
		/// </summary>
		[SerializeField]
		LocalizedText backgroundName;

		/// <summary>
		/// スクロール
		/// </summary>
		[SerializeField]
		PenguinTileList tileView;

		/// <summary>
		/// フェード
		/// </summary>
		[SerializeField]
		FadeImage fadeImage;

		/// <summary>
		/// 背景サイズ参照用RectTransform
		/// </summary>
		[SerializeField]
		RectTransform bgRectTransform;

		/// <summary>
		/// Set by BindEntryPoint; every lifecycle method below dereferences it.
		/// </summary>
		EntryPoint entryPoint;

		/// <summary>
		/// 背景一覧
		/// </summary>
		IList<SelectableAdaptor<HomeBackground>> thumbnailList;

		/// <summary>
		/// 選択中の背景
		/// </summary>
		HomeBackground selectedBackground;

		public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

		public void BindEntryPoint(EntryPoint entryPoint)
		{
			this.entryPoint = entryPoint;
		}

		public override IAsyncOperation LoadAssets()
		{
			// The loaded prefab becomes the tile view's cell prefab, so the cells built when
			// ReloadList binds adaptors are instances of it.
			return AssetLoader.LoadAsync<GameObject>(AssetPath.BackgroundThumbnailPath, (prefab) => { tileView.CellPrefab = prefab; });
		}

		public override void Setup(object param)
		{
			entryPoint.SetSceneTitle(DM.LocaleDM.GetText("idol", "ui_View_Idol_BackgroundChange_1"), DM.LocaleDM.GetText("idol", "ui_View_Idol_BackgroundChange_2"));
			// Kept hidden until FadeStart needs it as a cross-fade overlay.
			fadeImage.gameObject.SetActive(false);
		}

		public override void OnLoad()
		{
			ReloadList();
			// ボイス再生
			Sound.Instance.Play(HomeBackgroundDM.GetSystemVoiceCueInfo(entryPoint.CurrentIdol));
		}

		/// <summary>
		/// リスト再読み込み
		/// </summary>
		private void ReloadList()
		{
			var backgrounds = HomeBackgroundDM.GetHomeBackgroundList(entryPoint.CurrentIdol.IdolId);
			selectedBackground = HomeBackgroundDM.GetHomeBackground(backgrounds, entryPoint.CurrentIdol);
			backgroundName.text = selectedBackground.Name;
			// Each adaptor's click is routed to OnClickThumbnail.
			thumbnailList = SelectableAdaptor<HomeBackground>.CreateAdaptorList(backgrounds, OnClickThumbnail);
			thumbnailList.First((i) => { return i.ValueObject.Id == selectedBackground.Id; }).SetSelectedMark(true);
			// BindAdaptors takes CellAdaptor items, so the SelectableAdaptor list is cast element
			// by element.
			tileView.BindAdaptors(thumbnailList.Cast<CellAdaptor<HomeBackground>>().ToList());
		}

		/// <summary>
		/// 背景のサムネがクリックされた
		/// </summary>
		/// <param name="adaptor">Adaptor.</param>
		private void OnClickThumbnail(IAdaptor adaptor)
		{
			var background = (adaptor as SelectableAdaptor<HomeBackground>).ValueObject;
			// 現在選択している背景なら処理しない
			if (selectedBackground.Id == background.Id) { return; }
			// 背景が未所持ならロック中のメッセージへ
			if (!background.Owned)
			{
				// Locked backgrounds only show their hint; no confirm dialog or update happens.
				MessageDialog.Open(HomeBackgroundDM.BackgroundHintTitle, background.Hint);
				return;
			}
			// ダイアログを開く
			Jackpot.IMemory dialogParam = new Memory();
			// BackgroundChangeConfirmDialogItem.Setup reads the background back under this same
			// key.
			dialogParam.Set(BackgroundChangeConfirmDialogItem.BackgroundParamKey, background);
			// The lambda captures background so DialogCallback knows which one was confirmed.
			CommonDialog.Open(AssetPath.BackgroundChangeConfirmDialogItemPath, dialogParam, (buttonType, parameter) => DialogCallback(background, buttonType, parameter));
		}

		/// <summary>
		/// ダイアログのコールバック
		/// </summary>
		/// <param name="buttonType">Button type.</param>
		private void DialogCallback(HomeBackground background, CommonDialog.ButtonType buttonType, Jackpot.IMemory parameter)
		{
			// ダイアログのYESボタンを押したとき
			if (buttonType == CommonDialog.ButtonType.Yes)
			{
				// 背景更新API
				HomeBackgroundDM.UpdateHomeBackground(entryPoint.CurrentIdol, background, () =>
				{
					// The old mark is cleared while selectedBackground still holds the old value;
					// assigning it first would clear the new mark instead.
					thumbnailList.First((i) => { return i.ValueObject.Id == selectedBackground.Id; }).SetSelectedMark(false);
					thumbnailList.First((i) => { return i.ValueObject.Id == background.Id; }).SetSelectedMark(true);
					selectedBackground = background;
					backgroundName.text = background.Name;
					// CurrentIdol is replaced with an Idol rebuilt from the same id before the
					// theme lookup below reads it.
					entryPoint.UpdateCurrentIdol(new DM.Idol(entryPoint.CurrentIdol.IdolId));
					// 背景フェード
					var theme = IdolTopDM.GetBackgroundImageAssetTheme(entryPoint.CurrentIdol.IdolId);
					// LoadBackground hands the loaded texture to FadeStart, where null stands for
					// the system background.
					entryPoint.GetBGController().LoadBackground(theme, FadeStart);
				});
			}
		}

		/// <summary>
		/// 背景フェードの制御
		/// </summary>
		/// <param name="texture">フェード先の背景<c>null</c>ならシステム背景</param>
		private void FadeStart(Texture2D texture)
		{
			// フェード専用に作られた背景がnullかつ、entrypointの背景も無かったら処理しない
			if (texture == null && entryPoint.BackgroundImage == null)
			{
				// Both textures null: only an error is logged and the display is left unchanged.
				PeLogger.Error("システム背景からシステム背景への変更はありえない");
			}
			else
			{
				// 表示する背景があったら
				// サイズを合わせる
				fadeImage.gameObject.GetComponent<RectTransform>().sizeDelta = bgRectTransform.sizeDelta;
				// The overlay copies the real background's size and scale so it covers exactly the
				// same area.
				fadeImage.gameObject.GetComponent<RectTransform>().localScale = bgRectTransform.localScale;
				// システム背景に変更するなら
				if (texture == null)
				{
					// Switching to the system background: the overlay starts at full range showing
					// the old idol image, built from BackgroundImage before ChangeBackgroundImage
					// overwrites it with null.
					fadeImage.Range = 1.0f;
					fadeImage.sprite = Sprite.Create(entryPoint.BackgroundImage, new Rect(0, 0, entryPoint.BackgroundImage.width, entryPoint.BackgroundImage.height), Vector2.one * 0.5f);
					fadeImage.gameObject.SetActive(true);
					// アイドル背景で出していたテクスチャはフェードでアンロードしておく
					entryPoint.ChangeBackgroundImage(texture);
					// 上からフェードアウトさせる
					fadeImage.Fade(false, 1.0f, () =>
					{
						// フェード画像を非表示
						fadeImage.gameObject.SetActive(false);
					});
				}
				// アイドル背景に変更するなら
				else
				{
					// Switching to an idol background: the overlay starts at zero with the new
					// texture and fades in, and the real background only takes the texture once
					// the fade completes.
					fadeImage.Range = 0.0f;
					fadeImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
					fadeImage.gameObject.SetActive(true);
					// 下からフェードインさせる
					fadeImage.Fade(true, 1.0f, () =>
					{
						// フェード完了したらテクスチャを適用
						entryPoint.ChangeBackgroundImage(texture);
						// フェード画像を非表示
						fadeImage.gameObject.SetActive(false);
					});
				}
			}
		}
	}
}
