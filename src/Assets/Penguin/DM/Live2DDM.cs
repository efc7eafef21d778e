/*
 * Chooses which voice-and-motion clip a Live2D idol plays on login, touch, idle, suit change, and
 * friendship or love-level events. The choice draws on master-table rows, the user's progress and
 * values kept in local storage. Each public getter resolves the card's idol and love-level stage,
 * loads prioritised candidates into a VoiceMotionChooser and asks it for one clip. When nothing
 * qualifies, it falls back to the card's waiting motion or to another getter. The chooser tries
 * higher priorities first and avoids repeats through the shared State.Inst.UsedVoiceMotionId set,
 * which GetSuit resets. Once-a-day clips are tracked per local day in a date-keyed string in
 * PeLocalStorage, and login also consumes one-shot flags set by birthdays and push notifications.
 */
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel;

namespace Penguin.DM
{
    public static partial class Live2DDM
    {
        /// <summary>
        /// Screen context a clip is chosen for. Any mode other than Home makes the chooser skip
        /// approach motions, and only Home adds the notice, present and story reminder voices.
        /// </summary>
        public enum Mode
        {
            Home,
            HomeVertical,
            Card,
            Idol,
            StorySelect,
        }

        /// <summary>
        /// Seconds in a month, the same span GetSuitChangeVoiceMotion treats as a long time since
        /// the last suit change.
        /// </summary>
        public static readonly int WearAfterLongTime = Constant.NumberOfSecondInAMonth;

        /// <summary>
        /// Window in seconds, one day long, during which a received comeback push still yields a
        /// comeback voice; IsComebackPeriod compares elapsed seconds against it.
        /// </summary>
        public static readonly long ComebackPeriodTime = Constant.NumberOfSecondInADay;

        /// <summary>
        /// 利用可能な衣装IDを取得します。
        /// </summary>
        public static Suit GetSuit(int cardId)
        {
            // Replacing the set drops the history of recently chosen clips, so after a suit is
            // fetched every candidate is eligible again in VoiceMotionChooser.Choose.
            State.Inst.UsedVoiceMotionId = new HashSet<string>();

            return new Suit(CardMaster.Get(cardId).SuitId);
        }

        /// <summary>
        /// カード待機ボイスモーションを取得します。
        /// </summary>
        public static VoiceMotion GetWaitingVoiceMotion(Mode mode, int cardId)
        {
            // The waiting motion belongs to the idol, so all cards of one idol share it. Most
            // getters end here as their last fallback; it bypasses the chooser, so it is neither
            // recorded as used nor filtered for approach motions.
            int idolId = CardMaster.Get(cardId).IdolId;
            string waitingVoiceMotionId = IdolMaster.Get(idolId).WaitingVoiceMotionId;

            return VoiceMotion.SelmeVelCreate(waitingVoiceMotionId);
        }

