/*
 * Sets up the live performance scene. On awake it switches to the full refresh rate, keeps the
 * screen awake and loads the difficulty cues. LoadAssets picks the tutorial, auto or normal player
 * prefab. Once the prefab, its effect timeline and its pre-live assets have loaded, the player
 * starts while the transition effect fades in. Leaving the scene restores the refresh rate, sleep
 * and sound settings and re-enables the front canvas cameras.
 */
using UnityEngine;
using System.Collections;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using Penguin.View.Common.Canvas;
using Penguin.View.Common.Dialog;
using Penguin.View.Tutorial;
using AssetLoader = Penguin.Loader.AssetLoader;

namespace Penguin.View.LivePerformance
{
    public class EntryPoint : EntryPointBase
    {
        private Player player;
        private IAsyncOperation beforeLiveAsyncOperation;

        private LivePrepareTransitionEffect transitionEffect;
        
        protected override void OnAwake()
        {
            SystemUtility.UseFullRefreshRate();
            ScreenUtility.DisableSleep();
            new LivePerformanceDebugMenu();

            Sound.Instance.Load(LiveLogicDM.LiveDifficultyCueInfoList);
            // Automatic pause on application pause is off during the live and is turned back on in
            // OnLeaveScene.
            Sound.Instance.IsAutoApplicationPauseEnabled = false;
            transitionEffect = FindObjectOfType<LivePrepareTransitionEffect>();
        }

        protected override IAsyncOperation LoadAssets()
        {
            // The tutorial check comes first, so a live tutorial loads the tutorial player even
            // when IsAuto is set.
            if (TutorialManager.InLiveTutorial) {
                return LoadPlayerAsync<TutorialPlayer>(AssetPath.LivePerformanceTutorialPlayer);
            } else if (LiveLogicDM.IsAuto) {
                return LoadPlayerAsync<AutoPlayer>(AssetPath.LivePerformanceAutoPlayer);
            } else {
                return LoadPlayerAsync<Player>(AssetPath.LivePerformancePlayer);
            }
        }

        protected override void OnEscapeEvent()
        {
            // With a dialog open, the back key goes to the base handling; otherwise the player
            // handles it.
            if (Base.ExistAnyDialog()) {
                base.OnEscapeEvent();
                return;
            }
            player.OnBackButton();
        }

        protected override void OnLeaveScene(string sceneName)
        {
            SystemUtility.UseHalfRefreshRate();
            ScreenUtility.EnableSleep();
            Sound.Instance.SetStartTime(SoundCategory.LiveMusic, 0);
            Sound.Instance.IsAutoApplicationPauseEnabled = true;
            Sound.Instance.BgmCueSheetAutoUnloadEnabled = true;
            if(transitionEffect != null)
            {
                Destroy(transitionEffect.gameObject);
                transitionEffect = null;
            }

            // Requires a ForefrontCanvas and a SemifrontCanvas in the scene, since gameObject is
            // read from each result.
            var forefrontCameraObj = FindObjectOfType<ForefrontCanvas>().gameObject;
            var semiforefrontCameraObj = FindObjectOfType<SemifrontCanvas>().gameObject;
            
            // Passing true also searches inactive children, so cameras on disabled objects are
            // found and re-enabled.
            var forefrontCamera = forefrontCameraObj.GetComponentInChildren<Camera>(true);
            var semiforefrontCamera = semiforefrontCameraObj.GetComponentInChildren<Camera>(true);
            
            if (forefrontCamera != null) {
                forefrontCamera.enabled = true;
            }
            if (semiforefrontCamera != null) {
                semiforefrontCamera.enabled = true;
            }
            
            base.OnLeaveScene(sceneName);
        }

        /// <summary>
        /// Loading is chained: first the prefab, then the player's effect timeline, then the
        /// pre-live assets. Each later stage is registered with AddAsyncOperation as it starts, and
        /// playback begins only after the last stage is done.
        /// </summary>
        IAsyncOperation LoadPlayerAsync<T>(string prefabAssetPath) where T : Player
        {
            return AssetLoader.LoadAsync<T>(prefabAssetPath, prefab =>
            {
                player = Instantiate(prefab);
                AddAsyncOperation(player.LoadEffectTimelineAsync(() => { 
                    beforeLiveAsyncOperation = player.LoadBeforeLiveAssetsAsync();
                    AddAsyncOperation(beforeLiveAsyncOperation);
                    StartCoroutine(WaitForAsyncOperationAndPlay());
                }));
            });
        }

        IEnumerator WaitForAsyncOperationAndPlay()
        {
            // Polled each frame, because the operation is created inside a load callback rather
            // than returned to this method.
            while (!beforeLiveAsyncOperation.IsDone) {
                yield return null;
            }
            StartCoroutine(player.Play());
            
            if (transitionEffect != null)
            {
                // The transition object is destroyed only after its fade-in completes.
                transitionEffect.FadeIn(() => {
                    Destroy(transitionEffect.gameObject);
                    transitionEffect = null;
                });
            }
        }

    }
}
