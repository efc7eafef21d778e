/*
 * A tutorial overlay that dims the screen except around one focused button, takes over that
 * button's click, and shows an animated pointer on it. Setup must run first: it places the overlay
 * on the forefront canvas and creates the cursor. StartFocus swaps the button's click handlers for
 * its own and starts a coroutine. After a delay, that coroutine sizes the dark panels around the
 * mask target, keeps resizing them through a scheduler, slides the cursor in and fades the gray
 * in. A click fades the gray out, runs the saved handlers, puts them back on the button and calls
 * the next-mission callback.
 */
using Jackpot;
using Jigbox.Components;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Canvas;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;
using Jigbox.Delegatable;

namespace Penguin.View.Tutorial
{
	public class TutorialBarrier : ViewBase
	{
		/// <summary>
		/// Half-transparent black that the fade-in ends on.
		/// </summary>
		private static readonly Color GrayOutColor = new Color(0, 0, 0, 0.5f);

		[SerializeField] private GameObject cursorPrefab;
		[SerializeField] private Image focusBarrier;
		/// <summary>
		/// SetBarrierRect reads indices 0 to 3 as left, right, bottom and upper, so this needs at
		/// least four images.
		/// </summary>
		[SerializeField] private Image[] surroundBarrier;
		[SerializeField] private Image fullBarrier;
		[SerializeField] private RectTransform focusArea;
		[SerializeField] private RectTransform canvas;
		[SerializeField] private Material reverseMaterial;

		private TweenVector3 cursorTween = new TweenVector3();
		/// <summary>
		/// The button's original OnClick entry, held while the tutorial owns the button; null if
		/// the button had none.
		/// </summary>
		private ButtonBase.EventEntry onClickEntry;
		private GameObject cursor;
		private ButtonBase focusButton;
		private RectTransform maskTarget;
		private MonoBehaviour corouter;
		/// <summary>
		/// Cursor offset from the focus rect, taken from the guide and reused when the cursor
		/// follows a moving target.
		/// </summary>
		private Vector3 guideOffset;
		private IScheduler guideTrackScheduler;

		public void Setup(MonoBehaviour corouter)
		{
			this.corouter = corouter;

			var canvasRect = ForefrontCanvas.Instance.Canvas.transform as RectTransform;
			var parent = transform as RectTransform;
			// Stretch anchors with a zero sizeDelta make the overlay fill the forefront canvas.
			parent.SetParent(canvasRect, false);
			parent.anchorMax = new Vector2(1, 1);
			parent.anchorMin = new Vector2(0, 0);
			parent.sizeDelta = new Vector2(0, 0);
			parent.localPosition = Vector3.zero;
			parent.localScale = Vector3.one;

			cursor = Instantiate(cursorPrefab);
			cursor.transform.SetParent(canvas, false);
			cursor.SetActive(false);

			canvas.anchorMax = new Vector2(1, 1);
			canvas.anchorMin = new Vector2(0, 0);
			canvas.sizeDelta = new Vector2(0, 0);
			canvas.localPosition = Vector3.zero;
			canvas.localScale = Vector3.one;
		}

		/// <summary>
		/// The barriers stay transparent but catch every raycast, so input is blocked without any
		/// visible change.
		/// </summary>
		public void ScreenLock()
		{
			SetBarrierColor(Color.clear);
			focusBarrier.raycastTarget = true;
			fullBarrier.raycastTarget = true;

			foreach (var sur in surroundBarrier)
			{
				sur.raycastTarget = true;
			}
		}

		public void ScreenUnLock()
		{
			SetBarrierColor(Color.clear);
			focusBarrier.raycastTarget = false;
			fullBarrier.raycastTarget = false;

			foreach (var sur in surroundBarrier)
			{
				sur.raycastTarget = false;
			}
		}

