/*
 * Dialog content for choosing a live event difficulty. OnAwake maps the default difficulty to a
 * toggle index, the toggle keeps selectDifficulty current, and OnYes maps the index back and sends
 * the event entry. Open calls onYes only when the dialog reports the Yes button.
 */
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using System;
using UnityEngine;

namespace Penguin.View.LiveEvent
{
	/// <summary>
	/// ライブイベントの難易度選択ダイアログ
	/// </summary>
	public class LiveEventDifficultySelectDialogItem :
	CommonDialogItemBase
	{
		#region 変数
		/// <summary>選択中の難易度</summary>
		private int selectDifficulty;
		#endregion

		#region 公開メソッド
		/// <summary>
		/// ダイアログを開く
		/// </summary>
		public static void Open(Action onYes)
		{
			CommonDialog.Open(AssetPath.LiveEventDifficultySelectDialogItemPath,
				(CommonDialog.ButtonType t, IMemory p) =>
			{
				if (t == CommonDialog.ButtonType.Yes)
				{
					onYes.NullSafeInvoke();
				}
			});
		}
		#endregion

		#region 公開プロパティ
		/// <summary>
		/// タイトルテキストオーバーライド
		/// </summary>
		public override string Title
		{
			get
			{
				return LiveEventDM.GetLiveEventDifficultySelectDialogTitle();
			}
		}
		/// <summary>
		/// ダイアログの属性
		/// </summary>
		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				return CommonDialog.DialogAttribute.YesButton
					| CommonDialog.DialogAttribute.NoButton
					| CommonDialog.DialogAttribute.HorizonLarge;
			}
		}
		#endregion
		#region オーバーライドメソッド
		/// <summary>
		/// YESを押したとき
		/// </summary>
		public override void OnYes()
		{
			// Indexes 1, 2 and 3 give Normal, Hard and Pro, while 0 and any other value give Easy,
			// which matches the mapping in OnAwake.
			LiveDifficulty difficulty;
			switch (selectDifficulty)
			{
				case 1:
					difficulty = LiveDifficulty.Normal;
					break;
				case 2:
					difficulty = LiveDifficulty.Hard;
					break;
				case 3:
					difficulty = LiveDifficulty.Pro;
					break;
				default:
					difficulty = LiveDifficulty.Easy;
					break;
			}
			// base.OnYes is called only after the entry succeeds. On error, an expired-event
			// message is shown and base.OnNo is called instead.
			LiveEventDM.EventEntry(
				difficulty,
				() =>
				{
					base.OnYes();
				},
				(string error) =>
				{
					MessageDialog.Open(
						LiveEventDM.GetLiveEventExpiredTitle(),
						LiveEventDM.GetLiveEventExpiredMessage());
					base.OnNo();
				});
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// 初期選択の設定
		/// </summary>
		protected override void OnAwake()
		{
			switch (LiveEventDM.SelectedDefaultDifficulty())
			{
				case LiveDifficulty.Normal:
					selectDifficulty = 1;
					break;
				case LiveDifficulty.Hard:
					selectDifficulty = 2;
					break;
				case LiveDifficulty.Pro:
					selectDifficulty = 3;
					break;
				default:
					selectDifficulty = 0;
					break;
			}
			// The toggle is set to the default index before the change handler is added.
			toggle.SetActive(selectDifficulty);
			toggle.AddEvent(OnChangeToggle);
		}
		/// <summary>
		/// トグル変更時
		/// </summary>
		/// <param name="i">選択されたインデックス</param>
		private void OnChangeToggle(int i)
		{
			selectDifficulty = i;
		}
		#endregion

		#region シリアライズ変数
		/// <summary>難易度選択トグル</summary>
		[SerializeField]
		private ToggleGroup toggle = default;
		#endregion
	}
}
