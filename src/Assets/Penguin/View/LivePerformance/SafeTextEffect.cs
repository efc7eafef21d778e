/*
 * Plays and stops a text effect by setting "on" and "off" triggers on its animator, and pauses or
 * resumes that animator with its child particles through EffectUtil.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class SafeTextEffect : MonoBehaviour
	{
		private Player player;

		[SerializeField] private AnimatorController animator;

		/// <summary>
		/// These names are passed to SetTrigger, so they must match triggers the animator defines.
		/// </summary>
		private static readonly string TriggerNameOn = "on";
		private static readonly string TriggerNameOff = "off";

		public void BindPlayer(Player player)
		{
			this.player = player;
		}

		public void PlayEffect(NoteResult result)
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
	}
}
