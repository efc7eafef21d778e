/*
 * Base class for the data-link support dialog items, with helpers that build a Memory payload for
 * each step of linking, unlinking, replacing or recovering an account with an external service and
 * open it through CommonDialog. Confirm dialogs store a Yes callback that runs a caller-supplied
 * action, and that action gets continuations which open the matching result or failure dialog. An
 * optional logout action is threaded through as the No callback and as the failure follow-up. A
 * login wait dialog and one platform-service login timeout coroutine are kept in fields so that
 * later calls can close or cancel them.
 */
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using System;
using System.Collections;
using UnityEngine;

namespace Penguin.View.Title
{
    /// <summary>
    /// Dialog items for the data-link screens derive from this class and call its protected
    /// helpers. The class itself shows no UI beyond the dialogs those helpers open.
    /// </summary>
    public class SupportDataLinkDialogItemBase : CommonDialogItemBase
    {
        /// <summary>
        /// Both labels are read from TitleDM once, when the type is initialized, and are shared by
        /// every subclass instance.
        /// </summary>
        protected readonly static string TwitterString = TitleDM.GetTwitterString();
        protected readonly static string RennoToIdString = TitleDM.GetRennoToIdString();

        /// <summary>
        /// Evaluated on every access. Only Android gets the Google Play label; every other runtime
        /// platform, the editor included, gets the Game Center label.
        /// </summary>
        protected static string PlatformGameServiceString
        {
            get
            {
                return Application.platform == RuntimePlatform.Android
                    ? TitleDM.GetGooglePlayGameServiceString()
                    : TitleDM.GetGameCenterString();
            }
        }
        /// <summary>
        /// Combines two dialog flags: the item shows no standard buttons and uses the HorizonLarge
        /// layout. The flows rely on their own Yes/No callbacks instead.
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        /// <summary>
        /// Holds the most recent dialog opened by AccountLoginDialogOpen. A new open overwrites it,
        /// and closing does not reset it to null.
        /// </summary>
        protected Base accountLoginDialog;
        /// <summary>
        /// The pending timeout enumerator, or null when no timeout is running. StopCoroutine needs
        /// this same instance to cancel it.
        /// </summary>
        private IEnumerator platformServiceTimeoutCoroutine;

        /// <summary>
        /// Performs no login step of its own and runs the callback at once, on the caller's call
        /// stack.
        /// </summary>
        protected void RennoToIdLogin(Action loginedAction)
        {
            loginedAction.Invoke();
        }

        protected void TwitterLogout()
        {
            TwitterDM.Logout();
        }

