/*
 * Builds and opens the live-play dialogs for pause, game over and tutorial pause, chaining
 * follow-up dialogs from the yes/no callback that each passes to
 * LiveCommonDialogItem.CreateParameter. Choosing "no" on pause opens a give-up confirmation.
 * Choosing "yes" on game over opens a recovery dialog, or a charge dialog leading to the
 * virtual-money shop when LiveLogicDM.IsRecoverable is false. Caller callbacks run only on the
 * branch the player picks, and some branches end with Base.CloseAll instead of closing just their
 * own dialog.
 */
using System;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// Live操作に関するダイアログの表示時マネージャ
	/// </summary>
	public class LiveDialogManager
	{
		/// <summary>
		/// ポーズ時ダイアログを表示する
		/// </summary>
		/// <param name="onResume">リジュームを行った際の処理</param>
		/// <param name="onRetire">リタイアを行った際の処理(GiveupDialog介して)</param>
		public static void OpenPauseDialog(Action onResume, Action onRetire)
		{
			// The callback gets the choice and a close action; on "no" the pause dialog is not
			// closed, so the give-up dialog opens on top of it.
			var PauseDialogMemory = LiveCommonDialogItem.CreateParameter(
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_1"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_2"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_3"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_4"), 
				null,
				(isYes, closeAction) => {
				if (isYes)
				{
					// 再開
					closeAction.NullSafeInvoke();
					// The dialog is closed before onResume runs, so resume logic runs with the
					// pause dialog already closing.
					onResume.NullSafeInvoke();
				}
				else
				{
					OpenGiveupDialog(onRetire);
				}
			});
			CommonDialog.Open(AssetPath.LiveCommonDialogItemPath, PauseDialogMemory);
		}

		/// <summary>
		/// HPが0になった際のダイアログを開く
		/// </summary>
		/// <param name="currentTime">確定した現在の時間</param>
		/// <param name="onRecover">回復実行時の処理</param>
		/// <param name="onRetire">リタイア実行時の処理</param>
		public static void OpenGameOverDialog(int currentTime, Action onRecover, Action onRetire)
		{
			// The message is formatted with the localized inline coin-image text, so the coin icon
			// appears inside the sentence.
			var GameOverDialogMemory = LiveCommonDialogItem.CreateParameter(
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_5"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_6" 
					, LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey)),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_7"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_8"),
				null,
				(isYes, closeAction) => {
				if (isYes)
				{
					// hp回復処理
					if (LiveLogicDM.IsRecoverable)
					{
						// The game-over dialog stays open under the recovery dialog, so cancelling
						// there returns the player to it.
						OpenContinueDialog(currentTime, onRecover);
					}
					else
					{
						OpenPrismChageDialog(onRecover, onRetire);
					}
				}
				else
				{
					closeAction.NullSafeInvoke();
					// Retiring closes only this dialog before handing control to the caller.
					onRetire.NullSafeInvoke();
				}
			}, false);
			CommonDialog.SuspendOrOpen(AssetPath.LiveCommonDialogItemPath, GameOverDialogMemory);
		}

		/// <summary>
		/// TutorialLiveにおけるポーズ時のダイアログを開く
		/// </summary>
		/// <param name="onResume">リジュームを行った際の処理</param>
		public static void OpenTutorialPauseDialog(Action onResume)
		{
			// Titles and button text come from LiveLogicDM, not LocaleDM; the "no" button text is
			// null and the callback ignores isYes, so any answer resumes.
			var tutorialPauseDialogMemory = LiveCommonDialogItem.CreateParameter(LiveLogicDM.TutoriapPauseDialogTitleText,
				LiveLogicDM.TutoriapPauseDialogMessageText, 
				LiveLogicDM.TutoriapPauseDialogYesText,
				null, 
				null,
				(isYes, closeAction) => {
					closeAction.NullSafeInvoke();
					onResume.NullSafeInvoke();
				}, false);
			CommonDialog.Open(AssetPath.LiveCommonDialogItemPath, tutorialPauseDialogMemory);
		}

		/// <summary>
		/// リタイア時のCommonDialogを開く
		/// </summary>
		/// <param name="onRetire">リタイア時の処理</param>
		private static void OpenGiveupDialog(Action onRetire)
		{
			// Here "yes" means cancel and "no" means retire, which is the reverse of the pause
			// dialog's "yes means resume".
			var resumeDialogMemory = LiveCommonDialogItem.CreateParameter(
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_9"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_10"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_11"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_12"), 
				null,
				(isYes, closeAction) => {
				if (isYes)
				{
					// キャンセル(CommonDialogを閉じる)
					closeAction.NullSafeInvoke();
				}
				else
				{
					// リタイア
					onRetire.NullSafeInvoke();
					// CloseAll also removes the pause dialog left open underneath.
					Base.CloseAll();
				}
			});
			CommonDialog.Open(AssetPath.LiveCommonDialogItemPath, resumeDialogMemory);
		}

		/// <summary>
		/// 回復ダイアログを開く
		/// </summary>
		/// <param name="onRecover">回復時の処理</param>
		private static void OpenContinueDialog(int currentTime, Action onRecover)
		{
			// The recovery info is read once; its UseSnscoinAmount fills the message and the
			// object itself is passed as the dialog's extra parameter.
			var recoverySnscoinInfo = LiveLogicDM.GetRecoverySnscoinInfo();
			var continueDialogMemory = LiveCommonDialogItem.CreateParameter(
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_13"),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_14",
					LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey), recoverySnscoinInfo.UseSnscoinAmount),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_15",
					LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey)),
				LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_16"),
				recoverySnscoinInfo,
				(isYes, closeAction) => {
				if (isYes)
				{
					// hp回復
					LiveLogicDM.Recover(currentTime, () => {
						onRecover.NullSafeInvoke();
						Base.CloseAll();
					});
				}
				else
				{
					closeAction.NullSafeInvoke();
				}
			}, false);
			
			CommonDialog.Open(AssetPath.LiveCommonDialogItemPath, continueDialogMemory);
		}

		/// <summary>
		/// プリズムチャージダイアログを開く
		/// </summary>
		/// <param name="onRecover">回復が成功した際の処理</param>
		/// <param name="onRetire">選択肢で引退を押下した際の処理</param>
		private static void OpenPrismChageDialog(Action onRecover, Action onRetire)
		{
			var prim = LiveCommonDialogItem.CreateParameter(LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_17"), LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_18", LocaleDM.GetText("item", Constant.SnsCoinInlineImageTagDicKey)), LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_19"), LocaleDM.GetText("live", "ui_View_LivePerformance_Player_LiveDialogManager_20"), null, (isYes, closeAction) => {
				if (isYes)
				{
					// プリズムチャージ画面へ遷移する
					Shop.ShopDialog.Open(ProductCategory.VirtualMoney, (bought) => {
						closeAction.NullSafeInvoke();
					}, false);
				}
				else
				{
					closeAction.NullSafeInvoke();
				}
			}, false);
			
			CommonDialog.Open(AssetPath.LiveCommonDialogItemPath, prim);
		}
	}
}
