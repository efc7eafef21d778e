/*
 * Judges note commands track by track. Capture events from the player's note capturer are queued,
 * then matched against each track's commands on every post-update to compute tap accuracy, and
 * commands that pass without being judged get a Miss. Every result is written to
 * player.NoteCommandResults, which also serves as the set of judged commands; it is then posted to
 * the player at once or held in a pool until its tap time. Released long tails wait in a second
 * pool so that they can still be judged as held. Two cursors per track skip commands that are
 * already handled, and both are reset to zero on seek.
 */
using System.Collections.Generic;

using Penguin.DM.Dbapi;
using Penguin.DM;

namespace Penguin.View.LivePerformance
{
	/// <summary>
    /// Per-note computation process.
    /// </summary>
	public class NoteProcessor
	{
		/// <summary>
		/// Commands are grouped by track before the listener is added. The pool's delegate forwards
		/// to player.PostNote, and the long-tail pool shares that pool, so its results reach the
		/// player the same way.
		/// </summary>
		public NoteProcessor(Player player, Engine engine, NoteCommand[] noteCommands)
		{
			this.player = player;
			this.engine = engine;
			InitCommandsPerTrack(noteCommands);

			player.NoteCapturerManager.NoteCaptureEvent.AddListener(CaptureEventHandler);

			pool = new ProcessPool(player, (cmd, result)=>{
				player.PostNote(cmd, result);	
			});

			longTailNoteProcessPool = new LongTailNoteProcessPool(player, pool);
		}

		/// <summary>
		/// Post of update note after.
		/// </summary>
		public void PostNoteUpdate(IList<Note> activeNotes)
		{
			// Captured taps are judged first, so UpdateNotePassed sees their results and does not
			// mark them Miss. Long-tail results are scheduled before pool.Update, so they can be
			// flushed in the same frame. Unspawn checks run last, so they see this frame's
			// results.
			ApplyCaptureEvents();
			longTailNoteProcessPool.Update();
			
			pool.Update();

			UpdateNotePassed ();
			UpdateNoteProcessed(activeNotes);
		}

		#region Handle seek

		/// <summary>
		/// Only the cursors are rewound; recorded results stay, so the scans still skip commands
		/// that already have a result.
		/// </summary>
		public void OnSeek()
		{
			// The keys are copied first so the dictionary is not changed while its own key
			// collection is being enumerated.
			var trackIndexes = new List<int>(passedIndexPerTrack.Keys);             
			foreach (var trackIndex in trackIndexes)
			{
				passedIndexPerTrack[trackIndex] = 0;   
			}

			var appliedTrackIndexes = new List<int>(appliedIndexPerTrack.Keys);   
			foreach (var trackIndex in appliedTrackIndexes)
			{
				appliedIndexPerTrack[trackIndex] = 0;   
			}
		}

		#endregion

		#region Process part

		/// <summary>
		/// Update of processed note.
		/// </summary>
		private void UpdateNoteProcessed(IList<Note> activeNotes)
		{
			foreach (var note in activeNotes)
			{
				// CanUnspawn stays set once it becomes true, so only notes that cannot unspawn yet
				// are checked again.
				if (note.CanUnspawn)
				{
					continue;
				}

				note.CanUnspawn = CanUnspawn(note);
			}            
		}

		#endregion

		#region Apply part

