/*
 * Drives a set of spotlight beams through an animator and reports each beam's state. Play enables
 * the animator and fires a trigger, and Stop disables it. The getters read each beam's transform
 * and sprite color. A single isPlaying flag covers every emitter, so the index passed to IsPlaying
 * is not used.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{

    public class ProperSpotLightEffect : ISpotLightAnimation
    {
        private GameObject[] beams;
        private bool isPlaying;
        AnimatorController properAnimator;

        public ProperSpotLightEffect(AnimatorController animator, GameObject[] emitters)
        {
            properAnimator = animator;
            beams = emitters;
        }

        public void Play(string triggerName)
        {
            properAnimator.enabled = true;
            properAnimator.SetTrigger(triggerName);
            isPlaying = true;
        }
        public void Stop()
        {
            properAnimator.enabled = false;
            isPlaying = false;
        }
        public void Pause()
        {
            properAnimator.Pause();
        }
        public void Resume()
        {
            properAnimator.Resume();
        }

        public bool IsPlaying(int emitterIndex)
        {
            return isPlaying;
        }
        public int GetEmitterCount()
        {
            return beams.Length;
        }
        public Quaternion GetSpotRotation(int emitterIndex)
        {
            return beams[emitterIndex].transform.rotation;
        }
        public Color GetSpotColor(int emitterIndex)
        {
            // While stopped, or when the beam is inactive in the hierarchy, this returns a
            // transparent white instead of the first child sprite's color.
            if(!isPlaying)
            {
                return EffectUtil.ClearWhite;
            }
            var beam = beams[emitterIndex];
            if(!beam.activeInHierarchy)
            {
                return EffectUtil.ClearWhite;
            }
            return beam.GetComponentInChildren<SpriteRenderer>().color;
        }
        public Vector3 GetEmitterPosition(int emitterIndex)
        {
            // The emitter position comes from the beam's parent transform, not from the beam
            // itself.
            return beams[emitterIndex].transform.parent.position;
        }

        public GameObject GetOriginToCloneBeam(int emitterIndex)
        {
            return beams[emitterIndex];
        }
        /// <summary>
        /// For each beam, disables every sprite renderer found by GetComponentsInChildren,
        /// including one on the beam itself, and shrinks it to zero scale. Nothing from the
        /// original beams is drawn, but their objects stay active.
        /// </summary>
        public void HideOriginSprites()
        {
            for (int i = 0; i < beams.Length; i++)
            {
                SpriteRenderer[] individualRenderers = beams[i].GetComponentsInChildren<SpriteRenderer>();
                for (int j = 0; j < individualRenderers.Length; j++)
                {
                    individualRenderers[j].enabled = false;
                    individualRenderers[j].gameObject.transform.localScale = Vector3.zero;
                }
            }
        }
    }
}
