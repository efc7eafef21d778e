/*
 * Shows one live achievement row: a reward thumbnail, condition text, a rank marker and an
 * animated achieved icon. OnAwake creates the thumbnail that Setup fills, so Setup must come after
 * awake. Setup also instantiates the icon and sets it looping for an earlier achievement, or off
 * otherwise. PlayAnimation fires the achieved effect after a delay and calls back once
 * AnimationDuration has passed. SkipAnimation jumps to the end state and calls back at once.
 */
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Item;
using System;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class LiveAchievementCell : ViewBase
	{
		private static readonly float AnimationDuration = 0.8F;
		private static readonly string AlreadyAchievedEffectTrigger = "loop";
		private static readonly string JustAchievedEffectTrigger = "on";
		private static readonly string AchievementOffEffectTrigger = "off";
		/// <summary>
		/// This is the same trigger as the already-achieved state, so skipping ends on the looping
		/// icon.
		/// </summary>
		private static readonly string AchievementEndEffectTrigger = "loop";

		[SerializeField]
		private Transform achievementIconAnchor;
		[SerializeField]
		private Canvas achievementIconAnchorCanvas;
		[SerializeField]
		private Transform thumbnailContainer;

		[SerializeField]
		private GameObject[] ranks;
		[SerializeField]
		private LocalizedText conditionLabel;
		[SerializeField]
		private LocalizedText condition;

		private ItemElement reward;

		private GameObject achievedIcon;
		private Animator achievedIconAnimator;

		private Action animationCallback;
		private bool isAnimating;

		public void Setup(LiveSelectDM.LiveAchievement achievement, GameObject achievedIconPrefab, bool isNewReward)
		{
			reward.ApplyItem(achievement.Reward);
			conditionLabel.text = achievement.ConditionLabel;
			condition.text = achievement.Condition.ToString();

			UpdateRank(achievement.RankIndex);

			achievedIcon = Instantiate(achievedIconPrefab);
			achievedIcon.transform.SetParent(achievementIconAnchor, false);
			achievedIconAnimator = achievedIcon.GetComponent<Animator>();

			// A reward flagged as new starts in the off state, which leaves PlayAnimation to
			// switch it on.
			if (achievement.IsAchieved && !isNewReward)
			{
				achievementIconAnchorCanvas.enabled = true;
				achievedIconAnimator.SetTrigger(AlreadyAchievedEffectTrigger);
			}
			else
			{
				achievedIconAnimator.SetTrigger(AchievementOffEffectTrigger);
			}
		}

		public void PlayAnimation(float delay, Action callback)
		{
			isAnimating = true;
			animationCallback = callback;
			Scheduler.DelaySeconds(delay, () =>
			{
				// False here means SkipAnimation ran during the delay and already invoked the
				// callback, so the effect is not started.
				if (isAnimating == true)
				{
					Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveAchievementRewardEffect));
					achievedIconAnimator.SetTrigger(JustAchievedEffectTrigger);
					achievementIconAnchorCanvas.enabled = true;
					// 星エフェクトのみアイコンの手前に表現するため一時的に並び替え
					achievementIconAnchorCanvas.overrideSorting = true;
					// エフェクトが終了したら他コンテンツのアクション実行
					Scheduler.DelaySeconds(AnimationDuration, () =>
					{
						callback.NullSafeInvoke();
					});
					// Cleared so that a later SkipAnimation does not invoke the callback again.
					// The delayed callback scheduled above still fires.
					animationCallback = null;
					isAnimating = false;
				}
			});
		}

		public void SkipAnimation()
		{
			isAnimating = false;
			Sound.Instance.Stop(SoundDM.GetCueInfo(SoundEvent.LiveAchievementRewardEffect), false);
			achievedIcon.SetActive(true);
			achievementIconAnchorCanvas.enabled = true;
			achievedIconAnimator.SetTrigger(AchievementEndEffectTrigger);
			achievementIconAnchorCanvas.overrideSorting = true;
			animationCallback.NullSafeInvoke();
			animationCallback = null;
		}

		protected override void OnAwake()
		{
			var original = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
			var item = Instantiate(original);
			reward = item.GetComponent<ItemElement>();
			reward.transform.SetParent(thumbnailContainer, false);
			reward.transform.SetAsFirstSibling();
		}

		private void UpdateRank(int index)
		{
			for (var i = 0; i < ranks.Length; i++)
			{
				// An index outside the array leaves every rank marker hidden.
				ranks[i].SetActive(i == index);
			}
		}
	}
}