		private void ApplyCaptureEvents()
		{
			foreach (var evt in events) {
				if (!commandsPerTrack.ContainsKey(evt.TrackIndex))
					continue;

				// タップされた
				NoteCommand command = null;

				var i = 0;
				
				var noteCommands = commandsPerTrack[evt.TrackIndex];
				
				i = appliedIndexPerTrack[evt.TrackIndex];
				// The search picks the first unjudged command at or after the cursor. A
				// non-long-tail command whose window has not opened ends the search with no match;
				// for example, with TapTime 5000 and LiveSpeed 800, a tap at 4100 matches nothing
				// and a tap at 4300 matches. Long tails match whatever the time.
				for(; i < noteCommands.Length; i++)
				{
					var cmd = noteCommands[i];
					
					if (IsNoteAlreadyProcessed(cmd))
					{
						continue;
					}
					
					// タップ時間より後に判定ラインを通過したノーツが処理される
					//（次に判定ラインを通過するノーツはバッドとする）
					if (!cmd.IsLongTail && evt.Time < cmd.TapTime - LiveLogicDM.LiveSpeed)
					{
						break;
					}
					command = cmd;
					break;
				}

				// The cursor stays on the matched or blocking command rather than moving past it;
				// once that command has a result, later scans skip it.
				appliedIndexPerTrack[evt.TrackIndex] = i;
				
				if (command == null)
					continue;

				// A release on a long tail defers judgment to the long-tail pool. Any other event
				// type cancels a pending release and judges the tail now.
				if (command.IsLongTail)
				{
					if (evt.Type == LiveUserActionType.Release)
					{
						longTailNoteProcessPool.ScheduleProcess(command, evt.Time);
						continue;
					}
					else
					{
						longTailNoteProcessPool.UnscheduleProcess(command);
					}
				}

				var timeLag = engine.SoundManager.CalcTimeLag(command.TapTime) * -1;
				LiveTapAccuracy accuracy = LiveTapAccuracy.Maxperfect;
				var modified = false;
				// If the calculation fails, no result is stored, so a later event can still match
				// the command, or the pass scan can mark it Miss.
				var calcSucceeded = LiveLogicDM.CalcNoteTapAccuracy(command, evt.Type, timeLag, ref accuracy, ref modified);
				if (calcSucceeded)
				{
					var result = new NoteResult(timeLag, accuracy, modified);
					player.NoteCommandResults[command] = result;
					pool.Schedule(command, result);

					// The command that follows a long head in the track array gets a LongHeadFail
					// Miss, its combo is cut, and it is posted directly without going through the
					// pool. This relies on the head not being the last command of its track.
					if (command.IsLongHead && accuracy >= LiveTapAccuracy.Miss)
					{
						var nextCommand = noteCommands[i + 1];
						var nextCommandResult = new NoteResult(
							0,
							LiveTapAccuracy.Miss,
							false,
							NoteResult.AccuracyCause.LongHeadFail);
						player.NoteCommandResults[nextCommand] = nextCommandResult;

						LiveLogicDM.CalcLongTailCutCombo(nextCommand, accuracy);

						player.PostNote(nextCommand, nextCommandResult);
					}
				}
			}

			// Each queued event is handled in one update only.
			events.Clear();
		}

		#endregion

        #region PassedNote

        /// <summary>
        /// Each track looks only at the first unjudged command from its cursor. If that command has
        /// passed, it gets a plain Miss and is posted directly. The loop breaks after that one
        /// command either way, so each track produces at most one pass Miss per update, plus the
        /// command after a long head.
        /// </summary>
        private void UpdateNotePassed()
        {
			var current = engine.SoundManager.CurrentMusicTime;
            
			foreach (var trackIndex in commandsPerTrack.Keys)
			{
				var i = 0;                   
				i = passedIndexPerTrack[trackIndex];
				for (; i < commandsPerTrack[trackIndex].Length; i++)
				{
					var cmd = commandsPerTrack[trackIndex][i];                        

					if (IsNoteAlreadyProcessed(cmd))
					{
						continue;
					}

					if (LiveLogicDM.CalcNotePassed(cmd, current))
					{
						NoteResult result = new NoteResult(
							0,
							LiveTapAccuracy.Miss
						);
						player.NoteCommandResults[cmd] = result;
						player.PostNote(cmd, result);

						if (cmd.IsLongHead)
						{
							// As in ApplyCaptureEvents, a missed long head also fails the next
							// command on its track and cuts its combo.
							var nextCommand = commandsPerTrack[trackIndex][i + 1];
							var nextCommandResult = new NoteResult(
								0,
								LiveTapAccuracy.Miss
							);
							player.NoteCommandResults[nextCommand] = nextCommandResult;

							LiveLogicDM.CalcLongTailCutCombo(
								nextCommand, 
								LiveTapAccuracy.Miss);

							player.PostNote(nextCommand, nextCommandResult);
						}
					}
					break;
				}
				passedIndexPerTrack[trackIndex] = i;
			}
        }
        #endregion

		#region Utility

		private bool IsNoteAlreadyProcessed(NoteCommand cmd)
		{
			// A command counts as processed as soon as it has any result, whether it came from a
			// tap, a pass or a long-tail release.
			return player.NoteCommandResults.ContainsKey(cmd);
		}

