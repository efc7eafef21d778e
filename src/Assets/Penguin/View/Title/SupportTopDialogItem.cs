/*
 * Shows the support menu dialog with three buttons, wired once in OnAwake. Contact and data
 * recovery each open another dialog by asset path. Cache clear asks for confirmation with Yes and
 * No. On Yes it closes all open dialogs, clears storage, and then shows a completion message that
 * sends the app back to the title.
 */
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Title
{
    public class SupportTopDialogItem : CommonDialogItemBase
    {
        [SerializeField]
        private SimpleButton contactButton;

        [SerializeField]
        private SimpleButton cacheClearButton;

        [SerializeField]
        private SimpleButton dataRecoveryButton;

        /// <summary>
        /// Only the No button is offered here; each action is started by the three buttons inside
        /// the dialog.
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        public override string Title
        {
            get { return TitleDM.GetSuppotDialogTopTitle(); }
        }

        /// <summary>
        /// Handlers are registered once here rather than in a setup step, so repeated setup never
        /// adds duplicate click handlers.
        /// </summary>
        protected override void OnAwake()
        {
            this.contactButton.AddEvent(InputEventType.OnClick, this.OnContactButtonClicked);
            this.cacheClearButton.AddEvent(InputEventType.OnClick, this.OnCacheClearButtonClicked);
            this.dataRecoveryButton.AddEvent(InputEventType.OnClick, this.OnCacheRecoveryButtonClicked);
        }

        private void OnContactButtonClicked()
        {
            CommonDialog.Open(AssetPath.ContactDialogItemPath);
        }

        private void OnCacheClearButtonClicked()
        {
            MessageDialog.Open(
                 TitleDM.GetCacheClearTitle(),
                 TitleDM.GetCacheClearMessage(),
                 CommonDialog.YesNoDialogAttribute,
                 (buttonType, param) =>
                 {
                    // Any answer other than Yes simply lets the confirmation close, with nothing
                    // cleared.
                    if (buttonType == CommonDialog.ButtonType.Yes)
                    {
                        // Open dialogs are closed before ClearStorage starts, and the completion
                        // message opens only from the ClearStorage callback.
                        Base.CloseAll();

                        PackageManager.ClearStorage(() =>
                        {
                            MessageDialog.Open(
                                    TitleDM.GetCacheClearTitle(),
                                    TitleDM.GetCacheClearedMessage(),
                                    (b, mem) =>
                                    {
                                        // Any button on the completion message returns to the
                                        // title; the button value is ignored.
                                        Transition.BackToTitle(true);
                                    }
                                );
                        });
                    }
                 }
             );
        }

        private void OnCacheRecoveryButtonClicked()
        {
            CommonDialog.Open(AssetPath.SupportDataLinkRecoveryDialogItemPath);
        }

    }
}