		/// <summary>
		/// チュートリアル状態を一時的に停止する.
		/// </summary>
		public void SuspendTutorial()
		{
			ScreenUnLock();

			if (cursor != null)
				cursor.gameObject.SetActive(false);

			// With no saved entry there are no handlers to hand back.
			if (onClickEntry == null)
				return;

			// フォーカスしているボタンのクリック時に実行されるイベントを登録し直す
			foreach (var del in onClickEntry.Delegates.List)
			{
				focusButton.AddEvent(InputEventType.OnClick, () =>
				{
					del.Execute();
				});
			}

			// Clearing stops the click path in OnClickFocusButton from running or re-adding these
			// handlers a second time.
			onClickEntry.Delegates.Clear();
		}

		public void StartFocus(ButtonBase focusButton, RectTransform maskTarget, Guide guide, Action nextMissionAction)
		{
			// Without a button or a target to frame, the overlay just lets input through.
			if (focusButton == null || maskTarget == null)
			{
				ScreenUnLock();
				return;
			}

			this.focusButton = focusButton;
			this.maskTarget = maskTarget;

			// Only the first OnClick entry is kept; Entries.Clear drops every other entry.
			onClickEntry = focusButton.Entries.FirstOrDefault(e => e.Type == InputEventType.OnClick);
			focusButton.Entries.Clear();
			focusButton.AddEvent(InputEventType.OnClick, () => OnClickFocusButton(nextMissionAction));

			corouter.StartCoroutine(FadeOutTutorialBarrier(guide));
		}

		public void OnClickFocusButton(Action nextMissionAction)
		{
			// focusBarrier.raycastTarget doubles as a busy flag: once a click sets it, later
			// clicks return until the fade ends with ScreenUnLock.
			if (focusBarrier.raycastTarget == true)
			{
				return;
			}

			focusBarrier.raycastTarget = true;

			corouter.StartCoroutine(FadeInTutorialBarrier(() =>
			{
				if (onClickEntry != null)
				{
					// The saved handlers run once after the fade and are then added back, so the
					// button behaves normally afterwards.
					onClickEntry.Delegates.Execute();

					foreach (var del in onClickEntry.Delegates.List)
					{
						focusButton.AddEvent(InputEventType.OnClick, () =>
						{
							del.Execute();
						});
					}

					onClickEntry.Delegates.Clear();
				}

				nextMissionAction.NullSafeInvoke();
			}));
		}

		protected override void OnAwake()
		{
			ScreenUnLock();
			cursorTween.Duration = 0.27f;
			cursorTween.OnUpdate(t =>
			{
				cursor.transform.localPosition = new Vector3(t.Value.x, t.Value.y, 0);
			});
		}

		/// <summary>
		/// Ends the tracking scheduler so SetBarrierRect is not called after the view finishes.
		/// </summary>
		protected override void OnFinish()
		{
			if (guideTrackScheduler != null && guideTrackScheduler.State != SchedulerState.Done)
			{
				guideTrackScheduler.Finish();
			}
		}

		private IEnumerator FadeOutTutorialBarrier(Guide guide)
		{
			yield return new WaitForSeconds(1.0f);

			SetBarrierRect();
			// SetBarrierRect is handed to the scheduler with a 0.1 value; it stops itself through
			// Finish when the target is gone.
			guideTrackScheduler = Scheduler.Schedule(0.1f, SetBarrierRect);

			var target = focusBarrier.transform as RectTransform;

			var rotation = Quaternion.AngleAxis(guide.Rotation, Vector3.forward);
			guideOffset = new Vector3(guide.OffsetPositionX, guide.OffsetPositionY, 0);
			cursor.transform.localRotation = rotation;

			cursor.SetActive(true);

			// The cursor starts 400 units along its rotated up direction. With Rotation 0 it drops
			// straight down onto the target.
			cursorTween.Begin = target.localPosition + guideOffset + rotation * Vector3.up * 400;
			cursorTween.Final = target.localPosition + guideOffset;
			cursorTween.Start();

			float fadeTime = 0.2f;
			float startTime = Time.timeSinceLevelLoad;
			float endTime = startTime + fadeTime;

			// Linear fade over 0.2 s: at 0.1 s the alpha is 0.25.
			while (Time.timeSinceLevelLoad < endTime)
			{
				SetBarrierColor(Color.Lerp(Color.clear, GrayOutColor, (Time.timeSinceLevelLoad - startTime) / fadeTime));
				yield return null;
			}

			// The loop can end before the lerp reaches 1, so the final color is set explicitly.
			SetBarrierColor(GrayOutColor);

			focusBarrier.raycastTarget = false;
			fullBarrier.raycastTarget = false;
		}

