/*
 * Opens a one-button dialog that shows the picture of a chosen idol and reports back when it
 * closes. Open stores the idol in a Memory under IdolKey and passes it to CommonDialog, and Setup
 * later reads it back with the same key to find the image path.
 */
using System;
using Jackpot;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Loader;
using Penguin.DM;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Title
{
    /// <summary>
    /// NotifyRecommendDialog のダイアログアイテム.
    /// </summary>
    public class NotifyRecommendDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// ダイアログの種類.
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.DialogAttribute.YesButton; }
        }

        /// <summary>
        /// ダイアログのタイトル.
        /// </summary>
        public override string Title
        {
            get { return TitleDM.GetNotifyRecommendDialogTitle(); }
        }

        [SerializeField]
        private Image idolImage;

        private static readonly string IdolKey = "IdolKey";

        /// <summary>
        /// NotifyRecommendDialog を開く.
        /// </summary>
        /// <param name="idol">アイドル.</param>
        /// <param name="endCallback">終了コールバック.</param>
        public static void Open(TitleDM.Idol idol, Action endCallback)
        {
            // A null idol opens no dialog; the end callback runs at once so the caller's flow
            // still continues.
            if (idol == null)
            {
                endCallback.NullSafeInvoke();
                return;
            }

            var parameter = new Memory();
            parameter.Set<TitleDM.Idol>(IdolKey, idol);
            // Both close arguments are ignored, so the end callback runs the same way whichever
            // button or path closed the dialog.
            CommonDialog.Open(AssetPath.NotifyRecommendDialogItemPath, parameter, (_, __) =>
            {
                endCallback.NullSafeInvoke();
            });
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="parameter">パラメータ.</param>
        public override void Setup(IMemory parameter)
        {
            // The sprite is assigned only when the async load calls back, so the image keeps its
            // previous sprite until then.
            AssetLoader.LoadAsync<Sprite>(TitleDM.GetIdolSelectImagePath(parameter.Get<TitleDM.Idol>(IdolKey)), sprite =>
            {
                idolImage.sprite = sprite;
            }, null);
        }
    }
}
