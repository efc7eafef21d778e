/*
 * Shows a badge that cycles through the names of card level-up campaigns using two overlapping
 * balloons, each an image with a label. Setup hides the badge for a null or empty list; otherwise
 * it shows the badge, stores the list and resets both balloons to invisible at scale 1.
 * StartAnimation then fades the first name in and starts a chain of tweens. After each 2-second
 * hold, the next name fades in while the previous one fades out and grows. OnDisable stops the
 * chain through the stored current tween.
 */
using System;
using System.Collections.Generic;
using Jigbox.Components;
using Jigbox.Tween;
using static Penguin.DM.CardLevelupDM;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Card
{
	public class PowerupCampaignBadge : ViewBase
	{
		[SerializeField]
		private Image balloon1Background;

		[SerializeField]
		private TextView balloon1Text;

		[SerializeField]
		private Image balloon2Background;

		[SerializeField]
		private TextView balloon2Text;

		/// <summary>
		/// Created once on the first non-empty Setup and reused on later calls; the incoming and
		/// outgoing names swap between the two entries.
		/// </summary>
		private BadgeObject[] baloons;

		private IList<CardLevelUpCampaign> campaigns;

		/// <summary>
		/// Holds the most recently started tween, so OnDisable can kill whichever step of the
		/// endless chain is running.
		/// </summary>
		private TweenSingle currentTween;

		public void Setup(IList<CardLevelUpCampaign> campaigns)
		{
			// The list is not stored in this case, so a list stored by an earlier call is kept.
			if (campaigns == null || campaigns.Count == 0)
			{
				base.gameObject.SetActive(false);
				return;
			}
			base.gameObject.SetActive(true);
			this.campaigns = campaigns;
			if (baloons == null)
			{
				baloons = new BadgeObject[2]
				{
					new BadgeObject(balloon1Background, balloon1Text),
					new BadgeObject(balloon2Background, balloon2Text)
				};
			}
			baloons[0].SetAlpha(0f);
			baloons[1].SetAlpha(0f);
			baloons[0].Scale = (baloons[1].Scale = 1f);
		}

		public void StartAnimation()
		{
			// Before any successful Setup this returns, because campaigns is still null.
			if (campaigns == null || campaigns.Count == 0)
			{
				return;
			}
			StartEnterAnimation();
		}

		private void OnDisable()
		{
			if (currentTween != null)
			{
				currentTween.Kill();
				currentTween = null;
			}
		}

		private void StartEnterAnimation()
		{
			BadgeObject balloon = baloons[0];
			balloon.SetText(campaigns[0].Name);
			balloon.SetAlpha(0f);
			balloon.Scale = 1f;
			TweenSingle tween = new TweenSingle
			{
				Begin = 0f,
				Final = 1f,
				Duration = 0.3f
			};
			tween.OnUpdate(delegate(ITween<float> t)
			{
				balloon.SetAlpha(t.Value);
			});
			tween.OnComplete(delegate
			{
				// Passing 0 makes the first crossfade bring in campaigns[1], since StartAnimation
				// increments the index first.
				StartAnimation(0, 2f);
			});
			tween.Start();
			currentTween = tween;
		}

		/// <summary>
		/// Advances index with wraparound and pairs it with the previous name. With 3 campaigns and
		/// index 2, index becomes 0 and num becomes 2. With a single campaign, both balloons show
		/// the same name.
		/// </summary>
		private void StartAnimation(int index, float delay = 0f)
		{
			index++;
			if (index == campaigns.Count)
			{
				index = 0;
			}
			int num = index - 1;
			if (num < 0)
			{
				num = campaigns.Count - 1;
			}
			BadgeObject balloon = baloons[index % baloons.Length];
			balloon.SetText(campaigns[index].Name);
			balloon.SetAlpha(0f);
			balloon.Scale = 1f;
			BadgeObject balloon2 = baloons[(index + 1) % baloons.Length];
			balloon2.SetText(campaigns[num].Name);
			balloon2.SetAlpha(1f);
			balloon2.Scale = 1f;
			TweenSingle tween = new TweenSingle
			{
				Begin = 0f,
				Final = 1f,
				Duration = 1f,
				Delay = delay
			};
			tween.OnUpdate(delegate(ITween<float> t)
			{
				if (!(balloon == null) && !(balloon2 == null))
				{
					balloon.SetAlpha(t.Value);
					balloon2.SetAlpha(1f - t.Value);
					// The outgoing balloon scales from 1 to 1.5 as it fades out.
					balloon2.Scale = Mathf.Lerp(1f, 1.5f, t.Value);
				}
			});
			tween.OnComplete(delegate
			{
				// Each completion schedules the next step, so the cycle only ends through
				// OnDisable.
				StartAnimation(index, 2f);
			});
			tween.Start();
			currentTween = tween;
		}

		private class BadgeObject
		{
			private readonly Image background;

			private readonly TextView label;

			public float Scale
			{
				set
				{
					background.transform.localScale = new Vector3(value, value, 1f);
				}
			}

			public BadgeObject(Image background, TextView label)
			{
				this.background = background;
				this.label = label;
			}

			public void SetText(string text)
			{
				label.Text = text;
			}

			/// <summary>
			/// Alpha is set on both the background and the label, and their RGB values are kept.
			/// </summary>
			public void SetAlpha(float alpha)
			{
				Color backgroundColor = background.color;
				backgroundColor.a = alpha;
				background.color = backgroundColor;
				Color labelColor = label.color;
				labelColor.a = alpha;
				label.color = labelColor;
			}
		}
	}
}
