/*
 * Collects exception reports from Unity's log into a bindable list and turns each addition into an
 * OnReportAdded call. Unity's logMessageReceived hook and AddReport both add to the list, and the
 * Add binding set up in OnAwake raises OnReportAdded with the inserted report. OpenDialog is
 * subscribed first, so each added report requests the runtime error dialog. OnFinish unbinds,
 * empties the list and drops all subscribers.
 */
namespace Penguin.View.Common
{
    using System;
    using System.Diagnostics;
    using Jackpot;
    using Loader;
    using UnityEngine;

    public class ErrorReporter : SingletonMonoBehaviour<ErrorReporter>
    {
        /// <summary>
        /// Raised with the newly inserted report on each Add to reports; ErrorReporterDialog
        /// subscribes while it is open.
        /// </summary>
        public Action<LoggerReport> OnReportAdded;
        private BindableList<LoggerReport> reports = new BindableList<LoggerReport>();
        /// <summary>
        /// Set true only by OpenDebugDialog and cleared by its close callback; while true, both
        /// dialog openers return early.
        /// </summary>
        private bool isShowingDialog;

        public void EnsureCreation()
        {
            // 作成だけしてやればいい
        }

        public LoggerReport[] GetAllErrorReports()
        {
            return this.reports.ToArray();
        }

        public void AddReport(LoggerReport report)
        {
            // AddReport has no size cap, and its report still raises OnReportAdded through the Add
            // binding.
            this.reports.Add(report);
        }

        protected override void OnAwake()
        {
            this.OnReportAdded += this.OpenDialog;

            this.isShowingDialog = false;
            UnityEngine.Application.logMessageReceived += (log, stackTrace, type) =>
            {
                // Stops collecting once more than 200 reports are held: reports 1 to 201 are
                // stored and the 202nd is dropped.
                if (this.reports.Count > 200)
                {
                    return;
                }
                // Only exceptions are kept. The caller name is the enum name "Exception", and the
                // message is the log text, a newline, then the stack trace.
                if (type == LogType.Exception)
                {
                    this.reports.Add(new LoggerReport(LogLevel.Error, Enum.GetName(typeof(LogType), type), log + "\n" + stackTrace));
                }
            };

            this.reports.Bind((s, e) =>
            {
                if (e.Kind == ListChangedEventKind.Add)
                {
                    // Reads the report at e.Index, so subscribers receive the item just inserted.
                    this.OnReportAdded.NullSafeInvoke(this.reports[e.Index]);
                }
            });
        }

        protected override void OnFinish()
        {
            this.reports.UnBindAll();
            this.reports.Clear();
            this.OnReportAdded = null;
        }

        private void OpenDialog(LoggerReport report)
        {
            // だめなんのエラーダイアログなので、画面構造が壊れている可能性もあり表示されないこともある
            if (this.isShowingDialog)
            {
                return;
            }
            // 起動時のエラーと想定して、エラーダイアログはタイトルに遷移するのみとする。
            Dialog.SystemMessageDialog.OpenRuntimeErrorDialog();
        }

        /// <summary>
        /// Calls to this method compile only when PENGUIN_DEBUG_MENU is defined.
        /// </summary>
        [Conditional("PENGUIN_DEBUG_MENU")]
        private void OpenDebugDialog(LoggerReport report)
        {
            // だめなんのエラーダイアログなので、画面構造が壊れている可能性もあり表示されないこともある
            if (this.isShowingDialog)
            {
                return;
            }

            var forefrontCamera = FindObjectOfType<Canvas.ForefrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);
            var semifrontCamera = FindObjectOfType<Canvas.SemifrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);
            // Each camera that is found is enabled, and a missing one is skipped.
            if (forefrontCamera != null)
            {
                forefrontCamera.enabled = true;
            }
            if (semifrontCamera != null)
            {
                semifrontCamera.enabled = true;
            }

            var param = new Memory();
            // The dialog runs this when it closes: it resets the flag and empties the list, so a
            // later report can open a fresh dialog.
            param.Set<Action>(ErrorReporterDialog.CallbackParamKey, () =>
            {
                this.isShowingDialog = false;
                this.reports.Clear();
            });
            // Set before opening so that reports arriving meanwhile do not open a second dialog.
            this.isShowingDialog = true;

            var prefab = AssetLoader.Load<GameObject>(AssetPath.ErrorReporterDialogPrefabPath);
            Dialog.Base.Open(prefab, param);
        }
    }
}
