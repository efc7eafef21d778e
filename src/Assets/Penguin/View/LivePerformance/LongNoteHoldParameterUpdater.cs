/*
 * Tracks which tracks are held on a long note and calls LiveLogicDM.CalcLongNoteHoldParameter for
 * each at a fixed interval of accumulated time. PostNoteProcessHandler starts a hold when a long
 * head is judged better than Miss and stops it on the tail; CaptureEventHandler stops it on
 * release; OnSeek drops every hold. Update adds the delta to each held track's counter. The two
 * dictionaries gain and lose keys together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// ロングノーツの押しっぱなしによる回復の計算を管理するクラス
	/// </summary>
	public class LongNoteHoldParameterUpdater
	{
		/// <summary>
		/// トラック番号をキーにして、押しっぱし開始時のCommandのTaptimeを保持する辞書
		/// </summary>
		private Dictionary<int, int> holdingTrackIndexTimeMap;
		
		/// <summary>
		/// トラック番号をキーにして、押しっぱし開始時からtimeLag以上経過した時間を保持する辞書
		/// </summary>
		private Dictionary<int, int> stackTimeMap;

		/// <summary>
		/// 経過時間を取得するFunc
		/// </summary>
		private Func<int> deltaTimeGetter;
		
		/// <summary>
		/// ヒール計算のインターバル
		/// </summary>
		private int interval;
		
		/// <summary>
		/// 経過時間を取得するFuncを用いて、LongNoteのヒール計算を管理するクラスを作成する
		/// </summary>
		public LongNoteHoldParameterUpdater(Func<int> deltaTimeGetter)
		{
			this.deltaTimeGetter = deltaTimeGetter;
			this.interval = LiveLogicDM.LongNoteHoldParameterUpdateCycle;
			this.holdingTrackIndexTimeMap = new Dictionary<int, int>();
			this.stackTimeMap = new Dictionary<int, int>();
		}

		/// <summary>
		/// 押し続けている所に対して、一定間隔でのヒール計算を行う
		/// </summary>
		/// <returns>ヒール計算を呼んだかどうか。呼んだらtrue。</returns>
		public bool Update()
		{
			if (holdingTrackIndexTimeMap.Count <= 0)
			{
				return false;
			}
			
			var result = false;
			
			// ロングノートのInterval呼び出し
			foreach (var trackIndex in holdingTrackIndexTimeMap.Keys)
			{
				// With an interval of 100, a counter at 90 and a delta of 30 reaches 120, so it
				// fires once and keeps 20. A delta of 250 reaches 340 and still fires only once,
				// keeping 240 for later calls.
				stackTimeMap[trackIndex] += deltaTimeGetter();
				if (stackTimeMap[trackIndex] >= interval)
				{
					LiveLogicDM.CalcLongNoteHoldParameter(trackIndex);
					
					// 余りカウントの消化は次のUpdateにする
					stackTimeMap[trackIndex] -= interval;
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// シークイベントハンドラ
		/// </summary>
		public void OnSeek(int time)
		{
			holdingTrackIndexTimeMap.Clear();
			stackTimeMap.Clear();
		}

		/// <summary>
		/// ノートを叩いた際のイベントハンドラ
		/// </summary>
		public void PostNoteProcessHandler(NoteCommand command, NoteResult result)
		{
			if (command.IsLong)
			{
				// 長押し開始点
				if (command.IsLongHead && result.Accuracy < JudgementAccuary.Miss)
				{
					StartHold(command.TrackIndex, command.TapTime, result.TimeLag);
					return;
				}
				
				// 長押し終端点
				if (command.IsLongTail)
				{
					StopHold(command.TrackIndex);
					return;
				}
			}
		}
		
		/// <summary>
		/// ユーザーのアクションのイベントハンドラ
		/// </summary>
		public void CaptureEventHandler(NoteCaptureEventData evt)
		{
			if (evt.Type == LiveUserActionType.Release)
			{
				StopHold(evt.TrackIndex);
			}
		}

		/// <summary>
		/// 長押し開始処理
		/// </summary>
		private void StartHold(int trackIndex, int tapTime, int timeLag)
		{
			// The track must not already be held, since Dictionary.Add throws on a duplicate key.
			holdingTrackIndexTimeMap.Add(trackIndex, tapTime);
			// デフォルトでtimeLag分の時間を保持させる
			stackTimeMap.Add(trackIndex, timeLag);
		}

		/// <summary>
		/// 長押し終了処理
		/// </summary>
		/// <param name="trackIndex"></param>
		private void StopHold(int trackIndex)
		{
			// 辞書から削除
			if (holdingTrackIndexTimeMap.ContainsKey(trackIndex))
			{
				holdingTrackIndexTimeMap.Remove(trackIndex);
				stackTimeMap.Remove(trackIndex);
			}
		}
	}
}
