/*
 * Lets the user recover account data through one of three external services, shown as a dialog
 * with no buttons of its own. Setup gives each service button a handler and a click sound. Each
 * handler asks its service for the account's link state and passes the result to a matching
 * state-select method. For a linked account, that method calls the service's ChangeUser, which
 * leads to one of three follow-up dialogs; for any other handled state, it shows an error message.
 * The platform path ignores repeat taps while a request is in flight, and closing the dialog stops
 * the base class's platform timeout coroutine.
 */
using Jackpot;
using Penguin.DM;
using System;
using UnityEngine;
using UI = UnityEngine.UI;
using Penguin.Extends;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Title
{
    public class SupportDataLinkRecoveryDialogItem : SupportDataLinkDialogItemBase
    {
        /// <summary>
        /// Combines two flags: no footer buttons and the large horizontal layout. The service
        /// buttons in the body are the only way for the user to act.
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
            get { return TitleDM.GetSupportDataLinkRecoveryDialogTitle(); }
        }

        [SerializeField]
        SimpleButton twitter;
        [SerializeField]
        SimpleButton rennotoIdButton;
        [SerializeField]
        SimpleButton platfromButton;
        [SerializeField]
        LocalizedText platfromText;
        [SerializeField]
        GameObject googlePlayIcon;

        /// <summary>
        /// Set when a platform-service state request starts and cleared only when its state
        /// callback runs. While set, further platform taps return at once, so at most one request
        /// is in flight.
        /// </summary>
        bool isWaitingPlatformService;

        /// <summary>
        /// Each button gets two OnClick handlers: its service action and the shared decision sound.
        /// The platform label is filled from PlatformGameServiceString, and googlePlayIcon is shown
        /// only when running on Android.
        /// </summary>
        public override void Setup(IMemory parameter)
        {
            twitter.AddEvent(InputEventType.OnClick, OnTwitterButtonClicked);
            rennotoIdButton.AddEvent(InputEventType.OnClick, OnRennoToIdButtonClicked);
            platfromButton.AddEvent(InputEventType.OnClick, OnPlatformButtonClicked);
            twitter.AddEvent(InputEventType.OnClick, () => { Sound.Instance.Play(TitleDM.GetDecisionSeCue()); });
            rennotoIdButton.AddEvent(InputEventType.OnClick, () => { Sound.Instance.Play(TitleDM.GetDecisionSeCue()); });
            platfromButton.AddEvent(InputEventType.OnClick, () => { Sound.Instance.Play(TitleDM.GetDecisionSeCue()); });
            platfromText.text = TitleDM.GetPlatformText(PlatformGameServiceString);
            googlePlayIcon.SetActive(Application.platform == RuntimePlatform.Android);
        }

        public override void OnClose()
        {
            // Stops the base class's platform-service timeout coroutine when the dialog closes.
            AbortPlatformServiceTimeoutCoroutine();
        }

        private void OnTwitterButtonClicked()
        {
            // The Twitter state arrives through the TwitterStateSelect callback rather than as a
            // return value.
            TwitterDM.GetState(TwitterStateSelect);
        }

        /// <summary>
        /// For Linked, ChangeUser gets three callbacks. The first reports that the account is
        /// already linked. The second receives a device user, a service user and migrate, and opens
        /// the recovery selection dialog. The third receives only the service user and migrate, and
        /// opens the data-link dialog. Every branch except NotConnected passes TwitterLogout, so
        /// the Twitter session is logged out on those paths.
        /// </summary>
        private void TwitterStateSelect(TwitterDM.State state)
        {
            switch (state)
            {
                case TwitterDM.State.Linked:
                    TwitterDM.ChangeUser(
                        () =>
                        {
                            ErrorMessageDialogOpen(TitleDM.GetTwitterLinkedTitle(), TitleDM.GetTwitterLinkedMessage(), TwitterLogout);
                        },
                        (deviceUser, serviceUser, migrate) =>
                        {
                            AccountDataRecoverySelectDialogOpen(TwitterString, deviceUser, serviceUser, migrate, TwitterLogout);
                        },
                        (serviceUser, migrate) =>
                        {
                            AccountRecoveryDataLinkDialogOpen(serviceUser, migrate, TwitterLogout);
                        });
                    break;
                case TwitterDM.State.NotLinked:
                    ErrorMessageDialogOpen(TitleDM.GetTwitterNotLinkedTitle(), TitleDM.GetTwitterNotLinkedMessage(), TwitterLogout);
                    break;
                case TwitterDM.State.NotConnected:
                    ErrorMessageDialogOpen(TitleDM.GetTwitterLoginFailedTitle(), TitleDM.GetTwitterLoginFailedMessage(TwitterString));
                    break;
                case TwitterDM.State.ApiError:
                    ErrorMessageDialogOpen(TitleDM.GetTwitterApiErrorTitle(), TitleDM.GetTwitterApiErrorMessage(), TwitterLogout);
                    break;
            }
        }
        private void OnRennoToIdButtonClicked()
        {
            // The second callback receives a cancel value and opens a login dialog with it.
            // RennoToIdStateSelect closes that dialog before acting on the state.
            RennotoIdDM.GetStateForRecovery(RennoToIdStateSelect, cancel =>
            {
                AccountLoginDialogOpen(RennoToIdString, cancel);
            });
        }

        /// <summary>
        /// Same branching as the Twitter path, but no logout action is passed, so the service
        /// session is left as it is. The NotConnected branch uses the login-failed texts whose
        /// names differ from the other branches.
        /// </summary>
        private void RennoToIdStateSelect(RennotoIdDM.State state)
        {
            AccountLoginDialogClose();
            switch (state)
            {
                case RennotoIdDM.State.Linked:
                    RennotoIdDM.ChangeUser(
                        () =>
                        {
                            ErrorMessageDialogOpen(TitleDM.GetRennotoIdLinkedTitle(), TitleDM.GetRennotoIdLinkedMessage());
                        },
                        (deviceUser, serviceUser, migrate) =>
                        {
                            AccountDataRecoverySelectDialogOpen(RennoToIdString, deviceUser, serviceUser, migrate);
                        },
                        (serviceUser, migrate) =>
                        {
                            AccountRecoveryDataLinkDialogOpen(serviceUser, migrate);
                        });
                    break;
                case RennotoIdDM.State.NotLinked:
                    ErrorMessageDialogOpen(TitleDM.GetRennotoIdNotLinkedTitle(), TitleDM.GetRennotoIdNotLinkedMessage());
                    break;
                case RennotoIdDM.State.NotConnected:
                    ErrorMessageDialogOpen(TitleDM.GetKlabidLoginFailedTitle(), TitleDM.GetKlabidLoginFailedMessage(RennoToIdString));
                    break;
                case RennotoIdDM.State.ApiError:
                    ErrorMessageDialogOpen(TitleDM.GetRennotoIdApiErrorTitle(), TitleDM.GetRennotoIdApiErrorMessage());
                    break;
            }
        }

        private void OnPlatformButtonClicked()
        {
            if (isWaitingPlatformService)
            {
                return;
            }
            isWaitingPlatformService = true;
            // The success callback clears isWaitingPlatformService before branching, so a new tap
            // is accepted again once any state has been delivered. The second argument is null.
            PlatformGameServiceDM.GetState(
                state =>
                {
                    isWaitingPlatformService = false;
                    PlatformStateSelect(state);
                },
                null);
        }

        /// <summary>
        /// Closes any open account login dialog first. Only Linked, NotLinked and NotConnected are
        /// handled; any other state leaves the switch without opening a dialog.
        /// </summary>
        private void PlatformStateSelect(PlatformGameServiceDM.State state)
        {
            AccountLoginDialogClose();
            switch (state)
            {
                case PlatformGameServiceDM.State.Linked:
                    PlatformGameServiceDM.ChangeUser(
                        () =>
                        {
                            ErrorMessageDialogOpen(TitleDM.GetPlatformLinkedTitle(), TitleDM.GetPlatformLinkedMessage());
                        },
                        (deviceUser, serviceUser, migrate) =>
                        {
                            AccountDataRecoverySelectDialogOpen(PlatformGameServiceString, deviceUser, serviceUser, migrate);
                        },
                        (serviceUser, migrate) =>
                        {
                            AccountRecoveryDataLinkDialogOpen(serviceUser, migrate);

                        });
                    break;
                case PlatformGameServiceDM.State.NotLinked:
                    ErrorMessageDialogOpen(TitleDM.GetPlatformNotLinkedTitle(), TitleDM.GetPlatformNotLinkedMessage());
                    break;
                case PlatformGameServiceDM.State.NotConnected:
                    ErrorMessageDialogOpen(TitleDM.GetPlatformLoginFailedTitle(), TitleDM.GetPlatformLoginFailedMessage(PlatformGameServiceString));
                    break;
            }
        }

        /// <summary>
        /// When a logout action is given, it runs before the message opens, not after the user
        /// dismisses it. The message dialog has a single Yes button.
        /// </summary>
        private void ErrorMessageDialogOpen(string title, string message, Action logoutAction = null)
        {
            if (logoutAction != null)
            {
                logoutAction();
            }
            MessageDialog.Open(
                    title,
                    message,
                    CommonDialog.DialogAttribute.YesButton
            );
        }
    }
}
