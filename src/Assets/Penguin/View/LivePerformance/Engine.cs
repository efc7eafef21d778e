/*
 * Runs one live performance. SetUp hands it the sound manager, note loci and note and effect
 * commands, then starts loading assets. While the component is enabled, each Update advances the
 * Scheduler to the current music time and then the NoteManager. Awake creates the Scheduler, the
 * EffectManager and a coroutine that runs queued load callbacks, and the component stays disabled
 * until Run plays the music. Suspend, Resume and Seek keep sound, effects, notes and scheduled
 * work in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM;
using Jackpot;

namespace Penguin.View.LivePerformance
{
    public class Engine : MonoBehaviour
    {
        public Action<IList<Note>> PostNoteUpdate;
        public Action<Note> PostNoteSpawn;
        public Action<Note> PreNoteUnspawn;
        /// <summary>
        /// Updateが終了したタイミングで呼ばれます
        /// </summary>
        public Action OnUpdateEnd;

        /// <summary>
        /// Run stops this coroutine, so any callbacks still queued at that moment are not invoked.
        /// </summary>
        private Coroutine loadCallbackExecuter;
        private Queue<Action> loadCallbackQueue = new Queue<Action>();
        /// <summary>
        /// AllEffectsFinished takes this value at start-up and after each seek that restarts the
        /// music.
        /// </summary>
        private bool effectsFinishedInitialValue = true;

        public ISoundManager<SoundCueInfo> SoundManager { get; private set; }
        public EffectManager EffectManager { get; private set; }
        public NoteManager NoteManager { get; private set; }
        public Scheduler Scheduler { get; private set; }
        public bool MusicFinished { get; set; }
        public bool AllNotesFinished { get; set; }
        public bool AllEffectsFinished { get; private set; }

        /// <summary>
        /// The queue is drained at one callback per frame, so this can stay false for several
        /// frames after the last AddLoadCallback.
        /// </summary>
        public bool AllLoadCallbacksExecuted
        {
            get
            {
                return loadCallbackQueue.Count == 0;
            }
        }

        public BindableList<NoteLocus> NoteLoci { get; private set; }
        public EventDispatcher<SingleEventArgs<int>> SeekEvent { get; private set; }

        /// <summary>
        /// Must follow Awake, because NoteLoci and EffectManager are created there. NoteManager
        /// exists only from this call on. Returns the combined effect and note load operation from
        /// LoadAsync.
        /// </summary>
        public IAsyncOperation SetUp(ISoundManager<SoundCueInfo> soundManager, SoundCueInfo music, NoteLocus[] noteLoci, int noteLifetime,
            IList<NoteCommand> noteCommands, IList<BaseEffectCommand> effectCommands, string[] notePrefabAssetPaths)
        {
            SoundManager = soundManager;
            SoundManager.Music = music;

            NoteLoci.AddRange(noteLoci);

            NoteManager = new NoteManager(this, noteLifetime, notePrefabAssetPaths);
            NoteManager.ScheduleCommands(noteCommands);
            EffectManager.ScheduleCommands(effectCommands);

            return LoadAsync();
        }

        public void AddLoadCallback(Action callback)
        {
            // Null callbacks are dropped, so the draining coroutine never invokes null.
            if (callback != null)
                loadCallbackQueue.Enqueue(callback);
        }

        public void Run()
        {
            // If the EffectManager reports that not all of its commands are set up yet, its
            // commands are unscheduled before the music starts.
            StopCoroutine(loadCallbackExecuter);
            if (!EffectManager.AllCommandsSetUp) {
                EffectManager.UnscheduleAllCommands();
            }

            SoundManager.Play();
            // Enabling the component is what lets Update start advancing the scheduler and the
            // notes.
            enabled = true;

            OnRunEnd();
        }

        public void Suspend()
        {
            enabled = false;
            SoundManager.Pause();
            EffectManager.Pause();
            OnSuspendEnd();
        }

        public void Resume()
        {
            enabled = true;
            SoundManager.Resume();
            EffectManager.Resume();
            OnResumeEnd();
        }

        public void Stop()
        {
            enabled = false;
            SoundManager.Stop();
        }

        /// <summary>
        /// Sound, notes and scheduler all seek to the same time first. If the music time is then 0
        /// or less, the method returns at that point. Otherwise the finished flags are reset, the
        /// music is stopped and played again, and SeekEvent passes the time to its listeners.
        /// </summary>
        public void Seek(int time)
        {
            SoundManager.Seek(time);
            NoteManager.Seek(time);
            Scheduler.Seek(time);
            if (SoundManager.CurrentMusicTime <= 0)
                return;

            MusicFinished = false;
            AllNotesFinished = false;
            AllEffectsFinished = this.effectsFinishedInitialValue;
            SoundManager.Stop();
            SoundManager.Play();

            SeekEvent.Dispatch(new SingleEventArgs<int>(time));
        }

        public virtual int SilentTime
        {
            get
            {
                return 4000;
            }
        }

        protected virtual void OnSetUpEnd()
        {
        }

        protected virtual void OnRunEnd()
        {
        }

        protected virtual void OnSuspendEnd()
        {
        }

        protected virtual void OnResumeEnd()
        {
        }

        protected virtual void OnStopEnd()
        {
        }

        /// <summary>
        /// Disabled at once, so Update cannot run before SetUp creates the NoteManager.
        /// </summary>
        void Awake()
        {
            Initialize();
            enabled = false;
        }

        void Initialize()
        {
            NoteLoci = new BindableList<NoteLocus>();
            SeekEvent = new EventDispatcher<SingleEventArgs<int>>();

            MusicFinished = false;
            AllNotesFinished = false;
            AllEffectsFinished = this.effectsFinishedInitialValue;

            Scheduler = new Scheduler();
            EffectManager = new EffectManager(this);
            loadCallbackExecuter = StartCoroutine(CheckAndExecuteLoadCallbacks());

            OnSetUpEnd();
            enabled = false;
        }

        /// <summary>
        /// Scheduler first, then notes, then OnUpdateEnd, so listeners see the state after both
        /// have advanced for this frame.
        /// </summary>
        void Update()
        {
            Scheduler.Update(this.SoundManager.CurrentMusicTime);
            NoteManager.Update();

            this.OnUpdateEnd.NullSafeInvoke();
        }

        IAsyncOperation LoadAsync()
        {
            var operationList = new List<IAsyncOperation>();

            operationList.Add(EffectManager.LoadAssetsAsync());
            operationList.Add(NoteManager.LoadAssetsAsync());

            return new MixedAsyncOperation(operationList.ToArray());
        }

        /// <summary>
        /// Invokes at most one queued callback per frame, so three callbacks take three frames.
        /// Loops until Run stops it.
        /// </summary>
        IEnumerator CheckAndExecuteLoadCallbacks()
        {
            while (true) {
                if (loadCallbackQueue.Count > 0)
                    loadCallbackQueue.Dequeue().Invoke();
                yield return null;
            }
        }
    }
}
