/*
 * Shows the timing lag of each judged note as text under its track's note capturer. lagTexts is
 * kept index-aligned with player.NoteCapturers: texts are added and removed as that list changes.
 * UpdateTimeLag uses a note's TrackIndex to choose which text to update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.View.LivePerformance;
using UnityEngine;
using UnityEngine.UI;
namespace Penguin.LiveTool.SoundMan
{
	public class TimeLagDisplay
	{
		private Engine engine;
		private SoundManPlayer player;
		private Canvas canvas;
		private GameObject container;
		private List<Text> lagTexts = new List<Text>();
		public TimeLagDisplay(SoundManPlayer player, Engine engine, Canvas canvas)
		{
			this.player = player;
			this.engine = engine;
			this.canvas = canvas;
			this.container = new GameObject("TimeLagTextContainer");
			this.container.AddComponent<RectTransform>();
			this.container.transform.SetParent(canvas.transform, false);
			// Texts for capturers that already exist are created now; later ones arrive through
			// the list-changed event.
			player.NoteCapturers.Bind(new EventHandler<Jackpot.ListChangedEventArgs<NoteCapturer>>(this.BindLagTexts));
			if (player.NoteCapturers.Count > 0)
			{
				this.CreateTimeLagText(player.NoteCapturers);
			}
			engine.PreNoteUnspawn += new Action<Note>(this.UpdateTimeLag);
		}

		~TimeLagDisplay()
		{
			this.engine.PreNoteUnspawn -= new Action<Note>(this.UpdateTimeLag);
		}

		private void BindLagTexts(object sender, Jackpot.ListChangedEventArgs<NoteCapturer> e)
		{
			if (e.Kind == Jackpot.ListChangedEventKind.Add)
			{
				// Selects the capturers at the added indexes and appends one text for each.
				NoteCapturer[] addedCapturers = this.player.NoteCapturers.Where((NoteCapturer c, int i) => e.Indexes.Contains(i)).ToArray<NoteCapturer>();
				this.CreateTimeLagText(addedCapturers);
			}
			else if (e.Kind == Jackpot.ListChangedEventKind.Remove)
			{
				// Removes from the highest index down, so each RemoveAt leaves the remaining
				// indexes valid.
				foreach (int current in e.Indexes.OrderByDescending((int i) => i))
				{
					Text lagText = this.lagTexts[current];
					if (!(lagText == null))
					{
						UnityEngine.Object.Destroy(lagText.gameObject);
					}
					this.lagTexts.RemoveAt(current);
				}
			}
		}

		private void CreateTimeLagText(IEnumerable<NoteCapturer> capturers)
		{
			using (IEnumerator<NoteCapturer> enumerator = capturers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					NoteCapturer current = enumerator.Current;
					GameObject gameObject = new GameObject("TimeLagText");
					Text text = gameObject.AddComponent<Text>();
					// Keeps the label from blocking taps on the UI beneath it.
					text.raycastTarget = false;
					this.lagTexts.Add(text);
					text.alignment = TextAnchor.MiddleCenter;
					text.font = (Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font);
					RectTransform rectTransform = text.rectTransform;
					rectTransform.SetParent(this.container.transform);
					rectTransform.sizeDelta = new Vector2(200f, 200f);
					rectTransform.localScale = Vector3.one;
					Vector3 position = current.transform.position;
					// Places the label half a world unit below its capturer.
					position.y -= 0.5f;
					rectTransform.position = position;
				}
			}
		}

		private void UpdateTimeLag(Note note)
		{
			int trackIndex = note.TrackIndex;
			// Every lag is passed to the player for recording, but only lags under 1000 in
			// magnitude are shown.
			int num = this.engine.SoundManager.CalcTimeLag(note.TapTime);
			this.player.AddNoteLag(num);
			if (Mathf.Abs(num) < 1000)
			{
				// For example, -35 shows "-35" in red at size 35, and +5 shows "+5" in blue at
				// size 10, the minimum. An exact 0 shows Max in white at size 60.
				string text = ((num > 0) ? "+" : string.Empty) + num;
				Color color = (num > 0) ? Color.blue : Color.red;
				int num2 = (int)Mathf.Clamp((float)Mathf.Abs(num), 10f, 80f);
				if (num == 0)
				{
					text = "Max";
					color = Color.white;
					num2 = 60;
				}
				this.lagTexts[trackIndex].text = text;
				this.lagTexts[trackIndex].color = color;
				this.lagTexts[trackIndex].fontSize = num2;
			}
		}
	}
}
