/*
 * Opens system-level message dialogs that pause the main tutorial while they are on screen. Each
 * Open overload suspends the tutorial through the MainTutorialManager singleton and builds a
 * MessageDialogItem parameter. It then opens the dialog with CommonDialog.SystemOpen from
 * AssetPath.MessageDialogItemPath. In the close callback it resumes the tutorial and then passes
 * the pressed button and memory on to the caller. Overloads without a title pass an empty title,
 * and overloads without an attribute use a Yes-only button set. The named helpers below use the
 * attribute overloads to show fixed DialogDM texts and send the result to a retry action or back
 * to the title screen.
 */
using System;

namespace Penguin.View.Common.Dialog
{
    public class SystemMessageDialog
    {
        /// <summary>
        /// Shortest form, with an empty title and only a Yes button. The other overloads differ
        /// only in which CreateParameter arguments the caller fills.
        /// </summary>
        public static void Open
            (
                string message,
                Action<CommonDialog.ButtonType, Jackpot.IMemory> callback
            )
        {
            // The tutorial is suspended before the dialog opens. The matching resume sits in the
            // close callback, so every Open pairs one suspend with one resume.
            SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.SuspendTutorial();

            var param = MessageDialogItem.CreateParameter(string.Empty, message, CommonDialog.DialogAttribute.YesButton);
            CommonDialog.SystemOpen(AssetPath.MessageDialogItemPath, param, (CommonDialog.ButtonType t, Jackpot.IMemory m) =>
            {
                // The tutorial is resumed before the caller's callback runs. Any follow-up the
                // caller starts, such as a transition or another dialog, therefore begins with the
                // tutorial already running again.
                SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.ResumeTutorial();

                callback.NullSafeInvoke(t, m);
            });
        }

        /// <summary>
        /// Same as the first overload, but the caller can supply button texts or other settings
        /// through customParameter.
        /// </summary>
        public static void Open
            (
                string message,
                CommonDialogItemBase.CustomDialogParameter customParameter,
                Action<CommonDialog.ButtonType, Jackpot.IMemory> callback
            )
        {
            SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.SuspendTutorial();

            var param = MessageDialogItem.CreateParameter(string.Empty, message, customParameter, CommonDialog.DialogAttribute.YesButton);
            CommonDialog.SystemOpen(AssetPath.MessageDialogItemPath, param, (CommonDialog.ButtonType t, Jackpot.IMemory m) =>
            {
                SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.ResumeTutorial();

                callback.NullSafeInvoke(t, m);
            });
        }

        public static void Open
            (
                string title,
                string message,
                Action<CommonDialog.ButtonType, Jackpot.IMemory> callback
            )
        {
            SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.SuspendTutorial();

            var param = MessageDialogItem.CreateParameter(title, message, CommonDialog.DialogAttribute.YesButton);
            CommonDialog.SystemOpen(AssetPath.MessageDialogItemPath, param, (CommonDialog.ButtonType t, Jackpot.IMemory m) =>
            {
                SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.ResumeTutorial();

                callback.NullSafeInvoke(t, m);
            });
        }

        public static void Open
            (
                string title,
                string message,
                CommonDialogItemBase.CustomDialogParameter customParameter,
                Action<CommonDialog.ButtonType, Jackpot.IMemory> callback
            )
        {
            SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.SuspendTutorial();

            var param = MessageDialogItem.CreateParameter(title, message, customParameter, CommonDialog.DialogAttribute.YesButton);
            CommonDialog.SystemOpen(AssetPath.MessageDialogItemPath, param, (CommonDialog.ButtonType t, Jackpot.IMemory m) =>
            {
                SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.ResumeTutorial();

                callback.NullSafeInvoke(t, m);
            });
        }

        /// <summary>
        /// These are the only overloads that take the button set from the caller. For example,
        /// YesButton | NoButton gives a two-button dialog whose callback can receive Yes or No.
        /// </summary>
        public static void Open
            (
                string title,
                string message,
                CommonDialog.DialogAttribute attribute,
                Action<CommonDialog.ButtonType, Jackpot.IMemory> callback
            )
        {
            SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.SuspendTutorial();

            var param = MessageDialogItem.CreateParameter(title, message, attribute);
            CommonDialog.SystemOpen(AssetPath.MessageDialogItemPath, param, (CommonDialog.ButtonType t, Jackpot.IMemory m) =>
            {
                SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.ResumeTutorial();

                callback.NullSafeInvoke(t, m);
            });
        }

