/*
 * Full-screen viewer for one idol still. The caller packs the still with CreateParameter and Setup
 * reads it back under the same key. DownloadAssets returns null when the still's package is
 * already present, and otherwise starts the download. Once the texture loads it is sized to the
 * screen and faded in. An overlay UI hides 2 seconds after it is shown, and OnTouch brings it
 * back.
 */
using Jackpot;
using Jigbox.SceneTransition;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Idol
{
	/// <summary>
	/// アイドルの静止画のビューワー
	/// </summary>
	public class StillViewer : SubSceneBase
	{
		#region 定数
		/// <summary>
		/// Shared by CreateParameter and Setup; the still is found only if both use this key.
		/// </summary>
		private static readonly string StillKey = "StillKey";
		/// <summary>UIを非表示にするまでの時間</summary>
		private static readonly float HideUIWaitTime = 2;
		#endregion
		#region 変数
		/// <summary>エントリーポイント</summary>
		private EntryPoint entryPoint;
		/// <summary>表示しているスチル</summary>
		private IdolStillDM.Still currentStill = null;
		/// <summary>スチルのフェード</summary>
		private Color color = new Color(1, 1, 1, 0);
		/// <summary>フェードのトゥイーン</summary>
		private TweenSingle tween = new TweenSingle();
		/// <summary>UIを非表示にするスケジューラー</summary>
		private IScheduler hideUIScheduler = null;
		#endregion
		#region シリアライズ変数
		/// <summary>スチル画像</summary>
		[SerializeField]
		private RawImage stillImage = default;
		/// <summary>画面全体に重ねて表示するUI</summary>
		[SerializeField]
		private GameObject fullScreenOutObject = default;
		/// <summary>スチルのローディング</summary>
		[SerializeField]
		private GameObject loading = default;
		#endregion
		#region 公開メソッド
		/// <summary>
		/// エントリーポイントを登録
		/// </summary>
		/// <param name="e">エントリーポイント</param>
		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}
		/// <summary>
		/// パラメータ生成
		/// </summary>
		/// <param name="still">スチル</param>
		/// <returns></returns>
		public static IMemory CreateParameter(IdolStillDM.Still still)
		{
			var param = new Memory();
			param.Set(StillKey, still);
			return param;
		}
		/// <summary>
		/// ダウンロード可能かどうかをチェックする
		/// </summary>
		/// <param name="packageKey">ダウンロードするパッケージのキー</param>
		/// <param name="callback">ダウンロード可能な場合に呼ばれるコールバック</param>
		public static void
			CheckDownloadableCapacity(string packageKey, Action callback)
		{
			// A package that is already downloaded needs no capacity check, so the callback runs
			// at once.
			if (PackageManager.IsPackageDownloaded(packageKey))
			{ callback.NullSafeInvoke(); return; }
			PackageManager.CheckDownloadableCapacity(packageKey,
				(PackageManager.DownloadCapacityInfo dlInfo) =>
				{
					// When the download needs more space than the storage has, the dialog's button
					// returns to the title and the callback is never invoked.
					if (dlInfo.DownloadCapacity > dlInfo.StorageCapacity)
					{
						MessageDialog.Open(
							LocaleDM.GetText("idol", "ui_View_Idol_StillViewer_1"),
							LocaleDM.GetText("idol", "ui_View_Idol_StillViewer_2"),
							CommonDialog.DialogAttribute.YesButton,
							(CommonDialog.ButtonType type, IMemory memory) =>
							{
								Transition.BackToTitle();
							});
						return;
					}
					callback.NullSafeInvoke();
				});
		}
		#endregion
		#region オーバーライドメソッド
		public override PackageManager.DownloadPackageOperation DownloadAssets()
		{
			if (PackageManager.IsPackageDownloaded(currentStill.PackageName))
			{ return null; }
			// The completion action is empty; on a connection error a dialog is shown that
			// receives the retry action.
			return PackageManager.DownloadPackage(
				currentStill.PackageName,
				() => { },
				(Action retry) =>
				{
					SystemMessageDialog.ConnectionErrorRetry(retry);
				});
		}

		public override void Setup(object param)
		{
			currentStill = (param as IMemory).Get<IdolStillDM.Still>(StillKey);
			// The overlay starts visible because StartWaitScheduler, called after the image loads,
			// only schedules a hide while the overlay is active.
			fullScreenOutObject.SetActive(true);
			SetupStill(currentStill);
		}

		/// <summary>
		/// 画像にタッチ
		/// </summary>
		public void OnTouch()
		{
			// A touch while the overlay is visible does nothing, and the pending hide timer keeps
			// running.
			if (fullScreenOutObject.activeSelf) { return; }
			fullScreenOutObject.SetActive(true);
			StartWaitScheduler();
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// 待機時間が経過したら呼ばれるコールバック
		/// </summary>
		private void OnWaitFinish()
		{
			fullScreenOutObject.SetActive(false);
			hideUIScheduler = null;
		}
		/// <summary>
		/// スチルの設定
		/// </summary>
		/// <param name="still">スチルデータ</param>
		private void SetupStill(IdolStillDM.Still still)
		{
			// Reset before loading: the old texture is dropped, any running fade is killed and the
			// image is made fully transparent, so nothing from the previous still shows.
			stillImage.texture = null;
			tween.Kill();
			color.a = 0;
			stillImage.color = color;

			loading.SetActive(true);

			if (hideUIScheduler != null) { hideUIScheduler.Finish(); }

			// An unowned still stops here without loading a texture.
			if (!still.Owned) { return; }
			AssetLoader.LoadAsync<Texture>(still.ImagePath,
				(Texture tex) =>
				{
					stillImage.texture = tex;
					color.a = 0;
					stillImage.color = color;

					loading.SetActive(false);

					FixImageFreeAspect();

					// Fades alpha from 0 to 1 over 0.5 seconds, writing each tweened value into
					// the shared color field.
					tween = new TweenSingle();
					tween.Begin = 0;
					tween.Final = 1;
					tween.Duration = 0.5f;
					tween.OnUpdate((ITween<float> c) =>
					{
						color.a = c.Value;
						stillImage.color = color;
					});
					tween.Start();

					StartWaitScheduler();
				});
		}
		/// <summary>
		/// UIを非表示にする待機スケジューラー
		/// </summary>
		private void StartWaitScheduler()
		{
			// No timer is needed while the overlay is hidden. An existing timer is finished before
			// a new 2-second delay is scheduled, so only one hide timer is pending.
			if (!fullScreenOutObject.activeSelf) { return; }
			if (hideUIScheduler != null) { hideUIScheduler.Finish(); }
			hideUIScheduler = Scheduler.DelaySeconds(
				HideUIWaitTime, OnWaitFinish);
		}
		/// <summary>
		/// 画面のアスペクト比に合わせて画像サイズを補正します
		/// </summary>
		private void FixImageFreeAspect()
		{
			// Size is derived from the content width. A poster with height width*3/4 and the
			// texture's aspect ratio gives posterWidth, and positionRate blends posterWidth with
			// the content width. For example, a width of 1000 and a 1600x900 texture give
			// posterHeight 750 and posterWidth about 1333. A rate of 0.5 then gives about 1167 by
			// 656. Adding the difference to sizeDelta makes the rect exactly that size.
			var tex = stillImage.texture;
			float screenWidth = Screen.width;
			float screenHeight = Screen.height;
			float positionRate =
				IdolStillDM
				.CalculateFreeAspectRatio(screenWidth, screenHeight);
			var contentRect = (transform as RectTransform).rect;
			var contentWidth = contentRect.width;
			var posterHeight = contentWidth * 3 / 4f;
			var posterWidth = posterHeight * tex.width / tex.height;
			var enEyeWidth = posterWidth * positionRate
			+ contentWidth * (1f - positionRate);
			var senHeight = enEyeWidth * tex.height / tex.width;
			var currentSize = stillImage.rectTransform.rect;
			var diffSize = new Vector2(enEyeWidth - currentSize.width,
			senHeight - currentSize.height);
			stillImage.rectTransform.sizeDelta += diffSize;
		}
		#endregion
	}
}
