/*
 * Root of the story-selection scene, hosting sub-scenes for the top menu, main, side and event
 * story chapters and episodes, plus a Live2D character view, title bar and back button. On awake
 * it passes itself to each sub-scene and to the Live2D view so they can set the title, load other
 * sub-scenes and control the character. Each time a sub-scene loads, the character is shown only
 * on the top screen, the user status only on the top and side-story screens, and info triggers
 * followed by tutorial dialogs run for that sub-scene.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Button;
using Penguin.View.Common.Dialog;
using System.Collections.Generic;
using UnityEngine;
using SelmeVel.Structure;

using static Penguin.DM.StorySelectDM;

namespace Penguin.View.StorySelect
{
    public class EntryPoint : EntryPointBase, ILive2DEntryPoint
    {
        [SerializeField] private StorySelectTop top;
        [SerializeField] private MainStoryChapter mainChapter;
        [SerializeField] private MainStoryEpisode mainEpisode;
        [SerializeField] private SideStoryIdol sideIdol;
        [SerializeField] private SideStoryCard sideCard;
        [SerializeField] private SideStoryEpisode sideEpisode;
        [SerializeField] private EventStoryChapter eventChapter;
        [SerializeField] private EventStoryEpisode eventEpisode;
        [SerializeField] private BackButton backButton;
        [SerializeField] private SceneTitle sceneTitle;
        [SerializeField] private Live2D live2DView;
        [SerializeField] private UnityEngine.GameObject userStatus;

        /// <summary>
        /// False when no Live2D view is assigned or when it is inactive in the hierarchy, including
        /// through an inactive parent.
        /// </summary>
        public bool IsLive2DActive
        {
            get { return this.live2DView != null && this.live2DView.gameObject.activeInHierarchy; }
        }

        public bool IsTutorialGuideWait
        {
            get { return false; }
        }

        protected override SoundCueInfo SceneBgm => SoundDM.GetCueInfo(HomeDM.GetHomeBgm());

        public void SetTitle(string title, string detail = null)
        {
            this.sceneTitle.SetTitle(title, detail);
        }

        public UnityEngine.Texture GetLive2DTexture()
        {
            return this.live2DView.RenderTexture;
        }

        /// <summary>
        /// Does nothing without a view or when it is already in the requested state, so motion is
        /// not restarted needlessly. Showing restarts the motion; hiding stops any character voice
        /// still playing.
        /// </summary>
        public void SetLive2DActive(bool active)
        {
            if (this.live2DView == null)
                return;

            if (active == this.IsLive2DActive)
                return;

            this.live2DView.gameObject.SetActive(active);
            if (active)
                this.live2DView.ResetMotion();
            else
                Sound.Instance.Stop(SoundCategory.Vox, false);
        }

        public void ResetLive2DMotion()
        {
            if (this.live2DView == null)
                return;

            this.live2DView.ResetMotion();
        }

        public void ResetLive2DPosition()
        {
            if (this.live2DView == null)
                return;

            this.live2DView.ResetStandingPosition();
        }

        /// <summary>
        /// Downloads the favorite idol's stage voice package for its love level; with no favorite
        /// idol it returns null and nothing is downloaded.
        /// </summary>
        protected override Penguin.Loader.PackageManager.DownloadPackageOperation DownloadAssets()
        {
            var idol = DownloadDM.FavoriteIdol;
            if (idol == null)
                return null;

            return PackageDownload.StartDownloadingLoveLevelStageVoicePackage(idol.IdolId, idol.LoveLevel);
        }

        /// <summary>
        /// Background image and Live2D assets are started together and wrapped into one operation.
        /// </summary>
        protected override IAsyncOperation LoadAssets()
        {
            var loaders = new List<IAsyncOperation>();
            
            BackgroundTheme theme = StorySelectDM.GetBackgroundImageAssetTheme();
            loaders.Add(this.GetBGController().LoadBackground(theme, tex => this.BackgroundImage = tex));
            
            loaders.Add(this.live2DView.LoadAsset());
            
            return new MixedAsyncOperation(loaders.ToArray());
        }

        protected override void OnAwake()
        {
            this.Bind();
            this.backButton.SetClickEvent(Back);
        }

        protected override void OnLoadSubScene(SubScene subScene)
        {
            if (subScene.Info == SubSceneInfo.StorySelectTop)
            {
                // Entering the top screen reactivates the character and plays its login voice
                // motion.
                this.live2DView.gameObject.SetActive(true);
                this.live2DView.PlayLoginVoiceMotion();
            }
            else
                this.live2DView.gameObject.SetActive(false);

            this.userStatus.SetActive(subScene.Info == SubSceneInfo.StorySelectTop ||
                                      subScene.Info == SubSceneInfo.SideStoryIdol ||
                                      subScene.Info == SubSceneInfo.SideStoryEpisode ||
                                      subScene.Info == SubSceneInfo.SideStoryCard);

            // Tutorial dialogs for the sub-scene open only from the info-trigger callback, after
            // the triggers are handled; RunTask starts them without waiting.
            InfoTriggerDM.PushInfoTrigger(subScene.Info.SceneName,
                subScene.Info.SubSceneName,
                () => { this.OpenTutorialDialogs(subScene.Info).RunTask(); });
        }

        /// <summary>
        /// Gives every sub-scene and the Live2D view this entry point; OnAwake runs it before the
        /// back button is wired.
        /// </summary>
        private void Bind()
        {
            this.top.BindEntryPoint(this);
            this.mainChapter.BindEntryPoint(this);
            this.mainEpisode.BindEntryPoint(this);
            this.sideIdol.BindEntryPoint(this);
            this.sideCard.BindEntryPoint(this);
            this.sideEpisode.BindEntryPoint(this);
            this.eventChapter.BindEntryPoint(this);
            this.eventEpisode.BindEntryPoint(this);
            this.live2DView.BindEntryPoint(this);
        }
    }
}