		/// <summary>
		/// Returns whether un-spawn possible of particular note.
		/// </summary>
		/// <returns>Return true if un-spawn possible, otherwise return false.</returns>
		/// <param name="note">Note of instance.</param>
		private bool CanUnspawn(Note note)
		{
			// A note whose command has no result is never unspawned.
			if (!player.NoteCommandResults.ContainsKey(note.Command))
			{
				return false;
			}

			var musicTime = player.SoundManager.CurrentMusicTime;
			var theResult = player.NoteCommandResults[note.Command];
			
			if (note.IsLongTail)
			{
				// 長押し終端には「開始と終了のタイミングを合わせるとパーフェクト、そうでなければミス」という特殊な判定がある
				if (theResult.Accuracy == LiveTapAccuracy.Maxperfect)
				{
					// Perfect の場合最後まで表示
					return note.TapTime <= musicTime;
				}
				else
				{
					return true;
				}
			}

			// スライドが左右逆の状態を全て補正する必要はない(誤判定に見えない)ので、スライドが左右逆
			// はスライドマークが表示されたら消す
			if (note.IsSlide) {
				// A slide whose accuracy compares at or below Miss disappears at its tap time; any
				// other slide stays for a further LiveTapLagEnableCalc.
				if (theResult.Accuracy <= LiveTapAccuracy.Miss) {
					return note.TapTime <= musicTime;
				} else {
					return note.TapTime + Constant.LiveTapLagEnableCalc <= musicTime;
				}
			}

			// Any other judged note can be removed at once.
			return true;
		}
		#endregion

		#region Setup part

