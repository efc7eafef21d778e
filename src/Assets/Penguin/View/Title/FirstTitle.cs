/*
 * Drives authentication for the first title sub-scene. OnLoad chooses one of three paths. Without
 * Avalon support it starts DM.Auth directly. With support, an already logged-in SDK starts auth at
 * once; otherwise an SDK login runs first, then the SDK token is stored, DMHttpApi.ThirdLogin is
 * called with the device UDID, and auth starts from its success callback. Auth.Start always
 * receives OnLogin, OnLinkCallback and OnConfirmTakeover, and OnLogin needs BindEntryPoint to have
 * been called beforehand. A separate pair of helpers keeps at most one auth timeout coroutine
 * alive in authTimeoutCoroutine.
 */
namespace Penguin.View.Title
{
    using Avalon;
    using SelmeVel.Structure;
    using Jackpot;
    using Jigbox;
    using Penguin.AsyncRunner;
    using Penguin.DM;
    using Penguin.Loader;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Common;
    using Penguin.View.Title.Utils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using SelmeVel;
    using Penguin.DM.Dbapi;

    public class FirstTitle : SubSceneBase
    {
        /// <summary>
        /// Supplies the TutorialChecker used after login; it is set only by BindEntryPoint, so it
        /// stays null until then.
        /// </summary>
        private EntryPoint entryPoint;

