/*
 * Runs the title screen. Setup wires the buttons, starts the particle effect, title sound, delayed
 * voice, BGM and tap animation, and fills the version, player ID and registration labels. A tap
 * disables the menu buttons and starts Auth with callbacks for success, failure and user creation.
 * On success it chains an optional offline check, CheckActiveCode and CheckUserVerify before
 * starting the tutorial checker's title runner. The data-recovery and logout buttons reuse the
 * same tap flow, and a timeout coroutine helper is kept in a field so that at most one timer runs
 * at once.
 */
using Avalon;
using System.Collections;
using SelmeVel;
using SelmeVel.Structure;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Title.Utils;
using Penguin.Extends;
using Penguin.Loader;
using UnityEngine;
using UnityEngine.UI;
using Jigbox.Components;

namespace Penguin.View.Title
{
    /// <summary>
    /// タイトル画面
    /// </summary>
    public class Title : SubSceneBase
    {
        /// <summary>
        /// Set through BindEntryPoint; OnAwake dereferences it, so it has to be bound before
        /// OnAwake runs.
        /// </summary>
        private EntryPoint entryPoint;
        /// <summary>
        /// Holds the running timeout enumerator so that StopCoroutine can stop that same instance;
        /// it is null when no timer is pending.
        /// </summary>
        private IEnumerator authTimeoutCoroutine;

        [SerializeField]
        private SimpleButton tapToStartButton;

        [SerializeField]
        private SimpleButton contactButton;

        [SerializeField]
        private SimpleButton cacheClearButton;

        [SerializeField]
        private SimpleButton dataRecoveryButton;

        [SerializeField]
        private SimpleButton ysdkLogoutButton;

        [SerializeField]
        private RawImage titleImage;

        [SerializeField]
        private GameObject titleParticleEffect;

        [SerializeField]
        private Animator tapToStartEffectAnimator;

        [SerializeField]
        private LocalizedText appVersionText;

        [SerializeField]
        private LocalizedText playerIdText;

        [SerializeField]
        private LocalizedText jasracNumberIosText;

        [SerializeField]
        private LocalizedText jasracNumberAndroidText;

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public override void Setup(object param)
        {
            this.tapToStartButton.AddEvent(InputEventType.OnClick, () => this.OnClickScreen());
            this.contactButton.AddEvent(InputEventType.OnClick, this.OnContactButtonClicked);
            this.cacheClearButton.AddEvent(InputEventType.OnClick, this.OnCacheClearButtonClicked);
            this.dataRecoveryButton.AddEvent(InputEventType.OnClick, this.OnCacheRecoveryButtonClicked);
            this.ysdkLogoutButton.AddEvent(InputEventType.OnClick, this.OnYsdklogout);

            // In AvalonSupport mode the data-recovery button is always hidden. The logout button
            // is shown only when the channel ID string equals "5"; otherwise it keeps its
            // serialized state.
            if (AvalonSupport.IsSupport)
            {
                this.dataRecoveryButton.gameObject.SetActive(false);
                if (SelmeVel.Config.GetPlatFormChannelID() == "5")
                {
                    this.ysdkLogoutButton.gameObject.SetActive(true);
                }
            }

            // TitleParticle.
            this.titleParticleEffect.SetActive(true);

            // Sound seCue.
            Sound.Instance.Play(TitleDM.GetTitleEffectSoundCue());

            // 台詞.
            Scheduler.DelaySeconds(
                    TitleDM.GetTitleCallVoiceDelay(),
                    () =>
                    {
                        Sound.Instance.Play(TitleDM.GetTitleCallVoiceCue());
                    }
                );

            // BGM.
            Scheduler.DelayFrame(1,
                    () =>
                    {
                        Sound.Instance.Play(TitleDM.GetTitleBgmCue());
                    }
                );

            // TapToStartEffect.
            this.tapToStartEffectAnimator.SetTrigger("on");

            // Informations.
            this.appVersionText.text = TitleDM.GetAppVersionString(UnityEngine.Application.version);
            this.playerIdText.text = TitleDM.GetUserIDString();
            this.jasracNumberIosText.text = TitleDM.GetJasracNumberIosString();
            this.jasracNumberAndroidText.text = TitleDM.GetJasracNumberAndroidString();
        }

        public override void OnUnload()
        {
            base.OnUnload();
            // Stopping the Vox category silences the delayed title voice if the scene unloads
            // while it is still playing.
            Sound.Instance.Stop(Penguin.DM.Dbapi.SoundCategory.Vox, true);
        }

