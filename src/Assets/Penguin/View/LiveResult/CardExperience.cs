/*
 * Drives the card experience step of the live result screen in two stages. On load it fills the
 * title and bonus labels and starts a coroutine that reveals the next button, wires its click and
 * plays the deck's experience increase. The first next click switches the mode field from Exp to
 * Love and runs the love reward sequence on the deck. A later click pushes info triggers and shows
 * a tutorial guide, then checks for newly achieved live achievements. From there it either opens
 * the achievement dialog with TransitionLiveSelect as its callback, or calls that transition
 * directly.
 */
using System.Collections.Generic;
using Penguin.Extends;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.AsyncRunner;
using Penguin.View.Common;
using System;
using Penguin.View.Common.Dialog;
using Penguin.View.LivePrepare;
using Jackpot;

namespace Penguin.View.LiveResult
{
    public class CardExperience : SubSceneBase
    {
        /// <summary>
        /// Supplies tutorial dialogs to both love coroutines; it is set only through
        /// BindEntryPoint, which must therefore run before those coroutines reach it.
        /// </summary>
        private EntryPoint entryPoint;

        [UnityEngine.SerializeField]
        private Penguin.Extends.LocalizedText titleLabel;

        [UnityEngine.SerializeField]
        private Deck deckView;

        [UnityEngine.SerializeField]
        private NextButton nextButton;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject lpBonusObject;

        [UnityEngine.SerializeField]
        private Penguin.Extends.LocalizedText lpBonus;

        /// <summary>
        /// Starts as Exp, the enum's zero value, and only ChangeMode moves it to Love.
        /// </summary>
        private ShowMode mode;

        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }

