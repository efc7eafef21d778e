/*
 * Shows a single effect, which Awake clones and parents, for any hit that is not a miss, and plays
 * the perfect tap cue when playSE is true, whatever the note type or accuracy.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;

using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class TransparentNoteCapturer : NoteCapturer
    {
		[SerializeField]
		private AnimatorController effectPrefab;
		[SerializeField]
		private string triggerNameOn;

		private AnimatorController effect;

		public override void PlayEffect(LiveLogicDM.INoteInfo note, LiveTapAccuracy accuracy, bool playSE = true)
		{
			if (accuracy == LiveTapAccuracy.Miss)
			{
				return;
			}

			effect.SetTrigger(triggerNameOn);
			if (playSE)
			{
				Sound.Instance.Play(LiveLogicDM.CueInfoTapPerfectSE);
			}
		}

		void Awake()
		{
			effect = Instantiate(effectPrefab);
			effect.transform.SetParent(transform, false);
		}
	}
}
