/*
 * Wires the title scene's splash, title and first-title views and the tutorial checker to this
 * entry point on awake. It also attaches build, server and device details to SmartBeat as extra
 * data and sets the default scene transition prefab. The back/escape key is handled only while the
 * title view is active and no dialog is open. On Avalon-supported builds the key exits through
 * Avalon; elsewhere a Yes/No prompt is shown before the application quits.
 */
namespace Penguin.View.Title
{
    using Avalon;
    using SelmeVel.Structure;
    using Jigbox;
    using Jigbox.SceneTransition;
    using Penguin.AsyncRunner;
    using Penguin.DM;
    using Penguin.DM.Dbapi;
    using Penguin.Extends;
    using Penguin.Loader;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Common;
    using Penguin.View.Title.Utils;
    using System;
    using UnityEngine;

    public class EntryPoint : EntryPointBase
    {
        [SerializeField]
        private Splash splash;

        [SerializeField]
        private Title title;

        [SerializeField]
        private FirstTitle firstTitle;

        [SerializeField]
        private TutorialChecker tutorialChecker;

        public TutorialChecker TutorialChecker
        {
            get
            {
                return this.tutorialChecker;
            }
        }

        /// <summary>
        /// Each view and the tutorial checker are given this entry point first; the SmartBeat
        /// values are added once here, so any later SmartBeat report from this run carries them.
        /// </summary>
        protected override void OnAwake()
        {
            this.splash.BindEntryPoint(this);
            this.title.BindEntryPoint(this);
            this.firstTitle.BindEntryPoint(this);
            this.tutorialChecker.Setup(this);

            SmartBeat.SmartBeat.addExtraData(
                "BuildId",
                Penguin.DM.TitleDM.GetBuildId());
            SmartBeat.SmartBeat.addExtraData(
                "ServerEndpoint",
                Penguin.DM.TitleDM.GetServerEndpoint());
            SmartBeat.SmartBeat.addExtraData(
                "OperatingSystem",
                UnityEngine.SystemInfo.operatingSystem);
            SmartBeat.SmartBeat.addExtraData(
                "ProcessorType",
                UnityEngine.SystemInfo.processorType);
            SmartBeat.SmartBeat.addExtraData(
                "GraphicsDevice",
                UnityEngine.SystemInfo.graphicsDeviceName);

            // Scene transitions that use the default prefab path get the tips fade.
            Jigbox.SceneTransition.SceneTransitionManager.Instance.DefaultTransitionPrefabPath = AssetPath.TipsFadeTransitionPath;
        }

        protected override void OnEscapeEvent()
        {
            // Escape does nothing unless the title view itself is active and enabled.
            if (!this.title.isActiveAndEnabled)
            {
                return;
            }

            // With any dialog already open, the key is ignored here, so a second exit prompt is
            // never stacked on top of it.
            if (Penguin.View.Common.Dialog.Base.ExistAnyDialog())
            {
                return;
            }

            if (AvalonSupport.IsSupport)
            {
                AvalonSupport.Instance.Exit();
            }
            else
            {
                MessageDialog.Open(
                    Penguin.DM.TitleDM.GetExitConfirmMesasgeTitle(),
                    Penguin.DM.TitleDM.GetExitConfirmMesasge(),
                    CommonDialog.YesNoDialogAttribute,
                    (t, p) =>
                    {
                        // Only the Yes button quits; any other button type does nothing in this
                        // callback.
                        if (t == CommonDialog.ButtonType.Yes)
                        {
                            UnityEngine.Application.Quit();
                        }
                    });
            }
        }
    }
}