        #region Private Methods

        /// <summary>
        /// The particle object starts inactive here, and Setup turns it on.
        /// </summary>
        protected override void OnAwake()
        {
            this.titleParticleEffect.SetActive(false);

            this.entryPoint.TutorialChecker.PlayTitleEffect();

            // A clear disable color makes the tap area invisible once its Clickable is set false.
            this.tapToStartButton.DisableColor = Color.clear;
        }

        /// <summary>
        /// isFromChange is true only when called from the recovery login callback. In that case a
        /// new-user request is sent at once, without the recovery selection dialog.
        /// </summary>
        private void OnClickScreen(bool isFromChange = false)
        {
            // These buttons are disabled to block repeat taps while Auth is running. The logout
            // button is not disabled here.
            this.contactButton.Clickable = false;
            this.cacheClearButton.Clickable = false;
            this.dataRecoveryButton.Clickable = false;
            this.tapToStartButton.Clickable = false;

            Sound.Instance.Play(TitleDM.GetTapToStartSeCue());
            this.tapToStartEffectAnimator.SetTrigger("tap");

            Auth.Start(
                    () =>
                    {
                        // Checks run in a fixed order: active code first, then user verification,
                        // then the tutorial checker's title runner. Each step continues only
                        // through its callback.
                        System.Action startTutorialChecker = () =>
                            {
                                Title.CheckActiveCode(() =>
                                {
                                    Title.CheckUserVerify(() =>
                                    {
                                        AsyncRunner.Runner.Run(this.entryPoint.TutorialChecker.TitleCheckRunner());

                                        // OK - off effect.
                                        this.titleParticleEffect.SetActive(false);
                                    });
                                });
                            };

                        // When anti-addiction is enabled, the chain is handed to the offline
                        // check, which decides whether it runs.
                        if (ServerConfig.AntiAddictionEnable)
                        {
                            SendKeepAlive.Instance.CheckIfOfflineThanFiveHours(startTutorialChecker);
                        }
                        else
                        {
                            startTutorialChecker.NullSafeInvoke();
                        }
                    },
                    () =>
                    {
                        // 失敗メッセージ表示.
                        MessageDialog.Open(
                                TitleDM.GetDataRecoveryTitle(),
                                TitleDM.GetDataRecoveryMessage(),
                                CommonDialog.DialogAttribute.YesButton,
                                (type, memory) =>
                                {
                                    // After an auth failure, any button on the message reloads the
                                    // title.
                                    Transition.BackToTitle(true);
                                }
                            );
                    },
                    (createUserRequest) =>
                    {
                        if (isFromChange)
                        {
                            createUserRequest.Invoke();
                        }
                        else
                        {
                            // The second callback re-enables the four disabled buttons. In the
                            // code shown here it is the only path that makes them clickable again
                            // after a tap.
                            UserDataRecoverySelectDialog.Open(
                                createUserRequest,
                                () =>
                                {
                                    this.tapToStartButton.Clickable = true;
                                    this.contactButton.Clickable = true;
                                    this.cacheClearButton.Clickable = true;
                                    this.dataRecoveryButton.Clickable = true;
                                }
                            );
                        }
                    },
                    null,
                    null
                );
        }

        private void OnContactButtonClicked()
        {
            Sound.Instance.Play(TitleDM.GetDecisionSeCue());

            CommonDialog.Open(AssetPath.ContactDialogItemPath);
        }

        private void OnCacheClearButtonClicked()
        {
            Sound.Instance.Play(TitleDM.GetDecisionSeCue());

            var title = TitleDM.GetCacheClearTitle();
            var message = TitleDM.GetCacheClearMessage();
            var customDialogParameter = new CommonDialogItemBase.CustomDialogParameter()
            {
                YesButtonText = TitleDM.GetCacheClearYesButtonText(),
                NoButtonText = TitleDM.GetCacheClearNoButtonText()
            };

            MessageDialog.Open(
                 title,
                 message,
                 customDialogParameter,
                 CommonDialog.YesNoDialogAttribute | CommonDialog.DialogAttribute.HorizonLarge,
                 (buttonType, param) =>
                 {
                     if (buttonType == CommonDialog.ButtonType.Yes)
                     {
                         Base.CloseAll();

                         PackageManager.ClearStorage(() =>
                         {
                             MessageDialog.Open(
                                    TitleDM.GetCacheClearTitle(),
                                    TitleDM.GetCacheClearedMessage(),
                                    (b, mem) =>
                                    {
                                        Transition.BackToTitle(true);
                                    }
                                );
                         });
                     }
                 }
             );
        }

