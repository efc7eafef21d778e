/*
 * Drives the score panel of the live result screen: slides it in and out, counts the score up,
 * reveals a new high score and plays the rank effect. Setup must run first because every step
 * reads liveScore. LoadAssets must finish before the rank and new-record steps, which use the
 * instantiated effect objects. UpdateView resets the score to zero and the high score to its
 * previous value, so PlayScoreIncrementAnimation counts up from zero. UnLoad destroys the effect
 * objects.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using UnityEngine;

namespace Penguin.View.LiveResult
{
	public class Score : ViewBase, IUIAnimation
	{
		private static readonly float IncrementAnimationDuration = 1f;
		private static readonly float NewRecordDuration = 0.2f;
		private static readonly float SlideInAnimationDuration = 0.4f;
		private static readonly float SlideOutAnimationDuration = 0.5f;
		private static readonly float RankEffectDuration = 0.5f;
		private EntryPoint entryPoint;
		[SerializeField]
		private ScoreValue score;
		[SerializeField]
		private ScoreValue highScore;
		[SerializeField]
		private Transform scoreEffectContainer;
		[SerializeField]
		private Transform rankContainer;
		[SerializeField]
		private Transform newRecordContainer;
		/// <summary>
		/// Created inactive by LoadEffect and activated only for a new high score.
		/// </summary>
		private GameObject newRecordEffect;
		private GameObject rankEffect;
		private Sprite rankSprite;
		private LiveResultDM.LiveScore liveScore;
		private Vector3 targetPos;
		private Vector3 sourcePos;
		private Vector3 slideOutTargetPos;

		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}

		public void Setup()
		{
			liveScore = LiveResultDM.GetLiveScore();
		}

		public IAsyncOperation LoadAssets()
		{
			List<IAsyncOperation> list = new List<IAsyncOperation>();
			list.Add(AssetLoader.LoadAsync<GameObject>(LiveResultDM.ScoreRankEffectPath, delegate(GameObject prefab)
			{
				rankEffect = UnityEngine.Object.Instantiate(prefab);
				rankEffect.transform.SetParent(rankContainer, false);
			}));
			list.Add(LoadEffect(LiveResultDM.NewRecordEffectPath, newRecordContainer, delegate(GameObject effect)
			{
				newRecordEffect = effect;
			}));
			// Combines the two loads into one operation for the caller to wait on.
			return new MixedAsyncOperation(list.ToArray());
		}

		public void UpdateView()
		{
			score.SetValue(0);
			highScore.SetValue(liveScore.BeforeHighScore);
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

		public ICompleter PlayScoreIncrementAnimation()
		{
			return new Completer(delegate(Action complete)
			{
				SoundCueInfo cue = SoundDM.GetCueInfo(SoundEvent.LiveResultPlayScoreIncrement);
				SingletonMonoBehaviour<Sound>.Instance.Play(cue);
				// Tweens from the currently shown value (zero after UpdateView) to the final score
				// over 1 s; the counting sound stops when the tween completes.
				score.SetValue(liveScore.Score, IncrementAnimationDuration, delegate
				{
					SingletonMonoBehaviour<Sound>.Instance.Stop(cue, false);
					complete();
				});
			});
		}

		public ICompleter PlayNewRecordEffect()
		{
			return new Completer(delegate(Action complete)
			{
				// A first clear only updates the high score number, with no new-record effect, and
				// the completer finishes at once.
				if (liveScore.IsFirstClear)
				{
					highScore.SetValue(liveScore.Score);
				}
				else if (liveScore.IsHighScore)
				{
					newRecordContainer.gameObject.SetActive(true);
					newRecordEffect.SetActive(true);
					SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayNewRecord));
					SoundCueInfo highScoreCueInfo = liveScore.HighScoreCueInfo;
					// With a high-score cue, completion waits for that cue to finish playing;
					// without one, it comes after a fixed 0.2 s delay.
					if (highScoreCueInfo != null)
					{
						SingletonMonoBehaviour<Sound>.Instance.Play(highScoreCueInfo, delegate
						{
							complete();
						});
					}
					// The high score jumps straight to the new value, with no tween.
					highScore.SetValue(liveScore.Score);
					if (highScoreCueInfo == null)
					{
						Scheduler.DelaySeconds(NewRecordDuration, complete);
					}
					return;
				}
				// Reached when the run is neither a first clear nor a high score, so there is
				// nothing to show.
				complete();
			});
		}

		public ICompleter PlayRankEffect()
		{
			return new Completer(delegate(Action complete)
			{
				SetRankTrigger(liveScore.Rank);
				SingletonMonoBehaviour<Sound>.Instance.Play(liveScore.RankSE);
				SingletonMonoBehaviour<Sound>.Instance.Play(liveScore.RankCueInfo);
				// Completion is time-based, 0.5 s after the trigger, and does not wait for either
				// sound.
				Scheduler.DelaySeconds(RankEffectDuration, complete);
			});
		}

		public void UnLoad()
		{
			UnityEngine.Object.Destroy(rankEffect);
			rankEffect = null;
			if (newRecordEffect != null)
			{
				UnityEngine.Object.Destroy(newRecordEffect);
				newRecordEffect = null;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();
			targetPos = base.transform.localPosition;
			// Slide-in starts 300 units right of the resting position and slide-out ends 1200
			// right; for example, a resting x of -100 gives 200 and 1100. The transform is not
			// moved here, so the panel stays at rest until the show tween jumps it to the start.
			sourcePos = targetPos + new Vector3(300f, 0f, 0f);
			slideOutTargetPos = targetPos + new Vector3(1200f, 0f, 0f);
		}

		private IAsyncOperation LoadEffect(string path, Transform effectParent, Action<GameObject> onLoadComplete)
		{
			return AssetLoader.LoadAsync<GameObject>(path, delegate(GameObject prefab)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
				gameObject.transform.SetParent(effectParent, false);
				// Loaded effects start hidden, and callers activate them when needed.
				gameObject.SetActive(false);
				onLoadComplete(gameObject);
			});
		}

		private void SetRankTrigger(LiveScoreRank scoreRank)
		{
			Animator component = rankEffect.GetComponent<Animator>();
			switch (scoreRank)
			{
				case LiveScoreRank.RankS:
					component.SetTrigger("s");
					break;
				case LiveScoreRank.RankA:
					component.SetTrigger("a");
					break;
				case LiveScoreRank.RankB:
					component.SetTrigger("b");
					break;
				case LiveScoreRank.RankC:
					component.SetTrigger("c");
					break;
				case LiveScoreRank.RankD:
					component.SetTrigger("d");
					break;
				// Any rank other than S to D, including unlisted values, gets the "e" trigger.
				default:
					component.SetTrigger("e");
					break;
			}
		}

		private void UpdatePosition(Vector3 pos)
		{
			base.transform.localPosition = pos;
		}
	}
}
