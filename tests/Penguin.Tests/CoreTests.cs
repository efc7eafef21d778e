using System;
using System.Collections.Generic;
using Penguin.DM;
using SelmeVel;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// The core of the client as the Player drives it: the boot from Intro to Title, the scene stack of
    /// Transition and a common dialog.
    /// </summary>
    [Collection("Engine")]
    public class CoreTests : EngineTest
    {
        public CoreTests()
            : base("penguin-core-test")
        {
        }

        [Fact]
        public void IntroBootsToTheTitleSceneShowingItsSplash()
        {
            var title = BootToTitle();
            Assert.Equal("Title", Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName);
            Assert.Equal(Penguin.SubSceneInfo.Splash.SubSceneName, title.SubSceneController.GetActiveSubScene().name);
        }

        [Fact]
        public void TransitionPushesTheLoadedSceneOnTheStackAndBackSceneReturns()
        {
            BootToTitle();
            var scenes = Jigbox.SceneTransition.StackableSceneManager.Instance;
            LoadAndReach(Penguin.SceneInfo.StoryViewer, () => UnityEngine.Object.FindObjectOfType<Penguin.StoryTool.View.StoryViewer.EntryPoint>());
            LoadAndReach(Penguin.SceneInfo.SoundTestPlayer, () => UnityEngine.Object.FindObjectOfType<Penguin.SoundTestPlayer.EntryPoint>());
            Assert.Equal(new[] { "StoryViewer", "SoundTestPlayer" }, scenes.GetStackList().ConvertAll(s => s.SceneName));

            Penguin.View.Transition.BackScene();
            RunUntil(() => scenes.CurrentSceneName == "StoryViewer" && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            Assert.Equal(new[] { "StoryViewer" }, scenes.GetStackList().ConvertAll(s => s.SceneName));
        }

        [Fact]
        public void AMessageDialogOpensAndItsNoButtonClosesItWithNo()
        {
            BootToTitle();
            var results = new List<Penguin.View.Common.Dialog.CommonDialog.ButtonType>();
            Penguin.View.Common.Dialog.MessageDialog.Open("Title", "Message", Penguin.View.Common.Dialog.CommonDialog.YesNoDialogAttribute, (button, parameter) => results.Add(button));
            Penguin.View.Common.Dialog.CommonDialog dialog = null;
            RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.CommonDialog>()) != null && dialog.transform.localScale == Vector3.one);
            Assert.Equal("Message", dialog.GetComponentInChildren<Penguin.View.Common.MessageDialogItem>().GetComponentInChildren<Jigbox.Components.TextView>().Text);

            this.device.Tap(PathOf(dialog.transform.Find("NoButton")));
            RunUntil(() => UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Dialog.CommonDialog>() == null && !Penguin.View.Common.Dialog.Base.ExistAnyDialog());
            Assert.Equal(new[] { Penguin.View.Common.Dialog.CommonDialog.ButtonType.No }, results);
        }

        private void LoadAndReach(Penguin.SceneInfo scene, Func<UnityEngine.Object> entryPoint)
        {
            RunUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            Penguin.View.Transition.LoadScene(scene);
            RunUntil(() => entryPoint() != null && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
            Assert.Equal(scene.Name, Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName);
        }

        private Penguin.View.Title.EntryPoint BootToTitle()
        {
            Assert.True(this.device.Start("Intro"));
            Penguin.View.Title.EntryPoint title = null;
            RunUntil(() => (title = UnityEngine.Object.FindObjectOfType<Penguin.View.Title.EntryPoint>()) != null
                && title.SubSceneController != null && title.SubSceneController.GetActiveSubScene() != null);
            return title;
        }
    }
}
