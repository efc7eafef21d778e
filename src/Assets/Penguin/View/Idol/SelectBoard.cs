/*
 * Shows the current idol's name and selected card name on the idol selection board, wires its
 * buttons to open the suit, still, background-change and heart-link sub-scenes, and registers the
 * idol as a favourite. BindEntryPoint must run before Setup, because Setup and every button
 * handler read entryPoint.CurrentIdol. A toggle group switches between a detail panel at index 0
 * and a profile panel at index 1.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Idol
{
	/// <summary>
	/// アイドル選択のメイン処理
	/// </summary>
	public class SelectBoard : ViewBase
	{
		#region 変数
		/// <summary>アイドル選択エントリーポイント</summary>
		private EntryPoint entryPoint;
		#endregion

		#region シリアライズ変数
		#region UI
		/// <summary>アイドル名テキスト</summary>
		[SerializeField]
		private Text idolName = default;
		/// <summary>アイドル詳細テキスト</summary>
		[SerializeField]
		private Text idolInfo = default;
		/// <summary>衣装変更ボタン</summary>
		[SerializeField]
		private SimpleButton suitButton = default;
		/// <summary>静止画ビューワー移行ボタン</summary>
		[SerializeField]
		private SimpleButton stillButton = default;
		/// <summary>背景変更ボタン</summary>
		[SerializeField]
		private SimpleButton backgroundChangeButton = default;
		/// <summary>絆レベルボタン</summary>
		[SerializeField]
		private SimpleButton friendshipButton = default;
		/// <summary>お気に入り登録ボタン</summary>
		[SerializeField]
		private SimpleButton favoriteButton = default;
		/// <summary>カード名テキスト</summary>
		[SerializeField]
		private LocalizedText suitName = default;
		#endregion
		#region トグル
		/// <summary>詳細/プロフィールの切り替えを管理するトグルグループ</summary>
		[SerializeField]
		private Jigbox.Components.ToggleGroup toggleGroup = default;
		#endregion
		#region 切り替え対象
		/// <summary>[0]の詳細表示</summary>
		[SerializeField]
		private GameObject detail = default;
		/// <summary>[1]のプロフィール表示</summary>
		[SerializeField]
		private Profile profile = default;
		#endregion
		#endregion
		#region 公開メソッド
		/// <summary>
		/// エントリーポイントを登録
		/// </summary>
		/// <param name="e">エントリーポイント</param>
		public void BindEntryPoint(EntryPoint e)
		{
			// Stored first, because the click lambdas below read entryPoint when a button is
			// clicked, not when the handler is registered.
			entryPoint = e;
			suitButton.AddEvent(InputEventType.OnClick,
				() =>
				{
					entryPoint.LoadSubScene(
						new SubScene(SubSceneInfo.IdolSuit), true);
				});
			stillButton.AddEvent(InputEventType.OnClick,
				() =>
				{
					entryPoint.LoadSubScene(
						new SubScene(SubSceneInfo.IdolStill), true);
				});
			// Favourite registration is handled on this board itself instead of loading a
			// sub-scene.
			favoriteButton.AddEvent(InputEventType.OnClick,
				() => { SetFavoriteIdol(); });
			friendshipButton.AddEvent(InputEventType.OnClick,
				() =>
				{
					entryPoint.LoadSubScene(
						new SubScene(SubSceneInfo.HeartLink), true);
				});
			backgroundChangeButton.AddEvent(
				InputEventType.OnClick,
				() =>
				{
					entryPoint.LoadSubScene(new SubScene(
						SubSceneInfo.IdolBackgroundChange), true);
				});
		}
		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup()
		{
			idolName.text = entryPoint.CurrentIdol.Name;
			idolInfo.text = entryPoint.CurrentIdol.SelectedCardName;
			suitName.text = entryPoint.CurrentIdol.SelectedCardName;
			// An idol that is already a favourite cannot be registered again, so the button is
			// clickable only while IsFavorite is false.
			favoriteButton.Clickable = !entryPoint.CurrentIdol.IsFavorite;
			// The panels are synced once from the group's current index before the handler is
			// registered, and then index 0, the detail panel, is selected.
			OnClickToggle();
			toggleGroup.OnActiveToggleChangedDelegates.Add(OnClickToggle);
			toggleGroup.SetActive(0);
			profile.Setup(entryPoint.CurrentIdol.IdolId);
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// お気に入りアイドルを設定します
		/// </summary>
		private void SetFavoriteIdol()
		{
			// 重複防止
			if (entryPoint.CurrentIdol.IsFavorite) { return; }

			// Sends the change through IdolTopDM. In its completion the button is disabled so the
			// idol cannot be registered twice, and the favourite voice motion plays only when
			// Live2D has no motion running.
			IdolTopDM.ChangeFavoriteIdol(entryPoint.CurrentIdol,
				(Penguin.DM.Idol newidol) =>
				{
					favoriteButton.Clickable = false;

					// 何も再生されていない場合
					if (!entryPoint.Live2D.IsPlayingAnyMotion)
					{
						var idolId = entryPoint.CurrentIdol.IdolId;
						var motion = IdolTopDM.GetFavoriteIdolVoiceMotion(idolId);
						entryPoint.Live2D.PlayAsync(motion);
					}
				});
		}

		/// <summary>
		/// 詳細/プロフィールの切り替え
		/// </summary>
		private void OnClickToggle()
		{
			// Exactly one panel is visible for index 0 or 1, and any other index hides both.
			detail.SetActive(toggleGroup.ActiveToggleIndex == 0);
			profile.gameObject.SetActive(toggleGroup.ActiveToggleIndex == 1);
		}
		#endregion
	}
}
