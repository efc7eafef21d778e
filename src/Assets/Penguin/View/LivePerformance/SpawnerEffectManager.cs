/*
 * Plays a star effect in time with the music beat. Awake creates the effect animator under this
 * object and registers OnBeat with the beat sync, passing aheadTimeMsec. Each beat then sets a
 * trigger: "appear" on the first beat and "on" afterward.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class SpawnerEffectManager : MonoBehaviour
    {
        [SerializeField] private int aheadTimeMsec;
        [SerializeField]
        private Animator starEffectAnimatorPrefab;
        private Animator starEffectAnimator;
        private bool first;

        private static readonly string TriggerNameOn = "on";
        private static readonly string FirstTriggerName = "appear";

        public void Pause()
        {
            EffectUtil.PauseAnimatorAndChildParticles(starEffectAnimator);
        }
        public void Resume()
        {
            EffectUtil.ResumeAnimatorAndChildParticles(starEffectAnimator);
        }

        private void Awake()
        {
            starEffectAnimator = Instantiate(starEffectAnimatorPrefab);
            starEffectAnimator.transform.SetParent(transform, false);

            Sound.Instance.BeatSyncInstance.AddOnBeat(OnBeat, aheadTimeMsec);
            first = true;
        }

        private void OnBeat(Sound.Beat beat)
        {
            string trigger = TriggerNameOn;
            if (first)
            {
                trigger = FirstTriggerName;
            }
            if (starEffectAnimator != null)
            {
                starEffectAnimator.SetTrigger(trigger);
            }
            // The flag is cleared after every beat, even when the animator is missing, so only the
            // very first beat can use the appear trigger.
            first = false;
        }
    }
}
