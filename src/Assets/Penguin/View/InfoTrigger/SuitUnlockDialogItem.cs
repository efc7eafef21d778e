/*
 * Announces an unlocked suit. It shows the SuitUnLockInfo icon and plays its cue, the same way as
 * the bundle dialog. It also has a button that jumps to that idol's suit screen. Setup must store
 * the info first; LoadAssets, OnOpen and the button handler all dereference it.
 */
namespace Penguin.View.InfoTrigger
{
    using Jackpot;
    using Penguin;
    using Penguin.DM;
    using static Penguin.DM.InfoTriggerDM;
    using Penguin.Loader;
    using Penguin.View.Common;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Idol;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public class SuitUnlockDialogItem : InfoTriggerCommonDialogItemBase
    {
        private SuitUnLockInfo info;
        private Sprite iconSprite;
        public static readonly string ContentIconHierarchyPath = "root/motion_icon/icon";
        private Image contentIcon;

        public override bool EnableTransitionButton => true;

        public override string TransitionText =>
            LocaleDM.GetText("card", "ui_View_Card_SuitUnlockDialog_ButtonText");

        /// <summary>
        /// Clears the close callback, then closes all dialogs. One memory holding info.Idol under
        /// EntryPoint.IdolKey is passed to both loads. IdolTop is loaded while removing the
        /// existing stack, then IdolSuit is loaded, so IdolTop sits beneath the suit screen.
        /// </summary>
        public override Action OnTransitionClick =>
            delegate {
                this.dialogBase.CloseCallback = null;
                Base.CloseAll();
                Memory parameter = new Memory();
                parameter.Set<Penguin.DM.Idol>(EntryPoint.IdolKey, this.info.Idol);
                Transition.LoadSceneRemoveStack(SubSceneInfo.IdolTop, parameter);
                Transition.LoadScene(SubSceneInfo.IdolSuit, parameter);
            };

        protected override string Message =>
            (this.info == null) ? string.Empty : this.info.Message;

        public override IAsyncOperation LoadAssets() =>
            AssetLoader.LoadAsync<Sprite>(this.info.ContentIconAssetPath, sprite => this.iconSprite = sprite, null);

        public override void OnOpen()
        {
            Transform transform = UIEffect.transform.Find(ContentIconHierarchyPath);
            // Missing child: no icon, but the cue below still plays.
            if (transform != null)
            {
                this.contentIcon = transform.GetComponent<Image>();
                this.contentIcon.sprite = this.iconSprite;
            }
            SingletonMonoBehaviour<Sound>.Instance.Play(this.info.CueInfo, null);
        }

        public override void Setup(IMemory parameter)
        {
            this.info = parameter.Get<SuitUnLockInfo>(InfoParamKey);
        }
    }
}
