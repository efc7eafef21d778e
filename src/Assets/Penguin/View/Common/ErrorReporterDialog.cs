/*
 * Shows the collected error reports one at a time, with previous and next paging plus restart and
 * exit buttons. OnCreate takes the close callback from the request parameters under
 * CallbackParamKey. OnOpen copies the reporter's current reports and subscribes to OnReportAdded,
 * so later reports are appended while the dialog is open. OnClose unsubscribes and then runs the
 * callback. ShowErrorDetail draws the report at index, the page label and the button states.
 */
namespace Penguin.View.Common
{
    using Dialog;
    using Extends;
    using Jackpot;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class ErrorReporterDialog : Dialog.Base
    {
        /// <summary>
        /// Key under which the opener stores the Action to run when this dialog closes.
        /// </summary>
        public static readonly string CallbackParamKey = "CallbackKey";

        [SerializeField]
        private ScrollRect scrollView;
        [SerializeField]
        private SimpleButton prevButton;
        [SerializeField]
        private SimpleButton restartButton;
        [SerializeField]
        private SimpleButton exitButton;
        [SerializeField]
        private SimpleButton nextButton;
        [SerializeField]
        private Text pageNumber;
        [SerializeField]
        private Text errorText;

        /// <summary>
        /// Zero-based position in reports of the report being shown.
        /// </summary>
        private int index;
        private List<LoggerReport> reports;
        private System.Action onClose;

        protected override void OnAwake()
        {
            this.prevButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OnPrev);
            this.nextButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OnNext);
            this.restartButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OnRestart);
            this.exitButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OnExit);
        }

        protected override void OnCreate()
        {
            var param = Request.Parameters;
            this.onClose = param.Get<System.Action>(CallbackParamKey);
        }

        protected override void OnOpen()
        {
            // This local list grows through OnReportAdded independently of the reporter's own
            // list.
            this.reports = new List<LoggerReport>(ErrorReporter.Instance.GetAllErrorReports());
            ErrorReporter.Instance.OnReportAdded += this.OnReportAdded;

            // 発生確認なし
            if (this.reports.Count == 0)
            {
                // With no reports, nothing is drawn and both paging buttons are disabled, leaving
                // index at its default of zero.
                this.prevButton.Clickable = false;
                this.nextButton.Clickable = false;
                return;
            }

            this.index = 0;
            this.ShowErrorDetail();
        }

        protected override void OnClose()
        {
            // Unsubscribes before running the callback; ErrorReporter's callback clears its list.
            ErrorReporter.Instance.OnReportAdded -= this.OnReportAdded;
            this.onClose.NullSafeInvoke();
        }

        private void OnPrev()
        {
            // Moves back one page, clamped at the first report.
            this.index = System.Math.Max(0, this.index -= 1);
            this.ShowErrorDetail();
        }

        private void OnNext()
        {
            // Moves forward one page; ShowErrorDetail disables this button on the last report.
            this.index = System.Math.Min(this.reports.Count, this.index += 1);
            this.ShowErrorDetail();
        }

        private void OnExit()
        {
            this.Close();
        }

        private void OnRestart()
        {
            // Closes every open dialog, not only this one, before returning to the title.
            CloseAll();
            Transition.BackToTitle(true);
        }

        private void OnReportAdded(LoggerReport report)
        {
            this.reports.Add(report);
            // Redraws the current page, so the view stays put while the count and next button
            // update.
            this.ShowErrorDetail();
        }

        private void ShowErrorDetail()
        {
            this.errorText.text = string.Format("[ ---------- {0} ---------- ]\n{1}", this.reports[this.index].CallerName, this.reports[this.index].Message);
            // The label is one-based and caps the total at "99+"; for example, index 4 of 150
            // reports shows "5 / 99+".
            this.pageNumber.text = string.Format("{0} / {1}", this.index + 1, this.reports.Count > 99 ? "99+" : this.reports.Count.ToString());
            this.prevButton.Clickable = this.index > 0;
            this.nextButton.Clickable = this.index < this.reports.Count - 1;
            // A normalized vertical position of 1 scrolls the text back to the top for each
            // report.
            this.scrollView.verticalNormalizedPosition = 1.0f;
        }
    }
}
