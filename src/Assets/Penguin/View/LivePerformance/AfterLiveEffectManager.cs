/*
 * Plays the after-live sound cue and the cyalume preset motions once a live ends. FetchManagers
 * must run first: it looks up the cyalume prefab's object in the given EffectManager and keeps its
 * CyalumeManager. Play, PlayFailureEffect and PlayTutorialEffect then drive that component, and
 * skip the light motion when none was found.
 */
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
    public class AfterLiveEffectManager
    {
        private static readonly string CyalumeManagerGameObjectId = "CyalumeManager";

        private CyalumeManager cyalumeManager;
        private Player player;

        public AfterLiveEffectManager(Player player)
        {
            this.player = player;
        }

        public void FetchManagers(EffectManager effectManager)
        {
            // If no object is found, cyalumeManager stays null, so Play only plays sound and the
            // other two effect methods do nothing.
            var cyalumePrefabAssetPath = LiveLogicDM.GetEffectPrefabAssetPath(CyalumeManager.GameObjectId);
            var obj = effectManager.GetGameObject(cyalumePrefabAssetPath);
            if (obj != null) {
                cyalumeManager = obj.GetComponent<CyalumeManager>();
            } else {
                cyalumeManager = null;
            }
        }

        public void Play()
        {
            // The AISAC control is set to the clear value before the cue starts, so the cue plays
            // with that parameter already applied.
            var aisacValue = LiveLogicDM.ClearSeAisacValue;
            Sound.Instance.SetAisac(SoundCategory.LiveSe, LiveLogicDM.AisacInfoAfterLiveSE.Name, aisacValue);
            Sound.Instance.Play(LiveLogicDM.CueInfoAfterLiveSE);
            if (cyalumeManager != null) {
                cyalumeManager.PlayPreset(CyalumePresetMotion.LiveClear, 2);
            }
        }

        public void Stop()
        {
            Sound.Instance.Stop(LiveLogicDM.CueInfoAfterLiveSE, false);
        }

        public void PlayFailureEffect()
        {
            if (cyalumeManager != null) {
                cyalumeManager.PlayPreset(CyalumePresetMotion.LiveFail, 2);
            }
        }

        public void PlayTutorialEffect()
        {
            if (cyalumeManager != null) {
                cyalumeManager.PlayPreset(CyalumePresetMotion.LiveClear, 2);
            }
        }
    }
}
