/*
 * Shows the live result rewards: one cell per reward item, each inside an effect object whose
 * animator plays a rarity-specific reveal, followed by an optional boost effect. LoadAssets must
 * complete before OnStart, because it fills items and the path-to-sprite map that ShowContainers
 * reads. OnStart records the slide positions, builds the cells and parks the panel at its slide-in
 * start. PlayRewardEffect then runs RewardRunner, which reveals the items one at a time.
 * SkipRewardEffect can end that run early by finishing the pending delays kept in
 * rewardSchedulerList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LiveResult
{
	public class Reward : ViewBase, IUIAnimation
	{
		private static readonly float SlideAnimationDuration = 0.15f;
		private static readonly float RewardEffectDuration = 0.5f;
		private static readonly string DummyItemImagePath = "root/motion_item/item";
		private Vector3 slideInStartPos;
		private Vector3 displayPos;
		private Vector3 slideOutEndPos;
		[SerializeField]
		private GameObject liveRewardItemCell;
		[SerializeField]
		private Transform container;
		[SerializeField]
		private GameObject origianlEffect;
		[SerializeField]
		private GameObject bonus;
		[SerializeField]
		private LocalizedText bonusValue;
		private EntryPoint entryPoint;
		private IList<LiveResultDM.RewardItem> items;
		/// <summary>
		/// Holds cues for Premier, Rare and Normal only, filled in OnStart; PlayRewardEffect looks
		/// up each item's rarity here.
		/// </summary>
		private Dictionary<ItemRarity, SoundCueInfo> seCueInfo = new Dictionary<ItemRarity, SoundCueInfo>();
		private Dictionary<string, Sprite> rewardTypeSprites = new Dictionary<string, Sprite>();
		private Animator[] effectAnimators;
		/// <summary>
		/// Delays started for reveals still in progress; SkipRewardEffect calls FinishWithAction on
		/// each and then drops the list.
		/// </summary>
		private List<IScheduler> rewardSchedulerList;
		private List<LiveRewardItem> rewardItemList;

		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}

		public IAsyncOperation LoadAssets()
		{
			HashSet<string> spriteSet = new HashSet<string>();
			List<IAsyncOperation> list = new List<IAsyncOperation>();
			items = LiveResultDM.GetRewardItem();
			for (int i = 0; i < items.Count; i++)
			{
				// Duplicate paths collapse in the set, so each image is loaded once even when
				// several items share a reward type.
				spriteSet.Add(items[i].RewardTypeImageAssetPath);
			}
			if (spriteSet.Count <= 0)
			{
				// No items means nothing to load, and the caller receives null instead of an
				// operation.
				return null;
			}
			string[] paths = spriteSet.ToArray();
			return AssetLoader.LoadAllAsync<Sprite>(paths, delegate(Sprite[] sprites)
			{
				for (int j = 0; j < paths.Length; j++)
				{
					// Pairs paths and loaded sprites by index, so it relies on the sprites
					// arriving in the same order as paths.
					rewardTypeSprites.Add(paths[j], sprites[j]);
				}
			});
		}

		public ICompleter PlayShowAnimation()
		{
			return new Completer(delegate(Action complete)
			{
				Jigbox.Tween.TweenVector3 tweenVector = new Jigbox.Tween.TweenVector3();
				tweenVector.EasingType = Jigbox.Tween.EasingType.EaseOut;
				tweenVector.Begin = slideInStartPos;
				tweenVector.Final = displayPos;
				tweenVector.Duration = SlideAnimationDuration;
				tweenVector.OnUpdate(UpdatePosition);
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
				tweenVector.Begin = displayPos;
				tweenVector.Final = slideOutEndPos;
				tweenVector.Duration = SlideAnimationDuration;
				tweenVector.OnUpdate(UpdatePosition);
				tweenVector.OnComplete(delegate
				{
					complete();
				});
				tweenVector.Start();
			});
		}

		public ICompleter PlayRewardEffect()
		{
			return new Completer(delegate(Action complete)
			{
				Runner.Run(RewardRunner(complete));
			});
		}

		public void SkipRewardEffect()
		{
			for (int i = 0; i < rewardSchedulerList.Count; i++)
			{
				rewardSchedulerList[i].FinishWithAction();
			}
			rewardSchedulerList.Clear();
			rewardSchedulerList = null;
		}

		protected override void OnStart()
		{
			base.OnStart();
			displayPos = base.transform.localPosition;
			// Example: a resting x of 0 gives a slide-in start at -600 and a slide-out end at
			// 1200, so the panel enters from the left and leaves to the right.
			slideInStartPos = displayPos + new Vector3(-600f, 0f, 0f);
			slideOutEndPos = displayPos + new Vector3(1200f, 0f, 0f);
			// Parks the panel at the slide-in start so the first show tween begins where the panel
			// already sits, with no jump.
			base.transform.localPosition = slideInStartPos;
			seCueInfo.Add(ItemRarity.Premier, SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerItemPremium));
			seCueInfo.Add(ItemRarity.Rare, SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerItemRare));
			seCueInfo.Add(ItemRarity.Normal, SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerItemNormal));
			ShowContainers();
			SetUpBonus();
		}

		protected override void OnFinish()
		{
			rewardItemList.Clear();
		}

		private void SetUpBonus()
		{
			string bonusText = LiveResultDM.GetBonusText();
			bonusValue.text = bonusText;
		}

		private void ShowContainers()
		{
			effectAnimators = new Animator[items.Count];
			rewardItemList = new List<LiveRewardItem>();
			// Children beyond the item count are hidden; with 3 items and 5 children, children 0
			// to 2 are filled and children 3 and 4 are deactivated.
			for (int i = 0; i < container.childCount; i++)
			{
				if (i > items.Count - 1)
				{
					Transform transform = container.GetChild(i);
					transform.gameObject.SetActive(false);
				}
				else
				{
					ShowContainer(i);
				}
			}
		}

		private void ShowContainer(int index)
		{
			Transform child = container.GetChild(index);
			Image component = child.GetComponent<Image>();
			component.sprite = rewardTypeSprites[items[index].RewardTypeImageAssetPath];
			GameObject gameObject = UnityEngine.Object.Instantiate(origianlEffect);
			gameObject.transform.SetParent(child, false);
			// First sibling so the effect draws behind the child's other UI elements.
			gameObject.transform.SetAsFirstSibling();
			effectAnimators[index] = gameObject.GetComponent<Animator>();
			// The item cell sits two levels inside the effect so it moves with the effect's
			// animated hierarchy.
			Transform parent = gameObject.transform.GetChild(0).GetChild(0);
			GameObject gameObject2 = UnityEngine.Object.Instantiate(liveRewardItemCell);
			gameObject2.SetActive(true);
			gameObject2.transform.SetParent(parent, false);
			LiveRewardItem component2 = gameObject2.GetComponent<LiveRewardItem>();
			component2.Setup(items[index]);
			rewardItemList.Add(component2);
			Transform transform = gameObject.transform.Find(DummyItemImagePath);
			if (transform != null)
			{
				PeLogger.Assert(!transform.gameObject.activeSelf, "Active dummy image object");
			}
		}

		private IEnumerator<ICompleter> RewardRunner(Action callback)
		{
			rewardSchedulerList = new List<IScheduler>();
			// Stops at the smaller of the child count and the item count, matching the cells built
			// in ShowContainers. Each yielded completer finishes 0.5 s later, so 3 items take
			// about 1.5 s before the boost step.
			for (int i = 0; i < container.childCount && i < items.Count; i++)
			{
				yield return new Completer(delegate(Action complete)
				{
					PlayRewardEffect(i, complete);
				});
			}
			yield return PlayBoostEffect();
			callback.NullSafeInvoke();
		}

		private void PlayRewardEffect(int index, Action complete)
		{
			// The lowercased rarity name is the animator trigger; for example, Rare becomes
			// "rare".
			effectAnimators[index].SetTrigger(items[index].Rarity.ToString().ToLower());
			SingletonMonoBehaviour<Sound>.Instance.Play(seCueInfo[items[index].Rarity]);
			IScheduler item = Scheduler.DelaySeconds(RewardEffectDuration, complete);
			rewardSchedulerList.Add(item);
		}

		private ICompleter PlayBoostEffect()
		{
			return new Completer(delegate(Action complete)
			{
				// Completes immediately in both branches; the boost visuals and sound are started
				// but not waited on.
				if (!LiveResultDM.IsBoosted)
				{
					complete.NullSafeInvoke();
				}
				else
				{
					bonus.SetActive(true);
					for (int i = 0; i < rewardItemList.Count; i++)
					{
						rewardItemList[i].PlayAnim();
					}
					SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerItemBoost));
					complete.NullSafeInvoke();
				}
			});
		}

		private void UpdatePosition(ITween<Vector3> e)
		{
			base.transform.localPosition = e.Value;
		}
	}
}
