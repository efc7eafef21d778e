/*
 * Sample for the image dialog. It builds four movie and image requests and packs them, together
 * with a close callback, into a parameter via ImageDialogItem.CreateParameter. It then opens that
 * parameter through CommonDialog with a Yes-button callback, which reads the current step to tell
 * which request was on screen.
 */
namespace Penguin.Sandbox
{
    using System.Collections.Generic;

    using Jackpot;

    using Penguin.View;
    using Penguin.View.Common.Dialog;

    using UnityEngine;

    public class ImageDialogSample : MonoBehaviour
    {
        /// <summary>
        /// パラメーターをつっ込んでダイアログを開く処理
        /// </summary>
        private void CreateParameterAndOpen()
        {
            // The close callback is carried inside the parameter rather than passed to Open.
            IMemory param = ImageDialogItem.CreateParameter(this.Requests, this.OnCloseCallback);
            CommonDialog.Open(AssetPath.ImageDialogItemPath, param, OnYesButtonClicked);
        }

        /// <summary>
        /// ダイアログに表示する引数を生成する処理
        /// </summary>
        private List<ImageDialogRequest> Requests
        {
            get
            {
                // A new list is built on every read. Its order defines the step numbers 0 to 3
                // that OnYesButtonClicked checks.
                return new List<ImageDialogRequest>
                {
                    // 動画を再生
                    new ImageDialogRequest("Movie/mov_live_100100.usm", "動画 1", "次へ", null, true),
                    // 画像を表示. skip = true なのですっとばす
                    new ImageDialogRequest(
                        "Textures/Card/01_Gacha/111008/card_camus_111008_1",
                        "画像 camus",
                        "次へ",
                        null,
                        true),
                    // 動画再生
                    new ImageDialogRequest("Movie/mov_live_100300.usm", "動画 2", "次へ", null, true),
                    // 画像表示
                    new ImageDialogRequest(
                        "Textures/Card/01_Gacha/103001/card_natsuki_103001_2",
                        "画像 natsuki",
                        "閉じる",
                        null,
                        true),
                };
            }
        }

        /// <summary>
        /// ダイアログを閉じたときの処理
        /// </summary>
        private void OnCloseCallback()
        {
            Debug.Log("OnClose");
        }

        /// <summary>
        /// ダイアログの「次へ」ボタンをクリック時に実行するコールバック
        /// </summary>
        /// <param name="buttonType">ダイアログに表示していいるボタンの種類.</param>
        /// <param name="param">先ほど生成したパラメータ</param>
        private void OnYesButtonClicked(CommonDialog.ButtonType buttonType, IMemory param)
        {
            // The step is read under ImageDialogItem.CurrentStepKey; for example, 1 means the
            // second request, the camus image, was being shown.
            int currentStep = param.Get<int>(ImageDialogItem.CurrentStepKey);
            if (currentStep == 0)
            {
                Debug.Log("動画 1が表示されていたはず");
            }
            else if (currentStep == 1)
            {
                Debug.Log("画像 camusが表示されていたはず");
            }
            else if (currentStep == 2)
            {
                Debug.Log("動画 2が表示されていたはず");
            }
            else if (currentStep == 3)
            {
                Debug.Log("画像 natsukiが表示されていたはず");
            }
            else
            {
                // Only four requests are built, so any other step falls through to this log.
                Debug.Log("これ以外のステップはありえない.");
            }
        }
    }
}
