/*
 * Manages the pooled bands drawn for long notes, from each track's spawner position to its
 * capturer position. A head note takes a band from the pool, looks up its tail command and
 * registers the band under the head command and as the latest band on its track. A tail note then
 * binds to that latest band and is registered against the same band. A judgement result returns
 * the band to the pool and removes every dictionary entry that points to it, and a seek clears
 * everything. InititalizeBands must run before any note spawns, because it creates the pool.
 */
using System.Collections.Generic;
using Penguin.DM.Dbapi;
using Penguin.Pooling;
using UnityEngine;
using Penguin.Extends;
using Penguin.DM;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// LongNoteBand
	/// </summary>
	public class LongNoteBandManager
	{
    private LongNoteBand prefab = null;						// LongNoteBandのプレハブ

		private Player player = null;							// Playerへの参照
		private Engine engine = null;							// Engineへの参照
		private Pool bandPool = null;							// LongNoteBandのプール
		
		// NoteCommand→表示中であればLongNoteBand
		private Dictionary<NoteCommand, LongNoteBand> activeBandsPerCommand = new Dictionary<NoteCommand, LongNoteBand>();
		
		// track index→表示中or直近に表示したことのある帯
		private Dictionary<int, LongNoteBand> lastBandsPerTrack = new Dictionary<int, LongNoteBand>();

		public LongNoteBandManager(Player player, Engine engine, LongNoteBand prefab)
		{
			this.player = player;
			this.engine = engine;
			this.prefab = prefab;
			
			// シーク時のハンドラ登録
			engine.SeekEvent.AddHandler(SeekEventHandler, false);
		}

		/// <summary>
		/// 帯の初期化
		/// </summary>
		public void InititalizeBands(IList<NoteCommand> commands)
		{
			activeBandsPerCommand.Clear();
			lastBandsPerTrack.Clear();
			
			// プールを作る
			int maxNumber = LiveLogicDM.GetOnScreenLongnoteBandCount();
			// The pool is sized by LiveLogicDM's on-screen band count. bandPool stays null until
			// this runs, so an earlier head spawn would throw a NullReferenceException.
			bandPool = SingletonMonoBehaviour<GameObjectPool>.Instance.CreatePool(prefab.gameObject, maxNumber);
		}

		/// <summary>
		/// 指定されたコマンドの帯を減衰開始させる
		/// </summary>
		public void StartAttenuatingBand(NoteCommand cmd)
		{
			if (!activeBandsPerCommand.ContainsKey(cmd))
			{
				return;
			}

			var band = activeBandsPerCommand[cmd];
			band.StartAttenuating();
		}

		/// <summary>
		/// 指定されたコマンドの帯の減衰をキャンセルする
		/// </summary>
		public void StopAttenuatingBand(NoteCommand cmd)
		{
			if (!activeBandsPerCommand.ContainsKey(cmd))
			{
				return;
			}

			var band = activeBandsPerCommand[cmd];
			band.StopAttenuatingAndReset();
		}

		/// <summary>
		/// ノーツが出現した際のイベントハンドラ
		/// </summary>
		/// <param name="note"></param>
		public void PostNoteSpawn(Note note)
		{
			if (!note.IsLong)
			{
				return;
			}
			
			// 長押し始点の場合
			if (note.IsLongHead)
			{
				var bandInstance = bandPool.Spawn().GetComponent<LongNoteBand>();
				int index = note.TrackIndex;
				// The x component of the capturer's appearance scale is passed to Initialize
				// together with the spawner and capturer positions.
				float r =  player.NoteCapturers[index].GetAppearanceScale().x; 

				// 自分の終端判定を探して登録する
				var tailCommand = SearchTailCommand(note.Command);

				bandInstance.Initialize(player, player.NoteSpawners[index].transform.position, player.NoteCapturers[index].transform.position, 
					r, note.Command, tailCommand);
				bandInstance.Activate(note);
				
				// 辞書登録
				RegisterBandPerTrack(note.Command, bandInstance);
			}
			else if (note.IsLongTail)
			{
				// 各レーンで直近に登録された帯と紐づける
				var band = FindLastBandPerTrack(note.TrackIndex);
				// If the track has no recorded band, for example just after a seek cleared the
				// dictionaries, the tail is ignored and gets no band.
				if (band != null)
				{
					band.BindTail(note);
					// From here the same band is keyed by both its head and its tail command, so a
					// result for either one can find and release it.
					RegisterBandPerTrack(note.Command, band);
				}
			}
		}

		/// <summary>
		/// ノート結果判定後のイベントハンドラ
		/// </summary>
		/// <param name="command">ノーツコマンドのデータ</param>
		/// <param name="result">結果</param>
		public void PostNoteProcessHandler(NoteCommand command, NoteResult result)
		{
			if (!command.IsLong)
			{
				return;
			}
			
			// 長押し始点のノーツで判定Packageが送られてきた場合、叩ききれていない
			// 結果なので処理を無視する
			if (command.IsLongHead && result.Accuracy < JudgementAccuary.Miss)
			{
				return;
			}
			
			// ノーツ破壊のタイミングで帯を消す処理を登録
			LongNoteBand band = null;
			// After the first qualifying result releases a band, RemoveActiveBand drops both of
			// its keys. A later result for the other end of the same note then finds nothing.
			if (activeBandsPerCommand.ContainsKey(command))
			{
				band = activeBandsPerCommand[command];
				band.Deactivate();
				bandPool.Unspawn(band.gameObject);
				RemoveActiveBand(band);
			}
		}

		public void SeekEventHandler(object s, SingleEventArgs<int> evt)
		{
			// Copying the values into a HashSet removes duplicates, so a band registered under
			// both head and tail is deactivated and unspawned only once.
			foreach (var band in new HashSet<LongNoteBand>(activeBandsPerCommand.Values))
			{
				band.Deactivate();
				bandPool.Unspawn(band.gameObject);
			}
			
			lastBandsPerTrack.Clear();
			activeBandsPerCommand.Clear();
		}

		public void UpdateAll()
		{
			foreach (var band in activeBandsPerCommand.Values)
			{
				band.UpdateTransform();
			}
		}

		/// <summary>
		/// すべての再生エフェクトを一時停止する
		/// </summary>
		public void PauseEffect()
		{
			foreach (var band in activeBandsPerCommand.Values)
			{
				band.PauseEffect();
			}
		}
		
		/// <summary>
		/// すべての再生エフェクトの一時停止を解除する
		/// </summary>
		public void ResumeEffect()
		{
			foreach (var band in activeBandsPerCommand.Values)
			{
				band.ResumeEffect();
			}
		}

		// レーンを登録する
		private void RegisterBandPerTrack(NoteCommand cmd, LongNoteBand band)
		{
			activeBandsPerCommand[cmd] = band;
			// Each new head on a track overwrites the previous entry, so a tail always binds to
			// the most recently registered band on its track.
			lastBandsPerTrack[cmd.TrackIndex] = band;
		}

		// 指定されたレーンの帯を返す
		private LongNoteBand FindLastBandPerTrack(int trackIndex)
		{
			// 指定されたレーンがバンドに登録されているか
			if (lastBandsPerTrack.ContainsKey(trackIndex))
			{
				var band = lastBandsPerTrack[trackIndex];
				return band;
			}

			return null;
		}

		/// <summary>
		/// Activeになっている帯をRemoveする
		/// </summary>
		private void RemoveActiveBand(LongNoteBand band)
		{
			// Matching keys are collected first and removed afterwards, because removing from a
			// Dictionary while enumerating its keys throws InvalidOperationException.
			List<NoteCommand> commands = new List<NoteCommand>();
			foreach (var cmd in activeBandsPerCommand.Keys)
			{
				if (activeBandsPerCommand[cmd] == band)
				{
					commands.Add(cmd);
				}
			}

			List<int> trackIndices = new List<int>();
			foreach (var index in lastBandsPerTrack.Keys)
			{
				if (lastBandsPerTrack[index] == band)
				{
					trackIndices.Add(index);
				}
			}

			
			foreach (var cmd in commands)
			{
				activeBandsPerCommand.Remove(cmd);
			}

			foreach (var index in trackIndices)
			{
				lastBandsPerTrack.Remove(index);
			}
		}

		/// <summary>
		/// Headの登録されているトラック上で一番近いTailCommandを探す
		/// </summary>
		/// <returns>NoteCommand</returns>
		private NoteCommand SearchTailCommand(NoteCommand headCommand)
		{
      // Entries are matched by TapTime and TrackIndex rather than by reference. If nothing
      // matches, startInsert stays 0 and the scan covers the whole list. For example, if the head
      // matches index 3, the scan starts at 4 and returns the first long tail on the same track.
      // If there is none, the method returns null.
      var startInsert = 0;
			for (int i = 0; i < player.NoteCommands.Count; i++)
			{
				var v = player.NoteCommands[i];
				if (v.TapTime == headCommand.TapTime && v.TrackIndex == headCommand.TrackIndex)
				{
					startInsert = i + 1;
					break;
				}
			}
			
			// headCommandの次のものから探索する
			for (int i = startInsert; i < player.NoteCommands.Count; i++)
			{
				var v = player.NoteCommands[i];
				if (v.TrackIndex == headCommand.TrackIndex && v.IsLongTail)
				{
					return v;
				}
			}

			return null;
		}
	}
}
