/*
 * Drives a life-up text effect through an animator. PlayEffect and StopEffect fire the "on" and
 * "off" triggers. Pause and Resume freeze and restart the animator together with its child
 * particles through EffectUtil. BindPlayer only stores the player reference.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
  public class LifeUpTextEffect : MonoBehaviour
  {
    public LifeUpTextEffect()
    {

    }

    public void BindPlayer(Player player)
    {
      this.player = player;
    }

    public void PlayEffect()
    {
      animator.SetTrigger(TriggerNameOn);
    }

    public void StopEffect()
    {
      animator.SetTrigger(TriggerNameOff);
    }

    public void Pause()
    {
      EffectUtil.PauseAnimatorAndChildParticles(animator);
    }

    public void Resume()
    {
      EffectUtil.ResumeAnimatorAndChildParticles(animator);
    }

    private Player player;

    /// <summary>
    /// Trigger names must match the trigger parameters defined on the animator, or SetTrigger has
    /// nothing to fire.
    /// </summary>
    private static readonly string TriggerNameOn = "on";
    private static readonly string TriggerNameOff = "off";

    [SerializeField]
    private AnimatorController animator;
  }
}
