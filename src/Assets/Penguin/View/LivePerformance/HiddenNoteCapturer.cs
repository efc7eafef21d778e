/*
 * Shows the hit feedback for one capturer: Awake clones four effect prefabs under it, and
 * PlayEffect fires an animator trigger on one of them and can play a cue through Sound.Instance.
 * Long notes span two calls. A head that is not a miss starts the hold effect and its cue, and the
 * tail stops them through shared playback state. Slide hits take their own branch. Awake must run
 * before any effect method, since each one uses the instances it creates.
 */
using System.Collections.Generic;

using Penguin.DM;
using Penguin.DM.Dbapi;

using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class HiddenNoteCapturer : NoteCapturer
    {
		[SerializeField]
		private AnimatorController perfectEffectPrefab;        
		[SerializeField]
		private AnimatorController greatEffectPrefab;       
		[SerializeField]
		private AnimatorController okEffectPrefab; 
		[SerializeField]
		private AnimatorController holdEffectPrefab;
		/// <summary>
		/// This field is not serialized, and Awake is its only assignment, which fills it from the
		/// Common key, so it holds "on" at play time.
		/// </summary>
		private string triggerNameOn;
		[SerializeField]
		private string triggerNameOff;

		private AnimatorController perfectEffect;
		private AnimatorController greatEffect;
		private AnimatorController okEffect;
		private AnimatorController holdEffect;

		/// <summary>
		/// This is set only when the hold cue was actually started, so StopHoldEffect stops
		/// holdSEPlaybackId only in that case.
		/// </summary>
		private bool isPlayingHoldSE;
		private uint holdSEPlaybackId;

		/// <summary>
		/// Maps a note's skill type to the trigger that the perfect effect plays; a type outside
		/// these three keys makes the indexer throw KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<LiveSkillNoteType, string> onTriggerNames = new Dictionary<LiveSkillNoteType, string>() {
			{LiveSkillNoteType.Common, "on"},
			{LiveSkillNoteType.Recovery, "heal"},
			{LiveSkillNoteType.ScoreUp, "score"}
		};

		public override void PlayEffect(LiveLogicDM.INoteInfo note, LiveTapAccuracy accuracy, bool playSE = true)
		{
			// The tail is handled even on a miss, so a dropped hold still ends its effect and its
			// cue.
			if (note.IsLongTail)
			{
				StopHoldEffect();
			}

			if (note.IsLongHead && accuracy != LiveTapAccuracy.Miss)
			{
				StartHoldEffect(playSE);
			}

			// Slide hits skip both the accuracy switch and PlayTapSE; for example, a Great slide
			// shows the ok effect and plays the perfect cue.
			if (note.IsSlide && accuracy != LiveTapAccuracy.Miss)
			{
				okEffect.SetTrigger(triggerNameOn);
				if (playSE)
				{
					Sound.Instance.Play(LiveLogicDM.CueInfoTapPerfectSE);
				}
				return;
			}

			// Miss has no case, so it shows nothing here, and PlayTapSE also plays nothing for it.
			switch (accuracy)
			{
				case LiveTapAccuracy.Maxperfect:
				case LiveTapAccuracy.Perfect:
					perfectEffect.SetTrigger(onTriggerNames[note.SkillNoteType]);
					break;
				case LiveTapAccuracy.Great:
					greatEffect.SetTrigger(triggerNameOn);
					break;
				case LiveTapAccuracy.Ok:
					okEffect.SetTrigger(triggerNameOn);
					break;
			}

			if (playSE)
			{
				PlayTapSE(accuracy);
			}
		}

		public override void PauseEffect()
		{
			EffectUtil.PauseAnimatorAndChildParticles(perfectEffect);
			EffectUtil.PauseAnimatorAndChildParticles(greatEffect);
			EffectUtil.PauseAnimatorAndChildParticles(okEffect);
			EffectUtil.PauseAnimatorAndChildParticles(holdEffect);
		}

		public override void ResumeEffect()
		{
			EffectUtil.ResumeAnimatorAndChildParticles(perfectEffect);
			EffectUtil.ResumeAnimatorAndChildParticles(greatEffect);
			EffectUtil.ResumeAnimatorAndChildParticles(okEffect);
			EffectUtil.ResumeAnimatorAndChildParticles(holdEffect);
		}

		public void StopEffect()
		{
			StopHoldEffect();
		}

		private void StartHoldEffect(bool playSE)
		{
			holdEffect.SetTrigger(triggerNameOn);
			if (playSE)
			{
				holdSEPlaybackId = Sound.Instance.Play(LiveLogicDM.CueInfoTapHoldSE);
				isPlayingHoldSE = true;
			}
		}

		private void StopHoldEffect()
		{
			holdEffect.SetTrigger(triggerNameOff);
			if (isPlayingHoldSE)
			{
				Sound.Instance.Stop(holdSEPlaybackId, false);
				isPlayingHoldSE = false;
			}
		}

		private void PlayTapSE(LiveTapAccuracy accuracy)
		{
			switch (accuracy)
			{
				case LiveTapAccuracy.Maxperfect:
				case LiveTapAccuracy.Perfect:
					Sound.Instance.Play(LiveLogicDM.CueInfoTapPerfectSE);
					break;
				case LiveTapAccuracy.Great:
					Sound.Instance.Play(LiveLogicDM.CueInfoTapGreatSE);
					break;
				case LiveTapAccuracy.Ok:
					Sound.Instance.Play(LiveLogicDM.CueInfoTapOKSE);
                    break;
			}
		}

		void Awake()
		{
			triggerNameOn = onTriggerNames[LiveSkillNoteType.Common];
			perfectEffect = Instantiate(perfectEffectPrefab);
			greatEffect = Instantiate(greatEffectPrefab);
			okEffect = Instantiate(okEffectPrefab);
			holdEffect = Instantiate(holdEffectPrefab);

			// Passing worldPositionStays as false keeps each effect at its prefab's local
			// placement relative to this capturer.
			perfectEffect.transform.SetParent(transform, false);
			greatEffect.transform.SetParent(transform, false);
			okEffect.transform.SetParent(transform, false);
			holdEffect.transform.SetParent(transform, false);
		}
	}
}
