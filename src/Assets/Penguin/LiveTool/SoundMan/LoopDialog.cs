/*
 * Provides an A-B loop panel for the sound tool. One static helper places a corner button, another
 * creates the dialog, and Bind connects its sliders and buttons to a SoundManPlayer and Engine.
 * Slider positions are fractions of the track length and are converted to and from milliseconds
 * through the engine's SoundManager. Bind must run before the loop toggle is used or OnUpdate
 * runs, since both read player and engine.
 */
using System;
using Jigbox.Components;
using Penguin.Extends;
using Penguin.View;
using Penguin.View.LivePerformance;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;
namespace Penguin.LiveTool.SoundMan
{
	public class LoopDialog : ViewBase
	{
		[SerializeField]
		private Toggle useLooping;
		[SerializeField]
		private GameObject loopContent;
		[SerializeField]
		private SimpleButton closeButton;
		[SerializeField]
		private Slider seekBar;
		[SerializeField]
		private Slider startPosition;
		[SerializeField]
		private Slider endPosition;
		[SerializeField]
		private Text startTimeText;
		[SerializeField]
		private Text endTimeText;
		[SerializeField]
		private SimpleButton startTimeButton;
		[SerializeField]
		private SimpleButton endTimeButton;
		private SoundManPlayer player;
		private Engine engine;
		/// <summary>
		/// Loads the button prefab and anchors it to the parent's bottom-right corner, offset 20
		/// units left and 20 units up.
		/// </summary>
		public static void SpawnButton(Transform parent, Action onClicked)
		{
			GameObject gameObject = Resources.Load("SoundMan/SoundManShowLoopDialogButton") as GameObject;
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject, parent);
			gameObject2.transform.localScale = Vector3.one;
			RectTransform component = gameObject2.GetComponent<RectTransform>();
			component.anchorMin = Vector2.right;
			component.anchorMax = Vector2.right;
			component.pivot = Vector2.right;
			component.anchoredPosition = new Vector3(-20f, 20f, 0f);
			SimpleButton component2 = gameObject2.GetComponent<SimpleButton>();
			component2.AddEvent(InputEventType.OnClick, delegate
			{
				onClicked.NullSafeInvoke();
			});
		}
		/// <summary>
		/// The toggle listener reads component.player, which is set only by Bind, so callers bind
		/// the returned dialog straight away.
		/// </summary>
		public static LoopDialog SpawnDialog(Transform parent)
		{
			GameObject gameObject = Resources.Load("SoundMan/SoundManLoopDialog") as GameObject;
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject, parent);
			gameObject2.transform.localScale = Vector3.one;
			gameObject2.GetComponent<RectTransform>().localPosition = new Vector3(0f, -30f);
			LoopDialog component = gameObject2.GetComponent<LoopDialog>();
			component.useLooping.onValueChanged.AddListener(delegate(bool check)
			{
				component.loopContent.SetActive(check);
				component.player.IsLooping = check;
			});
			return component;
		}
		public void Bind(SoundManPlayer player, Engine engine)
		{
			this.player = player;
			this.engine = engine;
			this.closeButton.AddEvent(InputEventType.OnClick, delegate
			{
				this.Close();
			});
			// Keeps A at or before B. With a 120000 ms track and B at 40000, dragging A to 0.5
			// gives 60000, which is clamped to 40000. That value is pushed back onto the slider,
			// which re-enters this listener with the clamped position.
			this.startPosition.onValueChanged.AddListener(delegate(float startVal)
			{
				int num = this.GetMusicTime(startVal);
				if (num > player.LoopEndTime)
				{
					num = player.LoopEndTime;
					this.startPosition.value = this.GetSliderValue(num);
				}
				player.LoopStartTime = num;
				this.startTimeText.text = string.Format("A地点 {0:F1}s", (float)num / 1000f);
			});
			// Mirrors the A rule, so B is never allowed before A.
			this.endPosition.onValueChanged.AddListener(delegate(float endVal)
			{
				int num = this.GetMusicTime(endVal);
				if (num < player.LoopStartTime)
				{
					num = player.LoopStartTime;
					this.endPosition.value = this.GetSliderValue(num);
				}
				player.LoopEndTime = num;
				this.endTimeText.text = string.Format("B地点 {0:F1}s", (float)num / 1000f);
			});
			// Starts with the loop spanning the whole track, since an end value of 1 makes
			// LoopEndTime equal the music length.
			this.startPosition.value = 0f;
			this.endPosition.value = 1f;
			this.startTimeButton.AddEvent(InputEventType.OnClick, delegate
			{
				player.Seek(player.LoopStartTime);
			});
			this.endTimeButton.AddEvent(InputEventType.OnClick, delegate
			{
				// Jumps to five seconds before B so the approach to the loop point can be heard.
				player.Seek(player.LoopEndTime - 5000);
			});
		}

		protected override void OnUpdate()
		{
			// Moves the seek bar to the current playback fraction and keeps the dialog drawn above
			// its siblings each frame.
			this.seekBar.value = this.GetSliderValue();
			this.transform.SetAsLastSibling();
		}

		private void Close()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Converts a 0–1 slider fraction to milliseconds, truncating the result; 0.25 of 200000 ms
		/// gives 50000, which is shown as 50.0s.
		/// </summary>
		private int GetMusicTime(float value)
		{
			return (int)((float)this.engine.SoundManager.MusicLength * value);
		}

		private float GetSliderValue()
		{
			return this.GetSliderValue(this.engine.SoundManager.CurrentMusicTime);
		}

		private float GetSliderValue(int current)
		{
			return (float)current / (float)this.engine.SoundManager.MusicLength;
		}
	}
}
