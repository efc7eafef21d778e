/*
 * Runs the tutorial version of a live performance. Play starts the pre-live effects, then plays a
 * quiet preview of the live music, fades the before-live SE and opens the tutorial dialog. Closing
 * that dialog fades both sounds out, stops them and moves the music start point, and one frame
 * later it sets beforeBgmHasStoped. Play waits for that flag, the engine's load callbacks, the
 * music offset and the dialog closing before it runs the engine. The fades save their progress in
 * currentBgmVolume and currentAisacParam, so a fade that replaces a stopped one starts where the
 * old one left off.
 */
using Jackpot;
using Jigbox;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Effect;
using Penguin.View.Tutorial;
using System;
using System.Collections;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class TutorialPlayer : Player
	{
		/// <summary>
		/// BgmSeekTime is the start point for the preview music, and MusicSeekTime is set after the
		/// preview stops, so the real run starts from a different point.
		/// </summary>
		private static readonly int BgmSeekTime = 4000;
		private static readonly float BgmVolume = 0.1F;
		private static readonly int MusicSeekTime = 3000;

		[SerializeField]
		private TutorialAfterEffect tutorialAfterEffectPrefab;
		private TutorialAfterEffect tutorialAfterEffect;
		private bool isTutorialDialogOpen;
		private Coroutine beforeCoroutine;
		private float currentAisacParam;
		private Coroutine beforeBgmCotoutine;
		private float currentBgmVolume;
		/// <summary>
		/// Only the delayed callback in ControllBgmVolume sets this, and only when stop is true;
		/// Play's first wait loop depends on it.
		/// </summary>
		private bool beforeBgmHasStoped;

		public override IEnumerator Play()
		{
			var stackTime = 0;
			var musicOffsetTime = LiveLogicDM.MusicPlayOffsetTime;

			isTutorialDialogOpen = true;

			PlayBeforeLiveEffects(delegate
			{
				Sound.Instance.SetStartTime(
					SoundCategory.LiveMusic,
					BgmSeekTime);
				Sound.Instance.Play(LiveLogicDM.CueInfoLiveMusic);
				// Fades the preview from 0 to 0.1 over 0.2 s. The handle is kept so that closing
				// the dialog can cut the fade off partway through.
				beforeBgmCotoutine = StartCoroutine(ControllBgmVolume(0.2F, 0F, BgmVolume));
				currentAisacParam = 1F;
				// Moves the before-live SE AISAC from 1 to 0.3 over 0.2 s.
				beforeCoroutine = StartCoroutine(ControllBeforeSeAisac(0.2F, currentAisacParam, 0.3F));

				TutorialManager.StackorOpenSceneTutorialDialog(
					string.Empty,
					GuideScene.CoreLive,
					delegate { 
						// 終了時
						if (beforeBgmCotoutine != null)
						{
							StopCoroutine(beforeBgmCotoutine);
						}

						beforeBgmHasStoped = false;
						// Starts from whatever volume was reached. For example, at 0.05 it fades
						// 0.05 to 0 over 0.1 s, then stops the music and later sets
						// beforeBgmHasStoped.
						StartCoroutine(ControllBgmVolume(0.1F, currentBgmVolume, 0F, true));

						if (beforeCoroutine != null)
						{
							StopCoroutine(beforeCoroutine);
						}

						// Fades the AISAC from its current value to 0 over 1 s, then stops the
						// LiveSe category.
						StartCoroutine(ControllBeforeSeAisac(1F, currentAisacParam, 0F, true));

						autoPauseEnabled = true;
						isTutorialDialogOpen = false;
						CameraManager.DisableDialogCamera();
					});
			});

			//　BGM停止まで待機
			while (!beforeBgmHasStoped)
			{
				yield return null;
			}

			while (!engine.AllLoadCallbacksExecuted)
			{
				yield return null;
			}

			BindEngine();

			// 曲再生開始までのオフセット時間、バックグラウンドから復帰してもチュートリアルは継続するので時間計算が他の画面と違う
			// そのため、この待機処理はInitialize()ではなくPlay()に記述すること
			while (stackTime < musicOffsetTime)
			{
				yield return null;
				// The cast truncates each frame. For example, 0.0166 s adds 16, so the wait can
				// run slightly longer than musicOffsetTime.
				stackTime += (int)(UnityEngine.Time.deltaTime * 1000);
			}

			// ダイアログが閉じるまでPlayが終了しないように処理
			while (isTutorialDialogOpen)
			{
				yield return null;
			}

			// Runs only after the preview has stopped, loading has finished, the offset has passed
			// and the dialog is closed.
			engine.Run();
			enabled = true;
		}

		protected override void BindUI()
		{
			ui.ScoreBoard.BindPlayer(this);
			ui.HPBoard.BindPlayer(this);
			ui.ComboBoard.BindPlayer(this);
			CutInManager.BindPlayer(this, NoteCommands.ToArray(), MonitorIdolImage);
			ui.TapAccuracyTextEffect.BindPlayer(this);
			ui.HideHeader();
		}

		/// <summary>
		/// While the dialog is open, focus changes only pause or resume every sound. Otherwise,
		/// losing focus records whether an automatic pause applies, and regaining focus resumes
		/// only SE and sets wouldPause.
		/// </summary>
		protected override void ApplicationFocusEvent(bool getFocus)
		{
			// チュートリアルダイアログが開いている場合
			if (isTutorialDialogOpen)
			{
				if (getFocus == false)
				{
					Sound.Instance.PauseAll();
				}
				else
				{
					Sound.Instance.ResumeAll();
				}
				return;
			}

			if (getFocus == false)
			{
				Sound.Instance.PauseAll();
				autoPauseEnabled = enabled && ui.PauseButton.IsEnabled;
			}
			else
			{
				Sound.Instance.Resume(SoundCategory.Se);
				wouldPause = true;
			}
		}

		// HP増減処理実行時のみ呼ばれる
		protected override void HPChangedEventHandler()
		{ }

		protected override void MusicFinishedEventHandler()
		{ }

		protected override void PauseButtonClickEventHandler(object s, EventArgs e)
		{
			// Ignores the click only when the engine is disabled and no dialog exists.
			if (engine.enabled == false && Base.ExistAnyDialog() == false)
			{
				return;
			}

			Pause();
			TapEffect.IsShowEffect.Value = true;

			LiveDialogManager.OpenTutorialPauseDialog(
				delegate
				{
					TapEffect.IsShowEffect.Value = false;
					// IsResumeCountDown stays true during the countdown, so a suspend during the
					// countdown pauses again without opening another dialog.
					IsResumeCountDown = true;
					CountDownManager.Play(
						delegate
						{
							Resume();
							IsResumeCountDown = false;
						});
				});
		}

		protected override void Success(
			bool musicFinished,
			bool noteFinished,
			bool effectFinished)
		{
			// musicFinished is not checked. Success needs only the notes and effects to be
			// finished.
			if (noteFinished == false || effectFinished == false)
			{
				return;
			}

			TutorialLiveDM.FetchLiveResult(
				delegate
				{
					tutorialAfterEffect.gameObject.SetActive(true);

					StartCoroutine(tutorialAfterEffect.PlayGameClearEffect(
						delegate
						{
							Stop();
							TutorialManager.StepNextTutorialAction();
						}));
				});
		}

		protected override void Initialize()
		{
			base.Initialize();

			CameraManager.EnableDialogCamera();

			tutorialAfterEffect = Instantiate(tutorialAfterEffectPrefab);
			tutorialAfterEffect.Setup(this, ui.Canvas);
			// The after-effect is created hidden and is shown only when Success fetches the live
			// result.
			tutorialAfterEffect.gameObject.SetActive(false);

			Sound.Instance.Play(LiveLogicDM.CueInfoBeforeLiveSE);

			// フェードイン開始
			Sound.Instance.SetAisac(
				SoundCategory.LiveSe,
				LiveLogicDM.AisacInfoAfterLiveSE.Name,
				1F);
		}

		protected override void AllNotesFinishedEventHandler()
		{
			Success(
				engine.MusicFinished,
				engine.AllNotesFinished,
				engine.AllEffectsFinished);
		}

		protected override void PauseByApplicationSuspend()
		{
			// 音を戻す
			Sound.Instance.ResumeAll();

			if (IsResumeCountDown)
			{
				Pause();
				return;
			}

			TapEffect.IsShowEffect.Value = true;
			// Pauses on the recorded auto-pause or when a dialog already exists. The pause dialog
			// opens only when no dialog is present.
			if (autoPauseEnabled || Base.ExistAnyDialog())
			{
				Pause();
				if (Base.ExistAnyDialog() == false)
				{
					LiveDialogManager.OpenTutorialPauseDialog(
						delegate
				   {
					   TapEffect.IsShowEffect.Value = false;
					   IsResumeCountDown = true;
					   CountDownManager.Play(
							  delegate
							  {
								  Resume();
								  IsResumeCountDown = false;
							  });
				   });
				}
			}
		}

		/// <summary>
		/// Lerps the AISAC by elapsed time. For example, with duration 0.2, begin 1 and end 0.3, at
		/// time 0.1 t is 0.5, which gives 0.65. If duration is 0, the loop is skipped.
		/// </summary>
		private IEnumerator ControllBeforeSeAisac(float duration, float begin, float end, bool stop = false)
		{
			var time = 0F;
			while (time < duration)
			{
				var t = Mathf.Clamp01(time / duration);
				var aisacParam = Mathf.Lerp(begin, end, t);

				Sound.Instance.SetAisac(
				SoundCategory.LiveSe,
				LiveLogicDM.AisacInfoAfterLiveSE.Name,
				aisacParam);
				currentAisacParam = aisacParam;

				time += UnityEngine.Time.deltaTime;
				yield return null;
			}

			// The loop exits before t reaches 1, so the exact end value is set here.
			Sound.Instance.SetAisac(
				SoundCategory.LiveSe,
				LiveLogicDM.AisacInfoAfterLiveSE.Name,
				end);
			currentAisacParam = end;

			if (stop)
			{
				Sound.Instance.Stop(SoundCategory.LiveSe, false);
			}

			yield break;
		}

		/// <summary>
		/// Same time-based lerp as the AISAC fade, applied to the LiveMusic volume.
		/// </summary>
		private IEnumerator ControllBgmVolume(float duration, float begin, float end, bool stop = false)
		{
			var time = 0F;
			while (time < duration)
			{
				var t = Mathf.Clamp01(time / duration);
				var volume = Mathf.Lerp(begin, end, t);

				Sound.Instance.SetVolume(SoundCategory.LiveMusic, volume);
				currentBgmVolume = volume;

				time += UnityEngine.Time.deltaTime;
				yield return null;
			}

			Sound.Instance.SetVolume(SoundCategory.LiveMusic, end);
			currentBgmVolume = end;

			if (stop)
			{
				Sound.Instance.Stop(SoundCategory.LiveMusic, true);
				Sound.Instance.SetStartTime(
				SoundCategory.LiveMusic,
				MusicSeekTime);
				// Restores the default volume and raises the flag one frame after the stop.
				Jackpot.Scheduler.DelayFrame(1, delegate 
				{
					Sound.Instance.SetVolume(
					SoundCategory.LiveMusic,
					Sound.Instance.GetDefaultVolume(SoundCategory.LiveMusic));
					beforeBgmHasStoped = true;
				});
			}

			yield break;
		}
	}
}
