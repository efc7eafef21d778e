/*
 * Wraps the CRI Atom audio library behind a Unity singleton. It loads cue sheets, starts sounds
 * through one player per sound category, and tracks each playback it starts by ID. Play loads the
 * sheet if needed, starts the cue on that category's player, registers the playback with
 * PlaybackManager and, for music categories, hands the ID to BeatSync. Each frame, Update first
 * lets PlaybackManager drop finished playbacks, fire their end callbacks and queue or unload idle
 * streaming sheets. It then lets BeatSync read the audio-synced play time and fire beat callbacks.
 * OnAwake must run before any other member, because it builds the players, volumes, sheet set and
 * BeatSync that the rest of the code reads.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Constant = Penguin.DM.Dbapi.Constant;

namespace Penguin
{
    public class Sound : SingletonMonoBehaviour<Sound>
    {
        /// <summary>
        /// 音響ビートを司るクラス
        /// </summary>
        private class BeatSync : IBeatSync
        {
            /// <summary>
            /// ビートイベント
            /// </summary>
            private class BeatEvent
            {
                /// <summary>
                /// コールバック
                /// </summary>
                private Action<Beat> callback;

                /// <summary>
                /// イベントの発火時間
                /// </summary>
                public int BeforeTime { get; private set; }

                /// <summary>
                /// BeatEvent のコンストラクタ
                /// </summary>
                /// <param name="callback">コールバック</param>
                /// <param name="beforeTime">イベントの発火時間</param>
                public BeatEvent(Action<Beat> callback, int beforeTime)
                {
                    // The callback is stored without a null check, because both BeatSync add
                    // methods reject null before they construct an event, so Execute can invoke it
                    // directly.
                    this.callback = callback;
                    this.BeforeTime = beforeTime;
                }

                /// <summary>
                /// イベントの実行
                /// </summary>
                /// <param name="beat">ビートの情報</param>
                public void Execute(Beat beat)
                {
                    // Runs synchronously inside BeatSync.Update, so an exception thrown by a
                    // callback leaves Update and ends the rest of that frame's beat processing.
                    callback.Invoke(beat);
                }
            }

            /// <summary>
            /// 毎ビートごとに発火するコールバックのリスト
            /// </summary>
            private List<BeatEvent> perBeatCallbacks;

            /// <summary>
            /// 一回だけ発火するコールバックのリスト
            /// </summary>
            private List<BeatEvent> onceCallbacks;

            /// <summary>
            /// 同期した楽曲の再生 ID
            /// </summary>
            private uint playbackId;

            /// <summary>
            /// 同期した楽曲の情報
            /// </summary>
            private SoundCueInfo syncedCueInfo;

            /// <summary>
            /// 楽曲のビート時間配列
            /// </summary>
            private int[] beatArray;

            /// <summary>
            /// ビート計算が有効か
            /// </summary>
            private bool isRunning;

            /// <summary>
            /// 現在の再生時間
            /// </summary>
            private int playTime;

            /// <summary>
            /// 前回の再生時間
            /// </summary>
            private int prePlayTime;

            /// <summary>
            /// 延期されたセットアップが終了しているか
            /// </summary>
            private bool deferSetupFinished;

            /// <summary>
            /// ループ終端から始端の時間
            /// </summary>
            private int loopLength;

            /// <summary>
            /// 楽曲終了までの長さ
            /// </summary>
            private int musicLength;

            /// <summary>
            /// ビート処理が有効か
            /// </summary>
            private bool enable;

            /// <summary>
            /// BeatSync のコンストラクタ
            /// </summary>
            public BeatSync()
            {
                // Both lists start empty and are emptied only by ClearAllCallbacks. Stopping or
                // restarting music keeps them, so a per-beat callback goes on firing for each new
                // song set up through SetupMusicInfo.
                perBeatCallbacks = new List<BeatEvent>();
                onceCallbacks = new List<BeatEvent>();

                // enable is the outside switch set by SetEnable. It is separate from isRunning,
                // which tracks whether a song is being followed, and Update needs both to be true.
                enable = true;
            }

            /// <summary>
            /// 毎ビートごとにコールバックを発火させるイベントを登録する
            /// </summary>
            /// <param name="callback">コールバック</param>
            /// <param name="beforeTime">発火時間</param>
            public void AddOnBeat(Action<Beat> callback, int beforeTime = 0)
            {
                // ビート情報が無効の場合は何もしない
                if (enable == false)
                {
                    // While disabled, registrations are dropped rather than deferred, so callers
                    // must register again after SetEnable(true).
                    return;
                }

                if (callback == null)
                {
                    return;
                }

                // BeforeTime moves the firing point earlier than the beat. With beats at 500 and
                // 1000 and beforeTime 100, the event fires as play time crosses 400 and 900; a
                // negative value fires after the beat instead.
                BeatEvent beatEvent = new BeatEvent(callback, beforeTime);
                perBeatCallbacks.Add(beatEvent);
            }

            /// <summary>
            /// 一回だけコールバックを発火させるイベントを登録する
            /// </summary>
            /// <param name="callback">コールバック</param>
            /// <param name="beforeTime">発火時間</param>
            public void AddOnBeatOnce(Action<Beat> callback, int beforeTime = 0)
            {
                // ビート情報が無効の場合は何もしない
                if (enable == false)
                {
                    return;
                }

                if (callback == null)
                {
                    return;
                }

                BeatEvent beatEvent = new BeatEvent(callback, beforeTime);
                // A once event stays in the list until the first frame in which it fires. Setting
                // up a new song does not remove it.
                onceCallbacks.Add(beatEvent);
            }

            /// <summary>
            /// 音楽の各種情報をセットする
            /// </summary>
            /// <param name="cueInfo">楽曲情報</param>
            /// <param name="playbackId">一意の再生 ID</param>
            public void SetupMusicInfo(Penguin.DM.SoundCueInfo cueInfo, uint playbackId)
            {
                // ビート情報が無効の場合は何もしない
                if (enable == false)
                {
                    return;
                }

                // This is the ID that PlaybackManager returned in Play. Update uses it to read
                // this playback's time, and IsSyncedWith(uint) compares against it.
                this.playbackId = playbackId;

                syncedCueInfo = cueInfo;
                // CheckAndRun compares these beat times directly with values from
                // GetTimeSyncedWithAudio, so both must share the same unit and origin.
                beatArray = SoundDM.GetBeatList(cueInfo);

                // Loop data is not yet readable at this point, so it is reset here and filled in
                // by SetupLoopTime from Update. Until then loopLength is 0 and CheckAndRun does no
                // loop wrapping.
                deferSetupFinished = false;
                loopLength = 0;
                musicLength = 0;

                // Setting up a new song replaces the one being followed; only one song is tracked
                // at a time.
                isRunning = true;
            }

            /// <summary>
            /// 登録している全てのコールバックを削除する
            /// </summary>
            public void ClearAllCallbacks()
            {
                // Removes both kinds, including once callbacks that have not fired yet. The song
                // tracking state is left as it is.
                perBeatCallbacks.Clear();
                onceCallbacks.Clear();
            }

            /// <summary>
            /// ビート処理を終了する
            /// </summary>
            public void Stop()
            {
                // Callbacks and beatArray are kept, and only a later SetupMusicInfo resumes beat
                // firing. Clearing syncedCueInfo makes IsSyncedWith(cueInfo) return false before
                // it even reaches the isRunning check.
                isRunning = false;
                syncedCueInfo = null;
            }

            /// <summary>
            /// Called each frame from Sound.Update, after PlaybackManager.Update. Each event fires
            /// at most once per frame, for the latest of its firing points that fall in the window
            /// from the previous play time (inclusive) to the current one (exclusive).
            /// </summary>
            public void Update()
            {
                // ビート情報が無効の場合は何もしない
                if (enable == false)
                {
                    return;
                }

                // 計算が行われていない状態なら何もしない
                if (isRunning == false)
                {
                    return;
                }

                // SetupMusicInfoでの処理が再生開始の時点で行われないため
                // ここで処理を済ませる
                if(deferSetupFinished == false)
                {
                    // SetupLoopTime returns false while the format is unavailable, so this is
                    // retried every frame until it succeeds. Beats are still checked in the
                    // meantime, only without loop wrapping.
                    deferSetupFinished = SetupLoopTime();
                }

                // Shifting before reading makes the window span exactly the time this frame
                // advanced. If time went backwards, as after a seek, the window is empty and
                // nothing fires that frame.
                prePlayTime = playTime;
                // Returns 0 once the playback is no longer registered, so a finished song produces
                // a backwards or empty window and fires nothing.
                playTime = Sound.Instance.GetTimeSyncedWithAudio(playbackId);

                // Fired once events are collected here and removed after both loops, because
                // removing from onceCallbacks inside the indexed loop would shift later items and
                // skip one.
                List<BeatEvent> executedOnce = new List<BeatEvent>();

                // 一回きりの時
                for (int i = 0; i < onceCallbacks.Count; i++)
                {
                    // Count is read again on each pass, so a once callback added by another
                    // callback during this loop is checked in this same frame.
                    BeatEvent beatEvent = onceCallbacks[i];

                    bool executed = CheckAndRun(prePlayTime, playTime, beatEvent);

                    // 発火したなら、後で登録を解除する
                    if (executed == true)
                    {
                        executedOnce.Add(beatEvent);
                    }
                }

                // 毎ビートごと
                for (int i = 0; i < perBeatCallbacks.Count; i++)
                {
                    BeatEvent beatEvent = perBeatCallbacks[i];
                    // The result is ignored, because per-beat events stay registered.
                    CheckAndRun(prePlayTime, playTime, beatEvent);
                }

                for (int i = 0; i < executedOnce.Count; i++)
                {
                    BeatEvent beatEvent = executedOnce[i];
                    // BeatEvent does not override Equals, so Remove drops exactly the instance
                    // that fired, even if another event wraps the same callback.
                    onceCallbacks.Remove(beatEvent);
                }
            }

            /// <summary>
            /// Returns true only when a song is followed, the given cue is Music or LiveMusic, and
            /// it equals the followed cue info. Sound.Stop(cueInfo) uses this check to decide
            /// whether to end beat tracking.
            /// </summary>
            public bool IsSyncedWith(Penguin.DM.SoundCueInfo cueInfo)
            {
                // ビート情報が無効の場合は何もしない
                if (enable == false)
                {
                    return false;
                }

                if (syncedCueInfo == null)
                {
                    return false;
                }

                if(cueInfo.Category != SoundCategory.Music &&
                   cueInfo.Category != SoundCategory.LiveMusic)
                {
                    return false;
                }

                return isRunning && syncedCueInfo.Equals(cueInfo);
            }

            /// <summary>
            /// Compares against the ID stored by SetupMusicInfo; Sound.Stop(uint) uses this check.
            /// </summary>
            public bool IsSyncedWith(uint playbackId)
            {
                // ビート情報が無効の場合は何もしない
                if (enable == false)
                {
                    return false;
                }

                return isRunning && this.playbackId == playbackId;
            }

            /// <summary>
            /// ビート処理の計算の実行と無効化を切り替える
            /// </summary>
            /// <param name="enable">有効か</param>
            public void SetEnable(bool enable)
            {
                // Does not clear callbacks or stop tracking, so after re-enabling, Update resumes
                // from the state it had. Songs started while disabled were never set up, because
                // SetupMusicInfo returned early.
                this.enable = enable;
            }

            /// <summary>
            /// ビート発火時間内にビートがあるかどうかを調べ、あるならイベントを実行する
            /// </summary>
            /// <param name="preTime">前回のフレームの再生時間</param>
            /// <param name="curTime">現在の再生時間</param>
            /// <param name="beatEvent">実行するビートイベント</param>
            /// <returns>実行されたか</returns>
            private bool CheckAndRun(int preTime, int curTime, BeatEvent beatEvent)
            {
                // ビートの調査範囲
                int startIndex = 0;
                // Every beat is scanned on each call, so the cost grows with the beat count times
                // the number of registered events.
                int endIndex = beatArray.Length - 1;

                // 変化を調べるときは現在と前回も同じループ内に持っていく必要がある
                int localPre = preTime;
                int localCur = curTime; 
                // loopLength stays 0 until SetupLoopTime succeeds, so no wrapping happens before
                // then.
                if (loopLength > 0)
                {
                    // Play time keeps growing across loops, so both ends of the window are pulled
                    // back by whole loops until the current time falls inside the song. With
                    // musicLength 60000 and loopLength 30000, times 60950 and 61000 become 30950
                    // and 31000, so beats in the looped section fire again.
                    while (localCur > musicLength)
                    {
                        localCur -= loopLength;
                        localPre -= loopLength;
                    }
                }

                // 実行するビートイベント
                int executeIndex = -1;
                // Later matches overwrite earlier ones, so when a window covers several firing
                // points, only the highest index fires. With beats at 400 and 500, BeforeTime 0
                // and a window from 390 to 520, index 1 fires and index 0 is skipped.
                for (int i = startIndex; i <= endIndex; i++)
                {
                    // ビートの位置
                    int beatTime = beatArray[i];

                    // ビートイベントの開始位置を設定
                    int beatEventStart = beatTime - beatEvent.BeforeTime;

                    // ビートイベントの発生区間に入っているか調べる
                    if (localPre <= beatEventStart && beatEventStart < localCur)
                    {
                        executeIndex = i;
                    }
                }

                // 実行すべきビートイベントがあればコールバックを登録
                if (executeIndex >= 0)
                {
                    // ビートの時間と長さを取得
                    int executeBeatTime = beatArray[executeIndex] - beatEvent.BeforeTime;
                    // Time reports the firing point, which is the beat minus BeforeTime, not the
                    // beat itself. Worked example: with beats [0, 500, 1000], BeforeTime 100 and a
                    // window from 380 to 420, firing point 400 matches index 1, giving Beat(1,
                    // 400, 500), where 500 is the gap to the next beat.
                    int executeBeatLength;
                    if (executeIndex < beatArray.Length - 1)
                    {
                        executeBeatLength = (int)(beatArray[executeIndex + 1] - beatArray[executeIndex]);
                    }
                    else
                    {
                        // ないのでとりあえず 0
                        executeBeatLength = 0;
                    }

                    Beat executeBeat = new Beat(executeIndex, executeBeatTime, executeBeatLength);
                    beatEvent.Execute(executeBeat);

                    // Returning true, only after the callback has run, is what marks a once event
                    // for removal in Update.
                    return true;
                }
                else
                {
                    return false;
                }

            }

            /// <summary>
            /// ループの情報を取得する
            /// </summary>
            private bool SetupLoopTime()
            {
                // A fresh FormatInfo has samplingRate 0, so a missing playback and a failed read
                // both take the retry path below.
                CriAtomEx.FormatInfo formatInfo = new CriAtomEx.FormatInfo();
                var playOpt = Sound.Instance.playbackManager.GetPlayback(playbackId);
                if (playOpt.HasValue)
                {
                    playOpt.Value.GetFormatInfo(out formatInfo);
                }

                // 失敗した場合は次のフレームに延期
                if (formatInfo.samplingRate == 0)
                {
                    return false;
                }

                float samplingRate = formatInfo.samplingRate;
                // Converts samples to milliseconds. At 48000 Hz one sample is about 0.0208 ms, so
                // 1440000 loop samples give 30000 and 2880000 total samples give 60000.
                float unit = 1000.0f / samplingRate;
                //            <===== numSamples =====>
                // Source wave:|-----------------------| 
                //                   <=== loopLength ===>
                //            Valid loop points |-----|[wave from loopStart]
                //            (Loop back from loopEnd to loopStart)
                // http://specification.criware.jp/cri-atom-specification/ja/function.html#get-playback-track-info
                float loopTime = unit * formatInfo.loopLength;
                // Truncated to whole units. The local variables shadow the fields and are then
                // written back to them.
                int loopLength = (int)loopTime;
                this.loopLength = loopLength;

                // musicLength is the length of the whole wave, and CheckAndRun pulls back any time
                // beyond it by loopLength.
                float musicTime = unit * formatInfo.numSamples;
                int musicLength = (int)musicTime;
                this.musicLength = musicLength;

                // Returning true ends the retries even for a sound without a loop. In that case
                // loopLength stays 0 and wrapping stays off.
                return true;
            }
        }

        /// <summary>
        /// 再生を管理するクラス
        /// </summary>
        private class PlaybackManager
        {
            /// <summary>
            /// 管理している再生情報
            /// </summary>
            private class ManagedPlayback
            {
                /// <summary>
                /// キューシート情報
                /// </summary>
                public SoundCueInfo CueInfo { get; private set; }

                /// <summary>
                /// 元の再生
                /// </summary>
                public CriAtomExPlayback Original { get; private set; }

                /// <summary>
                /// 再生終了時のコールバック
                /// </summary>
                public Action<SoundCueInfo> EndCallback { get; private set; }

                /// <summary>
                /// ManagedPlayback のコンストラクタ
                /// </summary>
                /// <param name="cueInfo">キューシート情報</param>
                /// <param name="pb">再生</param>
                /// <param name="endCallback">再生終了時のコールバック</param>
                public ManagedPlayback(SoundCueInfo cueInfo, CriAtomExPlayback pb, Action<SoundCueInfo> endCallback)
                {
                    // Holds what RemovePlaybacks needs once the playback ends: the cue info for
                    // category and sheet bookkeeping, and the callback to notify.
                    CueInfo = cueInfo;
                    Original = pb;
                    EndCallback = endCallback;
                }
            }

            /// <summary>
            /// ストリーミング用のCueSheetを予約時に解放し始める保持数
            /// </summary>
            private const int ReserveUnloadThreshold = 15;

            /// <summary>
            /// アンロード待ちとして残しておくCueSheetの最大数
            /// </summary>
            private const int UnloadQueueMaxCount = 8;

            /// <summary>
            /// 再生 ID ごとの再生情報
            /// </summary>
            private Dictionary<uint, ManagedPlayback> playbacks = new Dictionary<uint, ManagedPlayback>();

            /// <summary>
            /// ストリーミング用のCueSheetごとの再生数
            /// </summary>
            private Dictionary<string, int> bgmCueSheetPlayingCount = new Dictionary<string, int>();

            /// <summary>
            /// アンロード待ちのCueSheet
            /// </summary>
            private List<string> unloadQueue = new List<string>();

            /// <summary>
            /// ストリーミング用のCueSheetの自動アンロードを有効にするか
            /// </summary>
            public bool BgmCueSheetAutoUnloadEnabled { get; set; }

            /// <summary>
            /// PlaybackManager のコンストラクタ
            /// </summary>
            public PlaybackManager()
            {
                // Auto unload starts on, and Sound.BgmCueSheetAutoUnloadEnabled forwards to this
                // flag. When it is off, idle sheets still enter the unload queue but leave it only
                // through UnloadUnusedStreamingCue or by being played again.
                BgmCueSheetAutoUnloadEnabled = true;
            }

            /// <summary>
            /// 再生を登録する
            /// </summary>
            /// <param name="cueInfo">キューシート情報</param>
            /// <param name="playback">再生</param>
            /// <returns>一意の再生 ID</returns>
            public uint AddPlayback(SoundCueInfo cueInfo, CriAtomExPlayback playback)
            {
                // This overload registers without changing the streaming sheet counts, unlike the
                // three-argument overload that Sound.Play uses.
                return AddPlaybackInternal(cueInfo, playback, null);
            }

            /// <summary>
            /// 再生を登録する
            /// </summary>
            /// <param name="cueInfo">キューシート情報</param>
            /// <param name="playback">再生</param>
            /// <param name="endCallback">再生終了時のコールバック</param>
            /// <returns>一意の再生 ID</returns>
            public uint AddPlayback(SoundCueInfo cueInfo, CriAtomExPlayback playback, Action<SoundCueInfo> endCallback)
            {
                // Streaming sheets are counted per playback, so a sheet is not queued for
                // unloading while any counted playback of it is registered.
                if (IsStreaming(cueInfo.Category))
                {
                    GainCueSheetPlayingCount(cueInfo, 1);
                }

                return AddPlaybackInternal(cueInfo, playback, endCallback);
            }

            /// <summary>
            /// 登録されている全てのキューシート情報を取得する
            /// </summary>
            /// <returns>キューシート情報の配列</returns>
            public SoundCueInfo[] FindAllCueInfo()
            {
                // Returns one entry per registered playback, so a cue playing twice appears twice;
                // FindCurrentMusic searches this array.
                return playbacks.Values.Select(p => p.CueInfo).ToArray();
            }

            /// <summary>
            /// キューシート情報を使用した再生を探す
            /// </summary>
            /// <param name="cueInfo">キューシート情報</param>
            /// <returns>再生のリスト</returns>
            public List<CriAtomExPlayback> FindPlaybacks(SoundCueInfo cueInfo)
            {
                List<CriAtomExPlayback> result = new List<CriAtomExPlayback>();
                foreach (var pair in playbacks)
                {
                    // Matches by SoundCueInfo.Equals, so this returns every registered playback of
                    // the cue, including ones already stopped but not yet dropped by Update.
                    if (pair.Value.CueInfo.Equals(cueInfo))
                    {
                        result.Add(pair.Value.Original);
                    }
                }

                return result;
            }

            /// <summary>
            /// 再生 ID に対する再生を取得する
            /// </summary>
            /// <param name="id">再生 ID</param>
            /// <returns>再生、無ければ null</returns>
            public CriAtomExPlayback? GetPlayback(uint id)
            {
                // Unknown IDs give null, so callers use ?. or HasValue. This includes
                // uint.MaxValue from Play(null), unless a registered playback has that ID.
                if (playbacks.ContainsKey(id))
                {
                    return playbacks[id].Original;
                }

                return null;
            }

            /// <summary>
            /// 指定したカテゴリの再生を登録解除し、終了コールバックを呼ぶ
            /// </summary>
            /// <param name="category">音声カテゴリ</param>
            public void InvokeCategoryEndCallback(SoundCategory category)
            {
                // Keys are gathered first because RemovePlaybacks deletes from playbacks, which
                // cannot change while it is being enumerated. Entries are removed whatever their
                // playback status, so their end callbacks fire right away.
                List<uint> removed = new List<uint>();
                foreach (var pair in playbacks)
                {
                    if (pair.Value.CueInfo.Category == category)
                    {
                        removed.Add(pair.Key);
                    }
                }

                if (removed.Count > 0)
                {
                    RemovePlaybacks(removed);
                }

                // Runs even when nothing was removed, to trim a queue that may have grown past the
                // limit.
                CheckUnloadCueSheet();
            }

            /// <summary>
            /// 終了した再生を登録解除する
            /// </summary>
            public void Update()
            {
                // Called every frame by Sound.Update. A playback counts as finished once the
                // library reports status Removed, and only then do its end callback and sheet
                // count update happen.
                List<uint> removed = new List<uint>();
                foreach (var pair in playbacks)
                {
                    if (pair.Value.Original.status == CriAtomExPlayback.Status.Removed)
                    {
                        removed.Add(pair.Key);
                    }
                }

                if (removed.Count > 0)
                {
                    RemovePlaybacks(removed);
                }

                CheckUnloadCueSheet();
            }

            /// <summary>
            /// ストリーミング用のCueSheetのロード前に、保持数が多ければ古いものをアンロードする
            /// </summary>
            /// <param name="cueInfo">キューシート情報</param>
            public void ReserveStreamingCue(SoundCueInfo cueInfo)
            {
                if (BgmCueSheetAutoUnloadEnabled)
                {
                    // Applies only when loading a streaming sheet that no counted playback uses.
                    // If the counted sheets plus the queued ones exceed 15, the oldest queued
                    // sheet is unloaded. For example, 10 in use and 6 queued make 16, so one sheet
                    // is unloaded, leaving 15 before the new sheet loads.
                    string sheetName = SoundDM.GetSheetName(cueInfo);
                    if (IsStreaming(cueInfo.Category) &&
                        bgmCueSheetPlayingCount.ContainsKey(sheetName) == false &&
                        unloadQueue.Count > 0 &&
                        bgmCueSheetPlayingCount.Count + unloadQueue.Count > ReserveUnloadThreshold)
                    {
                        // At most one sheet is unloaded per call.
                        Sound.Instance.Unload(unloadQueue[0]);
                        unloadQueue.RemoveAt(0);
                    }
                }
            }

            /// <summary>
            /// アンロード待ちのCueSheetを全てアンロードする
            /// </summary>
            public void UnloadUnusedStreamingCue()
            {
                // Ignores BgmCueSheetAutoUnloadEnabled and empties the whole queue. Sheets counted
                // as in use are never in the queue, because GainCueSheetPlayingCount removes them
                // from it.
                while (unloadQueue.Count > 0)
                {
                    Sound.Instance.Unload(unloadQueue[0]);
                    unloadQueue.RemoveAt(0);
                }
            }

            /// <summary>
            /// 再生を登録解除する
            /// </summary>
            /// <param name="removed">登録解除する再生 ID</param>
            private void RemovePlaybacks(List<uint> removed)
            {
                // Each end callback runs before its entry is removed, so a callback that looks up
                // its own cue still finds it. The loop walks the separate ID list, so callbacks
                // may start new playbacks without disturbing it.
                bool streamingRemoved = false;
                foreach (uint id in removed)
                {
                    ManagedPlayback playback = playbacks[id];
                    playback.EndCallback.NullSafeInvoke(playback.CueInfo);
                    playbacks.Remove(id);

                    if (IsStreaming(playback.CueInfo.Category))
                    {
                        GainCueSheetPlayingCount(playback.CueInfo, -1);
                        streamingRemoved = true;
                    }
                }

                if (streamingRemoved)
                {
                    // Zero counts are swept once after the whole batch rather than once per entry.
                    CheckCueSheetPlayingCount();
                }
            }

            /// <summary>
            /// CueSheetの再生数を増減する
            /// </summary>
            /// <param name="cueInfo">キューシート情報</param>
            /// <param name="n">増減数</param>
            private void GainCueSheetPlayingCount(SoundCueInfo cueInfo, int n)
            {
                // A missing sheet starts at 0, so a first +1 gives 1. Any change also takes the
                // sheet out of the unload queue, which revives a queued sheet when it is played
                // again.
                string sheetName = SoundDM.GetSheetName(cueInfo);
                if (bgmCueSheetPlayingCount.ContainsKey(sheetName) == false)
                {
                    bgmCueSheetPlayingCount[sheetName] = 0;
                }

                bgmCueSheetPlayingCount[sheetName] = bgmCueSheetPlayingCount[sheetName] + n;
                unloadQueue.Remove(sheetName);
            }

            /// <summary>
            /// 再生数がゼロになったCueSheetをアンロード待ちにする
            /// </summary>
            private void CheckCueSheetPlayingCount()
            {
                // Names are copied out first because removing keys while enumerating Keys would
                // throw. A sheet whose count reaches 0 moves from the count table to the end of
                // the queue, which keeps the queue ordered oldest first.
                List<string> unused = new List<string>();
                foreach (string sheetName in bgmCueSheetPlayingCount.Keys)
                {
                    if (bgmCueSheetPlayingCount[sheetName] == 0)
                    {
                        unused.Add(sheetName);
                    }
                }

                for (int i = 0; i < unused.Count; i++)
                {
                    string sheetName = unused[i];
                    bgmCueSheetPlayingCount.Remove(sheetName);
                    unloadQueue.Add(sheetName);
                }
            }

            /// <summary>
            /// アンロード待ちが多ければ古いものからアンロードする
            /// </summary>
            private void CheckUnloadCueSheet()
            {
                if (BgmCueSheetAutoUnloadEnabled)
                {
                    // Unloads from the front until at most 8 remain, so a queue of 10 loses its
                    // two oldest sheets.
                    while (unloadQueue.Count > UnloadQueueMaxCount)
                    {
                        // Sound.Unload also drops the name from the loaded set, so a later Play
                        // reloads the sheet through SetCue.
                        Sound.Instance.Unload(unloadQueue[0]);
                        unloadQueue.RemoveAt(0);
                    }
                }
            }

            /// <summary>
            /// 再生を登録する
            /// </summary>
            private uint AddPlaybackInternal(SoundCueInfo cueInfo, CriAtomExPlayback playback, Action<SoundCueInfo> endCallback)
            {
                // The library's playback ID is the key. A repeat registration logs an error, keeps
                // the first entry and its end callback, and returns the same ID.
                if (playbacks.ContainsKey(playback.id))
                {
                    PeLogger.Error("Playback {0} is already registered.", playback.id);
                    return playback.id;
                }

                playbacks[playback.id] = new ManagedPlayback(cueInfo, playback, endCallback);
                return playback.id;
            }

            /// <summary>
            /// ストリーミング再生のカテゴリか
            /// </summary>
            private bool IsStreaming(SoundCategory category)
            {
                // These four categories use per-sheet counting and the unload queue. Se, LiveSe
                // and LiveTapSe sheets stay loaded until they are unloaded explicitly or by
                // UnloadAll.
                return category == SoundCategory.Music ||
                       category == SoundCategory.LiveMusic ||
                       category == SoundCategory.Vox ||
                       category == SoundCategory.LiveVox;
            }
        }

        /// <summary>
        /// 音響ビートを司るインターフェイス
        /// </summary>
        public interface IBeatSync
        {
            /// <summary>
            /// 毎ビートごとにコールバックを発火させるイベントを登録する
            /// </summary>
            /// <param name="callback">コールバック</param>
            /// <param name="beforeTime">発火時間</param>
            void AddOnBeat(Action<Beat> callback, int beforeTime = 0);

            /// <summary>
            /// 一回だけコールバックを発火させるイベントを登録する
            /// </summary>
            /// <param name="callback">コールバック</param>
            /// <param name="beforeTime">発火時間</param>
            void AddOnBeatOnce(Action<Beat> callback, int beforeTime = 0);

            /// <summary>
            /// 登録している全てのコールバックを削除する
            /// </summary>
            void ClearAllCallbacks();

            /// <summary>
            /// ビート処理の計算の実行と無効化を切り替える
            /// </summary>
            /// <param name="enable">有効か</param>
            void SetEnable(bool enable);
        }

        /// <summary>
        /// ビート情報
        /// </summary>
        public class Beat
        {
            /// <summary>
            /// ビートのインデックス
            /// </summary>
            public int Index { get; private set; }

            /// <summary>
            /// ビートの位置
            /// </summary>
            public int Time { get; private set; }

            /// <summary>
            /// ビートの長さ
            /// </summary>
            public int Length { get; private set; }

            /// <summary>
            /// Beat のコンストラクタ
            /// </summary>
            /// <param name="index">ビートのインデックス</param>
            /// <param name="time">ビートの位置</param>
            /// <param name="length">ビートの長さ</param>
            public Beat(int index, int time, int length)
            {
                // BeatSync.CheckAndRun is the only place that builds a Beat. Its values are fixed
                // after construction, so a callback may keep the object it receives.
                this.Index = index;
                this.Time = time;
                this.Length = length;
            }
        }

        /// <summary>
        /// 初期化された回数
        /// 
        /// 2回目以降の初期化は何もしない
        /// </summary>
        private static int initializeCount = 0;

        /// <summary>
        /// CRIWareのAtomクラスのマネージャオブジェクト
        /// </summary>
        private GameObject criAtomManager;

        /// <summary>
        /// CRIWareのライブラリのイニシャライザ
        /// </summary>
        private GameObject initializer;

        /// <summary>
        /// CRI用のエラーハンドラ
        /// </summary>
        private GameObject errorHandler;

        /// <summary>
        /// 再生を管理するオブジェクト
        /// </summary>
        private PlaybackManager playbackManager = new PlaybackManager();

        /// <summary>
        /// ロード済みのcuesheetのリスト
        /// </summary>
        private HashSet<string> sheetNames;

        /// <summary>
        /// プレイヤーのリスト
        /// </summary>
        private Dictionary<SoundCategory, ISoundPlayer> players;

        /// <summary>
        /// ボリュームのリスト
        /// </summary>
        private Dictionary<SoundCategory, float> volumes;

        /// <summary>
        /// ビート情報
        /// </summary>
        private BeatSync beatSync;

        /// <summary>
        /// 最後に再生された BGM の情報
        /// </summary>
        private SoundCueInfo latestMusic;

        /// <summary>
        /// 初期化が完了したかどうか
        /// 
        /// レイテンシの計測が終了した時点で true
        /// </summary>
        public bool LatencyEstimationCompleted { get; private set; }

        /// <summary>
        /// 推定されたレイテンシ                  
        /// </summary>
        public int EstimatedLatency { get; private set; }

        /// <summary>
        /// ストリーミング用のCueSheetの自動アンロードを有効にするか
        /// </summary>
        public bool BgmCueSheetAutoUnloadEnabled
        {
            get
            {
                // Forwards to PlaybackManager so the flag lives in one place. Switching it on
                // takes effect at the next PlaybackManager.Update, which trims the queue every
                // frame.
                return playbackManager.BgmCueSheetAutoUnloadEnabled;
            }
            set
            {
                playbackManager.BgmCueSheetAutoUnloadEnabled = value;
            }
        }

        /// <summary>
        /// ビート情報の取得
        /// </summary>
        public IBeatSync BeatSyncInstance
        {
            // Exposes only the registration and enable methods; Play, Stop and Update drive the
            // tracking internally.
            get { return beatSync; }
        }

        /// <summary>
        /// アプリケーションが中断されたときに PauseSwitch を自動で呼んで再生を停止するか
        /// </summary>
        public bool IsAutoApplicationPauseEnabled { get; set; }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="cueInfo">コキューシート情報</param>
        public void Load(SoundCueInfo cueInfo)
        {
            // Null is ignored. HasLoaded checks the sheet name, so loading another cue from an
            // already loaded sheet does nothing.
            if (cueInfo == null)
            {
                return;
            }

            // 既にロード済みならなにもしない
            if (HasLoaded(cueInfo))
            {
                return;
            }

            // Must run before AddCueSheet, so that any sheet evicted to make room is gone before
            // the new one is added.
            playbackManager.ReserveStreamingCue(cueInfo);

            string sheetName = SoundDM.GetSheetName(cueInfo);

            var sheetInfo = PackageManager.GetSheetInfo(sheetName);
            // Later steps find the sheet by name through CriAtom.GetAcb, and HasLoaded checks
            // sheetNames, so the name added below is what marks the sheet as loaded.
            var cueSheet = CriAtom.AddCueSheet(sheetName, sheetInfo.AcbPath, sheetInfo.AwbPath);

            sheetNames.Add(sheetName);
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="cueInfoList">キューシート情報</param>
        public void Load(IList<SoundCueInfo> cueInfoList)
        {
            foreach (SoundCueInfo cueInfo in cueInfoList)
            {
                Load(cueInfo);
            }
        }

        /// <summary>
        /// アンロード
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        public void Unload(SoundCueInfo cueInfo)
        {
            if (cueInfo == null)
            {
                return;
            }

            // Unloads the whole sheet, so every other cue in that sheet becomes unloaded as well.
            if (HasLoaded(cueInfo))
            {
                string sheetName = SoundDM.GetSheetName(cueInfo);
                Unload(sheetName);
            }
        }

        /// <summary>
        /// アンロード
        /// </summary>
        /// <param name="cueInfoList">キューシート情報</param>
        public void Unload(IList<SoundCueInfo> cueInfoList)
        {
            foreach (SoundCueInfo cueInfo in cueInfoList)
            {
                Unload(cueInfo);
            }
        }

        /// <summary>
        /// ロード済みのCueSheetを全てアンロードする
        /// 
        /// ストリーム用のAWBに関してはCRIの制限で未再生時間アンロード警告が出てしまうので
        /// 再生が必要な暫定対応。
        /// 楽曲ロード直前に呼び出す。
        /// </summary>
        public void UnloadAll()
        {
            // Removes sheets directly rather than through Unload(string), because that method
            // would change sheetNames inside this foreach; the set is cleared once afterwards.
            foreach (var sheetName in sheetNames)
            {
                CriAtom.RemoveCueSheet(sheetName);
            }

            sheetNames.Clear();
        }

        /// <summary>
        /// 再生に使用していないStreaming再生のキューシートをアンロードする
        /// </summary>
        public void UnloadUnusedCueSheet()
        {
            // Empties the unload queue whatever the auto-unload setting is.
            playbackManager.UnloadUnusedStreamingCue();
        }

        /// <summary>
        /// キューシートがロード済みかどうか
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        /// <returns>ロード済みなら true</returns>
        public bool HasLoaded(SoundCueInfo cueInfo)
        {
            if (cueInfo == null)
            {
                return false;
            }

            string cueSheetName = SoundDM.GetSheetName(cueInfo);
            return sheetNames.Contains(cueSheetName);
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        /// <returns>一意の再生 ID</returns>
        public uint Play(SoundCueInfo cueInfo)
        {
            // Uses the two-argument form, so the playback is still counted for streaming sheets
            // even without an end callback.
            return Play(cueInfo, null);
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        /// <param name="endCallback">再生終了時のコールバック</param>
        /// <returns>一意の再生 ID</returns>
        public uint Play(SoundCueInfo cueInfo, Action<SoundCueInfo> endCallback)
        {
            // キューシート情報が空なら、なにもしていないものを返す
            // 
            // ダミーのIDを返す
            if (cueInfo == null)
            {
                // A null cue still runs the end callback at once, with null, and returns
                // uint.MaxValue instead of a real ID.
                endCallback.NullSafeInvoke(null);
                return uint.MaxValue;
            }

            // プレイヤーを取得
            ISoundPlayer player = GetPlayer(cueInfo.Category);

            // キューシートを設定
            SetCue(player, cueInfo);

            // 再生
            CriAtomExPlayback playback = player.Start(cueInfo.CueName);

            // 再生を登録
            uint id = playbackManager.AddPlayback(cueInfo, playback, endCallback);

            // 楽曲カテゴリならビート情報としても登録
            if (cueInfo.Category == SoundCategory.Music ||
               cueInfo.Category == SoundCategory.LiveMusic)
            {
                // latestMusic and beat tracking follow the newest Music or LiveMusic start, so an
                // earlier song that is still playing is no longer tracked by BeatSync.
                latestMusic = cueInfo;
                beatSync.SetupMusicInfo(cueInfo, id);
            }

            // 再生 ID を返す
            return id;
        }

        /// <summary>
        /// キューシート情報を使用した再生を停止する
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        public void Stop(SoundCueInfo cueInfo, bool ignoresReleaseTime = false)
        {
            // キューシート情報が空ならなにもしない
            if (cueInfo == null)
            {
                return;
            }

            // Each matching playback is stopped, but its entry stays until PlaybackManager.Update
            // sees it as Removed, which is when its end callback fires.
            var playbacks = playbackManager.FindPlaybacks(cueInfo);
            playbacks.ForEach(playback => playback.Stop(ignoresReleaseTime));

            // Beat tracking ends only when this cue is the song being followed.
            if (beatSync.IsSyncedWith(cueInfo))
            {
                beatSync.Stop();
            }
        }

        /// <summary>
        /// 指定したカテゴリの再生を停止する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        public void Stop(SoundCategory category, bool ignoreReleaseTime = false)
        {
            // Stops the whole category player, then unregisters its playbacks at once, so end
            // callbacks run now rather than on a later Update.
            ISoundPlayer player = GetPlayer(category);
            player.Stop(ignoreReleaseTime);

            // カテゴリの再生を登録解除し、終了コールバックを呼ぶ
            this.playbackManager.InvokeCategoryEndCallback(category);

            // 楽曲再生なら終了する
            if (category == SoundCategory.Music ||
                category == SoundCategory.LiveMusic)
            {
                // Ends beat tracking for either music category, even if the followed song belongs
                // to the other one.
                beatSync.Stop();
            }
        }

        /// <summary>
        /// キューシート情報を使用した再生を停止する
        /// </summary>
        /// <param name="playbackId">再生 ID</param>
        /// <param name="ignoreReleaseTime">フェードアウト時に、ReleaseTimeを無視するかどうか</param>
        public void Stop(uint playbackId, bool ignoreReleaseTime = false)
        {
            // An unknown ID is skipped through ?.; the entry itself is removed later by
            // PlaybackManager.Update.
            var playback = playbackManager.GetPlayback(playbackId);
            playback?.Stop(ignoreReleaseTime);


            // ここでビート情報も削除する
            if (beatSync.IsSyncedWith(playbackId))
            {
                beatSync.Stop();
            }
        }

        /// <summary>
        /// 全ての再生を停止する
        /// </summary>
        public void StopAll(bool ignoreReleaseTime = false)
        {
            // Stops every category player. No end callbacks run here; they follow through
            // PlaybackManager.Update once the playbacks report Removed.
            foreach (var pair in players)
            {
                pair.Value.Stop(ignoreReleaseTime);
            }

            beatSync.Stop();
        }

        /// <summary>
        /// すべてのプレイヤーに対して ResetParameters を呼び出す
        /// </summary>
        public void ResetAllParameters()
        {
            foreach (var pair in players)
            {
                pair.Value.ResetParameters();
            }
        }

        /// <summary>
        /// キューシート情報を使用した再生を一時停止する
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        public void Pause(SoundCueInfo cueInfo)
        {
            // キューシート情報が空ならなにもしない
            if (cueInfo == null)
            {
                return;
            }

            var playbacks = playbackManager.FindPlaybacks(cueInfo);
            playbacks.ForEach(playback => playback.Pause());
        }

        /// <summary>
        /// 指定したカテゴリの音声の再生を一時停止する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        public void Pause(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);

            // Unlike PauseAll, this skips the pause call when the category's player is not
            // playing.
            if (player.IsPlaying() == false)
            {
                return;
            }

            player.Pause();
        }

        /// <summary>
        /// 指定した再生の再生を一時停止する
        /// </summary>
        /// <param name="playbackId">再生 ID</param>
        public void Pause(uint playbackId)
        {
            var playback = playbackManager.GetPlayback(playbackId);
            playback?.Pause();
        }

        /// <summary>
        /// 全ての再生を一時停止する
        /// </summary>
        public void PauseAll()
        {
            foreach (var pair in players)
            {
                pair.Value.Pause();
            }
        }

        /// <summary>
        /// 一時停止中のキューシート情報を使用した再生を再開する
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        public void Resume(SoundCueInfo cueInfo)
        {
            // キューシート情報が空ならなにもしない
            if (cueInfo == null)
            {
                return;
            }

            var playbacks = playbackManager.FindPlaybacks(cueInfo);
            // Every Resume overload here uses PausedPlayback mode.
            playbacks.ForEach(playback => playback.Resume(CriAtomEx.ResumeMode.PausedPlayback));
        }

        /// <summary>
        /// 一時停止中のキューシート情報を使用した再生を再開する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        public void Resume(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            player.Resume(CriAtomEx.ResumeMode.PausedPlayback);
        }

        /// <summary>
        /// 一時停止中の再生を再開する
        /// </summary>
        /// <param name="playbackId">再生 ID</param>
        public void Resume(uint playbackId)
        {
            var playback = playbackManager.GetPlayback(playbackId);
            playback?.Resume(CriAtomEx.ResumeMode.PausedPlayback);
        }

        /// <summary>
        /// 一時停止状態の全ての再生を再開する
        /// </summary>
        public void ResumeAll()
        {
            foreach (var pair in players)
            {
                pair.Value.Resume(CriAtomEx.ResumeMode.PausedPlayback);
            }
        }

        /// <summary>
        /// 指定したカテゴリのAISACを設定する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="name">AISAC名</param>
        /// <param name="value">AISAC値</param>
        public void SetAisac(SoundCategory category, string name, float value)
        {
            // プレイヤーを取得
            ISoundPlayer player = GetPlayer(category);
            player.SetAisac(name, value);
        }

        /// <summary>
        /// 指定したカテゴリのAISACを設定する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="name">AISAC名</param>
        /// <param name="value">AISAC値</param>
        public void SetAisacForCategory(SoundCategory category, string name, float value)
        {
            // Maps each category to a category name from the sound project data. Only Music, Se
            // and Vox are mapped; any other category logs an error and changes nothing.
            switch (category)
            {
                case SoundCategory.Music:
                    CriAtomExCategory.SetAisac("BGM", name, value);
                    break;
                case SoundCategory.Se:
                    CriAtomExCategory.SetAisac("SE", name, value);
                    break;
                case SoundCategory.Vox:
                    CriAtomExCategory.SetAisac("VOX", name, value);
                    break;
                default:
                    PeLogger.Error("実装されてません");
                    break;
            }
        }

        /// <summary>
        /// キューIDに登録されているAISAC CONTROLのcontrolIdを取得する
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        /// <returns>userDataの一覧</returns>
        public string[] GetAisacControlIds(SoundCueInfo cueInfo)
        {
            // Null yields an empty array. Unlike GetLength, this does not load the sheet first.
            if (cueInfo == null)
            {
                return new string[] { };
            }

            string sheetName = SoundDM.GetSheetName(cueInfo);
            CriAtomExAcb acb = CriAtom.GetAcb(sheetName);
            return acb.GetUsableAisacControlList(cueInfo.CueName).Select(a => a.name).ToArray();
        }

        /// <summary>
        /// キューIDに対してネイティブレンダラをONにする
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        public void NativeRendererOn(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            player.SetSoundRendererType(CriAtomEx.SoundRendererType.Native);
        }

        /// <summary>
        /// キューIDに対してネイティブレンダラをOFFにする
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        public void NativeRendererOff(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            player.SetSoundRendererType(CriAtomEx.SoundRendererType.Asr);
        }

        /// <summary>
        /// フェーダーを適用する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        public void SetCrossFadeOn(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            player.AttachFader();
        }

        /// <summary>
        /// フェーダーを解除する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        public void SetCrossFadeOff(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            player.DetachFader();
        }

        /// <summary>
        /// フェードイン時間を設定する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="time">ミリ秒</param>
        public void SetFadeInTime(SoundCategory category, int time)
        {
            ISoundPlayer player = GetPlayer(category);
            player.SetFadeInTime(time);
        }

        /// <summary>
        /// フェードアウト時間を設定する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="time">ミリ秒</param>
        public void SetFadeOutTime(SoundCategory category, int time)
        {
            ISoundPlayer player = GetPlayer(category);
            player.SetFadeOutTime(time);
        }

        /// <summary>
        /// ループ再生のオン・オフ
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="loop">ループの有無</param>
        public void SetLoop(SoundCategory category, bool loop)
        {
            ISoundPlayer player = GetPlayer(category);
            player.SetLoop(loop);
        }

        /// <summary>
        /// 指定したカテゴリのボリュームを設定する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="volume">ボリューム値 0.0～1.0</param>
        public void SetVolume(SoundCategory category, float volume)
        {
            // The value is stored before it is applied, so GetVolume returns what was last set
            // even for callers that never touch the player.
            volumes[category] = volume;

            ISoundPlayer player = GetPlayer(category);
            player.SetVolume(volume);
            player.UpdateAll();
        }

        /// <summary>
        /// 指定したカテゴリのボリュームを設定する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="volume">ボリューム値 0～Constant.VolumeMaxRange</param>
        public void SetVolume(SoundCategory category, int volume)
        {
            // Scales an integer setting to the 0 to 1 range by dividing by
            // Constant.VolumeMaxRange. The float cast avoids integer division, which would turn
            // every value below the maximum into 0; with a range of N, the value N/2 becomes 0.5.
            SetVolume(category, (float)volume / Constant.VolumeMaxRange);
        }

        /// <summary>
        /// 指定したカテゴリのボリュームを取得する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <returns>ボリューム値 0.0～1.0</returns>
        public float GetVolume(SoundCategory category)
        {
            // Throws KeyNotFoundException for a category that ResetVolume never set.
            return volumes[category];
        }

        /// <summary>
        /// 指定したカテゴリのボリュームを取得する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <returns>ボリューム値 0.0～1.0</returns>
        public float GetDefaultVolume(SoundCategory category)
        {
            return SoundDM.GetVolume(category);
        }

        /// <summary>
        /// 全てのカテゴリのボリュームをクライアント設定のデフォルトに戻す
        /// </summary>
        public void ResetVolume()
        {
            // Goes through SetVolume, so each of the seven categories is both stored and applied
            // to its player, which means the players must exist first.
            SetVolume(SoundCategory.Music, SoundDM.GetVolume(SoundCategory.Music));
            SetVolume(SoundCategory.Se, SoundDM.GetVolume(SoundCategory.Se));
            SetVolume(SoundCategory.Vox, SoundDM.GetVolume(SoundCategory.Vox));
            SetVolume(SoundCategory.LiveMusic, SoundDM.GetVolume(SoundCategory.LiveMusic));
            SetVolume(SoundCategory.LiveSe, SoundDM.GetVolume(SoundCategory.LiveSe));
            SetVolume(SoundCategory.LiveTapSe, SoundDM.GetVolume(SoundCategory.LiveTapSe));
            SetVolume(SoundCategory.LiveVox, SoundDM.GetVolume(SoundCategory.LiveVox));
        }

        /// <summary>
        /// 現在のブロック番号を取得する
        /// 
        /// パフォーマンスに依存するため、毎フレーム呼び出さないことを前提とした実装になっています。
        /// 直前の戻り値が必要な場合は、戻り値をキャッシュしてください。
        /// </summary>
        /// <param name="playbackId">再生ID</param>
        /// <returns>現在のブロック番号</returns>
        public int GetCurrentBlock(uint playbackId)
        {
            // An unknown ID logs an error and returns -1.
            var playback = playbackManager.GetPlayback(playbackId);
            if (playback.HasValue)
            {
                return playback.Value.GetCurrentBlockIndex();
            }
            else
            {
                PeLogger.Error("Fail to get current block index for the playback {0}", playbackId);
                return -1;
            }
        }

        /// <summary>
        /// 次に再生対象にするブロック番号を設定する
        /// ブロックの設定値を変更するとプレイヤーの状態は Stopped に戻ります。
        /// </summary>
        /// <param name="playbackId">再生ID</param>
        /// <param name="blockIndex">次に再生対象にするブロック番号</param>
        public void SetNextBlock(uint playbackId, int blockIndex)
        {
            var playback = playbackManager.GetPlayback(playbackId);
            playback?.SetNextBlockIndex(blockIndex);
        }

        /// <summary>
        /// 再生時に優先的に再生するブロック番号を設定します。
        /// ブロックの設定値を変更するとプレイヤーの状態は Stopped に戻ります。
        /// </summary>
        /// <param name="blockIndex">再生開始時の再生対象にするブロック番号</param>
        public void SetFirstBlock(SoundCategory category, int blockIndex)
        {
            ISoundPlayer player = GetPlayer(category);

            player.SetFirstBlockIndex(blockIndex);
        }

        /// <summary>
        /// 指定したカテゴリで再生中かどうか
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <returns>再生中なら true</returns>
        public bool IsPlaying(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            return player.IsPlaying();
        }

        /// <summary>
        /// キューシート情報を使用した再生が再生中かどうか
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        /// <returns>再生中なら true</returns>
        public bool IsPlaying(SoundCueInfo cueInfo)
        {
            if (cueInfo == null)
            {
                return false;
            }

            var playbacks = playbackManager.FindPlaybacks(cueInfo);
            // True if any playback of the cue is playing; paused playbacks, or stopped ones that
            // are still registered, do not count.
            return playbacks.Any(playback => playback.status == CriAtomExPlayback.Status.Playing);
        }

        /// <summary>
        /// 再生が再生中かどうか
        /// </summary>
        /// <param name="playbackId">再生 ID</param>
        /// <returns>再生中なら true</returns>
        public bool IsPlaying(uint playbackId)
        {
            // ステータスが再生中でなければ戻る
            return GetPlaybackStatus(playbackId) == CriAtomExPlayback.Status.Playing;
        }

        /// <summary>
        /// 指定したカテゴリの再生が終了しているか
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <returns>再生が終了していたら true</returns>
        public bool IsPlayEnd(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            return player.IsPlayEnd();
        }

        /// <summary>
        /// 指定したカテゴリで一時停止中かどうか
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <returns>一時停止中なら true</returns>
        public bool IsPaused(SoundCategory category)
        {
            ISoundPlayer player = GetPlayer(category);
            return player.IsPaused();
        }

        /// <summary>
        /// キューシート情報を使用した再生が一時停止中かどうか
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        /// <returns>一時停止中なら true</returns>
        public bool IsPaused(SoundCueInfo cueInfo)
        {
            if (cueInfo == null)
            {
                return false;
            }

            var playbacks = playbackManager.FindPlaybacks(cueInfo);
            return playbacks.Any(playback => playback.IsPaused());
        }

        /// <summary>
        /// 再生が一時停止中かどうか
        /// </summary>
        /// <param name="playbackId">再生 ID</param>
        /// <returns>一時停止中なら true</returns>
        public bool IsPaused(uint playbackId)
        {
            var playback = playbackManager.GetPlayback(playbackId);
            return playback.HasValue && playback.Value.IsPaused();
        }

        /// <summary>
        /// 指定したカテゴリの開始時間を設定する
        /// </summary>
        /// <param name="category">音声カテゴリ</param>
        /// <param name="time">設定開始時間</param>
        public void SetStartTime(SoundCategory category, int time)
        {
            ISoundPlayer player = GetPlayer(category);
            player.SetStartTime(time);
        }

        /// <summary>
        /// 現在再生中のBGMを探す
        /// </summary>
        /// <returns>
        /// BGM情の情報
        /// 現在再生し終えているならnullを返す
        /// </returns>
        public SoundCueInfo FindCurrentMusic()
        {
            if (latestMusic == null)
            {
                return null;
            }

            // latestMusic is returned only while a playback with equal cue info is still
            // registered. After Update or Stop(category) removes it, this returns null.
            var playbackInfoArray = playbackManager.FindAllCueInfo();
            foreach (var playbackInfo in playbackInfoArray)
            {
                if (playbackInfo.Equals(latestMusic))
                {
                    return latestMusic;
                }
            }

            return null;
        }

        /// <summary>
        /// 再生時間を取得
        /// </summary>
        /// <param name="playbackId">一意の再生 ID</param>
        /// <returns>再生時間から BARRY-729による余分の再生時間を減じたもの</returns>
        public int GetTime(uint playbackId)
        {
            var playback = playbackManager.GetPlayback(playbackId);
            if (playback.HasValue)
            {
                // The library time is reduced by SoundDM.TimeCorrection and clamped at 0. If the
                // correction were 50, a raw time of 30 would return 0 and a raw time of 1050 would
                // return 1000.
                int criTime = (int)playback.Value.GetTime();
                int time = criTime - SoundDM.TimeCorrection;
                return Math.Max(time, 0);
            }
            // 再生が無かったときは 0 を返しておく
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 再生時間を取得
        /// </summary>
        /// <param name="playbackId">一意の再生 ID</param>
        /// <returns>再生時間から BARRY-729による余分の再生時間を減じたもの</returns>
        public int GetTimeSyncedWithAudio(uint playbackId)
        {
            var playback = playbackManager.GetPlayback(playbackId);
            if (playback.HasValue)
            {
                // Applies the same correction as GetTime, but to the audio-synced clock that
                // BeatSync reads each frame, so beat times in the data are measured against this
                // corrected value.
                int criTime = (int)playback.Value.GetTimeSyncedWithAudio();
                int time = criTime - SoundDM.TimeCorrection;
                return Math.Max(time, 0);
            }
            // 再生が無かったときは 0 を返しておく
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// キューシート情報の再生時間を取得
        /// </summary>
        /// <param name="cueInfo">キューシート情報</param>
        /// <returns>
        /// 再生時間
        /// 必要であればロードされ、失敗したりすると -1 が返る
        /// </returns>
        public int GetLength(SoundCueInfo cueInfo)
        {
            if (cueInfo == null)
            {
                return -1;
            }

            // 必要であればロードする
            if (HasLoaded(cueInfo) == false)
            {
                // Loads the sheet as a side effect. The sheet stays loaded afterwards, and loading
                // it may evict a queued streaming sheet through ReserveStreamingCue.
                Load(cueInfo);
            }

            // 再生時間を取得
            CriAtomEx.CueInfo info = new CriAtomEx.CueInfo();
            string sheetName = SoundDM.GetSheetName(cueInfo);
            CriAtomExAcb acb;
            acb = CriAtom.GetAcb(sheetName);
            if (acb == null)
            {
                return -1;
            }
            if (acb.GetCueInfo(cueInfo.CueName, out info))
            {
                // The library's length value is cast to int.
                return (int)info.length;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 初期化を開始する
        /// 
        /// 定常量の計測が終了したら LatencyEstimationCompleted プロパティがセットされる。
        /// このフラグが true になるまではサウンド読み込み系などが失敗する可能性がある。
        /// </summary>
        public void StartLatencyEstimation()
        {
            // The coroutine checks the estimator once per frame and finalizes it when it is done.
            CriAtomExLatencyEstimator.InitializeModule();
            StartCoroutine(UpdateEstimationStatus());
        }

        /// <summary>
        /// 生成されている中から指定したプレイヤーを返す
        /// </summary>
        /// <param name="category">プレイヤーのカテゴリ</param>
        /// <returns>指定したプレイヤー</returns>
        public ISoundPlayer GetPlayer(SoundCategory category)
        {
            // Throws KeyNotFoundException for a category without a player; only the seven
            // categories created in InitializePlayers exist.
            return players[category];
        }

        /// <summary>
        /// 実体化時
        /// </summary>
        protected override void OnAwake()
        {
            // The count is static, so only the first instance since the last OnFinish sets up the
            // library. Any other instance returns early and leaves its players, volumes, sheet set
            // and BeatSync unset.
            initializeCount++;

            if (initializeCount > 1)
            {
                return;
            }

            // CRIWareの初期化時UnityEngine.Debug.Logを呼んでいるので、
            // それらのログの先頭にタグをつけるために独自に初期化対象のプレハブを持ってそれを使う
            GameObject prefab = AssetLoader.Load<GameObject>(AssetPath.CriWareLibraryInitializerPath);
            initializer = Instantiate(prefab);
            initializer.name = "CriWareInitializer";
            DontDestroyOnLoad(initializer);

            // CRIWare初期化用のオブジェクト以下に名前をつける条件を満たすオブジェクトを登録する必要がある
            // ソースコードで調べる限りは名前がCriWareかそのサブオブジェクト
            criAtomManager = CriWare.managerObject;
            var atom = criAtomManager.AddComponent<CriAtom>();
            var atomServer = criAtomManager.AddComponent<CriAtomServer>();

            atom.dontDestroyOnLoad = true;

            DontDestroyOnLoad(criAtomManager);

            // errorCallback を上書きしてエラーでアプリを落すのを防ぐ
            // GameObject.CreatePrimitiveでオブジェクト作成するとDontDestroyOnLoad使っていてもシーン遷移時に削除されるのか
            // シーン遷移時の再初期化が失敗してエラーが出力されるのでリトライの意をこめて毎回作る
            errorHandler = new GameObject("CriWareErrorHandler");
            var penguinErrorCallback = errorHandler.AddComponent<PenguinCriWareErrorHandler>();
            penguinErrorCallback.dontDestroyOnLoad = true;
            DontDestroyOnLoad(errorHandler);

            // Dspを適用
            // SetDspBusSnapshotは再生時に自動で行われないので、この時点で適用する
            atom.dspBusSetting = Constant.SoundDspBusSettingName;
            CriAtom.AttachDspBusSetting(Constant.SoundDspBusSettingName);

            LatencyEstimationCompleted = false;

            // ロード済みCueSheetを保持したコレクションのセット
            sheetNames = new HashSet<string>();

            // ビートの初期化
            beatSync = new BeatSync();

            // サウンドエンジンの未知の再生遅延量
            EstimatedLatency = 0;

            // InitializePlayers must run before InitializeVolumes, because ResetVolume applies
            // each volume to its player.
            IsAutoApplicationPauseEnabled = true;

            // プレイヤー一覧の初期化
            InitializePlayers();

            // ボリューム一覧の初期化
            InitializeVolumes();

            // アプリケーションポーズ事前処理を登録
            CriAtomServer.instance.onApplicationPausePreProcess +=
                OnApplicationPausePreProcess;
        }

        /// <summary>
        /// 終了時
        /// </summary>
        protected override void OnFinish()
        {
            // UnloadAll runs before the players are disposed. initializeCount is reset at the end
            // so that a later instance can initialize again.
            UnloadAll();

            foreach (var player in players.Values)
            {
                player.Dispose();
            }
            players.Clear();

            // AttachDspBusSettingの解除
            CriAtom.DetachDspBusSetting();

            // アプリケーションポーズ事前処理を登録解除
            CriAtomServer.instance.onApplicationPausePreProcess -=
                OnApplicationPausePreProcess;

            // Each object is destroyed immediately rather than at the end of the frame, and its
            // field is cleared.
            if (criAtomManager != null)
            {
                DestroyImmediate(criAtomManager);
                criAtomManager = null;
            }

            if (initializer != null)
            {
                DestroyImmediate(initializer);
                initializer = null;
            }

            if (errorHandler != null)
            {
                DestroyImmediate(errorHandler);
                errorHandler = null;
            }

            initializeCount = 0;
        }

        /// <summary>
        /// サウンドサーバにアプリケーションの中断を通知する。
        /// </summary>
        /// <param name="appPause">一時停止するか</param>
        private void OnApplicationPausePreProcess(bool appPause)
        {
            // 自動一時停止が無効なら何もしない
            if (IsAutoApplicationPauseEnabled == false)
            {
                return;
            }

            // trueの場合一時停止の処理を行います
            PauseSwitch(appPause);
        }

        /// <summary>
        /// 一時停止を切り替える
        /// </summary>
        /// <param name="isPause">再生を停止するか</param>
        private void PauseSwitch(bool isPause)
        {
            // trueの場合一時停止の処理を行います
            if (isPause)
            {
                // Pausing and resuming go through the category players, so they cover every sound
                // in each category.
                PauseAll();
            }
            else
            {
                ResumeAll();
            }
        }

        /// <summary>
        /// 再生中のステータスを取得する
        /// </summary>
        /// <param name="playbackId">再生 ID</param>
        /// <returns>ステータス</returns>
        private CriAtomExPlayback.Status GetPlaybackStatus(uint playbackId)
        {
            // 再生 ID に対する再生情報を取得し、ステータスを返す
            // あるとは思うが、もし再生情報がなかったら 失敗  を返しておく
            var playbackHolder = playbackManager.GetPlayback(playbackId);
            if (playbackHolder.HasValue)
            {
                // An unregistered ID reports Removed, the same status PlaybackManager.Update uses
                // to drop finished playbacks, so callers treat both cases as not playing.
                return playbackHolder.Value.GetStatus();
            }
            else
            {
                return CriAtomExPlayback.Status.Removed;
            }
        }

        /// <summary>
        /// 再生情報を更新する
        /// </summary>
        private void Update()
        {
            // PlaybackManager runs first, so BeatSync reads time only from playbacks that are
            // still registered; a song removed this frame reads as 0.
            playbackManager.Update();
            beatSync.Update();
        }

        /// <summary>
        /// キューシートの設定
        /// </summary>
        private void SetCue(ISoundPlayer player, SoundCueInfo cueInfo)
        {
            // ロードされなければ読み込む
            // ロードされていれば参照を返すだけなので、ここから先はロードされているものとして扱ってよい
            if (HasLoaded(cueInfo) == false)
            {
                Load(cueInfo);
            }

            // HasLoaded checks the sheet name, so GetAcb finds the sheet by the same name, whether
            // it was loaded just above or earlier.
            string sheetName = SoundDM.GetSheetName(cueInfo);
            CriAtomExAcb acb = CriAtom.GetAcb(sheetName);
            player.SetCue(acb, cueInfo.CueName);
        }

        /// <summary>
        /// プレイヤー一覧の初期化
        /// </summary>
        private void InitializePlayers()
        {
            // Vox uses IdolVoicePlayer, and the other six categories use SoundPlayer.
            players = new Dictionary<SoundCategory, ISoundPlayer>();

            // 楽曲
            players[SoundCategory.Music] = new SoundPlayer(true);

            // 効果音
            players[SoundCategory.Se] = new SoundPlayer(false);

            // アイドルボイス
            players[SoundCategory.Vox] = new IdolVoicePlayer(false);

            // ライブ楽曲
            players[SoundCategory.LiveMusic] = new SoundPlayer(true);

            // ライブ効果音
            players[SoundCategory.LiveSe] = new SoundPlayer(false);

            // タップ効果音
            players[SoundCategory.LiveTapSe] = new SoundPlayer(false);

            // ライブボイス
            players[SoundCategory.LiveVox] = new SoundPlayer(false);

            // Se, LiveSe and LiveTapSe start on the native renderer and the rest on ASR.
            // NativeRendererOn and NativeRendererOff can change this per category later.
            players[SoundCategory.Music].SetSoundRendererType(CriAtomEx.SoundRendererType.Asr);
            players[SoundCategory.Se].SetSoundRendererType(CriAtomEx.SoundRendererType.Native);
            players[SoundCategory.Vox].SetSoundRendererType(CriAtomEx.SoundRendererType.Asr);
            players[SoundCategory.LiveMusic].SetSoundRendererType(CriAtomEx.SoundRendererType.Asr);
            players[SoundCategory.LiveSe].SetSoundRendererType(CriAtomEx.SoundRendererType.Native);
            players[SoundCategory.LiveTapSe].SetSoundRendererType(CriAtomEx.SoundRendererType.Native);
            players[SoundCategory.LiveVox].SetSoundRendererType(CriAtomEx.SoundRendererType.Asr);
        }

        /// <summary>
        /// ボリューム一覧の初期化
        /// </summary>
        private void InitializeVolumes()
        {
            // Created empty and filled by ResetVolume, which needs the players to exist already.
            volumes = new Dictionary<SoundCategory, float>();
            ResetVolume();
        }

        /// <summary>
        /// 初期化が終了しているかどうかを更新する
        /// </summary>
        private IEnumerator UpdateEstimationStatus()
        {
            // 計測が終わるまでループ
            while (CriAtomExLatencyEstimator.GetCurrentInfo().status == CriAtomExLatencyEstimator.Status.Processing)
            {
                // Yields once per frame while the status is still Processing.
                yield return true;
            }

            // ここから先は1回のみ

            // 計測結果みる
            CriAtomExLatencyEstimator.EstimatorInfo info = CriAtomExLatencyEstimator.GetCurrentInfo();
            // Both outcomes mark the estimation as complete; on error, EstimatedLatency keeps the
            // 0 set in OnAwake.
            if (info.status == CriAtomExLatencyEstimator.Status.Error)
            {
                LatencyEstimationCompleted = true;
            }
            else
            {
                LatencyEstimationCompleted = true;
                EstimatedLatency = (int)info.estimated_latency;
            }


            // 処理が終了
            // ここで計測を終了しないとロードに失敗する
            CriAtomExLatencyEstimator.FinalizeModule();
        }

        /// <summary>
        /// アンロード
        /// </summary>
        /// <param name="cueSheetName"></param>
        private void Unload(string cueSheetName)
        {
            // Removing the name makes HasLoaded return false, so the next Play or GetLength loads
            // the sheet again.
            sheetNames.Remove(cueSheetName);
            CriAtom.RemoveCueSheet(cueSheetName);
        }
    }
}
