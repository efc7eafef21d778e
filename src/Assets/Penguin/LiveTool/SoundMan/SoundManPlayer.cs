/*
 * Runs a live performance in the sound tool mode and adds optional aids on top of the base Player.
 * Play fades the pre-live sound, waits for the engine's load callbacks, then calls BindEngine.
 * BindEngine builds the keyboard controller and, depending on SoundManDM flags, the time display,
 * lag display, seek bar and A-B loop button. Each frame, OnUpdate drives these aids, restarts
 * playback when the time correction changes and enforces the loop range. Lags are collected into
 * SoundManDM.LagList only until the first seek.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.LivePerformance;
using UnityEngine;
using UnityEngine.UI;
namespace Penguin.LiveTool.SoundMan
{
	public class SoundManPlayer : Player
	{
		[SerializeField]
		private NoteSpriteContainer NoteSpriteContainer;
		[SerializeField]
		private int noteSpriteSetIndex;
		private KeyboardController keyboardController;

		private TimeDisplay timeDisplay;

		private TimeLagDisplay lagDisplay;

		private SeekBar seekBar;

		public bool IsSeeking;

		private LoopDialog loopDialog;

		public bool IsLooping;

		public int LoopStartTime;

		public int LoopEndTime;

		private int timeCorrection;

		/// <summary>
		/// While the seek bar is being dragged, reports the bar's time instead of the audio time;
		/// seekBar exists only when ShowSeekBar is set.
		/// </summary>
		public int CurrentTime
		{
			get
			{
				if (this.IsSeeking)
				{
					return this.seekBar.DisplayTime;
				}
				return base.engine.SoundManager.CurrentMusicTime;
			}
		}

		public override IEnumerator Play()
		{
			base.PlayBeforeLiveEffects(null);
			SingletonMonoBehaviour<Sound>.Instance.Play(LiveLogicDM.CueInfoBeforeLiveSE, null);
			base.StartCoroutine(this.ControllBeforeSeAisac());
			while (!base.engine.AllLoadCallbacksExecuted)
			{
				yield return null;
			}
			this.BindEngine();
			base.engine.Run();
			// Enabling happens after BindEngine, which creates the keyboardController that
			// OnUpdate uses.
			base.enabled = true;
			yield return null;
			yield break;
		}

		private static readonly string PauseDialogContentPath = "SoundMan/SoundManPauseDialog";

		/// <summary>
		/// Every seek marks the run, including the loop and correction jumps in OnUpdate, so later
		/// lags are no longer collected.
		/// </summary>
		public override void Seek(int time)
		{
			base.Seek(time);
			SoundManDM.DidUseSeek = true;
		}

		public void AddNoteLag(int time)
		{
			if (SoundManDM.DidUseSeek)
			{
				return;
			}
			SoundManDM.LagList.Add(time);
		}

		protected override void BindEngine()
		{
			base.BindEngine();
			this.keyboardController = new KeyboardController(this, base.engine);
			if (SoundManDM.ShowTime)
			{
				this.timeDisplay = new TimeDisplay(this, base.engine, base.ui.ScoreBoard.transform.parent);
			}
			if (SoundManDM.ShowTimeLag)
			{
				this.lagDisplay = new TimeLagDisplay(this, base.engine, base.ui.Canvas.GetComponent<Canvas>());
			}
			if (SoundManDM.ShowSeekBar)
			{
				this.seekBar = SeekBar.Spawn(base.ui.ScoreBoard.transform.parent);
				this.seekBar.Bind(this, base.engine);
			}
			if (SoundManDM.ShowABLoop)
			{
				// The first click creates and binds the dialog; later clicks only reactivate it
				// after it has been closed.
				LoopDialog.SpawnButton(base.ui.Canvas, delegate
				{
					if (this.loopDialog == null)
					{
						this.loopDialog = LoopDialog.SpawnDialog(base.ui.Canvas);
						this.loopDialog.Bind(this, base.engine);
					}
					else if (!this.loopDialog.gameObject.activeSelf)
					{
						this.loopDialog.gameObject.SetActive(true);
					}
				});
			}
			// Clears the lag state for this run and stores the current correction so OnUpdate can
			// detect a change.
			SoundManDM.DidUseSeek = false;
			SoundManDM.LagList.Clear();
			this.timeCorrection = SoundDM.TimeCorrection;
			base.engine.PostNoteSpawn += new Action<Note>(this.PostNoteSpawnEventHandler);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			this.keyboardController.Update();
			if (this.timeDisplay != null)
			{
				this.timeDisplay.Update();
			}
			// A new correction shifts all timing, so playback restarts from 0.
			if (this.timeCorrection != SoundDM.TimeCorrection)
			{
				this.timeCorrection = SoundDM.TimeCorrection;
				this.Seek(0);
			}
			// For example, with A at 30000 and B at 60000, a time of 60010 or 29000 jumps back to
			// 30000.
			if (this.IsLooping && (this.CurrentTime < this.LoopStartTime || this.LoopEndTime < this.CurrentTime))
			{
				this.Seek(this.LoopStartTime);
			}
		}

		protected override void PauseButtonClickEventHandler(object s, EventArgs e)
		{
			GameObject gameObject = Resources.Load<GameObject>(SoundManPlayer.PauseDialogContentPath);
			GameObject instance = UnityEngine.Object.Instantiate<GameObject>(gameObject);
			// The first delegate pauses; the second runs the countdown and then resumes.
			PauseDialog.Open(instance, delegate
			{
				this.Pause();
			}, delegate
			{
				CountDownManager.Play(delegate
				{
					this.Resume();
				});
			});
		}

		/// <summary>
		/// These finish handlers have empty bodies, so reaching the end of the music, notes or
		/// effects triggers nothing in this mode.
		/// </summary>
		protected override void MusicFinishedEventHandler()
		{
		}

		protected override void AllNotesFinishedEventHandler()
		{
		}

		protected override void AllEffectsFinishedEventHandler()
		{
		}

		protected override void ConstractVirtualInstance()
		{
			this.AmbientEffectManager = new SoundManAmbientEffectManager(this);
			this.noteEffectManager = new SoundManNoteEffectManager();
		}

		protected override void UpdateStatus()
		{
			// When invincibility is on, the HP change effects are skipped, but HP is still copied
			// so the same change is not replayed later.
			if (!SoundManDM.IsInvincible && this.HP != LiveLogicDM.HP)
			{
				this.HPChangedEventHandler();
				base.ui.HPBoard.HPChangedEventHandler();
			}
			this.HP = LiveLogicDM.HP;
			if (this.Combo != LiveLogicDM.Combo)
			{
				base.ui.ComboBoard.ComboChangedEventHandler();
			}
			this.Combo = LiveLogicDM.Combo;
		}

		/// <summary>
		/// Reskins each spawned note with the sprite set chosen by SoundManDM.NoteSpriteSetIndex;
		/// nothing changes if that set or the renderer is missing.
		/// </summary>
		private void PostNoteSpawnEventHandler(Note note)
		{
			NoteSpriteSet? noteSpriteSet = this.NoteSpriteContainer.Get(SoundManDM.NoteSpriteSetIndex);
			if (noteSpriteSet == null)
			{
				return;
			}
			SpriteRenderer component = note.GetComponent<SpriteRenderer>();
			if (component == null)
			{
				return;
			}
			// The checks run in this order, so a note that is both slide and synchro gets the
			// slide sprite.
			if (note.IsSlide)
			{
				component.sprite = noteSpriteSet.Value.SlideNote;
			}
			else if (note.IsLongTail)
			{
				component.sprite = noteSpriteSet.Value.LongTailNote;
			}
			else if (note.IsSynchro)
			{
				component.sprite = noteSpriteSet.Value.SynchroNote;
			}
			else if (note.IsLongHead)
			{
				component.sprite = noteSpriteSet.Value.LongHeadNote;
			}
			else
			{
				component.sprite = noteSpriteSet.Value.NormalNote;
			}
			// Slide and long-tail notes also carry a child icon, which receives the set's head and
			// tail sprites.
			if (note.IsSlide || note.IsLongTail)
			{
				SlideNoteIcon componentInChildren = note.GetComponentInChildren<SlideNoteIcon>();
				componentInChildren.SetSprites(noteSpriteSet.Value.SlideIconHeadRight, noteSpriteSet.Value.SlideIconHeadCenter, noteSpriteSet.Value.SlideIconTailRight, noteSpriteSet.Value.SlideIconTailCenter);
				SlideNoteIconManager.OnSpawn(note);
			}
		}

		private IEnumerator ControllBeforeSeAisac()
		{
			float duration = 5f;
			float time = 0f;
			while (time < duration)
			{
				// Ramps the parameter from 1 down to 0 over five seconds; at 2.5 s it is 0.5.
				float aisacParam = 1f - Mathf.Clamp01(time / duration);
				SingletonMonoBehaviour<Sound>.Instance.SetAisac(SoundCategory.LiveSe, LiveLogicDM.AisacInfoAfterLiveSE.Name, aisacParam);
				time += Time.deltaTime;
				yield return null;
			}
			yield break;
		}
	}
}