		/// <summary>
		/// Commands are grouped by TrackIndex in their input order, and the time-based breaks in
		/// both scans depend on that order. Every track that appears gets both of its cursors set
		/// to 0.
		/// </summary>
		private void InitCommandsPerTrack(NoteCommand[] commands)
		{
			commandsPerTrack.Clear();
			appliedIndexPerTrack.Clear();
			passedIndexPerTrack.Clear();

			var tempCommandsPerTrack = new Dictionary<int, List<NoteCommand>>();
			foreach (var command in commands)
			{
				if (!tempCommandsPerTrack.ContainsKey(command.TrackIndex))
				{
					tempCommandsPerTrack[command.TrackIndex] = new List<NoteCommand>();
				}

				tempCommandsPerTrack[command.TrackIndex].Add(command);
				appliedIndexPerTrack[command.TrackIndex] = 0;
				passedIndexPerTrack[command.TrackIndex] = 0;
			}

			foreach (var kv in tempCommandsPerTrack)
			{
				// Use the order in which registered
				commandsPerTrack.Add(kv.Key, kv.Value.ToArray());
			}
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Events are only buffered here; they are judged on the next PostNoteUpdate.
		/// </summary>
		private void CaptureEventHandler(NoteCaptureEventData evt)
		{
			events.Add(evt);
		}

		#endregion

		#region Private fields

		private Player player;
		private Engine engine;

		private ProcessPool pool;
		private LongTailNoteProcessPool longTailNoteProcessPool;

		private List<NoteCaptureEventData> events = new List<NoteCaptureEventData>();

		private Dictionary<int, NoteCommand[]> commandsPerTrack = new Dictionary<int, NoteCommand[]>();

		/// <summary>
		/// appliedIndexPerTrack is the cursor for matching capture events and passedIndexPerTrack
		/// is the cursor for the pass scan. Both hold keys only for tracks that have commands.
		/// </summary>
		private Dictionary<int, int> appliedIndexPerTrack = new Dictionary<int, int>();
        private Dictionary<int, int> passedIndexPerTrack = new Dictionary<int, int>();
		#endregion

		#region Privates

		/// <summary>
		/// Holds released long tails together with their release time until they can be judged.
		/// </summary>
		private class LongTailNoteProcessPool
		{
			public LongTailNoteProcessPool(Player player, ProcessPool processPool)
			{
				this.player  = player;
				this.processPool = processPool;
			}

			public void ScheduleProcess(NoteCommand cmd, int userActionTime)
			{
				// A repeated release keeps the first release time.
				if (releaseLongTailCommands.ContainsKey(cmd))
				{
					return;
				}
				releaseLongTailCommands.Add(cmd, userActionTime);

				player.LongNoteBandManager.StartAttenuatingBand(cmd);
			}

			public void UnscheduleProcess(NoteCommand cmd)
			{
				if (releaseLongTailCommands.Remove(cmd))
				{
					player.LongNoteBandManager.StopAttenuatingBand(cmd);
				}
			}

			/// <summary>
			/// On each update every held tail is judged again as a Hold. If the release window has
			/// expired and Hold still fails, it is judged as a Release with lag equal to the
			/// deadline minus TapTime; for example, with a release at 3000, a recoverable time of
			/// 200 and TapTime 3500, it is judged from 3200 onward with lag -300. If both judgments
			/// fail, the tail keeps waiting.
			/// </summary>
			public void Update()
			{
				if (releaseLongTailCommands.Count <= 0)
				{
					return;
				}
				var currentMusicTime = player.SoundManager.CurrentMusicTime;

				// Finished commands are collected first and removed after the loop, so the
				// dictionary is not changed during enumeration.
				var finishedCommands = new HashSet<NoteCommand>();

				foreach (var kv in releaseLongTailCommands)
				{
					var cmd = kv.Key;
					var userActionTime = kv.Value;
					
					var timeLag = player.SoundManager.CalcTimeLag(cmd.TapTime) * -1;

					LiveTapAccuracy accuracy = LiveTapAccuracy.Maxperfect;
					var modified = false;
					var calcSucceeded = LiveLogicDM.CalcNoteTapAccuracy(cmd, LiveUserActionType.Hold, timeLag, ref accuracy, ref modified);
					if (calcSucceeded)
					{
						var result = new NoteResult(timeLag, accuracy, modified);
						player.NoteCommandResults[cmd] = result;
						processPool.Schedule(cmd, result);
						finishedCommands.Add(cmd);
					}
					else if (userActionTime + Constant.LiveLongNoteHoldReleaseRecoverableTime <= currentMusicTime)
					{
						timeLag = userActionTime + Constant.LiveLongNoteHoldReleaseRecoverableTime - cmd.TapTime;
						accuracy = LiveTapAccuracy.Maxperfect;
						modified = false;
						calcSucceeded = LiveLogicDM.CalcNoteTapAccuracy(cmd, LiveUserActionType.Release, timeLag, ref accuracy, ref modified);
						if (calcSucceeded)
						{
							var result = new NoteResult(timeLag, accuracy, modified);
							player.NoteCommandResults[cmd] = result;
							processPool.Schedule(cmd, result);
							finishedCommands.Add(cmd);
						}
					}
				}

				foreach (var cmd in finishedCommands) 
				{
					releaseLongTailCommands.Remove(cmd);
				}
			}

			private Player player;
			private ProcessPool processPool;
			private Dictionary<NoteCommand, int> releaseLongTailCommands = new Dictionary<NoteCommand, int>();
		}

		/// <summary>
		/// Either passes a result to the process delegate at once or keeps it until the command's
		/// tap time.
		/// </summary>
		private class ProcessPool
		{
			public ProcessPool(Player player, System.Action<NoteCommand, NoteResult> process)
			{
				this.player = player;
				this.noteCommandProcess = process;
				this.resultPool = new Dictionary<NoteCommand, NoteResult>();
			}

			public void Update()
			{
				var finishedCommands = new System.Collections.Generic.List<NoteCommand>();
				foreach (var cmd in resultPool.Keys) 
				{
					var result = resultPool[cmd];

					// Plain notes are handled immediately; slides and long tails wait until music
					// time reaches TapTime.
					if (!cmd.IsSlide && !cmd.IsLongTail)
					{
						noteCommandProcess(cmd, result);
						finishedCommands.Add(cmd);
						continue;
					}

					// Except long-term tail (End the note even raising finger or Miss)
					// スライド or 長いマーカらの終端は、指をあげてたり、ミスだったりしても、ノーツを消す
					if (cmd.TapTime <= player.SoundManager.CurrentMusicTime)
					{
						noteCommandProcess(cmd, result);
						finishedCommands.Add(cmd);
					}
				}

				foreach (var cmd in finishedCommands) 
				{
					resultPool.Remove(cmd);
				}
			}

			public void Schedule(NoteCommand cmd, NoteResult result)
			{
				// 終端はタップ不要なので、判定したら即時消す
				if (!cmd.IsSlide && !cmd.IsLongTail)
				{
					noteCommandProcess(cmd, result);
					return;
				}
				
				// 間違って「PERFECT」と表示されないように終端がPERFECTでなくても即時消す
				if (cmd.IsLongTail && result.Accuracy != LiveTapAccuracy.Maxperfect)
				{
					noteCommandProcess(cmd, result);
					return;
				}

				// Scheduling the same command again replaces its pending result.
				resultPool [cmd] = result;
			}

			
			private Dictionary<NoteCommand, NoteResult> resultPool;
			private Player player;
			private System.Action<NoteCommand, NoteResult> noteCommandProcess;
		}
		#endregion
	}
}