        /// <summary>
        /// Opens the unlink confirmation for the account linked to serviceName. The caller's
        /// unlinkAction receives one continuation and must invoke it once the unlink succeeds. No
        /// failure continuation is passed, so failure handling belongs to unlinkAction.
        /// </summary>
        protected void AccountLinkMatchDialogOpen(string serviceName, DataLinkUserData serviceUser, Action<Action> unlinkAction, Action afterUnlinkAction, Action logoutAction = null)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataDialogItem.TitleKey, TitleDM.GetDataUnlinkConfirmTitle(serviceName));
            // False puts the shared user-data dialog in confirmation mode.
            // AccountLinkMatchResultDialogOpen sets the same key to true for the result view.
            memory.Set(SupportDataLinkUserDataDialogItem.IsResultKey, false);
            memory.Set(SupportDataLinkUserDataDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataUnlinkConfirmUser(), serviceUser));
            memory.Set(SupportDataLinkUserDataDialogItem.MessageKey, TitleDM.GetDataUnlinkConfirmMessage(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.WarningMessageKey, TitleDM.GetDataUnlinkConfirmWarningMessage(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.YesCallbackKey, () =>
            {
                unlinkAction(() =>
                {
                    // Logout runs before the result dialog opens, and afterUnlinkAction runs after
                    // it has been requested.
                    if (logoutAction != null)
                    {
                        logoutAction();
                    }
                    AccountLinkMatchResultDialogOpen(serviceName, serviceUser);
                    afterUnlinkAction.NullSafeInvoke();
                });
            });
            // The No callback is only registered when a logout action exists. Otherwise the
            // payload carries no No entry at all.
            if (logoutAction != null)
            {
                memory.Set(SupportDataLinkUserDataDialogItem.NoCallbackKey, logoutAction);
            }
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataDialogItemPath, memory);
        }

        /// <summary>
        /// Result view of the unlink flow. It sets no Yes or No callback, so closing it triggers
        /// nothing here.
        /// </summary>
        protected void AccountLinkMatchResultDialogOpen(string serviceName, DataLinkUserData serviceUser)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataDialogItem.TitleKey, TitleDM.GetDataUnlinkResultTitle(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.IsResultKey, true);
            memory.Set(SupportDataLinkUserDataDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataUnlinkResultUser(), serviceUser));
            memory.Set(SupportDataLinkUserDataDialogItem.MessageKey, TitleDM.GetDataUnlinkResultMessage(serviceName));
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataDialogItemPath, memory);
        }

        /// <summary>
        /// Opens the replace confirmation, which shows the device's current user and the user
        /// already linked to the service side by side. linkAction receives a success continuation
        /// first and a failure continuation second.
        /// </summary>
        protected void AccountDataSelectDialogOpen(string serviceName, DataLinkUserData deviceUser, DataLinkUserData serviceUser, Action<Action, Action> linkAction, Action afterLinkAction, Action logoutAction = null)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.TitleKey, TitleDM.GetDataLinkReplaceConfirmTitle(serviceName));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.IsResultKey, false);
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkReplaceConfirmCurrentUser(), deviceUser));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.NextUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkReplaceConfirmLinkedUser(), serviceUser));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.MessageKey, TitleDM.GetDataLinkReplaceConfirmMessage(serviceName));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.WarningMessageKey, TitleDM.GetDataLinkReplaceConfirmWarningMessage(serviceName));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.YesCallbackKey, () =>
            {
                linkAction(
                    () =>
                    {
                        // On success the result dialog is given deviceUser, even though that
                        // method's parameter is named serviceUser.
                        AccountDataSelectResultDialogOpen(serviceName, deviceUser);
                        afterLinkAction.NullSafeInvoke();
                    },
                    () =>
                    {
                        // On failure the failure dialog opens, and logoutAction runs only when its
                        // button closes the dialog.
                        AccountDataLinkFailure(serviceName, logoutAction);
                    }
                );
            });
            if (logoutAction != null)
            {
                memory.Set(SupportDataLinkUserDataReConnectionDialogItem.NoCallbackKey, logoutAction);
            }
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataReConnectionDialogItemPath, memory);
        }
        /// <summary>
        /// Result view of the replace flow. It adds a notice message, which the unlink result does
        /// not have.
        /// </summary>
        protected void AccountDataSelectResultDialogOpen(string serviceName, DataLinkUserData serviceUser)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.TitleKey, TitleDM.GetDataLinkReplaceResultTitle(serviceName));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.IsResultKey, true);
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkReplaceResultCurrentUser(), serviceUser));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.MessageKey, TitleDM.GetDataLinkReplaceResultMessage(serviceName));
            memory.Set(SupportDataLinkUserDataReConnectionDialogItem.NoticeMessageKey, TitleDM.GetDataLinkReplaceResultNoticeMessage(serviceName));
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataReConnectionDialogItemPath, memory);
        }

        /// <summary>
        /// Recovery confirmation showing both users. Compared with AccountDataSelectDialogOpen the
        /// keys are swapped: deviceUser goes under NextUserDataKey and serviceUser under
        /// CurrentUserDataKey. Yes goes straight to the recovery result, with no success or failure
        /// branch.
        /// </summary>
        protected void AccountDataRecoverySelectDialogOpen(string serviceName, DataLinkUserData deviceUser, DataLinkUserData serviceUser, Action migrate, Action logoutAction = null)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataDialogItem.TitleKey, TitleDM.GetDataLinkRecoveryConfirmTitle());
            memory.Set(SupportDataLinkUserDataDialogItem.IsResultKey, false);
            memory.Set(SupportDataLinkUserDataDialogItem.NextUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkRecoveryUserConfirmCurrentUser(), deviceUser));
            memory.Set(SupportDataLinkUserDataDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkRecoveryUserConfirmLinkedUser(), serviceUser));
            memory.Set(SupportDataLinkUserDataDialogItem.MessageKey, TitleDM.GetDataLinkRecoveryUserConfirmMessage(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.WarningMessageKey, TitleDM.GetDataLinkRecoveryUserConfirmWarningMessage());
            memory.Set(SupportDataLinkUserDataDialogItem.YesCallbackKey, () =>
            {
                AccountRecoveryDataLinkResultDialogOpen(serviceUser, migrate);
            });
            if (logoutAction != null)
            {
                memory.Set(SupportDataLinkUserDataDialogItem.NoCallbackKey, logoutAction);
            }
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataDialogItemPath, memory);
        }
        /// <summary>
        /// Single-user variant of the recovery confirmation, showing only the service-side user and
        /// no warning message.
        /// </summary>
        protected void AccountRecoveryDataLinkDialogOpen(DataLinkUserData serviceUser, Action migrate, Action logoutAction = null)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataDialogItem.TitleKey, TitleDM.GetDataLinkRecoveryConfirmTitle());
            memory.Set(SupportDataLinkUserDataDialogItem.IsResultKey, false);
            memory.Set(SupportDataLinkUserDataDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkRecoveryConfirmLinkedUser(), serviceUser));
            memory.Set(SupportDataLinkUserDataDialogItem.MessageKey, TitleDM.GetDataLinkRecoveryConfirmMessage());
            memory.Set(SupportDataLinkUserDataDialogItem.YesCallbackKey, () =>
            {
                AccountRecoveryDataLinkResultDialogOpen(serviceUser, migrate);
            });
            if (logoutAction != null)
            {
                memory.Set(SupportDataLinkUserDataDialogItem.NoCallbackKey, logoutAction);
            }
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataDialogItemPath, memory);
        }
        /// <summary>
        /// migrate runs synchronously before the result payload is built, so the result dialog only
        /// opens after it returns. If migrate throws, no dialog opens.
        /// </summary>
        protected void AccountRecoveryDataLinkResultDialogOpen(DataLinkUserData serviceUser, Action migrate)
        {
            migrate();
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataDialogItem.TitleKey, TitleDM.GetDataLinkRecoveryResultTitle());
            memory.Set(SupportDataLinkUserDataDialogItem.IsResultKey, true);
            memory.Set(SupportDataLinkUserDataDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkRecoveryResultUser(), serviceUser));
            memory.Set(SupportDataLinkUserDataDialogItem.MessageKey, TitleDM.GetDataLinkRecoveryResultMessage());
            // Confirming the recovery result calls Transition.BackToTitle(true) instead of just
            // closing.
            memory.Set(SupportDataLinkUserDataDialogItem.YesCallbackKey, () =>
            {
                Transition.BackToTitle(true);
            });
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataDialogItemPath, memory);
        }

        /// <summary>
        /// Opens the confirmation for starting a new link, showing the device's user. It has the
        /// same success/failure continuation shape as the replace flow but ends in
        /// AccountDataLinkSuccess.
        /// </summary>
        protected void AccountDataLinkDialogOpen(string serviceName, DataLinkUserData deviceData, Action<Action, Action> linkAction, Action afterLinkAction, Action logoutAction = null)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataDialogItem.TitleKey, TitleDM.GetDataLinkStartConfirmTitle(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.IsResultKey, false);
            memory.Set(SupportDataLinkUserDataDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkStartConfirmUser(), deviceData));
            memory.Set(SupportDataLinkUserDataDialogItem.MessageKey, TitleDM.GetDataLinkStartConfirmMessage(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.YesCallbackKey, () =>
            {
                linkAction(
                    () =>
                    {
                        // The success dialog opens first, then afterLinkAction runs.
                        AccountDataLinkSuccess(serviceName, deviceData);
                        afterLinkAction.NullSafeInvoke();
                    },
                    () =>
                    {
                        AccountDataLinkFailure(serviceName, logoutAction);
                    }
                );
            });
            if (logoutAction != null)
            {
                memory.Set(SupportDataLinkUserDataDialogItem.NoCallbackKey, logoutAction);
            }
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataDialogItemPath, memory);
        }

        /// <summary>
        /// Result view after a new link, with a notice message. It sets no callbacks.
        /// </summary>
        protected void AccountDataLinkSuccess(string serviceName, DataLinkUserData deviceData)
        {
            Memory memory = new Memory();
            memory.Set(SupportDataLinkUserDataDialogItem.TitleKey, TitleDM.GetDataLinkStartResultTitle(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.IsResultKey, true);
            memory.Set(SupportDataLinkUserDataDialogItem.CurrentUserDataKey, new Jackpot.Tuple<string, DataLinkUserData>(TitleDM.GetDataLinkStartResulttUser(), deviceData));
            memory.Set(SupportDataLinkUserDataDialogItem.MessageKey, TitleDM.DataLinkStartResultMessage(serviceName));
            memory.Set(SupportDataLinkUserDataDialogItem.NoticeMessageKey, TitleDM.DataLinkStartResultNoticeMessage(serviceName));
            CommonDialog.Open(AssetPath.SupportDataLinkUserDataDialogItemPath, memory);
        }
        /// <summary>
        /// Opens a buttonless wait dialog and keeps its reference for AccountLoginDialogClose. The
        /// close callback ignores both arguments and always runs loginCancelAction, so an
        /// AccountLoginDialogClose that triggers that callback also fires loginCancelAction.
        /// </summary>
        protected void AccountLoginDialogOpen(string serviceName, Action loginCancelAction)
        {
            accountLoginDialog = MessageDialog.Open(
                 TitleDM.GetAccountLoginTitle(serviceName),
                 TitleDM.GetAccountLoginMessage(serviceName),
                 CommonDialog.DialogAttribute.NoButton,
                (_, __) => { loginCancelAction(); }
            );
        }

        protected void AccountLoginDialogClose()
        {
            // The field is not cleared afterward, so a later call targets the same dialog instance
            // again.
            if (accountLoginDialog != null)
            {
                accountLoginDialog.CloseImmediately();
            }
        }

        /// <summary>
        /// Shown by both link flows when linkAction reports failure. The dialog has a Yes button,
        /// and any closing callback runs logoutAction when one was given.
        /// </summary>
        protected void AccountDataLinkFailure(string serviceName, Action logoutAction = null)
        {
            MessageDialog.Open(
                 TitleDM.DataLinkFailedTitle(),
                 TitleDM.DataLinkFailed(serviceName),
                 CommonDialog.DialogAttribute.YesButton,
                 (type, memory) =>
                 {
                     if (logoutAction != null)
                     {
                         logoutAction();
                     }
                 }
            );
        }

        /// <summary>
        /// Same shape as AccountDataLinkFailure but with the error title and message, for failures
        /// reported by the API instead of by the link step.
        /// </summary>
        protected void AccountApiError(string serviceName, Action logoutAction = null)
        {
            MessageDialog.Open(
                 TitleDM.DataLinkErrorTitle(),
                 TitleDM.DataLinkError(serviceName),
                 CommonDialog.DialogAttribute.YesButton,
                 (type, memory) =>
                 {
                     if (logoutAction != null)
                     {
                         logoutAction();
                     }
                 }
            );
        }
        /// <summary>
        /// At most one timeout is pending. An earlier one is stopped first, so calling this twice
        /// restarts the wait and only the latest onTimeout can fire. Both platforms use
        /// Constant.GameCenterLoginTimeoutSeconds.
        /// </summary>
        protected void StartPlatformServiceTimeoutCoroutine(Action onTimeout)
        {
            AbortPlatformServiceTimeoutCoroutine();
            platformServiceTimeoutCoroutine = TimeoutCoroutine(
                Constant.GameCenterLoginTimeoutSeconds,
                () =>
                {
                    // The field is cleared before onTimeout runs. An abort called from inside
                    // onTimeout then finds nothing to stop, and a timeout restarted inside
                    // onTimeout is not wiped afterward.
                    platformServiceTimeoutCoroutine = null;
                    onTimeout.NullSafeInvoke();
                });
            StartCoroutine(platformServiceTimeoutCoroutine);
        }

        /// <summary>
        /// Does nothing when no timeout is pending. Otherwise it stops the stored enumerator, so
        /// its onTimeout never runs, and marks the slot as empty.
        /// </summary>
        protected void AbortPlatformServiceTimeoutCoroutine()
        {
            if (platformServiceTimeoutCoroutine == null)
            {
                return;
            }
            StopCoroutine(platformServiceTimeoutCoroutine);
            platformServiceTimeoutCoroutine = null;
        }

        /// <summary>
        /// WaitForSeconds counts scaled time. With Time.timeScale at 0 the wait never ends, and at
        /// 0.5 a 10-second timeout takes 20 real seconds.
        /// </summary>
        private IEnumerator TimeoutCoroutine(float waitTime, Action onTimeout)
        {
            yield return new WaitForSeconds(waitTime);
            onTimeout.NullSafeInvoke();
        }
    }
}
