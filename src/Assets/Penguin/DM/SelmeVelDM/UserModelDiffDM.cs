/*
 * Merges a partial user model received as a diff into the shared State.Inst.UserModel, then raises
 * view notifications for the parts that changed. UpdateUserModel snapshots the current status and
 * gacha points, calls UpdateUserModelAutoGen to apply the diff, and compares the merged state
 * against those snapshots. The merge replaces the status object outright. For each keyed
 * collection it copies the existing entries, deletes keys whose incoming value is null and upserts
 * the rest. The snapshots must be taken before the merge, because the merge writes into the very
 * object the later comparisons read.
 */
using SelmeVel;
using SelmeVel.Structure;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;

namespace Penguin.DM.SelmeVelDM
{
    // ユーザーモデルの差分をStateに登録する
    public static class UserModelDiffDM
    {
        /// <summary>
        /// Every notification below fires only after the merge has finished, so subscribers read
        /// the updated State rather than the old one.
        /// </summary>
        public static void UpdateUserModel(UserModel userModel)
        {
            // origin is the same object as State.Inst.UserModel, not a copy, so it sees every
            // write the merge makes. It serves only as the source of the entries to keep.
            var origin = State.Inst.UserModel;

            // 各ViewUpdateSubjectの処理のため、比較用のデータを保持しておく
            var originUserStatus = (UserStatus)State.Inst.UserModel.UserStatus.Clone();
            // The gacha points are cloned entry by entry because the merge rebuilds that
            // dictionary. Comparing the merged State with itself afterwards would show no
            // difference.
            var originUserGachaPoints = State.Inst.UserModel.UserGachaPointById.ToDictionary(e => e.Key, e => (UserGachaPoint)e.Value.Clone());

            // The merge must run between the snapshot above and the comparisons below; moving it
            // earlier would make every comparison see identical values.
            UpdateUserModelAutoGen(userModel, origin);

            #region  ユーザーレベルUpdate

            // Any difference in Level or Exp triggers the refresh. For example, Exp going from 120
            // to 150 at the same level still raises the level notification.
            if (State.Inst.UserModel.UserStatus.Level != originUserStatus.Level
             || State.Inst.UserModel.UserStatus.Exp != originUserStatus.Exp)
            {
                ViewUpdateSubject.OnUpdateUserLevel();
            }

            #endregion

            #region  有償ジェムUpdate

            // A change in any of the three coin balances, up or down, raises a single coin
            // notification.
            if (State.Inst.UserModel.UserStatus.FreeSnsCoin != originUserStatus.FreeSnsCoin
             || State.Inst.UserModel.UserStatus.AppleSnsCoin != originUserStatus.AppleSnsCoin
             || State.Inst.UserModel.UserStatus.GoogleSnsCoin != originUserStatus.GoogleSnsCoin)
            {
                ViewUpdateSubject.OnUpdateSnsCoin();
            }

            #endregion

            #region  ガチャチケットUpdate

            // Only keys present after the merge are visited, so a gacha point deleted by a null
            // entry in the diff raises no notification here.
            foreach (var e in State.Inst.UserModel.UserGachaPointById)
            {
                // An entry counts as changed when its key is new or any one of its three amounts
                // differs from the snapshot.
                if (!originUserGachaPoints.ContainsKey(e.Key)
                 || e.Value.AppleAmount != originUserGachaPoints[e.Key].AppleAmount
                 || e.Value.GoogleAmount != originUserGachaPoints[e.Key].GoogleAmount
                 || e.Value.FreeAmount != originUserGachaPoints[e.Key].FreeAmount)
                {
                    if (!originUserGachaPoints.ContainsKey(e.Key))
                    {
                        // A key absent from the snapshot is treated as tickets gained. The loop
                        // continues, so several new keys each raise their own notification.
                        ViewUpdateSubject.OnUpdateGachaTicket(true);
                        continue;
                    }

                    // 対象のガチャポイントのカウントの合計値がoriginよりstateの方が大きかったら追加メッセージ, そうでなかったら使用メッセージ
                    var newGachaPointSum = e.Value.AppleAmount + e.Value.GoogleAmount + e.Value.FreeAmount;
                    // Example: a snapshot of Apple 2, Google 0, Free 3 sums to 5, while a merged
                    // 1, 0, 3 sums to 4, so isAdd is false and the use message is chosen. Equal
                    // sums with a shifted split also give false.
                    var originGachaPointSum = originUserGachaPoints[e.Key].AppleAmount + originUserGachaPoints[e.Key].GoogleAmount + originUserGachaPoints[e.Key].FreeAmount;
                    var isAdd = newGachaPointSum > originGachaPointSum ? true : false;

                    ViewUpdateSubject.OnUpdateGachaTicket(isAdd);
                    // The loop stops after the first changed existing key, so existing keys
                    // produce at most one add-or-use notification. New keys later in the
                    // enumeration order are not reached.
                    break;
                }
            }

            #endregion

            #region  ライブポイントUpdate

            // Live points are checked by the broken count and the full-at value, and a change in
            // either one raises the refresh.
            if (State.Inst.UserModel.UserStatus.LivePointBroken != originUserStatus.LivePointBroken
             || State.Inst.UserModel.UserStatus.LivePointFullAt != originUserStatus.LivePointFullAt)
            {
                ViewUpdateSubject.OnUpdateLivePoint();
            }

            #endregion
        }

