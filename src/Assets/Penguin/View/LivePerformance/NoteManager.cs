/*
 * Spawns, moves and recycles note objects for a live performance. Asset loading builds one object
 * pool per prefab path through engine load callbacks. ScheduleCommands then registers a timed
 * spawn for each command at LiveLogicDM.LiveSpeed before its tap time. Each Update moves the
 * active notes to the current music time, returns those reporting CanUnspawn to their pools and
 * counts them, so the finish callback fires once every command is processed. Seek drops the active
 * notes and recounts the commands already passed. Pools must exist before any scheduled spawn
 * runs, and commands must be set before Seek or any removal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.Pooling;

namespace Penguin.View.LivePerformance
{
    public class NoteManager
    {
        private static readonly int NormalNotePoolSize = 16;
        /// <summary>
        /// Starting sort order handed to each note. SetOrder also receives it as a base and returns
        /// the order used for the next note.
        /// </summary>
        private static readonly int InitialOrder = 10000;

        private List<Note> activeNotes;
        private Pool[] notePools;

        private Engine engine;
        private IList<NoteCommand> commands;
        /// <summary>
        /// Keeps each command's scheduler handle so that Seek can pause or resume that command's
        /// spawn.
        /// </summary>
        private Dictionary<NoteCommand, IScheduler> commandWorkers;
        /// <summary>
        /// Reused every frame and cleared at the start of UpdateActiveNotes.
        /// </summary>
        private List<Note> removeNotes = new List<Note>();

        private int noteLifetime;
        private string[] notePrefabAssetPaths;
        private GameObject gameObject;

        /// <summary>
        /// Number of commands whose notes were unspawned or skipped by Seek. It is compared against
        /// commands.Count.
        /// </summary>
        private int processedNoteCount;
        private int currentOrder;

        public NoteManager(Engine engine, int noteLifetime, string[] notePrefabAssetPaths)
        {
            this.engine = engine;
            this.noteLifetime = noteLifetime;
            this.notePrefabAssetPaths = notePrefabAssetPaths;
            this.commandWorkers = new Dictionary<NoteCommand, IScheduler>();
            this.notePools = new Pool[notePrefabAssetPaths.Length];
            this.gameObject = new GameObject("NoteManager");
            this.currentOrder = InitialOrder;

            InitNotes();
        }

        public Action OnAllNotesFinished { get; set; }

        public IAsyncOperation LoadAssetsAsync()
        {
            var op = AssetLoader.LoadAllAsync<GameObject>(notePrefabAssetPaths, array =>  {
                InitPools(array);
            });
            return op;
        }

        public void ScheduleCommands(IList<NoteCommand> noteCommands)
        {
            this.commands = noteCommands;
            foreach (var c in commands)
                ScheduleCommand(c);
        }

        public void Seek(int t)
        {
            // Returns every live note to its pool. InitNotes then swaps in an empty list.
            foreach (var n in activeNotes)
                notePools[n.PrefabIndex].Unspawn(n.gameObject);

            InitNotes();
            processedNoteCount = 0;
            foreach (var c in commands) {
                // With LiveSpeed 1000 and TapTime 5000 the note shows at 4000. Seeking to 4500
                // counts it as processed and pauses its spawn. Seeking to 4000 counts it as not
                // processed and resumes it.
                if (c.TapTime - LiveLogicDM.LiveSpeed < t)
                    ++processedNoteCount;
            }
            UpdateAllNoteFinished();

            foreach (var pair in commandWorkers) {
                var showTime = pair.Key.TapTime - LiveLogicDM.LiveSpeed;
                if (showTime >= t)
                    pair.Value.Resume();
                else
                    pair.Value.Pause();
            }
        }

        public void Update()
        {
            var t = engine.SoundManager.CurrentMusicTime;
            UpdateActiveNotes(t);
        }
        
        public void SetParent(Transform parent)
        {
            gameObject.transform.SetParent(parent);
        }
        
        void UpdateActiveNotes(int t)
        {
            removeNotes.Clear();
            foreach (var note in activeNotes) {
                note.UpdateTransform(t);
            }

            // Hooks run after all transforms and before the CanUnspawn checks, so any state they
            // change is seen by those checks.
            engine.PostNoteUpdate.NullSafeInvoke(activeNotes);

            // Removals are gathered first because removing from activeNotes while iterating it
            // would skip elements.
            for (int i = 0; i < activeNotes.Count; ++ i) {
                var note = activeNotes[i];
                if (note.CanUnspawn) {
                    removeNotes.Add(note);
                }
            }

            if (removeNotes.Count <= 0)
                return;

            for (int i = 0; i < removeNotes.Count; ++i) {
                var note = removeNotes[i];
                activeNotes.Remove(note);
                // The hook sees the note while it is still spawned, just before it goes back to
                // its pool.
                engine.PreNoteUnspawn.Invoke(note);
                notePools[note.PrefabIndex].Unspawn(note.gameObject);
            }
            processedNoteCount += removeNotes.Count;
            UpdateAllNoteFinished();
        }

        void UpdateAllNoteFinished()
        {
            // The engine flag makes the callback fire at most once until something resets it.
            if (!engine.AllNotesFinished && processedNoteCount >= commands.Count) {
                engine.AllNotesFinished = true;
                OnAllNotesFinished.NullSafeInvoke();
            }
        }

        void InitPools(GameObject[] prefabs)
        {
            for (int i = 0; i < prefabs.Length; i ++) {
                // Each lambda captures its own copy of the index, not the shared loop variable.
                int index = i;
                engine.AddLoadCallback(() => {
                    // Pool capacity is sized per prefab from the maximum number of its notes on
                    // screen.
                    var maxCount = LiveLogicDM.GetOnScreenNotesCountPerPrefab(index);
                    notePools[index] = SingletonMonoBehaviour<GameObjectPool>.Instance.CreatePool(prefabs[index], maxCount,
                        go => {
                            go.SetActive(false);
                        },
                        go => {
                            go.SetActive(true);
                        },
                        go => {
                            go.SetActive(false);
                        });
                });
            }
        }

        void InitNotes()
        {
            activeNotes = new List<Note>();
        }

        void ScheduleCommand(NoteCommand command)
        {
            // Spawn time is the tap time minus LiveSpeed. Scheduling the same command again
            // replaces its stored handle.
            commandWorkers[command] = engine.Scheduler.Time(command.TapTime - LiveLogicDM.LiveSpeed, () =>
            {
                var go = notePools[command.PrefabIndex].Spawn();
                var note = go.GetComponent<Note>();
                InitializeNote(note, command);
                engine.PostNoteSpawn.NullSafeInvoke(note);
                activeNotes.Add(note);
                return true;
            });
        }

        void InitializeNote(Note note, NoteCommand command)
        {
            var locus = engine.NoteLoci[command.TrackIndex];
            note.Initialize(locus, noteLifetime, command);
            note.transform.SetParent(gameObject.transform, false);
            // The returned order is kept so the next spawned note continues from it.
            currentOrder = note.SetOrder(currentOrder, InitialOrder);
        }
    }
}
