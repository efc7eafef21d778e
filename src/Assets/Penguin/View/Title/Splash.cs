/*
 * Shows a queue of splash screens one at a time behind a full-screen fade overlay, then loads a
 * title sub-scene. Setup hides the three screens, queues them with their hold times and callbacks,
 * builds the two colour tweens, and starts the first fade-in only from the plugin-check callback.
 * Each fade-in shows the screen at the head of the queue. When that fade-in completes, a delayed
 * fade-out is scheduled and the screen's active event runs; a click can end the delay early. Each
 * fade-out dequeues and hides the head and fades in again, so the queue drives the whole loop
 * until it is empty. Calls to the two debug methods are kept only when PENGUIN_DEBUG_MENU is
 * defined.
 */
using Avalon;
using System;
using System.Collections.Generic;
using Jackpot;
using Jigbox.Components;
using Jigbox.Tween;
using UnityEngine;
using UnityEngine.UI;
using SelmeVel;
using Penguin.AsyncRunner;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.DM;
using Penguin.View.Common.Effect;

namespace Penguin.View.Title
{
    public class Splash : SubSceneBase
    {
        /// <summary>
        /// One queued screen: the button shown, the callback run once it is visible, and how many
        /// seconds it stays before the fade-out starts.
        /// </summary>
        private struct SplashScreen
        {
            public SimpleButton Splash;
            public Action ActiveEvent;
            public float Duration;

            public SplashScreen(SimpleButton splash, Action activeEvent, float duration)
            {
                this.Splash = splash;
                ActiveEvent = activeEvent;
                Duration = duration;
            }
        }

        /// <summary>
        /// LocalStorage key whose presence marks that this device's install has already been
        /// reported.
        /// </summary>
        private static readonly string UserHasSetup = "HasUserSetupApp";
        /// <summary>
        /// All durations are in seconds; FadeDuration is the length of each overlay tween.
        /// </summary>
        private static readonly float FadeDuration = 0.5f;
        private static readonly float SplashDuration = 0.5f;
        private static readonly float WarningMessageDuration = 1f;
        /// <summary>
        /// Minimum time before a screen's completer can finish, even if its active event returns at
        /// once.
        /// </summary>
        private static readonly float SkipDuration = 0.5f;

        /// <summary>
        /// Must be bound before the queue runs out, because FadeIn calls LoadSubScene on it then.
        /// </summary>
        private EntryPoint entryPoint;

        [SerializeField]
        private SimpleButton broccoliLogoButton;

        [SerializeField]
        private SimpleButton rennotoLogoButton;

        [SerializeField]
        private SimpleButton warningMessageButton;

        /// <summary>
        /// Overlay whose colour both tweens write: alpha 1 covers the screen and alpha 0 reveals
        /// it.
        /// </summary>
        [SerializeField]
        private Image fade;

        private TweenColor fadeIn;
        private TweenColor fadeOut;

        /// <summary>
        /// Gets the transition asset path.
        /// </summary>
        /// <value>The transition asset path.</value>
        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }

