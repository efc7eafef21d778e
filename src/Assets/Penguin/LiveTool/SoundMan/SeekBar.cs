/*
 * Drives a UI slider that both shows and sets the music playback position. Update writes the
 * engine's current music time, as a fraction of the music length, into the slider. Pressing the
 * pointer stops those writes and marks the player as seeking. Releasing converts the slider
 * fraction back to a time, seeks there and resumes the writes. Update returns early until Bind has
 * set the slider.
 */
using System;
using Penguin.View;
using Penguin.View.LivePerformance;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Penguin.LiveTool.SoundMan
{
	public class SeekBar : ViewBase, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
	{
		private Slider slider;
		private SoundManPlayer player;
		private Engine engine;
		/// <summary>
		/// -1 marks the length as not yet read; LiveLength fetches it from the engine on first use
		/// and caches it, so later length changes are not seen.
		/// </summary>
		private int length = -1;
		private int LiveLength
		{
			get
			{
				if (this.length == -1)
				{
					this.length = this.engine.SoundManager.MusicLength;
				}
				return this.length;
			}
		}
		public int DisplayTime
		{
			get
			{
				return (int)((float)this.LiveLength * this.slider.value);
			}
		}
		private bool updateSlider = true;
		public static SeekBar Spawn(Transform parent)
		{
			GameObject gameObject = Resources.Load("SoundMan/SeekSlider") as GameObject;
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject, parent);
			gameObject2.transform.localScale = Vector3.one;
			gameObject2.GetComponent<RectTransform>().localPosition = Vector3.zero;
			return gameObject2.GetComponent<SeekBar>();
		}
		public void Bind(SoundManPlayer player, Engine engine)
		{
			this.player = player;
			this.engine = engine;
			this.slider = base.GetComponent<Slider>();
		}
		public void OnPointerUp(PointerEventData eventData)
		{
			// With a length of 120000 and a slider value of 0.25, this seeks to 30000.
			int time = (int)((float)this.LiveLength * this.slider.value);
			this.player.Seek(time);
			this.updateSlider = true;
			this.player.IsSeeking = false;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			this.updateSlider = false;
			this.player.IsSeeking = true;
		}

		public void Update()
		{
			if (this.slider == null || !this.updateSlider)
			{
				return;
			}
			this.slider.value = (float)this.engine.SoundManager.CurrentMusicTime / (float)this.LiveLength;
		}
	}
}
