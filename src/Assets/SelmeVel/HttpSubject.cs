using System;
using System.Net;
using UnityEngine;

using Penguin;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using SelmeVel.Structure;

using IMemory = Jackpot.IMemory;

namespace SelmeVel
{
	/// <summary>
	/// The Subject class used by HttpInstance.
	/// </summary>
	internal static class HttpSubject
	{
		/// <summary>
		/// OnMaintenance shows only the text before the first occurrence of this character; a
		/// message that lacks it is shown whole.
		/// </summary>
		public static readonly char Delimiter = (char)0x07;

		/// <summary>
		/// Implementation of OnStart.
		/// </summary>
		/// <param name="isGuarded">Guarded or not</param>
		public static void OnStart(bool isGuarded)
		{
			// The loading type chosen here must match the one passed to Hide in OnFinish and
			// OnRetry, so that each Show is paired with a Hide of the same type.
			Loading.Show(isGuarded ? Loading.LoadingType.NET : Loading.LoadingType.NONE);
		}

		/// <summary>
		/// Implementation of OnFinish.
		/// </summary>
		/// <param name="isGuarded">Guarded or not</param>
		public static void OnFinish(bool isGuarded)
		{
			Loading.Hide(isGuarded ? Loading.LoadingType.NET : Loading.LoadingType.NONE);
		}

		/// <summary>
		/// Implementation of OnRetry.
		/// </summary>
		/// <param name="message">Error code.  Shown to user</param>
		/// <param name="isGuarded">Guarded or not</param>
		/// <param name="action">Action to be invoked when retry button is tapped</param>
		public static void OnRetry(string message, bool isGuarded, Action action)
		{
			// The loading indicator is hidden before the dialog opens; the Yes branch shows it
			// again before retrying, so OnFinish or another OnRetry still has a matching Show to
			// hide.
			Loading.Hide(isGuarded ? Loading.LoadingType.NET : Loading.LoadingType.NONE);

			var customDlgParam = new CommonDialogItemBase.CustomDialogParameter();
			customDlgParam.YesButtonText = GetRecoverableErrorRetryButtonText();
			customDlgParam.NoButtonText = GetRecoverableErrorBackToTitleButtonText();
			SystemMessageDialog.Open(GetRecoverableErrorTitle(message), GetRecoverableErrorMessage(),
				customDlgParam,
				CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton,
				delegate(CommonDialog.ButtonType t, IMemory p) {
					// Only Yes retries and only No returns to title; any other button type closes
					// the dialog without running either.
					if (t == CommonDialog.ButtonType.Yes) {
						Loading.Show(isGuarded ? Loading.LoadingType.NET : Loading.LoadingType.NONE);
						action.NullSafeInvoke();
					} else if (t == CommonDialog.ButtonType.No) {
						Penguin.View.Transition.BackToTitle();
					}
				} );
		}

		/// <summary>
		/// Implementation of OnReboot.
		/// </summary>
		/// <param name="message">Error code.  Shown to user</param>
		public static void OnReboot(string message)
		{
			// Unlike OnRetry, this calls Hide with no loading type, and every button leads back to
			// the title.
			Loading.Hide();
			SystemMessageDialog.Open(GetUnrecoverableErrorTitle(), GetUnrecoverableErrorMessage(message),
				delegate(CommonDialog.ButtonType t, IMemory p) { Penguin.View.Transition.BackToTitle(); } );
		}

		/// <summary>
		/// Implementation of OnCancel.
		/// </summary>
		public static void OnCancel()
		{
			Loading.Hide();
		}

		/// <summary>
		/// Impelmentation of OnMasterDataDownloadRetry.
		/// </summary>
		/// <param name="action">Action to be invoked "after retry" is chosen</param>
		public static void OnMasterDataDownloadRetry(Action action)
		{
			// Whichever button closes this dialog, the retry action runs.
			SystemMessageDialog.Open(GetDownloadErrorTitle(),
				delegate(CommonDialog.ButtonType t, IMemory p) { action.NullSafeInvoke(); });
		}

		/// <summary>
		/// Impelmentation of OnMajorUpdate.
		/// </summary>
		/// <param name="storeUrl">URL of store</param>
		public static void OnMajorUpdate(string storeUrl)
		{
			// Every button opens the store URL, so this dialog has no way to dismiss it and
			// continue.
			SystemMessageDialog.Open(GetUpdateDialogTitleText(), GetUpdateTitle(),
				new CommonDialogItemBase.CustomDialogParameter() {
					YesButtonText = GetUpdateYesButton()
				},
				delegate(CommonDialog.ButtonType t, IMemory p) { Application.OpenURL(storeUrl); } );
		}