        /// <summary>
        /// Bind entry point to subscene.
        /// </summary>
        /// <param name="e"></param>
        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
        }

        /// <summary>
        /// Only OnFadeOut removes the head, so a screen stays at the head through its fade-in, hold
        /// and fade-out, and every Peek refers to the screen on show.
        /// </summary>
        private Queue<SplashScreen> splashQueue;

        public override void Setup(System.Object param)
        {
            broccoliLogoButton.gameObject.SetActive (false);
            rennotoLogoButton.gameObject.SetActive (false);
            warningMessageButton.gameObject.SetActive (false);

            splashQueue = new Queue<SplashScreen>();
            // Enqueue order is display order, so OnWarningMessage's initialisation runs before
            // either logo appears.
            splashQueue.Enqueue(new SplashScreen(warningMessageButton, OnWarningMessage, WarningMessageDuration));
            splashQueue.Enqueue(new SplashScreen(broccoliLogoButton, OnBroccoliLogo, SplashDuration));
            splashQueue.Enqueue(new SplashScreen(rennotoLogoButton, OnRennoToLogo, SplashDuration));

            SetupTween();

            // The channel ID and name are set before the first screen fades in.
            AvalonSupport.Instance.CheckPlugin((bool result)=>
            {
                SelmeVel.Config.APP_CHANNEL_ID = SelmeVel.Config.GetPlatFormChannelID ();
                SelmeVel.Config.APP_CHANNEL_NAME = SelmeVel.Config.GetPlatFormTag ();
                FadeIn();
            });
        }

        /// <summary>
        /// Activates the head screen, or loads a sub-scene once the queue is empty, and then
        /// restarts the fade-in tween in both cases. With an empty queue, FirstTitle is chosen when
        /// AvalonSupport.IsSupport is true. Otherwise Title is chosen only when the first package
        /// is downloaded and the tutorial flag is set, and FirstTitle otherwise; the tap effect is
        /// turned on either way. After the last screen, the tween's completion reaches OnFadeIn
        /// with an empty queue and schedules nothing.
        /// </summary>
        private void FadeIn()
        {
            if (splashQueue.Count > 0)
            {
                // Check splash screen queue and show the next one.
                splashQueue.Peek().Splash.gameObject.SetActive(true);
            }
            else
            {
                if (AvalonSupport.IsSupport)
                {
                    entryPoint.LoadSubScene(SubSceneInfo.FirstTitle);
                }
                else
                {
                    if (PackageManager.IsFirstPackageDownloaded && TitleDM.IsTutorialFlag)
                    {
                        entryPoint.LoadSubScene(SubSceneInfo.Title);
                    }
                    else
                    {
                        entryPoint.LoadSubScene(SubSceneInfo.FirstTitle);
                    }
					TapEffect.IsShowEffect.Value = true;
                }
            }
            // Kill before Start so the tween restarts from Begin even if a previous run is still
            // going.
            fadeIn.Kill();
            fadeIn.Start();
        }

        private void FadeOut()
        {
            fadeOut.Kill();
            fadeOut.Start();
        }

        /// <summary>
        /// Builds two reusable tweens: fadeIn goes from opaque white to transparent to reveal a
        /// screen, and fadeOut goes back to opaque. Their completion hooks chain into OnFadeIn and
        /// OnFadeOut, which form the show-hide loop.
        /// </summary>
        private void SetupTween()
        {
            // Create new tween.
            fadeIn = new TweenColor();

            // Setup attributes.
            fadeIn.Begin = new Color(1f, 1f, 1f, 1f);
            fadeIn.Final = new Color(1f, 1f, 1f, 0f);
            fadeIn.Duration = FadeDuration;
            fadeIn.OnUpdate(x => fade.color = x.Value);
            fadeIn.OnComplete(x => OnFadeIn());

            // Create new tween.
            fadeOut = new TweenColor();

            // Setup attributes.
            fadeOut.Begin = new Color(1f, 1f, 1f, 0f);
            fadeOut.Final = new Color(1f, 1f, 1f, 1f);
            fadeOut.Duration = FadeDuration;
            fadeOut.OnUpdate(x => fade.color = x.Value);
            fadeOut.OnComplete(x => OnFadeOut());
        }

        /// <summary>
        /// Runs when a screen has been fully revealed and starts its hold period; with an empty
        /// queue it does nothing.
        /// </summary>
        private void OnFadeIn()
        {
            if (splashQueue.Count > 0)
            {
                // Active skippable.
                IScheduler scheduler = Scheduler.DelaySeconds(splashQueue.Peek().Duration, FadeOut);
                Runner.Run(ActiveEventRunner(splashQueue.Peek().ActiveEvent, scheduler, splashQueue.Peek().Splash));
            }
        }

        /// <summary>
        /// Hides and removes the finished screen before fading in, so FadeIn sees the next screen,
        /// or an empty queue.
        /// </summary>
        private void OnFadeOut()
        {
            splashQueue.Dequeue().Splash.gameObject.SetActive(false);
            // Fade In next splash queue.
            FadeIn();
        }

        /// <summary>
        /// Runs the screen's active event and registers the click-to-skip handler. The completer
        /// finishes only when its counter reaches 2: once right after the action returns, and once
        /// after SkipDuration. For example, an action that returns at once counts 1, and the delay
        /// adds the second count 0.5 seconds later.
        /// </summary>
        IEnumerator<ICompleter> ActiveEventRunner(Action action, IScheduler scheduler, SimpleButton splash)
        {
            var completer = new Completer(
                complete =>
                {
                    var completeCount = 2;
                    var counter = 0;
                    Action callIfComplete = () => {
                        if (++counter == completeCount)
                        {
                            complete();
                        }
                    };

                    Scheduler.DelaySeconds(SkipDuration, callIfComplete);
                    action.NullSafeInvoke();
                    callIfComplete();
                }
            );

            // Let Scheduler call callback action.
            splash.AddEvent(InputEventType.OnClick, () =>
            {
                // Runs FadeOut now instead of waiting out the screen's Duration.
                scheduler.FinishWithAction();
                // Stops further clicks from finishing the scheduler again on the same screen.
                splash.Clickable = false;
            });

            yield return completer;
        }

        private void OnBroccoliLogo()
        {
        }

        private void OnRennoToLogo()
        {
            
        }

        /// <summary>
        /// Active event of the warning screen, the first screen in the queue. It initialises
        /// billing, push registration and the two analytics services, and picks the title BGM cue.
        /// </summary>
        private void OnWarningMessage()
        {
            SplashDM.InitializeBilling();
            //MiPush の初期化.
            ThirdPlatformSupport.Instance.RegisterPush (SelmeVel.ServerConfig.MiPushId, SelmeVel.ServerConfig.MiPushKey);
            //AppsFlyer の初期化.
            AppsFlyerUtil.AppsFlyerService.Initialize ();
            //re yun の初期化.
            ReyunUtil.ReyunService.Initialize ();
            SplashDM.ChooseTitleBgmCue();

            //User Install をユニークにカウントしたいために、ローカルに現在登録したユーザをaddInfoとして登録しておく.
            if (!LocalStorage.HasKey (UserHasSetup)) {
                // The device UDID is written only when the key is absent. It is saved at once and
                // then reported, so the install is reported once per local storage.
                LocalStorage.SetString (UserHasSetup, SelmeVel.StartupRequestBuilder.GetDeviceUDID());
                LocalStorage.Save ();
                StatisticsDM.SetUserHasInstall (LocalStorage.GetString (UserHasSetup, string.Empty));
            }
        }

        /// <summary>
        /// 開発用デバッグ機能.
        /// </summary>
		[System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
		private void CustomDebug()
		{
            // Immediate-mode GUI buttons only work when called during Unity's OnGUI pass; each
            // button sends one test event with fixed sample values.
            if (GUILayout.Button("AppsFlyer課金テスト", GUI.skin.button))
            {
                //AppsFlyerを送る.
                AppsFlyerUtil.AppsFlyerService.TrackPurchaseEvent ("200,", "category_a", "12345","JPY",12345);
            }
            if (GUILayout.Button("AppsFlyerチュートリアル完了テスト", GUI.skin.button))
            {
                AppsFlyerUtil.AppsFlyerService.TrackTutorialEvent(12345);
            }
            if (GUILayout.Button("アチーブメント確認", GUI.skin.button))
            {
            }
			if (GUILayout.Button("AppsFlyer set Customer id", GUI.skin.button))
			{
                AppsFlyerUtil.AppsFlyerService.SetCustomerUserID (111111);
			}


			if (GUILayout.Button("AppsFlyer Regist", GUI.skin.button))
			{
                AppsFlyerUtil.AppsFlyerService.TrackEvtRegist(111111);

			}
			if (GUILayout.Button("AppsFlyer Login", GUI.skin.button))
			{                
                AppsFlyerUtil.AppsFlyerService.TrackEvtlogin(111111);
			}


			// The label shows the channel ID that Setup's plugin-check callback assigns.
			if (GUILayout.Button("re yun Regist :" + SelmeVel.Config.GetPlatFormChannelID(), GUI.skin.button))
			{
                ReyunUtil.ReyunService.TrackEvtRegist(111111);
			}
			if (GUILayout.Button("re yun Login", GUI.skin.button))
			{                
                ReyunUtil.ReyunService.TrackEvtlogin(111111);
			}
			
		}

        /// <summary>
        /// Call Actions after logged in
        /// </summary>
        /// <param name="action">Action.</param>
		[System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        void SocialPlatformsAction(Action action)
        {
			// The action runs straight away if the user is already authenticated, runs after a
			// successful Authenticate otherwise, and is skipped with an error log if
			// authentication fails.
			if (!UnityEngine.Social.localUser.authenticated)
			{
				UnityEngine.Social.localUser.Authenticate((bool success) =>
				{
					// Prepare callback action to check for authentication
					if (success)
					{
						string userInfo = "Username: " + UnityEngine.Social.localUser.userName +
							"\nUser ID: " + UnityEngine.Social.localUser.id +
							"\nIsUnderage: " + UnityEngine.Social.localUser.underage;
						action();
					}
					else
					{
						PeLogger.Error("Authentication failed");
					}
				});
			}
			else
			{
				// in case the client is already authenticated, just call the action
				action();
			}
        }

    }
}