        /// <summary>
        /// Calls back at once when there is no platform, the user is already verified, or
        /// verification is not opened. Otherwise it opens the verification panel, passing CanClose
        /// from the flag and the callback under OnComplete.
        /// </summary>
        public static void CheckUserVerify(System.Action callback)
        {
            var condition = State.Inst.VerifyFlag;
            if (UserKey.GetUserPlatForm() == null || condition.IsVerifyed || !condition.IsVerifyOpened)
            {
                callback();
            }
            else
            {
                var parameter = new Memory();
                parameter.Set("CanClose", condition.IsCloseFlag);
                parameter.Set("OnComplete", callback);
                CommonDialog.Open(AssetPath.UserIdVaildPanel, parameter);
            }
        }

        public static void CheckActiveCode(System.Action callback)
        {
            // AvalonSupport mode skips the active-code check entirely.
            if (AvalonSupport.IsSupport)
            {
                callback();    
            }
            else
            {
                // The check is asynchronous. A true result continues at once, and false opens the
                // activation panel with the callback stored under OnComplete.
                KcAccountDM.VerifyUserIsActive((r) =>
                {
                    if (r)
                    {
                        callback();
                    }
                    else
                    {
                        var parameter = new Memory();
                        parameter.Set("OnComplete", callback);
                        CommonDialog.Open(AssetPath.ActiveGamePanel, parameter);
                    }
                });    
            }
        }

        private void OnCacheRecoveryButtonClicked()
        {
            Sound.Instance.Play(TitleDM.GetDecisionSeCue());
            var memory = new Jackpot.Memory();
            // The login item reads its Yes action under the key string defined on
            // SupportDataLinkUserDataDialogItem, so both sides must use that same string.
            memory.Set(Utils.LoginUtils.SHOW_CLOSE_BTN, true);
            memory.Set(
                SupportDataLinkUserDataDialogItem.YesCallbackKey, 
                new System.Action(()=>{
                    // Passing true makes the tap flow send the new-user request directly.
                    this.OnClickScreen(true);
                }));
            CommonDialog.Open(AssetPath.NewAccountLoginItemPath, memory);
        }

        private void OnYsdklogout()
        {
            YSdkSupport.LoginYSDK(() =>
                {
                    // The stored token is set before ThirdLogin, and the tap flow starts only when
                    // that login completes. The empty failure callback leaves the screen as it
                    // was.
                    UserKey.SetThirdPlatFormToken(AvalonSupport.TOKEN);
                    DMHttpApi.ThirdLogin(ThirdPlatformType.Default, StartupRequestBuilder.GetDeviceUDID(), () =>
                        {
                            this.OnClickScreen();
                        });
                },
                () =>
                {
                });
        }

        #endregion

        #region Timeout Coroutine

        private void StartAuthTimeoutCoroutine(System.Action onTimeout)
        {
            // Any pending timer is stopped first, so at most one timeout coroutine runs.
            this.AbortAuthTimeoutCoroutine();

            this.authTimeoutCoroutine =
                this.TimeoutCoroutine(
                        Constant.GameCenterFirstTitleLoginTimeoutSeconds,
                        () =>
                        {
                            // The field is cleared before onTimeout runs, so a later
                            // AbortAuthTimeoutCoroutine call does nothing.
                            this.authTimeoutCoroutine = null;
                            onTimeout.NullSafeInvoke();
                        }
                    );
            this.StartCoroutine(this.authTimeoutCoroutine);
        }

        private void AbortAuthTimeoutCoroutine()
        {
            // Aborting with no pending timer is a no-op.
            if (this.authTimeoutCoroutine == null)
            {
                return;
            }

            this.StopCoroutine(this.authTimeoutCoroutine);
            this.authTimeoutCoroutine = null;
        }

        private IEnumerator TimeoutCoroutine(float waitTime, System.Action onTimeout)
        {
            // WaitForSeconds uses scaled time, so a time scale of zero holds the timeout.
            yield return new WaitForSeconds(waitTime);
            onTimeout.NullSafeInvoke();
        }

        #endregion
    }
}