        /// <summary>
        /// The same entry point is also handed to the deck view.
        /// </summary>
        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
            this.deckView.BindEntryPoint(e);
        }

        public override void OnLoad()
        {
            base.OnLoad();
            // Labels are filled before the animation coroutine starts; that coroutine later
            // overwrites the bonus text after its delay.
            this.UpdateView();
            AsyncRunner.Runner.Run(this.PlayCardExpAnimation());
        }

        private void UpdateView()
        {
            this.titleLabel.text = LocaleDM.GetText("live", "ui_View_LiveResult_CardExperience_1");

            LiveResultDM.UserExpInfo userExpInfo = LiveResultDM.GetUserExpInfo();
            this.lpBonus.text = userExpInfo.Bonus;
        }

        /// <summary>
        /// Click handler wired by PlayCardExpAnimation. In Exp mode it moves to Love. In Love mode
        /// each click starts ShowLoveRunner, whose end callback picks the next screen.
        /// </summary>
        private void OnClickNext()
        {
            switch (mode)
            {
                case ShowMode.Exp:
                    this.ChangeMode(ShowMode.Love, LocaleDM.GetText("live", "ui_View_LiveResult_CardExperience_2"));
                    break;
                case ShowMode.Love:
                    AsyncRunner.Runner.Run(this.ShowLoveRunner(CheckLiveAchievement));
                    break;
            }
        }

        private void ChangeMode(ShowMode nextMode, string title)
        {
            this.mode = nextMode;
            this.titleLabel.text = title;
            // The title changes at once, while the love sequence runs asynchronously afterwards.
            AsyncRunner.Runner.Run(PlayCardLoveAnimation());
        }

        private void CheckLiveAchievement()
        {
            var justNowAchievedLiveAchievements = LiveSelectDM.GetJustNowAchievedLiveAchievements();
            // With no new reward the scene is left straight away without any dialog.
            if (!justNowAchievedLiveAchievements.HasNewReward())
            {
                this.TransitionLiveSelect();
                return;
            }
            this.OpenLiveAchievements(justNowAchievedLiveAchievements);
        }

        private void OpenLiveAchievements(
            LiveSelectDM.JustNowAchievedLiveAchievements justNowAchievedLiveAchievements)
        {
            var liveInfo = LiveResultDM.GetLiveInfo();
            // The dialog receives TransitionLiveSelect as its callback, so leaving the scene is
            // deferred until the dialog is done with it.
            IMemory memory = LiveAchievementDialogItem.CreateParameter(liveInfo.LiveId, liveInfo.Difficulty, false,
                justNowAchievedLiveAchievements, this.TransitionLiveSelect);
            FullScreenDialog.Open(AssetPath.LiveAchievementDialogItemPath, memory);
        }

        private void TransitionLiveSelect()
        {
            // Destinations in order of precedence: tutorial play goes to the gacha scene, and an
            // event live returns to the event music select. Any other live returns to live
            // prepare, with the played live id and difficulty stored under the music select's
            // result keys.
            if (TutorialMainPlayDM.IsTutorial())
            {
                Transition.LoadSceneRemoveStack(Penguin.SceneInfo.Gacha);
            }
            else if (LiveResultDM.IsLiveEventResult())
            {
                Transition.LoadSceneRemoveStack(Penguin.SubSceneInfo.LiveEventMusicSelect, null);
            }
            else
            {
                LiveResultDM.LiveInfo liveInfo = LiveResultDM.GetLiveInfo();
                Memory memory = new Memory();
                memory.Set<int>(LiveMusicSelect.ResultLiveIdKey, liveInfo.LiveId);
                memory.Set<LiveDifficulty>(LiveMusicSelect.ResultLiveDifficultyKey, liveInfo.Difficulty);
                Transition.LoadSceneRemoveStack(Penguin.SceneInfo.LivePrepare, memory);
            }
        }

        IEnumerator<ICompleter> PlayCardExpAnimation()
        {
            // Holds for 0.8 seconds before the next button appears.
            yield return new Completer(complete => { Scheduler.DelaySeconds(0.8f, complete); });

            yield return this.nextButton.PlayShowAnimation();

            // The click callback is added only after the show animation completes, so OnClickNext
            // is wired once the button is visible.
            this.nextButton.AddOnClickCallback(() => { this.OnClickNext(); });

            lpBonus.text = LiveResultDM.GetBonusText();
            // The bonus row is shown only when the live was boosted.
            lpBonusObject.SetActive(LiveResultDM.IsBoosted);

            yield return deckView.PlayExpIncrementAnimation();
        }

        IEnumerator<ICompleter> PlayCardLoveAnimation()
        {
            // The next button stays hidden through the love reward and tutorial steps and is shown
            // again after the love result animation.
            yield return nextButton.PlayHideAnimation();

            // card love reward animation
            yield return deckView.PlayMaxLevelRewardAnimation();
            yield return null; // を入れないとたまにRewardEffectDialogがNextButtonの影に隠れる
            yield return entryPoint.OpenTutorialDialogs(Info);

            // A 0.2 second pause separates the dialogs from the love result animation.
            yield return new Completer(complete => { Scheduler.DelaySeconds(0.2f, complete); });

            yield return deckView.PlayShowLoveResultAnimation();
            yield return nextButton.PlayShowAnimation();

            // Ends the sequence by pushing this sub scene's info trigger and waiting for its
            // completion callback.
            yield return new Completer(complete =>
            {
                InfoTriggerDM.PushInfoTrigger(Penguin.SubSceneInfo.CardExperience.SceneName,
                    Penguin.SubSceneInfo.CardExperience.SubSceneName, complete);
            });
        }

        IEnumerator<ICompleter> ShowLoveRunner(Action endCallback)
        {
            // The info trigger is pushed again here, and its completion is awaited before the love
            // level up guide opens.
            yield return new Completer(complete =>
            {
                InfoTriggerDM.PushInfoTrigger(Penguin.SubSceneInfo.CardExperience.SceneName,
                    Penguin.SubSceneInfo.CardExperience.SubSceneName, complete);
            });

            yield return this.entryPoint.OpenTutorialDialogs(this.Info,
                GuideScene.MainPlayLiveResultLoveLevelUp);

            // Runs only after both the trigger and the guide dialogs have completed.
            endCallback.NullSafeInvoke();
        }

        private enum ShowMode
        {
            Exp,
            Love,
        };
    }
}
