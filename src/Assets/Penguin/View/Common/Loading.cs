/*
 * Shows a loading overlay on the forefront canvas, counting requests through static state shared
 * by every caller. Each Show call adds its type to a list. SetActive then recomputes the input
 * barrier and tips from that list and keeps the overlay above its siblings, just below the system
 * dialog parent. The typed and untyped Hide calls either remove entries or count cancellations.
 * The effect images fade in over 0.15 s and fade out once the list is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using Jigbox.Tween;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Common
{
	public class Loading : ViewBase
	{
		/// <summary>
		/// Order matters: the first three values, up to Guarded, turn on the input barrier.
		/// </summary>
		public enum LoadingType
		{
			GuardedTips,
			GuardedText,
			Guarded,
			Text,
			NET,
			NONE,
		}


		private static readonly float GaugeSmoothnessRatio = 0.5f;
		private static readonly float TipsDelayTime = 2f;
		private static TweenSingle tween = new TweenSingle();
		/// <summary>
		/// Holds the current fade alpha, so a new tween starts from wherever the previous one
		/// stopped.
		/// </summary>
		private static float alpha = 0f;
		/// <summary>
		/// Holds one entry per Show call. Duplicate types are kept.
		/// </summary>
		private static List<LoadingType> loadingList = new List<LoadingType>();
		/// <summary>
		/// Counts untyped Hide calls. After two Show calls, the first Hide() makes this 1, which is
		/// below 2, so nothing hides. The second Hide() makes it 2 and the list clears.
		/// </summary>
		private static int cancelCount = 0;
		private static Loading loading = null;

		[SerializeField] private Image barrier = null;
		[SerializeField] private GameObject tipsPrefab = null;
		[SerializeField] private GameObject effect = null;
		private GameObject tipsObj;
		private Image[] loadingEffectImages;

		public static bool IsGuarded
		{
			get
			{
				return loading != null && loading.barrier.gameObject.activeInHierarchy && loading.barrier.enabled;
			}
		}

		public static Loading Show(LoadingType type)
		{
			if (loading == null)
			{
				CreateLoadingObject();
			}

			loadingList.Add(type);
			SetActive();
			// Guarded alone blocks input without fading in the effect.
			if(type != LoadingType.Guarded) ShowLoadingText();

			return loading;
		}

		public static void Hide()
		{
			if (loadingList.Count > ++cancelCount)
			{
				return;
			}

			loadingList.Clear();
			cancelCount = 0;

			if (loading != null)
			{
				SetActive();
				HideLoadingText();
			}
		}

		public static void Hide(LoadingType type)
		{
			// Removes only the first matching entry. If the entries left are no more than the
			// earlier untyped Hides, everything is cleared.
			loadingList.Remove(type);

			if (loadingList.Count <= cancelCount)
			{
				loadingList.Clear();
				cancelCount = 0;
			}

			if (loading != null)
			{
				SetActive();
				// HideLoadingText fades out only once the list is empty.
				if(!loadingList.Any(x => x != LoadingType.Guarded)) HideLoadingText();
			}
		}

		public static void Reset()
		{
			loadingList.Clear();
			cancelCount = 0;

			if (loading != null)
			{
				SetActive();
				HideLoadingText();
			}
		}

		public void ShowTips(bool show)
		{
			if (!show)
			{
				if (tipsObj != null)
				{
					tipsObj.SetActive(false);
				}
				return;
			}

			if (tipsObj == null)
			{
				tipsObj = Instantiate(tipsPrefab);
				tipsObj.transform.SetParent(loading.transform, false);
				tipsObj.transform.SetAsLastSibling();
			}
			tipsObj.SetActive(true);
		}


		protected override void OnAwake()
		{
			cancelCount = 0;
			// Includes inactive children, so every effect image fades together.
			loadingEffectImages = effect.GetComponentsInChildren<Image>(true);
		}

		protected override void OnFinish()
		{
			base.OnFinish();

			if (tipsObj != null)
			{
				Destroy(tipsObj);
			}
		}


		private static void CreateLoadingObject()
		{
			var canvas = View.Common.Canvas.ForefrontCanvas.Instance.Canvas;
			var obj = Loader.AssetLoader.Load<GameObject>(AssetPath.LoadingPrefabPath);
			var instance = Instantiate(obj);
			instance.transform.SetParent(canvas.transform, false);

			loading = instance.GetComponent<Loading>();
		}


		private static void SetActive()
		{
			loading.transform.SetAsLastSibling();
			if(Base.SystemDialogParent != null) Base.SystemDialogParent.SetAsLastSibling();
			loading.ShowTips(loadingList.Any(x => x == LoadingType.GuardedTips));
			// The barrier stays on while any entry is GuardedTips, GuardedText or Guarded.
			loading.barrier.enabled = loadingList.Any(x => x <= Loading.LoadingType.Guarded);
		}

		private static void ShowLoadingText()
		{
			// Stops any running fade first, so a fade-in and a fade-out never fight over alpha.
			tween.Kill();
			tween = new TweenSingle();
			tween.Begin = alpha;
			tween.Final = 1f; // 1fに決め打ち。InspectorいじったらDefaultPrefab以外でLoading状態のままになる
			tween.Duration = 0.15f;

			tween.OnUpdate(c => {
				if (loading != null)
				{
					alpha = c.Value;

					if (loading.loadingEffectImages != null)
					{
						foreach (Image image in loading.loadingEffectImages)
						{
							Color tempColor = image.color;
							tempColor.a = alpha;
							image.color = tempColor;
						}
					}
				}
			});
			tween.Start();
		}

		private static void HideLoadingText()
		{
			if (loadingList.Count == 0)
			{
				tween.Kill();
				tween = new TweenSingle();
				tween.Begin = alpha;
				tween.Final = 0f;
				tween.Duration = 0.15f;

				tween.OnUpdate(c => {
					if (loading != null)
					{
						alpha = c.Value;

						if (loading.loadingEffectImages != null)
						{
							foreach (Image image in loading.loadingEffectImages)
							{
								Color tempColor = image.color;
								tempColor.a = alpha;
								image.color = tempColor;
							}
						}
					}
				});
				tween.Start();
			}
		}
	}
}