        /// <summary>
        /// Handle of the running timeout coroutine, or null when none runs; StopCoroutine needs
        /// this same enumerator instance to stop it.
        /// </summary>
        private IEnumerator authTimeoutCoroutine = null;

        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.TitleFadeTransitionPath;
            }
        }

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        /// <summary>
        /// Waits a fixed 3 seconds with the text loading indicator shown, hides the indicator, and
        /// only then calls LoginYSDK.
        /// </summary>
        private IEnumerator WaitYSDKCache()
        {
            Loading.Show(Loading.LoadingType.Text);
            yield return new WaitForSeconds(3f);
            Loading.Hide(Loading.LoadingType.Text);
            this.LoginYSDK();
        }

        private void LoginYSDK()
        {
            // An already logged-in SDK skips the SDK login call. Both branches then set the token,
            // run ThirdLogin with the device UDID, and start DM.Auth only from ThirdLogin's
            // success callback, so auth does not begin before the third-party login completes.
            if (AvalonSupport.Instance.IsLoginYSDK())
            {
                SelmeVel.UserKey.SetThirdPlatFormToken(AvalonSupport.TOKEN);
                DMHttpApi.ThirdLogin(
                    ThirdPlatformType.Default,
                    StartupRequestBuilder.GetDeviceUDID(),
                    () =>
                    {
                        DM.Auth.Start(
                                this.OnLogin,
                                this.OnLinkCallback,
                                this.OnConfirmTakeover);
                    }
                    );
            }
            else
            {
                YSdkSupport.LoginYSDK(() =>
                {
                    SelmeVel.UserKey.SetThirdPlatFormToken(AvalonSupport.TOKEN);
                    DMHttpApi.ThirdLogin(
                             ThirdPlatformType.Default,
                             SelmeVel.StartupRequestBuilder.GetDeviceUDID(),
                             () =>
                             {
                                 DM.Auth.Start(
                                         this.OnLogin,
                                         this.OnLinkCallback,
                                         this.OnConfirmTakeover);
                             }
                             );
                }, () =>
                {
                    // The failure callback calls LoginYSDK again, so a failed SDK login is retried
                    // immediately; no retry count or delay is kept here.
                    this.LoginYSDK();
                });
            }
        }

        public override void OnLoad()
        {
            if (AvalonSupport.IsSupport)
            {
                // Channel "5" takes the YSDK path through WaitYSDKCache; every other channel uses
                // the Avalon login in the else branch.
                if (SelmeVel.Config.GetPlatFormChannelID() == "5")
                {
                    if (AvalonSupport.Instance.IsLogined)
                    {
                        Penguin.DM.Auth.Start(
                            this.OnLogin,
                            this.OnLinkCallback,
                            this.OnConfirmTakeover);
                    }
                    else
                    {
                        StartCoroutine(this.WaitYSDKCache());
                    }
                }
                else
                {
                    if (AvalonSupport.Instance.IsLogined)
                    {
                        Penguin.DM.Auth.Start(
                        this.OnLogin,
                        this.OnLinkCallback,
                        this.OnConfirmTakeover);
                    }
                    else
                    {
                        // Login takes four callbacks in order: success, failure, and two that show
                        // and hide the text loading indicator.
                        AvalonSupport.Instance.Login(() =>
                        {
                            // The listener registered on success clears cached local storage keys,
                            // closes every open dialog and returns to the title, in that order,
                            // whenever the SDK invokes it.
                            AvalonSupport.Instance.SetSDKListener(
                            () =>
                                    {
                                        SelmeVel.LocalStorage.DeleteAllKeyByCached();
                                        Penguin.View.Common.Dialog.Base.CloseAll();
                                        Transition.BackToTitle(false);
                                    });
                            SelmeVel.UserKey.SetThirdPlatFormToken(AvalonSupport.TOKEN);
                            DMHttpApi.ThirdLogin(
                                     Penguin.DM.Dbapi.ThirdPlatformType.Default,
                                     SelmeVel.StartupRequestBuilder.GetDeviceUDID(),
                                     () =>
                                     {
                                         DM.Auth.Start(
                                                 this.OnLogin,
                                                 this.OnLinkCallback,
                                                 this.OnConfirmTakeover);
                                     }
                                     );
                        }, () =>
                        {
                            // On failure a retry message is shown, and any button re-runs OnLoad,
                            // which repeats the whole branch selection from the start.
                            MessageDialog.Open("登陆平台失败，请重新尝试!", (CommonDialog.ButtonType t, IMemory s) =>
                            {
                                this.OnLoad();
                            });
                        }, () =>
                        {
                            Loading.Show(Loading.LoadingType.Text);
                        }, () =>
                        {
                            Loading.Hide(Loading.LoadingType.Text);
                        });
                    }
                }
            }
            else
            {
                // Without Avalon support no third-party login is made and auth starts at once.
                DM.Auth.Start(
                    this.OnLogin,
                    this.OnLinkCallback,
                    this.OnConfirmTakeover);
            }
        }

        /// <summary>
        /// Handles auth success. The callback given to Title.CheckActiveCode runs its coroutine on
        /// ThirdPlatformSupport.Instance rather than on this sub-scene. It waits until no scene
        /// transition is active and then runs the tutorial check; entryPoint must already be bound,
        /// or the callback throws.
        /// </summary>
        private void OnLogin()
        {
            Action checkActiveCode = () =>
                {
                    ThirdPlatformSupport.Instance.StartCoroutine(this.WaitTransition(() =>
                    {
                        AsyncRunner.Runner.Run(this.entryPoint.TutorialChecker.FirstTitleCheckRunner());
                    }));
                };

            Title.CheckActiveCode(checkActiveCode);
        }

        private IEnumerator WaitTransition(System.Action callback)
        {
            // Polls once per frame; if IsTransition stays true, the callback is never invoked.
            while (Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition) { yield return null; }

            callback.NullSafeInvoke();
        }

        /// <summary>
        /// Shows a dialog with only a Yes button, holding the recovery title and message; that
        /// button returns to the title passing true.
        /// </summary>
        private void OnLinkCallback()
        {
            // 連携完了
            MessageDialog.Open(
                TitleDM.GetDataRecoveryTitle(),
                TitleDM.GetDataRecoveryMessage(),
                CommonDialog.DialogAttribute.YesButton,
                (type, memory) =>
                {
                    Transition.BackToTitle(true);
                });
        }

        private void OnConfirmTakeover(Action callback)
        {
            var bgmCue = TitleDM.GetFirstTitleBgmCue();

            // The first-title BGM starts only when it is not already playing, so a running track
            // is not restarted.
            if (!SingletonMonoBehaviour<Penguin.Sound>.Instance.IsPlaying(bgmCue))
            {
                SingletonMonoBehaviour<Penguin.Sound>.Instance.Play(bgmCue);
            }
            
            // With Avalon support the takeover is confirmed at once by invoking callback;
            // otherwise UserDataRecoverySelectDialog receives callback and the user decides.
            if (AvalonSupport.IsSupport)
            {
                callback.Invoke();
            }
            else
            {
                UserDataRecoverySelectDialog.Open(callback, null);
            }
        }

        private void StartAuthTimeoutCoroutine(Action onTimeout)
        {
            // Stopping any earlier timer first keeps at most one timeout running; a second call
            // restarts the full wait.
            this.AbortAuthTimeoutCoroutine();

            this.authTimeoutCoroutine = this.TimeoutCoroutine(
                Constant.GameCenterFirstTitleLoginTimeoutSeconds,
                () =>
                    {
                        // The field is cleared before onTimeout runs, so an abort from inside the
                        // handler does nothing, and a timer started by the handler is not
                        // overwritten.
                        this.authTimeoutCoroutine = null;
                        onTimeout.NullSafeInvoke();
                    });

            this.StartCoroutine(this.authTimeoutCoroutine);
        }

        private void AbortAuthTimeoutCoroutine()
        {
            if (this.authTimeoutCoroutine == null)
            {
                return;
            }

            this.StopCoroutine(this.authTimeoutCoroutine);
            this.authTimeoutCoroutine = null;
        }

        /// <summary>
        /// Waits waitTime seconds in Unity's scaled time, so a time scale of zero holds the timeout
        /// back indefinitely; then it invokes onTimeout.
        /// </summary>
        private IEnumerator TimeoutCoroutine(float waitTime, Action onTimeout)
        {
            yield return new WaitForSeconds(waitTime);
            onTimeout.NullSafeInvoke();
        }
    }
}
