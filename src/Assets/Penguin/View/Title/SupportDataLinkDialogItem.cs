/*
 * Runs the data-link dialog, where the player links or unlinks the device account with three
 * outside services and can open the platform achievements screen. Setup registers the four button
 * handlers and adjusts the platform row for Android, and OnOpen fills in the service labels. Each
 * service button asks its DM for a link state, then opens one of the base class's account dialogs.
 * UpdateServiceText is passed to those dialogs as the refresh to run after a change. The platform
 * and achievement buttons share the isWaitingPlatformService flag, so a second click is ignored
 * while a platform request is pending.
 */
using System;
using System.Collections;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Title
{
    public class SupportDataLinkDialogItem : SupportDataLinkDialogItemBase
    {
        [SerializeField]
        private SimpleButton twitter = null;

        [SerializeField]
        private SimpleButton rennotoIdButton = null;

        [SerializeField]
        private SimpleButton platfromButton = null;

        [SerializeField]
        private SimpleButton achievementButton = null;

        [SerializeField]
        private LocalizedText twitterText = null;

        [SerializeField]
        private LocalizedText rennotoIdText = null;

        [SerializeField]
        private LocalizedText platfromText = null;

        [SerializeField]
        private LocalizedText outerServiceRewardText = null;

        [SerializeField]
        private GameObject googlePlayIcon = null;

        [SerializeField]
        private GameObject googlePlayAchievementIcon = null;

        /// <summary>
        /// Used twice on Android: as the label's sizeDelta x (-50) and, halved and negated, as its
        /// anchored x position (-50 / 2 * -1 = 25).
        /// </summary>
        private static float platformTextSizeOffsetX = -50f;
        /// <summary>
        /// Set before a platform or achievement request starts and cleared in that request's
        /// callbacks. While it is true, both platform buttons return at once, which keeps requests
        /// from overlapping.
        /// </summary>
        private bool isWaitingPlatformService;
        private IEnumerator platformAchievementTimeoutCoroutine;

        /// <summary>
        /// The flags are combined with a bitwise OR, so the dialog has both a close button and the
        /// large horizontal layout.
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get { return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge; }
        }

        public override string Title
        {
            get { return TitleDM.GetDataLinkTitle(); }
        }

        /// <summary>
        /// Every call adds another click handler to each button through AddEvent. The Android check
        /// runs three times: for each of the two Google Play icons and for the label layout.
        /// </summary>
        public override void Setup(IMemory parameter)
        {
            twitter.AddEvent(InputEventType.OnClick, OnTwitterButtonClicked);
            rennotoIdButton.AddEvent(InputEventType.OnClick, OnRennoToIdButtonClicked);
            platfromButton.AddEvent(InputEventType.OnClick, OnPlatformButtonClicked);
            achievementButton.AddEvent(InputEventType.OnClick, OnAchievementButtonClicked);
            googlePlayIcon.SetActive(Application.platform == RuntimePlatform.Android);
            googlePlayAchievementIcon.SetActive(Application.platform == RuntimePlatform.Android);
            // Only Android moves and resizes the platform label. The label's y values are taken
            // from its current sizeDelta.y, so only the x values come from the offset.
            if (Application.platform == RuntimePlatform.Android)
            {
                var platformTextRectTransform = platfromText.gameObject.GetComponent<RectTransform>();
                var y = platformTextRectTransform.sizeDelta.y;
                platformTextRectTransform.anchoredPosition = new Vector2(platformTextSizeOffsetX / 2f * -1, y);
                platformTextRectTransform.sizeDelta = new Vector2(platformTextSizeOffsetX, y);
            }
        }

        public override void OnOpen()
        {
            this.UpdateServiceText();
        }

        /// <summary>
        /// Aborts the base class's platform-service timeout first. The achievement timeout
        /// coroutine is stopped only if one has been stored.
        /// </summary>
        public override void OnClose()
        {
            this.AbortPlatformServiceTimeoutCoroutine();
            if (platformAchievementTimeoutCoroutine != null)
            {
                StopCoroutine(platformAchievementTimeoutCoroutine);
            }
        }

        /// <summary>
        /// Each label is skipped once IsDestroyed reports it gone, so a refresh callback that
        /// arrives late leaves destroyed objects alone. Each remaining label gets the linked or
        /// not-linked wording for its service. The reward notice stays visible only while TitleDM
        /// reports that no outer service has been linked yet.
        /// </summary>
        private void UpdateServiceText()
        {
            if (!twitterText.IsDestroyed())
            {
                if (TwitterDM.IsLinked)
                {
                    twitterText.text = TitleDM.GetLinkedServiceString(TwitterString);
                }
                else
                {
                    twitterText.text = TitleDM.GetNotLinkedServiceString(TwitterString);
                }
            }

            if (!rennotoIdText.IsDestroyed())
            {
                if (RennotoIdDM.IsLinked)
                {
                    rennotoIdText.text = TitleDM.GetLinkedServiceString(RennoToIdString);
                }
                else
                {
                    rennotoIdText.text = TitleDM.GetNotLinkedServiceString(RennoToIdString);
                }
            }

            if (!platfromText.IsDestroyed())
            {
                if (PlatformGameServiceDM.IsLinked)
                {
                    platfromText.text = TitleDM.GetLinkedServiceString(PlatformGameServiceString);
                }
                else
                {
                    platfromText.text = TitleDM.GetNotLinkedServiceString(PlatformGameServiceString);
                }
            }

            if (!outerServiceRewardText.IsDestroyed())
            {
                outerServiceRewardText.gameObject.SetActive(!TitleDM.HasAlreadyOuterServiceDataLinked);
            }
        }

        private void OnTwitterButtonClicked()
        {
            TwitterDM.GetState(this.TwitterStateSelect);
        }

        /// <summary>
        /// On Linked, ChangeUser gets three callbacks: one opens the link-match dialog with Unlink
        /// as its action, one opens the data-select dialog with both users and Link, and one opens
        /// the recovery dialog. Every Twitter path also passes TwitterLogout, which the RennoToId
        /// and platform paths do not pass.
        /// </summary>
        private void TwitterStateSelect(TwitterDM.State state)
        {
            switch (state)
            {
                case TwitterDM.State.Linked:
                    TwitterDM.ChangeUser(
                        () =>
                        {
                            this.AccountLinkMatchDialogOpen(SupportDataLinkDialogItemBase.TwitterString,
                                TwitterDM.GetDeviceUserData(), TwitterDM.Unlink,
                                this.UpdateServiceText, this.TwitterLogout);
                        },
                        (deviceUser, serviceUser, _) =>
                        {
                            this.AccountDataSelectDialogOpen(SupportDataLinkDialogItemBase.TwitterString, deviceUser,
                                serviceUser, TwitterDM.Link, this.UpdateServiceText, this.TwitterLogout);
                        },
                        (serviceUser, migrate) =>
                        {
                            this.AccountRecoveryDataLinkDialogOpen(serviceUser, migrate, this.TwitterLogout);
                        });
                    break;
                case TwitterDM.State.NotLinked:
                    this.AccountDataLinkDialogOpen(SupportDataLinkDialogItemBase.TwitterString, TwitterDM.GetDeviceUserData(), TwitterDM.Link, this.UpdateServiceText, this.TwitterLogout);
                    break;
                case TwitterDM.State.NotConnected:
                // NotConnected and ApiError are handled the same way, by opening the API-error
                // dialog.
                case TwitterDM.State.ApiError:
                    this.AccountApiError(SupportDataLinkDialogItemBase.TwitterString, this.TwitterLogout);
                    break;
            }
        }

        /// <summary>
        /// The second callback receives a cancel action and shows the login dialog with it.
        /// RennoToIdStateSelect closes that dialog before it handles the state.
        /// </summary>
        private void OnRennoToIdButtonClicked()
        {
            RennotoIdDM.GetStateForDataLink(
                this.RennoToIdStateSelect,
                (cancel) =>
                {
                    this.AccountLoginDialogOpen(SupportDataLinkDialogItemBase.RennoToIdString, cancel);
                }
            );
        }

        private void RennoToIdStateSelect(RennotoIdDM.State state)
        {
            // Closed first so that every state branch, errors included, starts with the login
            // dialog gone.
            this.AccountLoginDialogClose();

            switch (state)
            {
                case RennotoIdDM.State.Linked:
                    RennotoIdDM.ChangeUser(
                        () =>
                        {
                            // Uses the local RennoToIdUnlink rather than RennotoIdDM.Unlink, so a
                            // failed unlink can retry or report an error.
                            this.AccountLinkMatchDialogOpen(SupportDataLinkDialogItemBase.RennoToIdString,
                                RennotoIdDM.GetDeviceUserData(), this.RennoToIdUnlink, this.UpdateServiceText);
                        },
                        (deviceUser, serviceUser, _) =>
                        {
                            this.AccountDataSelectDialogOpen(SupportDataLinkDialogItemBase.RennoToIdString, deviceUser,
                                serviceUser, RennotoIdDM.Link, this.UpdateServiceText);
                        },
                        (serviceUser, migrate) =>
                        {
                            this.AccountRecoveryDataLinkDialogOpen(serviceUser, migrate);
                        });
                    break;
                case RennotoIdDM.State.NotLinked:
                    this.AccountDataLinkDialogOpen(SupportDataLinkDialogItemBase.RennoToIdString, RennotoIdDM.GetDeviceUserData(), RennotoIdDM.Link, this.UpdateServiceText);
                    break;
                case RennotoIdDM.State.NotConnected:
                case RennotoIdDM.State.ApiError:
                    this.AccountApiError(SupportDataLinkDialogItemBase.RennoToIdString);
                    break;
            }
        }

        /// <summary>
        /// Ignores the click while a platform request is pending. The flag is cleared only inside
        /// the state callback, just before the state is handled.
        /// </summary>
        private void OnPlatformButtonClicked()
        {
            if (this.isWaitingPlatformService)
            {
                return;
            }

            this.isWaitingPlatformService = true;

            PlatformGameServiceDM.GetState(
                (state) =>
                {
                    this.isWaitingPlatformService = false;
                    this.PlatformStateSelect(state);
                },
                null);
        }

        private void PlatformStateSelect(PlatformGameServiceDM.State state)
        {
            this.AccountLoginDialogClose();

            switch (state)
            {
                case PlatformGameServiceDM.State.Linked:
                    PlatformGameServiceDM.ChangeUser(
                        () =>
                        {
                            this.AccountLinkMatchDialogOpen(SupportDataLinkDialogItemBase.PlatformGameServiceString,
                                PlatformGameServiceDM.GetDeviceUserData(), PlatformGameServiceDM.Unlink,
                                this.UpdateServiceText);
                        },
                        (deviceUser, serviceUser, _) =>
                        {
                            // The data-select dialog expects a link action that takes two
                            // arguments. This lambda drops the second one and forwards only the
                            // callback, because PlatformGameServiceDM.Link takes a single
                            // argument.
                            this.AccountDataSelectDialogOpen(SupportDataLinkDialogItemBase.PlatformGameServiceString, deviceUser, serviceUser, (callback, __) => { PlatformGameServiceDM.Link(callback); }, this.UpdateServiceText);
                        },
                        (serviceUser, migrate) =>
                        {
                            this.AccountRecoveryDataLinkDialogOpen(serviceUser, migrate);
                        });
                    break;
                case PlatformGameServiceDM.State.NotLinked:

                    this.AccountDataLinkDialogOpen(SupportDataLinkDialogItemBase.PlatformGameServiceString,
                        PlatformGameServiceDM.GetDeviceUserData(), this.PlatformGameServiceLink, this.UpdateServiceText);
                    break;
                // Only NotConnected opens the error dialog here. Any platform state not listed in
                // this switch opens no dialog at all.
                case PlatformGameServiceDM.State.NotConnected:
                    this.AccountApiError(SupportDataLinkDialogItemBase.PlatformGameServiceString);
                    break;
            }
        }

        /// <summary>
        /// Sign-in comes first. On success the flag is cleared, the score is reported, and the
        /// achievements UI opens only after the report completes. On failure the flag is also
        /// cleared and a login error message is shown, so the buttons do not stay locked.
        /// </summary>
        private void OnAchievementButtonClicked()
        {
            if (this.isWaitingPlatformService)
            {
                return;
            }

            this.isWaitingPlatformService = true;

            PlatformAchievementDM.ActionAfterSignedIn(() =>
            {
                this.isWaitingPlatformService = false;
                PlatformAchievementDM.ReportScore(() =>
                {
                    PlatformAchievementDM.OpenAchievementUI();
                });
            }, () =>
            {
                this.isWaitingPlatformService = false;
                MessageDialog.Open(TitleDM.GetGameServiceLoginErrorTitle(), TitleDM.GetGameServiceLoginErrorMessage());
            });
        }

        /// <summary>
        /// Passes three callbacks to RennotoIdDM.Unlink. The given callback is forwarded as the
        /// first. The second calls RennoToIdLogin with OnRennoToIdButtonClicked, which restarts the
        /// state lookup if it is invoked. The third shows the RennoToId API error.
        /// </summary>
        private void RennoToIdUnlink(Action callback)
        {
            RennotoIdDM.Unlink(callback,
                () =>
                {
                    this.RennoToIdLogin(this.OnRennoToIdButtonClicked);
                },
                () =>
                {
                    this.AccountApiError(SupportDataLinkDialogItemBase.RennoToIdString);
                }
            );
        }

        /// <summary>
        /// Fits PlatformGameServiceDM.Link, which takes one callback, to the two-callback link
        /// shape that AccountDataLinkDialogOpen receives. Only successCallback is forwarded.
        /// </summary>
        private void PlatformGameServiceLink(Action successCallback, Action failureCallback)
        {
            PlatformGameServiceDM.Link(successCallback);
        }
    }
}
