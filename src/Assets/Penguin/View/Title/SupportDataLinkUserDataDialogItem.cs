/*
 * Fills a support dialog that can show a current and a next user-data record together with a
 * message, a notice and a warning. The caller puts values into an IMemory under the public key
 * strings, and Setup reads them once. Setup keeps the title, the result flag and the two callbacks
 * in fields and writes texts and cell data straight into the serialized UI parts. The Attribute
 * and Title getters read those fields afterwards, and OnYes or OnNo run the stored callback before
 * the base handling.
 */
using SelmeVel;
using Penguin.DM;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Jackpot;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Title.Utils;
using UnityEngine;
using UnityEngine.UI;
using Jigbox.Components;

namespace Penguin.View.Title
{
    public class SupportDataLinkUserDataDialogItem : CommonDialogItemBase
    {
        public static readonly string TitleKey = "TitleKey";
        public static readonly string IsResultKey = "IsResultKey";
        public static readonly string CurrentUserDataKey = "CurrentUserDataKey";

        public static readonly string NextUserDataKey = "NextUserDataKey";

        public static readonly string MessageKey = "MessageKey";

        public static readonly string NoticeMessageKey = "NoticeMessageKey";
        public static readonly string WarningMessageKey = "WarningMessageKey";

        public static readonly string YesCallbackKey = "YesCallbackKey";

        public static readonly string NoCallbackKey = "NoCallbackKey";

        private bool isResult;
        private string title;
        private System.Action yesCallback;
        private System.Action noCallback;

        /// <summary>
        /// In result mode the dialog offers only the Yes button; otherwise it offers Yes and No.
        /// Both layouts add HorizonLarge. isResult starts false, so reading this before Setup gives
        /// the Yes/No layout.
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                if (this.isResult)
                {
                    return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.HorizonLarge;
                }
                else
                {
                    return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.HorizonLarge;
                }
            }
        }

        public override string Title
        {
            get { return this.title; }
        }

        [SerializeField]
        private LocalizedText messageText;

        [SerializeField] private DataLinkUserDataCell nextData;
        [SerializeField] private DataLinkUserDataCell currentData;
        [SerializeField] private GameObject transImage;

        [SerializeField] private LocalizedText noticeMessageText;
        [SerializeField] private LocalizedText warningMessageText;

        public override void Setup(IMemory parameter)
        {
            this.title = parameter.Get<string>(TitleKey);

            this.messageText.text = parameter.Get<string>(MessageKey);
            // The callback is explicitly set to null when the key is absent, so the field never
            // keeps whatever TryGet wrote on failure. OnYes and OnNo later hand that field to
            // NullSafeInvoke.
            if (!parameter.TryGet(YesCallbackKey, out this.yesCallback))
            {
                this.yesCallback = null;
            }

            if (!parameter.TryGet(NoCallbackKey, out this.noCallback))
            {
                this.noCallback = null;
            }

            // If IsResultKey is missing, the dialog asks a question with Yes and No instead of
            // reporting a result.
            if (!parameter.TryGet(IsResultKey, out this.isResult))
            {
                this.isResult = false;
            }

            // Each cell is hidden first and shown only when its tuple key is present. This way a
            // reused item never keeps a cell from an earlier Setup.
            this.currentData.gameObject.SetActive(false);
            Tuple<string, DataLinkUserData> cueerntData;
            if (parameter.TryGet(CurrentUserDataKey, out cueerntData))
            {
                this.currentData.Setup(cueerntData);
                this.currentData.gameObject.SetActive(true);
            }

            this.nextData.gameObject.SetActive(false);
            Tuple<string, DataLinkUserData> nextData;
            if (parameter.TryGet(NextUserDataKey, out nextData))
            {
                this.nextData.Setup(nextData);
                this.nextData.gameObject.SetActive(true);
            }

            // Notice and warning use Get rather than TryGet, so the caller supplies both keys,
            // empty when unused.
            this.noticeMessageText.text = parameter.Get<string>(NoticeMessageKey);
            this.warningMessageText.text = parameter.Get<string>(WarningMessageKey);

            // The transition image is shown only when both cells are active. For example, with
            // only CurrentUserDataKey set, the current cell appears and the image stays hidden.
            // Each label below hides itself when its text has length zero.
            this.transImage.gameObject.SetActive(this.nextData.gameObject.activeSelf && this.currentData.gameObject.activeSelf);
            this.noticeMessageText.gameObject.SetActive(this.noticeMessageText.text.Length != 0);
            this.warningMessageText.gameObject.SetActive(this.warningMessageText.text.Length != 0);
        }

        public override void OnYes()
        {
            // The caller's Yes action runs before the base Yes handling.
            this.yesCallback.NullSafeInvoke();
            base.OnYes();
        }

        public override void OnNo()
        {
            // The caller's No action runs before the base No handling.
            this.noCallback.NullSafeInvoke();
            base.OnNo();
        }
    }
}
