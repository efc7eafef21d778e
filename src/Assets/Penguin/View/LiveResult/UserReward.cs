/*
 * Sub scene that runs the live result reward sequence. BindEntryPoint hands the entry point to the
 * user, reward and supporter views. OnLoad sets up UserInfo and runs StartAnimation, which yields
 * each view's completer in turn: band, exp count, remaining exp, next button, reward effect,
 * tutorial. Only after that does the next button switch to leaving for the card experience sub
 * scene.
 */
using Penguin.AsyncRunner;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.LiveResult {
    public class UserReward : SubSceneBase {
        private EntryPoint         entryPoint;
        [SerializeField]
        private BackgroundBand     bgBand;
        [SerializeField]
        private UserInfo           userInfo;
        [SerializeField]
        private Reward             reward;
        [SerializeField]
        private SupporterInfo      supporterInfo;
        [SerializeField]
        private NextButton         nextButton;

        public override string TransitionAssetPath {
            get {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        public void BindEntryPoint(EntryPoint e) {
            entryPoint = e;
            userInfo.BindEntryPoint(entryPoint);
            reward.BindEntryPoint(entryPoint);
            supporterInfo.BindEntryPoint(entryPoint);
        }

        public IAsyncOperation LoadAssetsManually() {
            // Reward assets are loaded on request rather than in OnLoad; the returned operation is
            // whatever Reward.LoadAssets yields.
            return reward.LoadAssets();
        }

        public override void OnLoad() {
            // Setup must come before StartAnimation because the exp animation reads the info Setup
            // stores.
            userInfo.Setup();

            Runner.Run(StartAnimation());
        }

        private IEnumerator<ICompleter> StartAnimation() {
            // Friend requests stay unclickable until the reward sequence and tutorial have
            // finished.
            supporterInfo.ClickableFriendRequest(false);
            yield return bgBand.PlayShowAnimation();

            userInfo.PlayPlayerSlideInSound();
            supporterInfo.Setup();

            // One-second pause after the slide-in before the exp count starts.
            yield return new Completer(complete => {
                Jackpot.Scheduler.DelaySeconds(1f, complete);
            });

            yield return userInfo.PlayExpIncrementAnimation();
            yield return userInfo.PlayNextExpEffect();

            yield return nextButton.PlayShowAnimation();
            // While the reward effect plays, the next button only skips that effect; its leaving
            // behaviour is installed later.
            nextButton.AddOnClickCallback(reward.SkipRewardEffect);

            yield return reward.PlayRewardEffect();

            // ユーザ報酬チュートリアル
            yield return entryPoint.OpenTutorialDialogs(Info, GuideScene.UserReward);

            //クリック可能状態に
            supporterInfo.ClickableFriendRequest(true);

            //ボタンのONをクリック処理に入れ替え（フレンド申請した後に戻ってくるのを防ぐ）
            nextButton.SetOnClickCallback(() => StartCoroutine(PlayHideAnimationAndLeave()));
            yield return nextButton.PlayShowAnimation();
        }

        private IEnumerator PlayHideAnimationAndLeave() {
            // Clearing callbacks first keeps repeated taps from starting the exit twice.
            nextButton.RemoveAllOnClickCallbacks();

            userInfo.PlayPlayerSlideOutSound();
            var nextBtnHide      = nextButton.GetComponent<IUIAnimation>().PlayHideAnimation();

            // The hide animation is started without being awaited, so the CardExperience sub scene
            // loads while the button is still hiding.
            nextBtnHide.RunTask();
            entryPoint.LoadSubScene(new SubScene(SubSceneInfo.CardExperience), true);
            
            yield return null;
        }
    }
}