        /// <summary>
        /// Most general form: the caller supplies every argument that CreateParameter accepts.
        /// </summary>
        public static void Open
            (
                string title,
                string message,
                CommonDialogItemBase.CustomDialogParameter customParameter,
                CommonDialog.DialogAttribute attribute,
                Action<CommonDialog.ButtonType, Jackpot.IMemory> callback
            )
        {
            SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.SuspendTutorial();

            var param = MessageDialogItem.CreateParameter(title, message, customParameter, attribute);
            CommonDialog.SystemOpen(AssetPath.MessageDialogItemPath, param, (CommonDialog.ButtonType t, Jackpot.IMemory m) =>
            {
                SingletonMonoBehaviour<Penguin.View.Tutorial.MainTutorialManager>.Instance.ResumeTutorial();

                callback.NullSafeInvoke(t, m);
            });
        }

        /// <summary>
        /// アセットバージョンアップ推奨エラー時に呼び出す。
        /// OKボタンのみのダイアログ。
        /// </summary>
        public static void NeedUpdateAssetError()
        {
            // The callback ignores which button was pressed, so closing this dialog by any button
            // leads back to the title screen.
            Open(Penguin.DM.DialogDM.GetNeedUpdateAssetErrorTitle(),
                 Penguin.DM.DialogDM.GetNeedUpdateAssetErrorMessage(),
                 CommonDialog.DialogAttribute.YesButton,
                 (type, memory) =>
                 {
                     Transition.BackToTitle(true);
                 });
        }

        /// <summary>
        /// APIアクセス時に接続に問題が発生した際に、リトライするかを確認表示するダイアログを開く
        /// </summary>
        /// <param name="retry">リトライ時の処理</param>
        public static void ConnectionErrorRetry(Action retry)
        {
            // Relabels the two buttons so that Yes is the retry button and No is the back-to-title
            // button.
            var customParameter = new CommonDialogItemBase.CustomDialogParameter
            {
                YesButtonText = Penguin.DM.DialogDM.ConnectionErrorRetryButtonText(),
                NoButtonText = Penguin.DM.DialogDM.ConnectionErrorRetryBackToTitleButtonText()
            };

            Open(Penguin.DM.DialogDM.ConnectionErrorRetryTitle(),
                 Penguin.DM.DialogDM.ConnectionErrorRetryMessage(),
                 customParameter,
                 CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton,
                 (type, memory) =>
                {
                    // Only Yes calls retry. No, or any other button type reported, falls through
                    // to the title transition.
                    if (type == CommonDialog.ButtonType.Yes)
                    {
                        retry.NullSafeInvoke();
                    }
                    else
                    {
                        Transition.BackToTitle(true);
                    }
                });
        }

        /// <summary>
        /// ランタイムエラーが発生した際に開くダイアログ
        /// </summary>
        public static void OpenRuntimeErrorDialog()
        {
            // As with the asset-update error, the pressed button is ignored and the game returns
            // to the title.
            Open(Penguin.DM.DialogDM.GetRuntimeErrorTitle(),
                 Penguin.DM.DialogDM.GetRuntimeErrorMessage(),
                 CommonDialog.DialogAttribute.YesButton,
                 (type, memory) =>
                 {
                     Transition.BackToTitle(true);
                 });
        }

        /// <summary>
        /// 切断エラー時に呼び出す。
        /// OKボタンのみのダイアログ。
        /// </summary>
        public static void DisconnectedError()
        {
            Open(Penguin.DM.DialogDM.DisconnectedTitle(),
                 Penguin.DM.DialogDM.DisconnectedMessage(),
                 CommonDialog.DialogAttribute.YesButton,
                 (type, memory) =>
                 {
                     // Disconnection offers no retry path: the only outcome is the title
                     // transition.
                     Transition.BackToTitle(true);
                 });
        }
    }
}