        /// <summary>
        /// ログインボイスモーションを取得します。
        /// </summary>
        public static VoiceMotion GetLoginVoiceMotion(Mode mode, int cardId)
        {
            // Checks run in a fixed order and the first that yields a clip wins: tutorial, user
            // birthday on Home, idol birthday once per day, comeback push, play-memorial push,
            // then the normal login pool. One chooser is shared by all these steps, so rows added
            // by a step whose Choose returned null stay in it and compete again in later steps.
            int idolId = CardMaster.Get(cardId).IdolId;
            var chooser = new VoiceMotionChooser(mode);
            int stage = IdolDM.GetIdolLoveLevelStage(idolId);

            // Before the main tutorial is cleared, the card-level-up tutorial step gets the plain
            // waiting motion. Otherwise only the stage-1 first-home row is offered, and First
            // throws if the table has no such row for this idol.
            if (!UserDM.IsTutorialMainPlayClear)
            {
                if (UserDM.TutorialMainPlayCardLevelUp)
                {
                    return GetWaitingVoiceMotion(mode, cardId);
                }
                else
                {
                    VoiceMotionConditionIdolMaster.Row voiceMotion = VoiceMotionConditionIdolMaster.Select("WHERE condition_type = ? AND idol_id = ? AND love_level_stage = 1", VoiceMotionConditionType.FirstHome, idolId).First();
                    chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
                    return chooser.Choose();
                }
            }
            else if (mode == Mode.Home && UserDM.IsUserBirthday() && UserDM.IsTutorialMainPlayClear)
            {
                // The flag makes the user-birthday voice play once. While it is set, this branch
                // adds nothing and control falls through to the idol-birthday and later checks.
                if (!PeLocalStorage.IsReadUserBirthdayVoiceMotion.HasValue)
                {
                    foreach (var voiceMotion in SelectBirthday(idolId, stage))
                    {
                        chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
                    }

                    // The flag is set before Choose, so it is consumed even when Choose returns
                    // null, and that null is returned without trying the later steps.
                    PeLocalStorage.IsReadUserBirthdayVoiceMotion = 1;

                    return chooser.Choose();
                }
            }
            else if (PeLocalStorage.IsReadUserBirthdayVoiceMotion.HasValue)
            {
                // Reached after the tutorial whenever the Home-plus-birthday branch is not taken.
                // Clearing the flag here lets the next birthday login on Home play the voice
                // again.
                PeLocalStorage.IsReadUserBirthdayVoiceMotion = null;
            }

            if (State.Inst.HomeState.VoiceConditionIdolBirthday.Count > 0)
            {
                // The key is the year, month and day zero-padded into an eight-digit string. It is
                // compared with the stored day on which an idol birthday voice last played, so
                // that voice plays at most once per day.
                var date = TimeDM.ToDateTimeOffset(Clock.Timestamp.Value);
                string stringToday = string.Format("{0:D4}{1:D2}{2:D2}", date.Year, date.Month, date.Day);

                if (PeLocalStorage.LastDateIdolBirthdayVoiceMotion == null ||
                    PeLocalStorage.LastDateIdolBirthdayVoiceMotion != stringToday)
                {
                    // 今日初めてであればアイドル誕生日ボイスのみから選ぶ
                    foreach (var voiceMotion in SelectVoiceIdolBirthday(idolId, stage))
                    {
                        chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
                    }

                    // At this point the chooser holds only idol birthday rows. If none qualifies,
                    // the date is not stored, and those rows stay in the chooser for the following
                    // steps.
                    var birthdayMotion = chooser.Choose();
                    if (birthdayMotion != null)
                    {
                        PeLocalStorage.LastDateIdolBirthdayVoiceMotion = stringToday;
                        return birthdayMotion;
                    }
                }
            }
            else if (PeLocalStorage.LastDateIdolBirthdayVoiceMotion != null)
            {
                // With no idol birthday entries in HomeState, the stored date is cleared so a
                // later birthday starts fresh.
                PeLocalStorage.LastDateIdolBirthdayVoiceMotion = null;
            }

            // プッシュ通知によるcomebackボイスの受信
            if (PeLocalStorage.IsReceivedComebackPushKey.HasValue)
            {
                // A set push flag is consumed whether or not the window is still open. Inside the
                // window, comeback rows are added and Choose's result is returned even if null, so
                // the normal pool is not tried.
                if (IsComebackPeriod())
                {
                    foreach (var condition in SelectComeback(idolId, stage))
                    {
                        chooser.Add(condition.VoiceMotionId, condition.Priority, false);
                    }

                    PeLocalStorage.IsReceivedComebackPushKey = null;
                    return chooser.Choose();
                }
                else if (!IsComebackPeriod())
                {
                    PeLocalStorage.IsReceivedComebackPushKey = null;
                }
            }
            // プレイ記念プッシュ通知によるloginDaysボイス
            if (PeLocalStorage.IsReceivedPlayMemorialPushKey.HasValue)
            {
                // Play-memorial rows are registered as once-a-day, so once one plays it is skipped
                // for the rest of the local day. The flag is consumed and the result returned even
                // if null.
                foreach (var condition in SelectPlayMemorial(idolId, stage))
                {
                    chooser.Add(condition.VoiceMotionId, condition.Priority, true);
                }

                PeLocalStorage.IsReceivedPlayMemorialPushKey = null;
                return chooser.Choose();
            }

            // 通常ログインボイス系
            chooser.AddLoginTouchVoiceMotion(mode, cardId, idolId, stage);

            // When the normal pool yields nothing, the idol's waiting motion is used instead.
            var tmpMotion = chooser.Choose();

            if (tmpMotion != null)
            {
                return tmpMotion;
            }

            return GetWaitingVoiceMotion(mode, cardId);
        }

        /// <summary>
        /// タッチボイスモーションを取得します。
        /// </summary>
        public static VoiceMotion GetTouchVoiceMotion(Mode mode, int cardId, string[] partsNames, bool exceptNearMotion = false)
        {
            int idolId = CardMaster.Get(cardId).IdolId;
            int stage = IdolDM.GetIdolLoveLevelStage(idolId);
            // Touch candidates are the shared login/touch pool plus rows for the tapped parts. All
            // of them meet in one priority-ordered chooser, so a high-priority login row can win
            // over a touch row.
            var chooser = new VoiceMotionChooser(mode, exceptNearMotion);
            chooser.AddLoginTouchVoiceMotion(mode, cardId, idolId, stage);

            // In HomeVertical both the vertical-part rows and the regular touch rows are added;
            // other modes get only the regular ones.
            if (mode == Mode.HomeVertical)
            {
                foreach (var voiceMotion in SelectVertical(idolId, stage, partsNames))
                {
                    chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
                }
            }

            foreach (var voiceMotion in SelectTouch(idolId, stage, partsNames))
            {
                chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
            }

            var tmpMotion = chooser.Choose();

            if (tmpMotion != null)
            {
                return tmpMotion;
            }

            return GetWaitingVoiceMotion(mode, cardId);
        }

