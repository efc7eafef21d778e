/*
 * Shows the per-judgement tap counts of the live result screen and counts each one up to its final
 * value. Setup must run before PlayTapCountIncrementAnimation, which reads liveScore. OnStart
 * derives the slide positions from where the panel rests, and show and hide slide horizontally,
 * completing when their tweens end.
 */
using System;
using Jackpot;
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.LiveResult
{
	public class TapCountResult : ViewBase, IUIAnimation
	{
		private static readonly float IncrementAnimationDuration = 1f;
		private static readonly float SlideInAnimationDuration = 0.25f;
		private static readonly float SlideOutAnimationDuration = 0.5f;
		[SerializeField]
		private ScoreValue justPerfect;
		[SerializeField]
		private ScoreValue perfect;
		[SerializeField]
		private ScoreValue great;
		[SerializeField]
		private ScoreValue poor;
		[SerializeField]
		private ScoreValue miss;
		/// <summary>
		/// Fetched in Setup; holds the counts for the five displays.
		/// </summary>
		private LiveResultDM.LiveScore liveScore;
		private Vector3 targetPos;
		private Vector3 sourcePos;
		private Vector3 slideOutTargetPos;

		public void Setup()
		{
			liveScore = LiveResultDM.GetLiveScore();
		}

		public ICompleter PlayShowAnimation()
		{
			return new Completer(delegate(Action complete)
			{
				Jigbox.Tween.TweenVector3 tweenVector = new Jigbox.Tween.TweenVector3();
				tweenVector.EasingType = Jigbox.Tween.EasingType.EaseOut;
				tweenVector.Begin = sourcePos;
				tweenVector.Final = targetPos;
				tweenVector.Duration = SlideInAnimationDuration;
				tweenVector.OnUpdate(delegate(ITween<Vector3> e)
				{
					UpdatePosition(e.Value);
				});
				tweenVector.OnComplete(delegate
				{
					complete();
				});
				tweenVector.Start();
			});
		}

		public ICompleter PlayHideAnimation()
		{
			return new Completer(delegate(Action complete)
			{
				Jigbox.Tween.TweenVector3 tweenVector = new Jigbox.Tween.TweenVector3();
				tweenVector.EasingType = Jigbox.Tween.EasingType.EaseOut;
				tweenVector.Begin = targetPos;
				tweenVector.Final = slideOutTargetPos;
				tweenVector.Duration = SlideOutAnimationDuration;
				tweenVector.OnUpdate(delegate(ITween<Vector3> e)
				{
					UpdatePosition(e.Value);
				});
				tweenVector.OnComplete(delegate
				{
					complete();
				});
				tweenVector.Start();
			});
		}

		public ICompleter PlayTapCountIncrementAnimation()
		{
			return new Completer(delegate(Action complete)
			{
				// All five counters tween at once from their shown values; poor displays the Ok
				// count and justPerfect the MaxPerfect count.
				justPerfect.SetValue(liveScore.MaxPerfect, IncrementAnimationDuration);
				perfect.SetValue(liveScore.Perfect, IncrementAnimationDuration);
				great.SetValue(liveScore.Great, IncrementAnimationDuration);
				poor.SetValue(liveScore.Ok, IncrementAnimationDuration);
				miss.SetValue(liveScore.Miss, IncrementAnimationDuration);
				// Completion comes from this separate 1 s delay matching the tween length, because
				// no callback is passed to the counters.
				Scheduler.DelaySeconds(IncrementAnimationDuration, complete);
			});
		}

		protected override void OnStart()
		{
			base.OnStart();
			targetPos = base.transform.localPosition;
			// Slide-in starts 300 units right of rest and slide-out ends 1200 right. The transform
			// is left at rest until the show tween moves it.
			sourcePos = targetPos + new Vector3(300f, 0f, 0f);
			slideOutTargetPos = targetPos + new Vector3(1200f, 0f, 0f);
		}

		private void UpdatePosition(Vector3 pos)
		{
			base.transform.localPosition = pos;
		}
	}
}
