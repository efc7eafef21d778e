/*
 * Sets up and plays the staging that runs before a live starts. The constructor keeps scene copies
 * of four manager prefabs. LoadAssetsAsync loads a BeforeLiveEffectParameter and a background
 * sprite and returns both loads as one operation. RegisterGameObjectToEngine hands the copies to
 * the engine's effect manager under asset paths. Play zooms the camera out over 4000 ms, starts
 * the background brightening and starts the PAR light and cyalume presets. Play reads parameter,
 * so the load must have completed first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Penguin.View.LivePerformance
{
    public class BeforeLiveEffectManager
    {
        /// <summary>
        /// Object IDs turned into asset paths by LiveLogicDM.GetEffectPrefabAssetPath when
        /// registering with the engine.
        /// </summary>
        static readonly string PARLightManagerGameObjectId = "PARLightManager";
        static readonly string CyalumeManagerGameObjectId = "CyalumeManager";
        static readonly string BGColorManagerGameObjectId = "BGColorManager";
        static readonly PARLightColorPattern EffectOffPARLightColorPattern = PARLightColorPattern.One;
        /// <summary>
        /// Fallback used when effects are hidden: one white color at 60 %. Color multiplication
        /// scales alpha too, so alpha is 0.6 as well.
        /// </summary>
        static readonly Color[] EffectOffPARLightColors = {Color.white * 0.6f};

        PARLightManager parLightManager;
        CyalumeManager cyalumeManager;
        BGColorManager bgColorManager;
        BeforeLiveEffectParameter parameter;
        MonitorMovieManager monitorMovieManager;
        Player player;

        Sprite backgroundSprite;


        public BeforeLiveEffectManager(Player player, PARLightManager parLightManager, CyalumeManager cyalumeManager, BGColorManager bgColorManager, MonitorMovieManager monitorMovieManager)
        {
            this.player = player;
            // Instantiating means the arguments can be prefabs; every later call goes to these
            // copies.
            this.parLightManager = Object.Instantiate(parLightManager) as PARLightManager;
            this.cyalumeManager = Object.Instantiate(cyalumeManager) as CyalumeManager;
            this.bgColorManager = Object.Instantiate(bgColorManager) as BGColorManager;
            
            this.monitorMovieManager = Object.Instantiate(monitorMovieManager) as MonitorMovieManager;
        }
        
        public IAsyncOperation LoadAssetsAsync()
        {
            List<IAsyncOperation> asyncOperations = new List<IAsyncOperation>();
            
            asyncOperations.Add(Penguin.Loader.AssetLoader.LoadAsync<BeforeLiveEffectParameter>(Penguin.DM.LiveLogicDM.BeforeLiveEffectParameterPath, delegate (BeforeLiveEffectParameter instance){
            	parameter = instance;
            }));
            asyncOperations.Add(Penguin.Loader.AssetLoader.LoadAsync<Sprite>(Penguin.DM.LiveLogicDM.BackgroundImagePath, delegate (Sprite sprite){
                backgroundSprite = sprite;
                // The sprite is applied as soon as it arrives; a null sprite leaves the background
                // as it was.
                if( null != bgColorManager && null != backgroundSprite)
                {
                    bgColorManager.SetSprite(backgroundSprite);
                }
            }));

            return new MixedAsyncOperation(asyncOperations.ToArray());
        }
        
        public void RegisterGameObjectToEngine(Engine engine)
        {
            engine.EffectManager.RegisterGameObject(Penguin.DM.LiveLogicDM.GetEffectPrefabAssetPath(PARLightManagerGameObjectId), parLightManager.gameObject);
            engine.EffectManager.RegisterGameObject(Penguin.DM.LiveLogicDM.GetEffectPrefabAssetPath(CyalumeManagerGameObjectId), cyalumeManager.gameObject);
            engine.EffectManager.RegisterGameObject(Penguin.DM.LiveLogicDM.GetEffectPrefabAssetPath(BGColorManagerGameObjectId), bgColorManager.gameObject);
            engine.EffectManager.RegisterGameObject(AssetPath.MonitorMovieManager, monitorMovieManager.gameObject);
        }
                
        public void Play(PauseButton pauseButton, System.Action onZoomEndCallback = null)
        {
            // The pause button is only enabled once the zoom finishes, which CameraManager reports
            // 0.5 s after its tween ends.
            player.CameraManager.ZoomOut(4000, ()=> {
                pauseButton.IsEnabled = true;
                    onZoomEndCallback.NullSafeInvoke();
                } );
            bgColorManager.PlayBeforeLiveEffect(parameter.BGColor);

            //PARライトの色を決める
        if (!PARLightManager.ValidateColorCount(parameter.Pattern, parameter.ParLightColorTable.Length))
        {
            PeLogger.Fatal("PARライトの色パターンと色の数が一致していません. BeforeLiveEffect");
        }
        else if (Penguin.DM.LiveLogicDM.ShowEffect)
        {
            parLightManager.PlayPreset(PARLightPresetPattern.InToOutSymmetryOnWhite, parameter.Pattern, parameter.ParLightColorTable);
        }
        else
        {
            parLightManager.PlayPreset(PARLightPresetPattern.InToOutSymmetryOnWhite, EffectOffPARLightColorPattern, EffectOffPARLightColors);
        }
        cyalumeManager.PlayPreset(CyalumePresetMotion.BeforeLive, 2);
        }
    }
}
