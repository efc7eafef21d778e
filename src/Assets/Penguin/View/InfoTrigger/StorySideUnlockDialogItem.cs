/*
 * Announces an unlocked side story and offers a button that goes straight to it. Setup stores the
 * SideStoryUnLockInfo, LoadAssets fetches its icon, and OnOpen shows the icon and plays its cue.
 * The button closes all dialogs and pops back to the scene owning the current subscene. It then
 * asks about download size before opening the story episode, passing the card id along.
 */
namespace Penguin.View.InfoTrigger
{
    using Jackpot;
    using Penguin;
    using Penguin.DM;
    using static Penguin.DM.InfoTriggerDM;
    using Penguin.Loader;
    using Penguin.View.Card;
    using Penguin.View.Common;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Story;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public class StorySideUnlockDialogItem : InfoTriggerCommonDialogItemBase
    {
        private SideStoryUnLockInfo info;
        private Sprite iconSprite;
        public static readonly string ContentIconHierarchyPath = "root/motion_icon/icon";
        private Image contentIcon;

        public override bool EnableTransitionButton => true;

        public override string TransitionText =>
            LocaleDM.GetText("common", "ui_View_Common_InfoTrigger_StorySideUnlockDialogItem_1");

        /// <summary>
        /// Clears the close callback before CloseAll so that closing does not invoke it. The memory
        /// carries info.CardMasterId under the content board card key for the story screen.
        /// </summary>
        public override Action OnTransitionClick =>
            delegate {
                this.dialogBase.CloseCallback = null;
                Base.CloseAll();
                Memory memory = new Memory();
                memory.Set<int>(ContentBoardDialogItem.CardIdParamKey, this.info.CardMasterId);
                StorySideParam storyParam = StorySelectSideDM.GetStorySideParam(this.info.SideStoryEpisode);
                // Read before PopSubScene, so it names the subscene the dialog was opened over.
                // That subscene's SceneName chooses the scene to pop to, and the same subSceneInfo
                // goes to StorySubScene.Open.
                SubSceneInfo subSceneInfo = SubSceneInfo.GetSubSceneInfo(ViewUtility.GetCurrentEntryPoint().SubSceneController.GetActiveSubScene().name);
                Transition.PopSubScene(SceneInfo.GetSceneInfo(subSceneInfo.SceneName));
                // The story opens only through the download capacity dialog's success callback.
                // The lambda captures storyParam, subSceneInfo and memory from above.
                StorySubScene.OpenDownloadCapacityDialog(storyParam, () => StorySubScene.Open(storyParam, subSceneInfo, memory), null);
            };

        protected override string Message =>
            (this.info == null) ? string.Empty : this.info.Message;

        public override IAsyncOperation LoadAssets() =>
            AssetLoader.LoadAsync<Sprite>(this.info.ContentIconAssetPath, sprite => this.iconSprite = sprite, null);

        public override void OnOpen()
        {
            Transform transform = UIEffect.transform.Find(ContentIconHierarchyPath);
            // Without this child the icon is not set; the sound plays regardless.
            if (transform != null)
            {
                this.contentIcon = transform.GetComponent<Image>();
                this.contentIcon.sprite = this.iconSprite;
            }
            SingletonMonoBehaviour<Sound>.Instance.Play(this.info.CueInfo, null);
        }

        public override void Setup(IMemory parameter)
        {
            this.info = parameter.Get<SideStoryUnLockInfo>(InfoParamKey);
        }
    }
}