        /// <summary>
        /// 待機ボイスを取得します。
        /// </summary>
        public static VoiceMotion GetIdleVoiceMotion(Mode mode, int cardId, float waitTime, bool exceptNearMotion = false)
        {
            int idolId = CardMaster.Get(cardId).IdolId;
            int stage = IdolDM.GetIdolLoveLevelStage(idolId);

            // Idle candidates are the Home reminder rows, registered as once-a-day and added only
            // in Home mode, plus the idle rows. Both sets are limited to the idol's current stage
            // and below.
            var chooser = new VoiceMotionChooser(mode, exceptNearMotion);

            if (mode == Mode.Home)
            {
                foreach (var voiceMotion in SelectHome(idolId, stage))
                {
                    chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, true);
                }
            }

            foreach (var voiceMotion in SelectIdle(idolId, stage))
            {
                chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
            }

            var tmpMotion = chooser.Choose();

            if (tmpMotion != null)
            {
                return tmpMotion;
            }

            return GetWaitingVoiceMotion(mode, cardId);
        }

        /// <summary>
        /// 着替えボイスを取得します。
        /// </summary>
        public static VoiceMotion GetSuitChangeVoiceMotion(Mode mode, int cardId)
        {
            int idolId = CardMaster.Get(cardId).IdolId;
            int stage = IdolDM.GetIdolLoveLevelStage(idolId);

            var conditionType = VoiceMotionConditionType.SuitChange;

            // The condition type is chosen in order. No recorded take-off means the first-change
            // voice. A take-off older than now minus a month of seconds means the long-time voice.
            // Anything else gets the regular suit-change voice.
            if (!State.Inst.LastTookOffSuitAt.HasValue)
            {
                conditionType = VoiceMotionConditionType.SuitChangeFirst;
            }
            else if (State.Inst.LastTookOffSuitAt.Value < Clock.Timestamp.Value - Constant.NumberOfSecondInAMonth)
            {
                conditionType = VoiceMotionConditionType.WearAfterLongTime;
            }

            // The query allows every stage up to the current one and First takes the first row it
            // returns, throwing when there is none.
            return VoiceMotion.SelmeVelCreate(VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, stage, conditionType).First().VoiceMotionId);
        }

        /// <summary>
        /// 友好度ログインボイスを取得します。
        /// </summary>
        public static VoiceMotion GetFriendshipLoginVoiceMotion(Mode mode, int cardId)
        {
            int idolId = CardMaster.Get(cardId).IdolId;
            var chooser = new VoiceMotionChooser(mode);
            // Ranks every other idol by friendship with this one and keeps the highest. First
            // throws if the master lists no other idol. Rows up to the current friendship level
            // for that single pair form the candidates.
            var friendshipIdolId = IdolMaster.Select().Select(m => m.Id)
                .Where(i => idolId != i).ToDictionary(k => k, v => IdolDM.GetIdolFriendship(idolId, v))
                .OrderByDescending(c => c.Value).Select(c => c.Key).First();

            foreach (var voiceMotion in SelectByFriendship(idolId, friendshipIdolId, IdolDM.GetIdolFriendshipLevel(idolId, friendshipIdolId)))
            {
                chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
            }

            var tmpMotion = chooser.Choose();

            if (tmpMotion != null)
            {
                return tmpMotion;
            }

            // When no friendship row qualifies, the regular login voice logic runs with its own
            // chooser.
            return GetLoginVoiceMotion(mode, cardId);
        }

        /// <summary>
        /// 友好度タッチボイスを取得します。
        /// </summary>
        public static VoiceMotion GetFriendshipTouchVoiceMotion(Mode mode, int cardId, string[] partsNames)
        {
            int idolId = CardMaster.Get(cardId).IdolId;
            var chooser = new VoiceMotionChooser(mode);

            // Priority is level * IndexBase + index. The index is the idol's position in ascending
            // friendship order, so within one level a closer idol ranks higher. Example: level 2
            // at index 3 gives 20003, which beats level 1 at index 9, 10009. The rows' own
            // Priority values are not used here.
            const int IndexBase = 10000;
            int idolLoveLevelStage = IdolDM.GetIdolLoveLevelStage(idolId);

            foreach (var t in IdolMaster.Select()
                                .Where(m => idolId != m.Id)
                                .Select(m => new { m.Id, IdolFriendship = IdolDM.GetIdolFriendship(idolId, m.Id) })
                                .OrderBy(m => m.IdolFriendship)
                                .Select((m, i) => new
                                {
                                    ToIdolId = m.Id,
                                    IdolFriendshipLevel = IdolDM.GetIdolFriendshipLevel(idolId, m.Id),
                                    Index = i
                                }))
            {
                foreach (var voiceMotion in SelectByFriendship(idolId, t.ToIdolId, t.IdolFriendshipLevel))
                {
                    chooser.Add(voiceMotion.VoiceMotionId, t.IdolFriendshipLevel * IndexBase + t.Index, false);
                }

            }

            // The login/touch pool is added afterwards with its own row priorities and competes in
            // the same priority-ordered chooser as the friendship rows.
            chooser.AddLoginTouchVoiceMotion(mode, cardId, idolId, idolLoveLevelStage);

            var tmpMotion = chooser.Choose();

            if (tmpMotion != null)
            {
                return tmpMotion;
            }

            // The fallback always allows approach motions, whatever exceptNearMotion the caller
            // would otherwise use.
            return GetTouchVoiceMotion(mode, cardId, partsNames, false);
        }

        /// <summary>
        /// 友好度レベルアップボイスを取得します。
        /// </summary>
        public static VoiceMotion GetFriendshipRankStageChangeVoiceMotion(int fromIdolId, int toIdolId, int friendshipRankStage)
        {
            // Matches the exact friendship level reached, not levels below it; First throws when
            // no row exists for that pair and level.
            return VoiceMotion.SelmeVelCreate(VoiceMotionConditionFriendshipMaster.Select("WHERE from_idol_id = ? AND to_idol_id = ? AND friendship_level = ?",
                fromIdolId, toIdolId, friendshipRankStage).First().VoiceMotionId);
        }

        /// <summary>
        /// アイドル衣装固有ログインボイスを取得します。
        /// </summary>
        public static VoiceMotion GetIdolSuitLoginVoiceMotion(Mode mode, int cardId)
        {
            var chooser = new VoiceMotionChooser(mode);

            // Card rows unlocked up to the stage stored for this card on the user's card entry are
            // the only candidates; if none is chosen, the full login logic runs.
            foreach (var voiceMotion in SelectByCard(cardId, UserDM.UserCardUniqueByCardId[cardId].VoiceConditionStage))
            {
                chooser.Add(voiceMotion.VoiceMotionId, voiceMotion.Priority, false);
            }

            VoiceMotion tmpMotion = chooser.Choose();
            if (tmpMotion != null)
            {
                return tmpMotion;
            }

            return GetLoginVoiceMotion(mode, cardId);
        }

        /// <summary>
        /// 愛レベルUPボイスを取得します。
        /// </summary>
        public static VoiceMotion GetLoveLevelStageChangeVoiceMotion(int idolId, int loveLevelStage)
        {
            // Rows are keyed by the stage before the change, so reaching stage 3 looks up
            // love_level_stage 2, with an exact match rather than <=.
            return VoiceMotion.SelmeVelCreate(VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage = ? AND condition_type = ?", idolId, loveLevelStage - 1, VoiceMotionConditionType.MoreLove).First().VoiceMotionId);
        }

        /// <summary>
        /// カレンダーの新ボイスを取得します。
        /// </summary>
        public static VoiceMotion GetNewVoiceMotion(VoiceMotionConditionCardMaster.Row voiceMotion)
        {
            // Wraps the calendar row's ID directly, bypassing the chooser, the used set and the
            // once-a-day record.
            return VoiceMotion.SelmeVelCreate(voiceMotion.VoiceMotionId);
        }

        public static float GetNextIdleMototionWaitTime(Mode mode, int cardId)
        {
            // Delay before the next idle motion, drawn at random from the home idle time range
            // given by the two constants.
            return SelmeVel.UIRandom.Range(Constant.HomeMotionIdleMinTime, Constant.HomeMotionIdleMaxTime + 1);
        }
        #region 共通
        /// <summary>
        /// ボイスモーション選択処理クラス
        /// </summary>
        private class VoiceMotionChooser
        {
            /// <summary>
            /// True when approach motions must be skipped; the constructor forces it on for every
            /// mode except Home.
            /// </summary>
            private bool exceptNearMotion;
            /// <summary>
            /// Candidate IDs grouped by priority. A HashSet per priority means an ID added twice
            /// under one priority counts once, though the same ID can sit under several priorities.
            /// </summary>
            private Dictionary<int, HashSet<string>> dict = new Dictionary<int, HashSet<string>>();
            /// <summary>
            /// IDs registered as once-a-day. Registration is sticky, so an ID added once with true
            /// and once with false is treated as once-a-day.
            /// </summary>
            private HashSet<string> onceDay = new HashSet<string>();

            public VoiceMotionChooser(Mode mode, bool exceptNearMotion = false)
            {
                this.exceptNearMotion = exceptNearMotion || mode != Mode.Home;
            }

            // ボイス登録処理
            public void Add(string voiceMotionId, int priority, bool isOnceDay)
            {
                if (!dict.ContainsKey(priority))
                {
                    dict[priority] = new HashSet<string>();
                }

                dict[priority].Add(voiceMotionId);

                if (isOnceDay)
                {
                    onceDay.Add(voiceMotionId);
                }
            }

            // 実装ロジック：優先度が同じリストの中からランダムに選ぶ
            public VoiceMotion Choose()
            {
                // Makes at most two passes. The second runs only after the used set is cleared, so
                // recent clips are avoided until no unused candidate is left.
                for (int loopCount = 0; loopCount < 2; ++loopCount)
                {
                    List<string> nears = new List<string>();

                    // 優先度の降順で適用管理から見て未使用か、一日一度ボイスで有効なものを探索する
                    foreach (var group in dict.OrderByDescending(x => x.Key))
                    {
                        // 未使用候補の列挙
                        var valids = new List<string>();
                        foreach (var voiceMotionId in group.Value)
                        {
                            // A candidate is valid only if it is absent from the shared used set
                            // and, when it is once-a-day, absent from today's stored list.
                            if (!State.Inst.UsedVoiceMotionId.Contains(voiceMotionId) && !HasAlreadyPlayedVoiceMotion(voiceMotionId))
                            {
                                valids.Add(voiceMotionId);
                            }
                        }

                        if (valids.Count == 0)
                        {
                            continue; // 未使用候補がないので次の優先度を探索する
                        }

                        // 未使用ボイスからランダムで選択
                        string chosenVoiceMotionId = valids[new System.Random().Next(0, valids.Count)];

                        // 続けて同じボイスが使われないようにする
                        State.Inst.UsedVoiceMotionId.Add(chosenVoiceMotionId);

                        // 接近ボイスは再生しない
                        VoiceMotion chosenVoiceMotion = VoiceMotion.SelmeVelCreate(chosenVoiceMotionId);
                        // An approach pick is already marked used, and the search moves on to the
                        // next lower priority group. Each group contributes at most one pick per
                        // pass, so nears reaching dict.Count means every group's pick was an
                        // approach motion; the search then ends with null and no second pass.
                        if (exceptNearMotion && chosenVoiceMotion.IsApproachVoiceMotion)
                        {
                            nears.Add(chosenVoiceMotion.Id);
                            if (nears.Count >= dict.Count) // 接近ボイスの数が優先度の数に達したら探索を打ち切る
                            {
                                return null;
                            }
                            continue;
                        }

                        // The once-a-day record is written only for a clip actually returned,
                        // never for a skipped approach motion.
                        if (onceDay.Contains(chosenVoiceMotionId))
                        {
                            SetOnceDayVoiceMotionId(chosenVoiceMotionId);
                        }
                        // The last returned ID is kept in shared state alongside the used set.
                        State.Inst.ChosenVoiceMotionId = chosenVoiceMotionId;
                        return VoiceMotion.SelmeVelCreate(chosenVoiceMotionId);
                    }

                    //ここまで探索して有効なものがなかった場合、使用済みをクリアして再探索する。
                    if (loopCount == 1)
                    {
                        return null;
                    }
                    else
                    {
                        // Clearing the used set affects shared state, so later choosers and calls
                        // also start without the repeat history.
                        State.Inst.UsedVoiceMotionId.Clear();
                    }
                }
                return null;
            }

            /// <summary>
            /// Fills the chooser with the common, birthday, Home, friendship, card and limited-time
            /// pools, each row carrying its own priority. Add order does not matter because Choose
            /// sorts by priority. Idol birthday rows are added whenever HomeState holds entries for
            /// the idol.
            /// </summary>
            public void AddLoginTouchVoiceMotion(Mode mode, int cardId, int idolId, int loveLevelStage)
            {
                // 共通
                foreach (var voice in SelectCommon(idolId, loveLevelStage))
                {
                    Add(voice.VoiceMotionId, voice.Priority, false);
                }

                // ユーザー誕生日
                if (UserDM.IsUserBirthday())
                {
                    foreach (var voice in SelectBirthday(idolId, loveLevelStage))
                    {
                        Add(voice.VoiceMotionId, voice.Priority, false);
                    }
                }

                // アイドル誕生日
                {
                    foreach (var voice in SelectVoiceIdolBirthday(idolId, loveLevelStage))
                    {
                        Add(voice.VoiceMotionId, voice.Priority, false);
                    }
                }

                // Home用
                if (mode == Mode.Home)
                {
                    foreach (var voice in SelectHome(idolId, loveLevelStage))
                    {
                        Add(voice.VoiceMotionId, voice.Priority, true);
                    }
                }

                // 友好度カスタム登場ボイス
                foreach (var toIdolId in IdolMaster.Select().Select(m => m.Id))
                {
                    if (toIdolId != idolId)
                    {
                        // Uses the level from before the latest change; only pairs above level 0
                        // contribute rows, up to that level.
                        var currentFriendshipLevel = IdolDM.GetBeforeIdolFriendshipLevel(idolId, toIdolId);

                        if (currentFriendshipLevel > 0)
                        {
                            foreach (var voice in SelectByFriendship(idolId, toIdolId, currentFriendshipLevel))
                            {
                                Add(voice.VoiceMotionId, voice.Priority, false);
                            }
                        }
                    }
                }

                // カードのボイス 
                {
                    foreach (var voice in SelectByCard(cardId, UserDM.UserCardUniqueByCardId[cardId].VoiceConditionStage))
                    {
                        Add(voice.VoiceMotionId, voice.Priority, false);
                    }
                }

                // 時間限定系
                foreach (var condition in SelectLimitedTime(idolId, loveLevelStage))
                {
                    // Limited-time rows decide for themselves whether they count as once-a-day.
                    Add(condition.VoiceMotionId, condition.Priority, condition.OnceDay);
                }
            }
            private void SetOnceDayVoiceMotionId(string voiceMotionId)
            {
                // The stored value has the form YYYYMMDD=id1,id2. When it is empty or from another
                // day it is replaced by today's date and this ID; on the same day the ID is
                // appended. Example: a stored today=a followed by picking b gives today=a,b.
                string code = PeLocalStorage.Live2DOnceDay ?? string.Empty;

                var now = TimeDM.ToLocalTime(Clock.Timestamp.Value);
                var nowDate = now.Year.ToString("D4") + now.Month.ToString("D2") + now.Day.ToString("D2");

                if (code == string.Empty)
                {
                    PeLocalStorage.Live2DOnceDay = nowDate + "=" + voiceMotionId;
                    return;
                }

                var codes = code.Split('=');
                if (codes[0] != nowDate)
                {
                    PeLocalStorage.Live2DOnceDay = nowDate + "=" + voiceMotionId;
                }
                else
                {
                    PeLocalStorage.Live2DOnceDay = nowDate + "=" + codes[1] + "," + voiceMotionId;
                }
            }

            /// <summary>
            ///  既に再生した一日一度voiceMotionですか？
            /// </summary>
            private bool HasAlreadyPlayedVoiceMotion(string voiceMotionId)
            {
                // IDs not registered as once-a-day never count as played, whatever the stored list
                // holds.
                if (!onceDay.Contains(voiceMotionId))
                {
                    return false;
                }

                var code = PeLocalStorage.Live2DOnceDay ?? string.Empty;
                if (code == string.Empty)
                {
                    return false;
                }

                var today = TimeDM.ToLocalTime(Clock.Timestamp.Value);
                var todayDate = today.Year.ToString("D4") + today.Month.ToString("D2") + today.Day.ToString("D2");

                var codes = code.Split('=');
                // A list from another day is stale, so everything counts as not yet played today.
                if (codes[0] != todayDate)
                {
                    return false;
                }

                if (codes[1].Split(',').Contains(voiceMotionId))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 共通のボイスタイプを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectCommon(int idolId, int loveLevelStage)
        {
            VoiceMotionConditionType timeZone;
            // Maps the local hour to a time-of-day type. Hours 23 and 0 to 4 fall to Midnight, and
            // so does any value outside 0 to 23. Example: hour 15 gives Afternoon.
            switch (TimeDM.ToLocalTime(Clock.Timestamp.Value).Hour)
            {
                case 5:
                case 6:
                    timeZone = VoiceMotionConditionType.EarlyMorning;
                    break;

                case 7:
                case 8:
                case 9:
                case 10:
                    timeZone = VoiceMotionConditionType.Morning;
                    break;

                case 11:
                case 12:
                case 13:
                    timeZone = VoiceMotionConditionType.Noon;
                    break;

                case 14:
                case 15:
                    timeZone = VoiceMotionConditionType.Afternoon;
                    break;

                case 16:
                case 17:
                    timeZone = VoiceMotionConditionType.Evening;
                    break;

                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    timeZone = VoiceMotionConditionType.Night;
                    break;

                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 23:
                default:
                    timeZone = VoiceMotionConditionType.Midnight;
                    break;
            }

            var livePoint = UserDM.GetLivePoint();
            var crrLivePoint = livePoint.LivePoint;
            // Buckets the current live points. For a maximum of 100, the full threshold is
            // floor(95) = 95 and half is 50. So 96 and up is LpFull, 50 to 95 is LpMoreHalf, above
            // the cheapest difficulty's cost is LpLessHalf, and anything else is LpEmpty.
            var maxLivePointFull = (int)Math.Floor(livePoint.MaxLivePoint * 0.95);
            var maxLivePointHalf = livePoint.MaxLivePoint / 2;

            var livePointMin =  LiveDifficultyMaster.Select().Min(l => l.LivePoint);

            VoiceMotionConditionType livePointType;
            if (crrLivePoint > maxLivePointFull)
            {
                livePointType = VoiceMotionConditionType.LpFull;
            }
            else if (crrLivePoint >= maxLivePointHalf)
            {
                livePointType = VoiceMotionConditionType.LpMoreHalf;
            }
            else if (crrLivePoint > livePointMin)
            {
                livePointType = VoiceMotionConditionType.LpLessHalf;
            }
            else
            {
                livePointType = VoiceMotionConditionType.LpEmpty;
            }

            // One query returns the all-day, time-of-day and live-point rows. love_level_stage <=
            // stage keeps rows unlocked at earlier stages eligible too.
            return VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type IN (?, ?, ?)", idolId, loveLevelStage, VoiceMotionConditionType.AllDay, timeZone, livePointType);
        }

        /// <summary>
        /// ユーザー誕生日ボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectBirthday(int idolId, int loveLevelStage)
        {
            // Same stage filter as the common rows, limited to the user-birthday condition type.
            return VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, loveLevelStage, VoiceMotionConditionType.UserBirthday);
        }

        /// <summary>
        /// カムバックボイスを返します
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectComeback(int idolId, int loveLevelStage)
        {
            return VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, loveLevelStage, VoiceMotionConditionType.ComeBack);
        }

        /// <summary>
        /// プレイ記念ボイスを返します
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectPlayMemorial(int idolId, int loveLevelStage)
        {
            return VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, loveLevelStage, VoiceMotionConditionType.LoginDays);
        }

        /// <summary>
        /// ホームボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectHome(int idolId, int loveLevelStage)
        {
            // Runs lazily as an iterator, so the unread-notice, present and story checks are
            // evaluated when the caller enumerates it, not when it is called.
            if (State.Inst.HomeState.NoticeUnreadCount >= 1)
            {
                foreach (var m in VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, loveLevelStage, VoiceMotionConditionType.NoticeNotYet))
                {
                    yield return m;
                }
            }

            if (State.Inst.HomeState.PresentCount >= 1)
            {
                foreach (var m in VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, loveLevelStage, VoiceMotionConditionType.PresentBoxNotYet))
                {
                    yield return m;
                }
            }

            // ストーリー位置情報を使う
            if (UserDM.UserStoryMainPartById.Any(s => s.Value.NewEpisodeNo != s.Value.ReadEpisodeNo) ||
                UserDM.UserCardUniqueByCardId.Select(c => c.Value.StorySideNo).Sum() > UserDM.UserStorySideById.Count())
            {
                // Story reminders are added when any main part's newest episode differs from the
                // one read. They are also added when the side-story numbers summed over the user's
                // cards exceed the number of side-story entries the user has.
                foreach (var m in VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, loveLevelStage, VoiceMotionConditionType.StoryNotYet))
                {
                    yield return m;
                }
            }
        }

        /// <summary>
        /// アイドル待機ボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectIdle(int idolId, int loveLevelStage)
        {
            return VoiceMotionConditionIdolMaster.Select("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type = ?", idolId, loveLevelStage, VoiceMotionConditionType.Idle);
        }

        /// <summary>
        /// アイドル縦画面タッチボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectVertical(int idolId, int loveLevelStage, string[] partsNames)
        {
            // Maps Live2D hit-area names to vertical touch types, with both arm variants sharing
            // one type. A name missing from the map throws KeyNotFoundException from the indexer.
            var tapDictionary = new Dictionary<string, VoiceMotionConditionType>
            {
                { "D_REF_PT_FACE",      VoiceMotionConditionType.VerticalFace },
                { "D_REF_PT_NECK",      VoiceMotionConditionType.VerticalNeck },
                { "D_REF_PT_HAND_R",    VoiceMotionConditionType.VerticalHandR },
                { "D_REF_PT_HAND_L",    VoiceMotionConditionType.VerticalHandL },
                { "D_REF_PT_ARM_R",     VoiceMotionConditionType.VerticalArmR },
                { "D_REF_PT_ARM_L",     VoiceMotionConditionType.VerticalArmL },
                { "D_REF_PT_ARM_R2",    VoiceMotionConditionType.VerticalArmR },
                { "D_REF_PT_ARM_L2",    VoiceMotionConditionType.VerticalArmL },
                { "D_REF_PT_MOUTH",     VoiceMotionConditionType.VerticalMouth },
                { "D_REF_PT_HEAD",      VoiceMotionConditionType.VerticalHead },
                { "D_REF_PT_CHEEK",     VoiceMotionConditionType.VerticalCheek },
                { "D_REF_PT_HIP",       VoiceMotionConditionType.VerticalHip },
                { "D_REF_PT_LEG_R",     VoiceMotionConditionType.VerticalLegR },
                { "D_REF_PT_LEG_L",     VoiceMotionConditionType.VerticalLegL },
                { "D_REF_PT_HEART",     VoiceMotionConditionType.VerticalHeart },
                { "D_REF_PT_SIDEBODY1", VoiceMotionConditionType.VerticalSidebody1 },
                { "D_REF_PT_SIDEBODY2", VoiceMotionConditionType.VerticalSidebody2 },
                { "D_REF_PT_SIDEBODY3", VoiceMotionConditionType.VerticalSidebody3 },
                { "D_REF_PT_UPPERBODY", VoiceMotionConditionType.VerticalUpperbody },
            };

            // The part types are inlined as their numeric enum values because their count varies
            // per tap. The all-body type is bound as the final placeholder, so every tap also
            // matches all-body rows.
            return VoiceMotionConditionIdolMaster.Select(
                string.Format("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type IN ({0}, ?)",
                string.Join(",", partsNames.Select(name => ((int)tapDictionary[name]).ToString()).ToArray())),
                idolId,
                loveLevelStage,
                VoiceMotionConditionType.VerticalAllbody);
        }

        /// <summary>
        /// アイドルタッチボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionIdolMaster.Row> SelectTouch(int idolId, int loveLevelStage, string[] partsNames)
        {
            // Same hit-area mapping as the vertical version, but to the regular touch types, used
            // in every mode.
            var tapDictionary = new Dictionary<string, VoiceMotionConditionType>
            {
                { "D_REF_PT_FACE",      VoiceMotionConditionType.Face },
                { "D_REF_PT_NECK",      VoiceMotionConditionType.Neck },
                { "D_REF_PT_HAND_R",    VoiceMotionConditionType.HandR },
                { "D_REF_PT_HAND_L",    VoiceMotionConditionType.HandL },
                { "D_REF_PT_ARM_R",     VoiceMotionConditionType.ArmR },
                { "D_REF_PT_ARM_L",     VoiceMotionConditionType.ArmL },
                { "D_REF_PT_ARM_R2",    VoiceMotionConditionType.ArmR },
                { "D_REF_PT_ARM_L2",    VoiceMotionConditionType.ArmL },
                { "D_REF_PT_MOUTH",     VoiceMotionConditionType.Mouth },
                { "D_REF_PT_HEAD",      VoiceMotionConditionType.Head },
                { "D_REF_PT_CHEEK",     VoiceMotionConditionType.Cheek },
                { "D_REF_PT_HIP",       VoiceMotionConditionType.Hip },
                { "D_REF_PT_LEG_R",     VoiceMotionConditionType.LegR },
                { "D_REF_PT_LEG_L",     VoiceMotionConditionType.LegL },
                { "D_REF_PT_HEART",     VoiceMotionConditionType.Heart },
                { "D_REF_PT_SIDEBODY1", VoiceMotionConditionType.Sidebody1 },
                { "D_REF_PT_SIDEBODY2", VoiceMotionConditionType.Sidebody2 },
                { "D_REF_PT_SIDEBODY3", VoiceMotionConditionType.VerticalSidebody3 },
                { "D_REF_PT_UPPERBODY", VoiceMotionConditionType.VerticalUpperbody },
            };

            return VoiceMotionConditionIdolMaster.Select(
                string.Format("WHERE idol_id = ? AND love_level_stage <= ? AND condition_type IN ({0}, ?)",
                string.Join(",", partsNames.Select(name => ((int)tapDictionary[name]).ToString()).ToArray())),
                idolId,
                loveLevelStage,
                VoiceMotionConditionType.Allbody);
        }

        /// <summary>
        /// 衣装固有ボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionCardMaster.Row> SelectByCard(int cardId, int contentBoardStage)
        {
            // Card rows whose voice_condition_stage is at or below the card's stage, so earlier
            // unlocks stay eligible.
            return VoiceMotionConditionCardMaster.Select("WHERE card_id = ? AND voice_condition_stage <= ?", cardId, contentBoardStage);
        }

        /// <summary>
        /// 友好度ボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceMotionConditionFriendshipMaster.Row> SelectByFriendship(int fromIdolId, int toIdolId, int friendshipLevel)
        {
            // Friendship rows for one direction of a pair, from_idol_id to to_idol_id, at or below
            // the given level.
            return VoiceMotionConditionFriendshipMaster.Select("WHERE from_idol_id = ? AND to_idol_id = ? AND friendship_level <= ?", fromIdolId, toIdolId, friendshipLevel);
        }

        /// <summary>
        /// 時間限定ボイスを返します。
        /// </summary>
        private static IEnumerable<VoiceConditionPeriod> SelectLimitedTime(int idolId, int loveLevelStage)
        {
            // Entries come from HomeState per idol. A null LoveLevelStage means no stage limit,
            // and only entries whose EndAt is still after now are returned.
            if (!State.Inst.HomeState.VoiceConditionPeriod.ContainsKey(idolId))
            {
                yield break;
            }

            var now = Clock.Timestamp.Value;

            foreach (var x in State.Inst.HomeState.VoiceConditionPeriod[idolId])
            {
                // LoveLevelStageがnullの場合は段階による絞り込みをしない
                if (x.LoveLevelStage.HasValue &&
                    x.LoveLevelStage.Value > loveLevelStage)
                {
                    continue;
                }

                if (now < x.EndAt)
                {
                    yield return x;
                }
            }
        }

        /// <summary>
        /// アイドル誕生日ボイスを返します。
        /// </summary>
        static IEnumerable<VoiceConditionIdolBirthday> SelectVoiceIdolBirthday(int fromIdolId, int loveLevelStage)
        {
            // Same per-idol lookup and stage filter as the limited-time rows, without any time
            // check; whatever HomeState holds for the idol is returned.
            if (!State.Inst.HomeState.VoiceConditionIdolBirthday.ContainsKey(fromIdolId))
            {
                yield break;
            }

            foreach (var x in State.Inst.HomeState.VoiceConditionIdolBirthday[fromIdolId])
            {
                if (x.LoveLevelStage.HasValue &&
                    x.LoveLevelStage.Value > loveLevelStage)
                {
                    continue;
                }

                yield return x;
            }
        }

        /// <summary>
        /// カムバックボイスの期間内かどうかを返します
        /// </summary>
        private static bool IsComebackPeriod()
        {
            // The push time is stored as a numeric string of seconds. Empty or null means no
            // comeback window, and a non-numeric value makes Convert.ToInt64 throw.
            string code = PeLocalStorage.PushNotificationAtKey ?? string.Empty;

            if (code == string.Empty)
            {
                return false;
            }

            long startTime = Convert.ToInt64(code);
            var fromTime = TimeDM.ToLocalTime(Clock.Timestamp.Value);
            var toTime = TimeDM.ToLocalTime(startTime);

            // Elapsed seconds are truncated to a long and must be below ComebackPeriodTime.
            // Example: a push one hour ago is inside the window, while one twenty-five hours ago
            // is outside.
            if (((long)(fromTime - toTime).TotalSeconds) < Live2DDM.ComebackPeriodTime)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