		/// <summary>
		/// Implementation of OnMaintenance.
		/// </summary>
		/// <param name="message">Message to be shown on maintenance dialog</param>
		public static void OnMaintenance(string message)
		{
			string dialogTitle = GetMantenanceTitleText();
			// Split always returns at least one element, so [0] never goes out of range. An empty
			// message gives empty dialog text, and a null message throws here.
			string dialogText = message.Split(Delimiter)[0];
			CommonDialogItemBase.CustomDialogParameter dialogParam = new CommonDialogItemBase.CustomDialogParameter() {
				YesButtonText = GetJumpToTwitterButtonText(),
				NoButtonText = GetReOpenAppButtonText()
			};

			SystemMessageDialog.Open(dialogTitle, dialogText, dialogParam,
									 CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton,
									 delegate (CommonDialog.ButtonType t, IMemory p) {
										 // Yes quits the application; every other button returns
										 // to the title screen.
										 if( t == CommonDialog.ButtonType.Yes ) {
											 Application.Quit();
										 } else {
											 Penguin.View.Transition.BackToTitle();
										 }
									 } );
		}

		/// <summary>
		/// Impelmentation of OnWarning.
		/// </summary>
		/// <param name="message">Message to be shown on warning dialog</param>
		/// <param name="action">Action to be invoked on Agree</param>
		public static void OnWarning(string message, Action action)
		{
			// The title uses the same text key as GetWarningDialogTitle and OnBan.
			SystemMessageDialog.Open(
				EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetWarningDialogTitle"),
				message,
				delegate (CommonDialog.ButtonType t, IMemory p) {
					// The caution update is sent under the startup key. undo runs before the
					// caller's action, so that action and any later requests use the normal
					// session key again.
					DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
						new SVAPI.UpdateCaution().Send(
							new UpdateCautionRequest(UserDM.UserId),
							delegate (EmptyResponse res) {
								undo();
								action.NullSafeInvoke();
							} );
					} );
				} );
		}

		/// <summary>
		/// Impelmentation of OnBan.
		/// </summary>
		public static void OnBan(string message)
		{
			SystemMessageDialog.Open(
				EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetWarningDialogTitle"),
				message,
				delegate (CommonDialog.ButtonType t, IMemory p) {
					Penguin.View.Transition.BackToTitle();
				} );
		}

		// Messages

		public static string MakeMessage(int errorType, int status, Exception exception)
		{
			WebException exceptionCasted = exception as WebException;
			if( exceptionCasted != null ) {
				// string.Empty turns the char into a string, so the number is appended rather than
				// added to the char. With errorType 2, a status enum value of 7 and status 404,
				// this gives "2" + 7404 = "27404". errorType gives a single digit only for values
				// 0 to 9.
				return (char)('0' + errorType) + string.Empty + ((int)exceptionCasted.Status * 1000 + status);
			} else {
				// With no WebException, errorType 1 and status 500 give "1500".
				return (char)('0' + errorType) + string.Empty + status;
			}
		}

		// Recoverable Error Dialog

		private static string GetRecoverableErrorTitle(string errorCode)
		{
			// The error code fills the format placeholder of the embedded title text.
			// string.Format throws if that text has a malformed placeholder.
			return (string.Format(EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetRecoverableErrorTitle"), errorCode));
		}
		private static string GetRecoverableErrorMessage()
		{
			return(EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetRecoverableErrorMessage"));
		}
		private static string GetRecoverableErrorRetryButtonText()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetRecoverableErrorRetryButtonText"));
		}
		private static string GetRecoverableErrorBackToTitleButtonText()
		{
			return(EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetRecoverableErrorBackToTitleButtonText"));
		}

		// Unrecoverable Error Dialog

		private static string GetUnrecoverableErrorTitle()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetUnrecoverableErrorTitle"));
		}
		private static string GetUnrecoverableErrorMessage(string errorCode)
		{
			return (string.Format(EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetUnrecoverableErrorMessage"), errorCode));
		}

		// Download Error Dialog

		private static string GetDownloadErrorTitle()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetDownloadErrorTitle"));
		}

		// Update Dialog

		private static string GetUpdateTitle()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetUpdateTitle"));
		}
		private static string GetUpdateDialogTitleText()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetUpdateDialogTitleText"));
		}

		// Maintenance Dialog
		private static string GetJumpToTwitterButtonText()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetJumpToTwitterButtonText"));
		}

		// Maintenance Dialog
		private static string GetReOpenAppButtonText()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetReOpenAppButtonText"));
		}

		private static string GetUpdateYesButton()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetUpdateYesButton"));
		}

		private static string GetMantenanceTitleText()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetMantenanceTitleText"));
		}

		// Warning and Ban

		private static string GetWarningDialogTitle()
		{
			return (EmbeddedTextDM.GetEmbeddedText("HttpSubject.GetWarningDialogTitle"));
		}
	}
}
