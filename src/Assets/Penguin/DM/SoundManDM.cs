/*
 * Holds static settings and state for a live-performance mode: the selected live and difficulty,
 * display toggles, a tension step and a list of timing lags. The Setup overloads record the
 * selection, and FetchPerformanceInfo later reads it to look up master rows, send a request and
 * install a new LivePerformanceState before calling back. GetLiveInfoList builds the entries that
 * can be selected by pairing difficulty rows with their live rows.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View;
using Penguin.View.Common;
using Penguin.View.Common.Canvas;
using Penguin.View.LivePerformance;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Penguin.DM
{
    public static class SoundManDM
    {
        public static bool IsInvincible = true;
        /// <summary>
        /// Lag samples that GetMean averages.
        /// </summary>
        public static List<int> LagList = new List<int>();

        /// <summary>
        /// 環境エフェクトのステップに変換した値を返す
        /// </summary>
        public static int AmbientEffectStep
        {
            // Integer division, so a TensionStep of 7 gives an ambient step of 2.
            get { return TensionStep / 3; }
        }
        public static bool NoteEffectEnabled
        {
            get { return TensionStep >= Constant.LiveNoteEffectEnableTensionThreshold; }
        }
        public static bool ShowTime;
        public static bool ShowTimeLag;
        public static bool ShowSeekBar;
        public static bool ShowABLoop;
        public static bool DidUseSeek;
        public static int SelectedLiveId;
        public static LiveDifficulty SelectedLiveDifficulty = LiveDifficulty.Easy;
        public static int NoteSpriteSetIndex = 0;
        public static bool ShowLiveTension;
        public static int TensionStep = 0;
        public static Dictionary<LiveDifficulty, int> LiveSpeed = new Dictionary<LiveDifficulty, int>();

        /// <summary>
        /// Sums the lags as an int, then divides by the count as a float so the fraction is kept:
        /// lags 3 and 4 give 3.5. An empty list divides 0 by 0f, which yields NaN rather than
        /// throwing.
        /// </summary>
        public static float GetMean()
        {
            int num = 0;
            for (int i = 0; i < LagList.Count; i++)
            {
                num += LagList[i];
            }
            return num / (float)LagList.Count;
        }
        public class LiveInfo
        {
            public int Id { get; private set; }
            public int LiveDifficultyId { get; private set; }
            public LiveDifficulty Difficulty { get; private set; }
            public string Name { get; private set; }
            public LiveAttribute Attribute { get; private set; }
            public string CueName { get; private set; }
            public string Notes { get; private set; }
            public LiveInfo(int id, int liveDifficultyId, LiveDifficulty difficulty, string name, LiveAttribute attribute, string cueName, string notes)
            {
                Id = id;
                LiveDifficultyId = liveDifficultyId;
                Difficulty = difficulty;
                // The id is prefixed to the display name, so id 12 with name "Song" gives
                // "12:Song".
                Name = id + ":" + name;
                Attribute = attribute;
                CueName = cueName;
                Notes = notes;
            }
        }
        public static IList<LiveInfo> GetLiveInfoList()
        {
            // An inner join on LiveId, so each difficulty row with a matching live row gives one
            // entry, and difficulty rows with no matching live row are dropped.
            return LiveDifficultyMaster.Select(string.Empty).Join(LiveMaster.Select(string.Empty), d => d.LiveId, l => l.Id, (d, l) => new LiveInfo(l.Id, d.Id, d.Difficulty, l.Name, l.Attribute, l.CueName, d.Notes)).ToList();
        }
        public static void Setup(int liveId)
        {
            SelectedLiveId = liveId;
        }
        public static void Setup(LiveDifficulty difficulty)
        {
            SelectedLiveDifficulty = difficulty;
        }
        /// <summary>
        /// Uses whatever Setup last stored, so both the live id and the difficulty should be set
        /// before calling. The callback runs only when the response arrives.
        /// </summary>
        public static void FetchPerformanceInfo(Action callback)
        {
            int liveId = SelectedLiveId;
            LiveDifficulty difficulty = SelectedLiveDifficulty;

            LiveMaster.Row liveMaster = LiveMaster.Get(liveId);
            LiveDifficultyMaster.Row liveDifficultyMaster = LiveDifficultyMaster.Get(liveId, difficulty);

            new StartSoundMan().Send(new SoundManLiveRequest(liveDifficultyMaster.Id),
                (SoundManLiveResponse res) =>
                {
                    // Each note is cast to the interface so the list can be typed as
                    // List<INoteInfo>.
                    List<LiveLogicDM.INoteInfo> noteInfos = res.NoteInfoList.Select(n => (LiveLogicDM.INoteInfo)new LiveLogicDM.NoteInfo(n.TapTime, n.TrackIndex, n.LongDuration, n.IsLongHead, n.IsLongTail, n.IsSynchro, n.IsSlide, n.SlideNoteIconType, n.SkillNoteType, n.NoteEffect)).ToList();
                    // The state is replaced before the callback runs, so the callback already sees
                    // the new performance.
                    State.Inst.LivePerformanceState = new LivePerformanceState(new LivePerformanceSoundman(liveMaster, liveDifficultyMaster, noteInfos));
                    callback();
                }
            );
        }
    }
}