		private IEnumerator FadeInTutorialBarrier(Action endCallback)
		{
			ScreenLock();
			this.cursor.SetActive(false);

			float fadeTime = 0.2f;
			float startTime = Time.timeSinceLevelLoad;
			float endTime = startTime + fadeTime;

			while (Time.timeSinceLevelLoad < endTime)
			{
				SetBarrierColor(Color.Lerp(GrayOutColor, Color.clear, (Time.timeSinceLevelLoad - startTime) / fadeTime));
				yield return null;
			}

			ScreenUnLock();
			endCallback.NullSafeInvoke();
		}

		private void SetBarrierRect()
		{
			if (maskTarget == null)
			{
				guideTrackScheduler.Finish();
				return;
			}

			Rect canvasRect = (transform as RectTransform).rect;
			RectTransform rect = focusBarrier.rectTransform;
			rect.sizeDelta = maskTarget.rect.size;
			rect.position = maskTarget.position;
			// Moves the rect from the target's pivot to its center. For pivot (0,0) and size
			// 200x100 the offset is (-100,-50), so the rect shifts by +100 and +50.
			Vector2 pivotOffset = new Vector2
				(
					(maskTarget.pivot.x - 0.5f) * maskTarget.rect.size.x,
					(maskTarget.pivot.y - 0.5f) * maskTarget.rect.size.y
				);
			rect.localPosition = new Vector3
				(
					rect.localPosition.x - pivotOffset.x,
					rect.localPosition.y - pivotOffset.y,
					0
				);

			focusArea.position = rect.position;
			// The focus area is 15 units larger than the target on each side.
			focusArea.sizeDelta = rect.sizeDelta + new Vector2(30, 30);
			focusArea.GetComponent<ReverseMask>().SetReverseMaterial(reverseMaterial);


			var left = surroundBarrier[0].transform as RectTransform;
			// Width from the canvas's left edge to the focus rect's left edge. On a 1080-wide
			// canvas with the focus at x=100 and width 200, this is 540+100-100 = 540.
			left.sizeDelta = new Vector2(canvasRect.width * 0.5f + rect.anchoredPosition.x - rect.rect.width * 0.5f, 0);

			var right = surroundBarrier[1].transform as RectTransform;
			right.sizeDelta = new Vector2(canvasRect.width * 0.5f - (rect.anchoredPosition.x + rect.rect.width * 0.5f), 0);

			var bottom = surroundBarrier[2].transform as RectTransform;
			// Bottom and upper panels match the focus width and are centered on its x.
			bottom.sizeDelta = new Vector2(rect.sizeDelta.x, canvasRect.height * 0.5f - rect.anchoredPosition.y - rect.rect.height * 0.5f);
			bottom.anchoredPosition = new Vector3(rect.localPosition.x, 0);

			var upper = surroundBarrier[3].transform as RectTransform;
			upper.sizeDelta = new Vector2(rect.sizeDelta.x, canvasRect.height * 0.5f + rect.anchoredPosition.y - rect.rect.height * 0.5f);
			upper.anchoredPosition = new Vector3(rect.localPosition.x, 0);

			// While the tween runs it moves the cursor; after that the cursor snaps to follow the
			// target.
			if (cursorTween.State == TweenState.Done)
			{
				cursor.transform.localPosition = rect.localPosition + guideOffset;
			}
		}

		/// <summary>
		/// fullBarrier is left out, so only the focus and surround images change color.
		/// </summary>
		private void SetBarrierColor(Color color)
		{
			focusBarrier.color = color;

			foreach (var sur in surroundBarrier)
			{
				sur.color = color;
			}
		}
	}
}