        /// <summary>
        /// Applies the diff into State.Inst.UserModel. origin has to be that same model so that the
        /// kept entries come from the current state.
        /// </summary>
        private static void UpdateUserModelAutoGen(UserModel userModel, UserModel origin)
        {
            // The status is not merged field by field: the incoming object replaces the stored one
            // whole.
            State.Inst.UserModel.UserStatus = userModel.UserStatus;
            // Each collection is rebuilt as a new dictionary of clones of the current entries, so
            // keys not mentioned in the diff survive unchanged. ToDictionary finishes reading
            // origin before the assignment, which is why the same property can be read and
            // replaced in one statement.
            State.Inst.UserModel.UserCardById = origin.UserCardById.ToDictionary(e => e.Key, e => (UserCard)e.Value.Clone());
            State.Inst.UserModel.UserCardUniqueByCardId = origin.UserCardUniqueByCardId.ToDictionary(e => e.Key, e => (UserCardUnique)e.Value.Clone());
            State.Inst.UserModel.UserContentUnlockItemById = origin.UserContentUnlockItemById.ToDictionary(e => e.Key, e => (UserContentUnlockItem)e.Value.Clone());
            State.Inst.UserModel.UserCardExpItemById = origin.UserCardExpItemById.ToDictionary(e => e.Key, e => (UserCardExpItem)e.Value.Clone());
            State.Inst.UserModel.UserDeckById = origin.UserDeckById.ToDictionary(e => e.Key, e => (UserDeck)e.Value.Clone());
            State.Inst.UserModel.UserIdolByIdolId = origin.UserIdolByIdolId.ToDictionary(e => e.Key, e => (UserIdol)e.Value.Clone());
            State.Inst.UserModel.UserIdolFriendshipById = origin.UserIdolFriendshipById.ToDictionary(e => e.Key, e => (UserIdolFriendship)e.Value.Clone());
            State.Inst.UserModel.UserStoryMainPartById = origin.UserStoryMainPartById.ToDictionary(e => e.Key, e => (UserStoryMainPart)e.Value.Clone());
            State.Inst.UserModel.UserStorySideById = origin.UserStorySideById.ToDictionary(e => e.Key, e => (UserStorySide)e.Value.Clone());
            State.Inst.UserModel.UserStoryEventMarathonById = origin.UserStoryEventMarathonById.ToDictionary(e => e.Key, e => (UserStoryEventMarathon)e.Value.Clone());
            State.Inst.UserModel.UserLiveDifficultyPermanentById = origin.UserLiveDifficultyPermanentById.ToDictionary(e => e.Key, e => (UserLiveDifficultyPermanent)e.Value.Clone());
            State.Inst.UserModel.UserLiveDifficultyCampaignById = origin.UserLiveDifficultyCampaignById.ToDictionary(e => e.Key, e => (UserLiveDifficultyCampaign)e.Value.Clone());
            State.Inst.UserModel.UserLiveDifficultyEventMarathonById = origin.UserLiveDifficultyEventMarathonById.ToDictionary(e => e.Key, e => (UserLiveDifficultyEventMarathon)e.Value.Clone());
            State.Inst.UserModel.UserBackgroundImageById = origin.UserBackgroundImageById.ToDictionary(e => e.Key, e => (UserBackgroundImage)e.Value.Clone());
            State.Inst.UserModel.UserGachaPointById = origin.UserGachaPointById.ToDictionary(e => e.Key, e => (UserGachaPoint)e.Value.Clone());
            State.Inst.UserModel.UserMedalByType = origin.UserMedalByType.ToDictionary(e => e.Key, e => (UserMedal)e.Value.Clone());
            State.Inst.UserModel.UserEventMarathonById = origin.UserEventMarathonById.ToDictionary(e => e.Key, e => (UserEventMarathon)e.Value.Clone());
            State.Inst.UserModel.UserMissionByMission = origin.UserMissionByMission.ToDictionary(e => e.Key, e => (UserMission)e.Value.Clone());

            // The same diff rule applies to every collection below. A null value deletes the key,
            // and Remove on a missing key does nothing. Any other value inserts or overwrites the
            // key with the incoming object itself, not a clone.
            foreach (var pair in userModel.UserCardById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserCardById.Remove(pair.Key);
                    continue;
                }

                // The indexer adds new keys and overwrites existing ones. For example, card 10 in
                // the diff replaces the stored card 10, while card 11, absent from the diff, keeps
                // its cloned copy.
                State.Inst.UserModel.UserCardById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserCardUniqueByCardId)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserCardUniqueByCardId.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserCardUniqueByCardId[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserContentUnlockItemById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserContentUnlockItemById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserContentUnlockItemById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserCardExpItemById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserCardExpItemById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserCardExpItemById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserDeckById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserDeckById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserDeckById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserIdolByIdolId)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserIdolByIdolId.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserIdolByIdolId[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserIdolFriendshipById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserIdolFriendshipById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserIdolFriendshipById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserStoryMainPartById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserStoryMainPartById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserStoryMainPartById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserStorySideById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserStorySideById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserStorySideById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserStoryEventMarathonById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserStoryEventMarathonById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserStoryEventMarathonById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserLiveDifficultyPermanentById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserLiveDifficultyPermanentById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserLiveDifficultyPermanentById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserLiveDifficultyCampaignById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserLiveDifficultyCampaignById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserLiveDifficultyCampaignById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserLiveDifficultyEventMarathonById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserLiveDifficultyEventMarathonById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserLiveDifficultyEventMarathonById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserBackgroundImageById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserBackgroundImageById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserBackgroundImageById[pair.Key] = pair.Value;
            }

            // These upserted gacha objects are what UpdateUserModel compares against its snapshot
            // after this method returns.
            foreach (var pair in userModel.UserGachaPointById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserGachaPointById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserGachaPointById[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserMedalByType)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserMedalByType.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserMedalByType[pair.Key] = pair.Value;
            }

            foreach (var pair in userModel.UserEventMarathonById)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserEventMarathonById.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserEventMarathonById[pair.Key] = pair.Value;
            }

            // Missions are the last collection merged; after this loop the method returns and the
            // caller begins its change checks.
            foreach (var pair in userModel.UserMissionByMission)
            {
                if (pair.Value == null)
                {
                    State.Inst.UserModel.UserMissionByMission.Remove(pair.Key);
                    continue;
                }

                State.Inst.UserModel.UserMissionByMission[pair.Key] = pair.Value;
            }

        }

    }
}
