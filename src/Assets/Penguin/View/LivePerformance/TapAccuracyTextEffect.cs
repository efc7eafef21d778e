/*
 * Shows the judgement text for a tapped note. PlayEffect looks up the accuracy's sprite, puts it
 * into the renderer and fires the animator trigger. Pause and Resume freeze and restart the
 * animator and its child particles.
 */
using System.Collections.Generic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class TapAccuracyTextEffect : MonoBehaviour
	{
		/// <summary>
		/// Each accuracy maps to a slot in textSprites, so that array needs five sprites in this
		/// order. An accuracy not listed here throws on lookup.
		/// </summary>
		private static readonly Dictionary<LiveTapAccuracy, int> SpriteIndices = new Dictionary<LiveTapAccuracy, int>
		{
			{LiveTapAccuracy.Maxperfect, 0},
			{LiveTapAccuracy.Perfect, 1},
			{LiveTapAccuracy.Great, 2},
			{LiveTapAccuracy.Ok, 3},
			{LiveTapAccuracy.Miss, 4}
		};
			
		[SerializeField]
		private string triggerNameOn;

		[SerializeField]
		private SpriteRenderer textSpriteRenderer;

		[SerializeField]
		private AnimatorController animator;

		[SerializeField]
		private Sprite[] textSprites;

		private Player player;


		public void BindPlayer(Player player)
		{
			this.player = player;
		}

		public void PlayEffect(NoteCommand command, NoteResult result)
		{
			// A long note's tail shows no text when the note's head already failed.
			if (command.IsLongTail && result.Cause == NoteResult.AccuracyCause.LongHeadFail)
			{
				return;
			}
			

			var textSpriteIndex = SpriteIndices[result.Accuracy];
			textSpriteRenderer.sprite = textSprites[textSpriteIndex];
			animator.SetTrigger(triggerNameOn);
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
