using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common.Effect;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// ライブでの演出を司るためのクラス。
	/// </summary>
	public class Player : MonoBehaviour
	{
		protected Engine engine;
		protected NoteProcessor noteProcessor;
		protected NoteAccessoryManager noteAccessoryManager;
		protected LongNoteHoldParameterUpdater longNoteHoldParameterUpdater;
		protected NoteEffectManager noteEffectManager;
		protected UI ui;
		protected EffectPrefabContainer effectPrefabContainer;
		protected TouchManager touchManager;
		protected bool autoPauseEnabled;
		protected bool wouldPause;

		[SerializeField] private UI uiPrefab;
		[SerializeField] private EffectPrefabContainer effectPrefabContainerPrefab;
		[SerializeField] private TouchManager touchManagerPrefab;

		private List<NoteCommand> noteCommands = new List<NoteCommand>();
		private List<BaseEffectCommand> effectCommands = new List<BaseEffectCommand>();
		private LineRenderer noteCaptureLineRenderer;

		public List<NoteCommand> NoteCommands { get { return noteCommands; } }
		public LongNoteBandManager LongNoteBandManager { get; private set; }
		public NoteLocusComputer NoteLocusComputer { get; private set; }
		public UserInputWatcher UserInputWatcher { get; private set; }
		public NoteCapturerManager NoteCapturerManager { get; private set; }
		public BeforeLiveEffectManager BeforeLiveEffectManager { get; private set; }
		public AfterLiveEffectManager AfterLiveEffectManager { get; private set; }
		public AmbientEffectManager AmbientEffectManager { get; protected set; }
		public CountDownManager CountDownManager { get; private set; }
		public CameraManager CameraManager { get; private set; }
		public SoundManager SoundManager { get; private set; }
		public VoiceEventManager VoiceEventManager { get; private set; }
		public List<GameObject> NoteSpawners { get; private set; }
		public BindableList<NoteCapturer> NoteCapturers { get; private set; }
		public GameObject NoteGroupContainer { get; private set; }
		public int HP { get; protected set; }
		public int Combo { get; protected set; }
		public Dictionary<NoteCommand, NoteResult> NoteCommandResults { get; private set; }
		public SlideNoteIconManager SlideNoteIconManager { get; private set; }
		public OverlayEffectManager OverlayEffectManager { get; private set; }
		public CutInManager CutInManager { get; private set; }
		public MonitorIdolImage MonitorIdolImage { get; private set; }

		public virtual int NumCapturersPerButton { get { return 4; } }
		protected bool IsResumeCountDown { get; set; }
		protected virtual string EnginePrefabPath { get { return AssetPath.LivePerformanceEngine; } }
		protected virtual NPC NPC { get; set; }


		/// <summary>
		/// ライブ開始直前までに必要なアセットをロード
		/// </summary>
		public virtual IAsyncOperation LoadBeforeLiveAssetsAsync(Action onDone = null)
		{
			List<IAsyncOperation> ao = new List<IAsyncOperation>();
			ao.Add(MonitorIdolImage.LoadAssetsAsync());
			ao.Add(BeforeLiveEffectManager.LoadAssetsAsync());
			ao.Add(LoadNoteEffectManagerAsync());
			ao.Add(LoadEffectManagersAsync());
			ao.Add(SetUpEngine());
			ao.Add(noteAccessoryManager.LoadAssetsAsync());
			return new MixedAsyncOperation(ao.ToArray());
		}

		public IAsyncOperation LoadEffectTimelineAsync(Action callback)
		{
			return AssetLoader.LoadAsync<EffectTimeline>(LiveLogicDM.EffectTimelinePath, timeline =>
			{
				if (timeline == null)
				{
					callback.NullSafeInvoke();
					return;
				}
				if (!LiveLogicDM.ShowEffect)
				{
					effectCommands.AddRange(timeline.Commands.Where(cmd => cmd as CyalumePresetEffectCommand != null).ToArray());
				}
				else
				{
					effectCommands.AddRange(timeline.Commands);
				}
				callback.NullSafeInvoke();
			});
		}

		public void AddLoadCallback(Action callback)
		{
			engine.AddLoadCallback(callback);
		}

		public virtual System.Collections.IEnumerator Play()
		{
			int stackTime = 0;
			var musicOffsetTime = LiveLogicDM.MusicPlayOffsetTime;

			PlayBeforeLiveEffects(() =>
			{
			});

			while (!engine.AllLoadCallbacksExecuted)
				yield return null;

			BindEngine();
			CameraManager.CollectEffectParticles(noteEffectManager, AmbientEffectManager);

			while (stackTime < musicOffsetTime)
			{
				yield return null;
				stackTime += (int)(UnityEngine.Time.deltaTime * 1000);
			}

			GC.Collect(0);
			GC.Collect(1);
			GC.Collect(2);
			engine.Run();
			enabled = true;
		}

		public virtual void Pause()
		{
			engine.Suspend();
			AmbientEffectManager.Pause();
			NoteCapturerManager.Pause();
			noteEffectManager.Pause();
			CutInManager.Pause();
			ui.Pause();
			LongNoteBandManager.PauseEffect();
			CameraManager.Pause();
			Sound.Instance.Stop(SoundCategory.LiveTapSe, true);
			enabled = false;
			ui.PauseButton.IsEnabled = false;
			CameraManager.EnableDialogCamera();
		}

		public virtual void Resume()
		{
			engine.Resume();
			AmbientEffectManager.Resume();
			NoteCapturerManager.Resume();
			noteEffectManager.Resume();
			CutInManager.Resume();
			ui.Resume();
			LongNoteBandManager.ResumeEffect();
			CameraManager.Resume();
			touchManager.ResetTime(SoundManager.CurrentMusicTime);
			enabled = true;
			ui.PauseButton.IsEnabled = true;
			CameraManager.DisableDialogCamera();
		}

		public virtual void Stop()
		{
			AfterLiveEffectManager.Stop();
			engine.Stop();
			enabled = false;
			ui.PauseButton.IsEnabled = false;
		}

		public virtual void Seek(int time)
		{
			NoteCapturerManager.SeekEventHandler(time);
			engine.Seek(time);
			longNoteHoldParameterUpdater.OnSeek(time);
			NoteCommandResults.Clear();
			noteProcessor.OnSeek();
		}

		public virtual void OnBackButton()
		{
			if (ui.PauseButton.IsEnabled)
				PauseButtonClickEventHandler(null, null);
		}

		public virtual void PostNote(NoteCommand command, NoteResult result)
		{
			ui.TapAccuracyTextEffect.PlayEffect(command, result);
			UpdateStatus();
			longNoteHoldParameterUpdater.PostNoteProcessHandler(command, result);
			LongNoteBandManager.PostNoteProcessHandler(command, result);
			ui.PlayLabelEffect(command, result);
			if (LiveLogicDM.ShowEffect)
			{
				noteEffectManager.PostNoteProcessHandler(command, result);
				AmbientEffectManager.PostNoteProcessHandler();
			}
#if !ENV_SINGLE_TAP
			NoteCapturerManager.PostNoteProcessHandler(command, result);
#endif
			if (LiveLogicDM.ShowCutin)
				CutInManager.PostNoteProcessHandler(command);
			ui.ScoreBoard.PostNoteProcessHandler();
		}

		protected virtual void PlayBeforeLiveEffects(Action onZoomEndCallback = null)
		{
			BeforeLiveEffectManager.Play(ui.PauseButton, onZoomEndCallback);
		}

		protected virtual IAsyncOperation LoadEffectManagersAsync()
		{
			List<IAsyncOperation> ao = new List<IAsyncOperation>();
			ao.Add(CutInManager.LoadAssetsAsync());
			ao.Add(AmbientEffectManager.LoadAssetsAsync());
			return new MixedAsyncOperation(ao.ToArray());
		}

		protected virtual IAsyncOperation SetUpEngine()
		{
			return engine.SetUp(
				SoundManager,
				LiveLogicDM.CueInfoLiveMusic,
				GetNoteLoci(LiveLogicDM.NumButtons),
				LiveLogicDM.LiveSpeed,
				noteCommands,
				effectCommands,
				LiveLogicDM.NotePrefabAssetPaths
			);
		}

		protected virtual void BindUI()
		{
			ui.PauseButton.OnClickAction = () => ui.PauseButtonClickEvent.Dispatch(null);
			ui.PauseButtonClickEvent.AddHandler(PauseButtonClickEventHandler, false);
			ui.ScoreBoard.BindPlayer(this);
			ui.HPBoard.BindPlayer(this);
			ui.ComboBoard.BindPlayer(this);
			CutInManager.BindPlayer(this, noteCommands.ToArray(), MonitorIdolImage);
			ui.TapAccuracyTextEffect.BindPlayer(this);
			ui.BonusScoreTextEffect.BindPlayer(this);
			ui.SafeTextEffect.BindPlayer(this);
		}

		protected virtual void BindEngine()
		{
			noteProcessor = new NoteProcessor(this, engine, noteCommands.ToArray());
			LongNoteBandManager = new LongNoteBandManager(this, engine, effectPrefabContainer.LongNoteBandPrefab);
			longNoteHoldParameterUpdater = new LongNoteHoldParameterUpdater(() => SoundManager.DeltaMusicTime);
			UserInputWatcher = new UserInputWatcher(touchManager);
			SlideNoteIconManager = new SlideNoteIconManager(noteCommands.ToArray());
			NoteCapturerManager.BindEngine(engine);
			engine.NoteManager.OnAllNotesFinished = AllNotesFinishedEventHandler;
			LongNoteBandManager.InititalizeBands(noteCommands);
			engine.PostNoteUpdate += noteProcessor.PostNoteUpdate;
			engine.PostNoteSpawn += noteAccessoryManager.AttachNoteAccessory;
			engine.PostNoteSpawn += SlideNoteIconManager.OnSpawn;
			engine.PostNoteSpawn += LongNoteBandManager.PostNoteSpawn;
			engine.PreNoteUnspawn += noteAccessoryManager.DetachNoteAccessory;
			engine.OnUpdateEnd += OnEngineUpdate;
#if !ENV_SINGLE_TAP
			NoteCapturerManager.NoteCaptureEvent.AddListener(longNoteHoldParameterUpdater.CaptureEventHandler);
#endif
			engine.NoteManager.SetParent(NoteGroupContainer.transform);
		}

		protected virtual NoteLocus[] GetNoteLoci(int numButtons)
		{
			var allowableNum = numButtons * NumCapturersPerButton - (NumCapturersPerButton - 1);
			return NoteLocusComputer.GetNoteLoci(allowableNum);
		}

		protected virtual void MusicFinishedEventHandler()
		{
			Success(engine.MusicFinished, engine.AllNotesFinished, engine.AllEffectsFinished);
		}

		protected virtual void AllNotesFinishedEventHandler()
		{
			if (LiveLogicDM.IsFullCombo)
			{
				VoiceEventManager.PlayFullComboVoice();
				if (LiveLogicDM.IsFullPerfect)
				{
					OverlayEffectManager.PlayFullPerfect(() => { });
				}
				else
				{
					OverlayEffectManager.PlayFullCombo(() => { });
				}
			}
			ui.PauseButton.IsEnabled = false;
			Success(engine.MusicFinished, engine.AllNotesFinished, engine.AllEffectsFinished);
		}

		protected virtual void AllEffectsFinishedEventHandler()
		{
			Success(engine.MusicFinished, engine.AllNotesFinished, engine.AllEffectsFinished);
		}

		protected virtual void HPChangedEventHandler()
		{
			int hp = LiveLogicDM.HP;
			if (LiveLogicDM.CanContinueLive == false && enabled)
			{
				Pause();
				TapEffect.IsShowEffect.Value = true;
				VoiceEventManager.PlayGameOverVoice();
				LiveDialogManager.OpenGameOverDialog(SoundManager.CurrentMusicTime, () =>
				{
					OverlayEffectManager.Stop();
					TapEffect.IsShowEffect.Value = false;
					CountDownManager.Play(() =>
					{
						UpdateStatus();
						Resume();
					});
				},
				() =>
				{
					TapEffect.IsShowEffect.Value = false;
					CameraManager.EnableDialogCamera();
					LiveLogicDM.LiveFailed(LiveStatus.NotCleared, Fail);
				});
			}
		}

		protected virtual void PauseButtonClickEventHandler(object s, EventArgs e)
		{
			Pause();
			TapEffect.IsShowEffect.Value = true;
			LiveDialogManager.OpenPauseDialog(() =>
					{
						IsResumeCountDown = true;
						TapEffect.IsShowEffect.Value = false;
						CountDownManager.Play(() =>
						{
							Resume();
							IsResumeCountDown = false;
						});
					},
				() =>
				{
					TapEffect.IsShowEffect.Value = false;
					CameraManager.EnableDialogCamera();
					LiveLogicDM.LiveFailed(LiveStatus.Cancel, Fail);
				});
		}

		protected virtual void OnUpdate()
		{
			if (wouldPause)
			{
				PauseByApplicationSuspend();
				wouldPause = false;
			}
		}

		protected virtual void Success(bool musicFinished, bool noteFinished, bool effectFinished)
		{
			if (!musicFinished || !noteFinished || !effectFinished || !LiveLogicDM.CanContinueLive)
				return;
			CameraManager.EnableDialogCamera();
			Jackpot.Scheduler.DelayMilliSeconds(Constant.LiveAfterLiveEffectOffset, () => { AfterLiveEffectManager.Play(); });
			LiveLogicDM.FetchResult(() =>
			{
				OverlayEffectManager.PlayGameClear(VoiceEventManager.PlayClearVoice, () =>
				{
					Stop();
					if (LiveLogicDM.IsAuto)
					{
						Transition.LoadScene(SubSceneInfo.UserReward, null);
					}
					else
					{
						Transition.LoadScene(SceneInfo.LiveResult, null);
					}
				});
			});
		}

		protected virtual void Fail()
		{
			Stop();
			if (LiveLogicDM.IsEvent)
			{
				Transition.LoadSceneRemoveStack(SubSceneInfo.LiveEventMusicSelect, null);
				return;
			}
			Transition.BackOrLoadScene(SceneInfo.LivePrepare, null);
		}

		protected virtual void ConstractVirtualInstance()
		{
			this.AmbientEffectManager = new AmbientEffectManager(this);
			noteEffectManager = new NoteEffectManager();
		}

		protected virtual void ApplicationFocusEvent(bool getFocus)
		{
			if (!getFocus)
			{
				Sound.Instance.PauseAll();
				autoPauseEnabled = enabled && ui.PauseButton.IsEnabled;
				return;
			}
			Sound.Instance.Resume(SoundCategory.Se);
			wouldPause = true;
		}

		protected virtual void Initialize()
		{
			enabled = false;

			noteCommands.AddRange(ConvertNoteCommandInfoList(LiveLogicDM.NoteInfoList));
			SoundManager = new SoundManager();
			NoteCommandResults = new Dictionary<NoteCommand, NoteResult>();
			NoteSpawners = new List<GameObject>();
			NoteCapturers = new BindableList<NoteCapturer>();
			HP = LiveLogicDM.HPMax;
			NoteGroupContainer = new GameObject("NoteGroupContainer");

			effectPrefabContainer = Instantiate(effectPrefabContainerPrefab);
			touchManager = Instantiate(touchManagerPrefab);
			CutInManager = Instantiate(effectPrefabContainer.CutInManagerPrefab);
			MonitorIdolImage = Instantiate(effectPrefabContainer.MonitorIdolImagePrefab);
			ui = Instantiate(uiPrefab);
			ui.Setup(effectPrefabContainer.ComboBoardPrefab, effectPrefabContainer.TapAccuracyTextEffectPrefab, effectPrefabContainer.BonusScoreTextEffectPrefab, effectPrefabContainer.SafeTextEffectPrefab, effectPrefabContainer.LifeUpTextEffectPrefab);
			BindUI();

			engine = Instantiate(effectPrefabContainer.EnginePrefab);

			VoiceEventManager = new VoiceEventManager(SoundManager, noteCommands.ToArray());
			CameraManager = Instantiate(effectPrefabContainer.CameraManagerPrefab);
			NoteLocusComputer = Instantiate(effectPrefabContainer.NoteLocusComputerPrefab);
			BeforeLiveEffectManager = new BeforeLiveEffectManager(
				this,
				effectPrefabContainer.PARLightManagerPrefab,
				effectPrefabContainer.CyalumeManager,
				effectPrefabContainer.BGColorManager,
				effectPrefabContainer.MonitorMovieManagerPrefab
			);
			AfterLiveEffectManager = new AfterLiveEffectManager(this);
			noteCaptureLineRenderer = Instantiate(effectPrefabContainer.NoteCaptureLinePrefab);
			noteCaptureLineRenderer.transform.SetParent(NoteGroupContainer.transform);
			CountDownManager = new CountDownManager(this, effectPrefabContainer.CountDownPrefab, CameraManager);
			OverlayEffectManager = Instantiate(effectPrefabContainer.OverlayEffectManagerPrefab);
			OverlayEffectManager.CameraManager = CameraManager;

			BeforeLiveEffectManager.RegisterGameObjectToEngine(engine);
			AfterLiveEffectManager.FetchManagers(engine.EffectManager);
			ConstractVirtualInstance();

			NoteCapturerManager = new NoteCapturerManager(
				this,
				CameraManager.BgCamera,
				NoteSpawners,
				NoteCapturers,
				NoteLocusComputer.ButtonCenter,
				noteCaptureLineRenderer,
				effectPrefabContainer.CaptureButtonPrefab,
				effectPrefabContainer.TransparentCapturerPrefab,
				effectPrefabContainer.HiddenCapturerPrefab
			);
			NoteCapturerManager.SetParent(NoteGroupContainer.transform);
			noteAccessoryManager = new NoteAccessoryManager(NoteCapturers, this);
			NoteCapturerManager.ChangeFormation(GetNoteLoci(LiveLogicDM.NumButtons));
			Sound.Instance.SetVolume(SoundCategory.LiveMusic, LiveLogicDM.MusicVolume);
			Sound.Instance.SetVolume(SoundCategory.LiveSe, LiveLogicDM.SeVolume);
			Sound.Instance.SetVolume(SoundCategory.LiveTapSe, LiveLogicDM.TapSeVolume);
			Sound.Instance.SetVolume(SoundCategory.LiveVox, LiveLogicDM.VoxVolume);
			CameraManager.DisableDialogCamera();
		}

		protected virtual void PauseByApplicationSuspend()
		{
			Sound.Instance.ResumeAll();
			if (IsResumeCountDown)
			{
				Pause();
				return;
			}
			if (autoPauseEnabled || Base.ExistAnyDialog())
			{
				Pause();
				if (!Base.ExistAnyDialog())
				{
					LiveDialogManager.OpenPauseDialog(() =>
					{
						IsResumeCountDown = true;
						CountDownManager.Play(() =>
						{
							Resume();
							IsResumeCountDown = false;
						});
					},
						() =>
						{
							CameraManager.EnableDialogCamera();
							LiveLogicDM.LiveFailed(LiveStatus.Cancel, Fail);
						});
				}
			}
		}

		protected virtual void UpdateStatus()
		{
			if (HP != LiveLogicDM.HP)
			{
				HPChangedEventHandler();
				ui.HPBoard.HPChangedEventHandler();
			}
			HP = LiveLogicDM.HP;
			if (Combo != LiveLogicDM.Combo)
			{
				ui.ComboBoard.ComboChangedEventHandler();
			}
			Combo = LiveLogicDM.Combo;
		}

		private void Awake()
		{
			Initialize();
		}

		private void FixedUpdate()
		{
			NoteCapturerManager.Update();
		}

		private void OnEngineUpdate()
		{
			var curTime = SoundManager.CurrentMusicTime;
			if (!engine.MusicFinished)
			{
				if (curTime > 0 && curTime >= SoundManager.MusicLength - engine.SilentTime
					|| !SoundManager.IsPlaying())
				{
					engine.MusicFinished = true;
					MusicFinishedEventHandler();
				}
			}
			NoteCapturerManager.Update();
			VoiceEventManager.Update();
			LongNoteBandManager.UpdateAll();
			longNoteHoldParameterUpdater.Update();
			OnUpdate();
		}

		private IAsyncOperation LoadNoteEffectManagerAsync()
		{
			return noteEffectManager.LoadAssetsAsync(noteCommands.ToArray());
		}

		private NoteCommand[] ConvertNoteCommandInfoList(IList<LiveLogicDM.INoteInfo> noteInfoList)
		{
			var lst = new NoteCommand[noteInfoList.Count];
			for (int i = 0; i < lst.Length; ++i)
			{
				lst[i] = new NoteCommand(noteInfoList[i]);
			}
			return lst;
		}

		private void OnApplicationFocus(bool getFocus)
		{
			ApplicationFocusEvent(getFocus);
		}
	}
}
