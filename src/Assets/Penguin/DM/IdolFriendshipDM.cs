/*
 * Loads and shapes friendship (heart link) data between one idol and every other idol for display.
 * It also supplies the Live2D voice motions and sound cue used on that screen. FetchHeartLink asks
 * the server for the idol's friendships and records each target's previous level from the local
 * user model before applying the response. It then builds one HeartLink per other idol in
 * display_priority order. HeartLink and IdolFriendship read current values through IdolDM, so they
 * reflect whatever user model is in place when they are constructed. The voice-motion getters read
 * the card id kept in State.Inst.Live2DCardId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;

namespace Penguin.DM
{
    public static class IdolFriendshipDM
    {
        public static void FetchHeartLink(int idolId,
                                          Action<List<HeartLink>> callback)
        {
            var req = new FetchFriendshipRequest(idolId);
            var sender = new FetchFriendship();

            // All work below happens inside the response handler, so the caller's callback
            // receives its list only after the server has answered.
            sender.Send(req, res => {
                // レスポンス後にユーザモデルを更新する前に
                // ハート前のレベルを算出しておく
                var begoreLevelDict = UserDM.UserIdolFriendshipById.Where(f =>
                    f.Key / Constant.IdolFriendshipIdCoefficient == idolId)
                    .ToDictionary(k => k.Key % Constant.IdolFriendshipIdCoefficient,
                                  v => v.Value.BeforeFriendshipLevel);

                // サーバーエラー等でInfoTrigger範囲外のものに更新をかけた場合に
                // InfoTriggerという情報が失われるため退避する
                var backup = new UserModel(State.Inst.UserModel);

                // レスポンス後にユーザモデルを更新する
                UserModelDiffDM.UpdateUserModel(res.UserModel);

                // サーバエラーが起きた場合はInfoTriggerを戻す
                InfoTriggerCoreDM.SetInfoTrigger(backup);

                // UI用に整える
                var heartLinkList = IdolMaster.Select("WHERE id != ? ORDER BY display_priority", idolId).Select(i => {
                    // An idol with no earlier entry gets a before rank of 0, so it counts as
                    // changed whenever its current rank is above 0.
                    var beforeLevel = begoreLevelDict.ContainsKey(i.Id)
                        ? begoreLevelDict[i.Id] : 0;
                    return new HeartLink(idolId, i, beforeLevel);
                });

                // ToList forces the lazy query here, so every HeartLink constructor runs after
                // UpdateUserModel and reads the updated rank.
                callback(heartLinkList.ToList());
            });
        }

        public static List<IdolFriendship> GetIdolFriendshipList(int idolId)
        {
            return IdolMaster.Select("WHERE id != ? ORDER BY display_priority", idolId)
                .Select(i => new IdolFriendship(idolId, i)).ToList();
        }

        public static VoiceMotion GetLoginVoiceMotion()
        {
            return Live2DDM.GetFriendshipLoginVoiceMotion(
                Live2DDM.Mode.Idol, State.Inst.Live2DCardId.Value);
        }

        public static VoiceMotion GetTouchVoiceMotion(string[] partsNames)
        {
            return Live2DDM.GetFriendshipTouchVoiceMotion(
                Live2DDM.Mode.Idol, State.Inst.Live2DCardId.Value, partsNames);
        }

        /// <summary>
        /// True when at least one link's Rank differs from its BeforeRank; an empty list gives
        /// false.
        /// </summary>
        public static bool HasRankChangeIdol(List<HeartLink> heartLinkList)
        {
            return heartLinkList.Where(l => l.Rank != l.BeforeRank).Count() >= 1;
        }

        public static SoundCueInfo GetChangeRankEffectSE()
        {
            return SoundDM.GetCueInfo(SoundEvent.IdolHeartLinkFlash);
        }

        public class HeartLink : IHeartLink
        {
            public HeartLink(int fromIdolId, IdolMaster.Row idol, int beforeRank)
            {
                // アイドル情報
                var idolThumbnailPath = IdolMaster.Get(idol.Id).ThumbnailSmallAlphaAssetPath;

                // ハートリンク情報
                var friendship = IdolDM.GetIdolFriendship(fromIdolId, idol.Id);
                var rank = IdolDM.GetIdolFriendshipLevel(fromIdolId, idol.Id);
                // The highest FriendshipLevel in the whole level master is the cap, and it is
                // looked up again for every link.
                var maxRank = IdolFriendshipLevelMaster.Select(string.Empty).Select(
                    s => s.FriendshipLevel).Max();

                IdolThumbnailPath = idolThumbnailPath;
                BeforeRank = beforeRank;
                Rank = rank;
                IsChangedRank = BeforeRank != Rank;
                MaxRank = maxRank;
                TotalPoint = LocaleDM.GetText("friendship",
                             "total_friendship_point", friendship);

                // At or above the cap there is no next threshold to show, so NextPoint stays empty
                // and the constructor returns early.
                if (Rank >= MaxRank)
                {
                    // 100/100の状態からさらに上昇した場合
                    NextPoint = string.Empty;
                    return;
                }

                var next = IdolFriendshipLevelMaster.Get(
                    Math.Min(rank + 1, MaxRank)).Friendship;
                // Points still missing to reach the next level: with 120 points and a next
                // threshold of 150, NextPoint shows 30.
                var nextPoint = next - friendship;
                NextPoint = LocaleDM.GetText("friendship",
                            "next_stage_friendship_point", nextPoint);
            }

            public string IdolThumbnailPath { get; private set; }
            public bool IsChangedRank { get; private set; }
            public int BeforeRank { get; private set; }
            public int Rank { get; private set; }
            public int MaxRank { get; private set; }
            public string TotalPoint { get; private set; }
            public string NextPoint { get; private set; }
        }

        /// <summary>
        /// Pairs a target idol with the friendship points that the from idol holds toward it, as
        /// returned by IdolDM.
        /// </summary>
        public class IdolFriendship
        {
            public IdolFriendship(int fromIdolId, IdolMaster.Row idol)
            {
                TargetIdol = new Idol(idol);
                Friendship = IdolDM.GetIdolFriendship(fromIdolId, idol.Id);
            }

            public Idol TargetIdol { get; private set; }
            public int Friendship { get; private set; }
        }
    }
}
