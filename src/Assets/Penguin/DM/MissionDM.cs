using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// ミッション (訓練) の進み具合と既読
    /// </summary>
    public static class MissionDM
    {
        /// <summary>
        /// ミッションごとの、いま挑戦中のステージ (全ステージ済みなら最後のステージ)
        /// </summary>
        public static List<MissionMaster.Row> GetMissionList()
        {
            return MissionMaster.Select("order by display_priority, stage")
                .GroupBy(m => m.Mission)
                .Select(g =>
                {
                    var rows = g.OrderBy(m => m.Stage).ToList();
                    return rows.FirstOrDefault(m => !IsClearMission(m)) ?? rows.Last();
                })
                .OrderBy(m => m.DisplayPriority)
                .ToList();
        }

        public static bool IsClearMission(MissionMaster.Row mission)
        {
            UserMission userMission;
            var missions = UserDM.UserMissionByMission;
            return missions != null && missions.TryGetValue(mission.Mission, out userMission) && userMission.Stage >= mission.Stage;
        }

        /// <summary>
        /// 既読のステージ (ミッションごと)
        /// </summary>
        public static Dictionary<Dbapi.Mission, int> GetReadMissionIds()
        {
            var read = new Dictionary<Dbapi.Mission, int>();
            var raw = PeLocalStorage.ReadMissionIds;
            if (string.IsNullOrEmpty(raw))
            {
                return read;
            }
            foreach (var pair in raw.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')))
            {
                read[(Dbapi.Mission)int.Parse(pair[0])] = int.Parse(pair[1]);
            }
            return read;
        }

        public static void SetReadMissionIds(Dictionary<Dbapi.Mission, int> readMissionIds)
        {
            var read = GetReadMissionIds();
            foreach (var pair in readMissionIds)
            {
                read[pair.Key] = pair.Value;
            }
            PeLocalStorage.ReadMissionIds = string.Join(";", read.Select(p => (int)p.Key + "=" + p.Value).ToArray());
        }

        public static int GetUnreadMissionCount()
        {
            var read = GetReadMissionIds();
            return GetMissionList().Count(m => !read.ContainsKey(m.Mission) || m.Stage > read[m.Mission]);
        }

        public static bool IsClearBeginnerMission()
        {
            return State.Inst.UserModel.UserStatus.BeginnerMissionIsClear;
        }

        /// <summary>
        /// 初心者ミッションのうち、まだ済んでいない最初のもの (全部済みなら null)
        /// </summary>
        public static MissionMaster.Row GetFocusBeginnerMissionMaster()
        {
            if (IsClearBeginnerMission())
            {
                return null;
            }
            return GetMissionList().FirstOrDefault(m => !IsClearMission(m));
        }

        /// <summary>
        /// ホームに出すミッション (済んでいない最初のもの、なければ null)
        /// </summary>
        public static Mission GetFocusMission()
        {
            var row = GetMissionList().FirstOrDefault(m => !IsClearMission(m));
            return row == null ? null : new Mission(row);
        }

        /// <summary>
        /// アイドルのズームアップ。これを運ぶ API はないので進み具合はサーバーの判定に任せ、呼び出し元に返す。
        /// </summary>
        public static void SetClearIdolTouchZoom(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
