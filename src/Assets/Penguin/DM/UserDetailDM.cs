/*
 * Turns a user detail API response into display models for the profile screen, and supplies the
 * local player's birthday text. GetUserDetail sends the request and builds a UserDetail inside the
 * response callback. That constructor fills every section in one pass: the leader card image and
 * centre idol transform, a live clear ranking padded to a fixed length, clear counts per
 * difficulty, the idol participation ranking, heart links from the leader idol to every other
 * idol, and idols grouped by IdolGroup. The nested classes expose only private setters and are not
 * changed after construction.
 */
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM {

    public static class UserDetailDM {

        /// <summary>
        /// Pairs an idol's default thumbnail with that idol's theme colour from the idol master,
        /// and keeps the love value exactly as passed in.
        /// </summary>
        public class LoveThumbnail {
            public LoveThumbnail(int idolId, int love) {
                this.Thumbnail = new DefaultIdolThumbnail(idolId);
                this.ThemeColor = new RGBA(IdolMaster.Get(idolId).ThemeColor);
                this.Love = love;
            }

            public RGBA ThemeColor {
                get;
                private set;
            }

            public int Love {
                get;
                private set;
            }

            public DefaultIdolThumbnail Thumbnail {
                get;
                private set;
            }

        }

        /// <summary>
        /// Holds the full perfect, full combo and clear counts for one difficulty. UserDetail
        /// builds one per LiveDifficulty value and uses zeros when the response lacks that
        /// difficulty.
        /// </summary>
        public class LiveClearCount {
            public LiveClearCount(
                int fullPerfectCount,
                int fullComboCount,
                int clearCount) {
                this.FullPerfectCount = fullPerfectCount;
                this.FullComboCount = fullComboCount;
                this.ClearCount = clearCount;
            }

            public int ClearCount {
                get;
                private set;
            }

            public int FullComboCount {
                get;
                private set;
            }

            public int FullPerfectCount {
                get;
                private set;
            }

        }

        /// <summary>
        /// One row of the live clear ranking. UserDetail also uses it for padding rows, with an
        /// empty name and a zero count.
        /// </summary>
        public class LiveClearCountRank {
            public LiveClearCountRank(int rank, string name, int clearCount) {
                this.Rank = rank;
                this.Name = name;
                this.ClearCount = clearCount;
            }
            public int ClearCount {
                get;
                private set;
            }

            public string Name {
                get;
                private set;
            }

            public int Rank {
                get;
                private set;
            }
        }

        public class UserDetail {
            /// <summary>
            /// Every master lookup happens in this constructor. The LINQ First calls below throw
            /// InvalidOperationException if no live name or user idol entry matches.
            /// </summary>
            public UserDetail(UserDetailResponse userDetail) {
                this.UserId = userDetail.UserId;
                this.Name = userDetail.Name;
                this.Level = userDetail.Level;

                // カード画像情報取得
                CardImageMaster.Row cardImage = CardImageMaster.Get(userDetail.LeaderCardId, userDetail.LeaderCardImageStep);
                CardImageCenterIdolMaster.Row idol = CardImageCenterIdolMaster.Get(userDetail.LeaderCardId, userDetail.LeaderCardImageStep);
                this.CenterIdolImagePath = cardImage.IdolAssetPath;
                // The centre idol master stores offsets, rotation and scale as integers ten
                // thousand times the real value, so dividing by 10000f gives the float; for
                // example, 15000 becomes 1.5.
                this.CenterIdolOffsetX = idol.OffsetXToFixRate / 10000f;
                this.CenterIdolOffsetY = idol.OffsetYToFixRate / 10000f;
                this.CenterIdolRotationDegree = idol.DegreeToFixRate / 10000f;
                this.CenterIdolScale = idol.ScaleToFixRate / 10000f;
                this.Message = userDetail.Message;

                this.CanFriendRequest = userDetail.CanFriendRequest;
                this.LeaderIdolId = CardMaster.Get(userDetail.LeaderCardId).IdolId;
                this.ThemeColor = new RGBA(IdolMaster.Get(this.LeaderIdolId).ThemeColor);
                this.BackgroundTheme = new BackgroundTheme(true);

                this.CardImage = new CardImage(userDetail.LeaderCardId, userDetail.LeaderCardImageStep);
                this.LastLogin = TimeDM.ConvertToLastLoginString(userDetail.LastLoginAt);

                // Rows are sorted by clear count, descending. Each rank is the number of entries
                // with a strictly larger count, plus one, so ties share a rank and the next rank
                // skips: counts 9, 7, 7, 4 give ranks 1, 2, 2, 4. Because Take follows a lazy
                // Select, the live master query and the rank count run only for the rows actually
                // kept.
                int displayCount = Constant.DisplayCountOfLiveClearCountRanking;
                this.LiveClearCountRanking = userDetail.UserLiveClearCountList.OrderByDescending(s => s.ClearCount).Select(c => {
                    return new LiveClearCountRank(
                        userDetail.UserLiveClearCountList.Count(s2 => s2.ClearCount > c.ClearCount) + 1,
                        LiveMaster.Select("WHERE live_info_id = ?", c.LiveInfoId).First().Name,
                        c.ClearCount);
                }).Take(displayCount).ToList<LiveClearCountRank>();
                // Pads the list to exactly displayCount rows, with placeholder ranks continuing
                // from the real rows. With 2 real rows and a displayCount of 5, rows ranked 3, 4
                // and 5 are added with empty names.
                int listCount = this.LiveClearCountRanking.Count;
                for (int i = listCount; i < displayCount; i++) {
                    this.LiveClearCountRanking.Add(new LiveClearCountRank(i + 1, string.Empty, 0));
                }
                // ToDictionary throws ArgumentException if the response holds two summaries for
                // the same difficulty. The clear count taken from each summary is ClearKindsCount.
                Dictionary<LiveDifficulty, UserLiveDifficultySummaryLite> dic = userDetail.UserDifficultySummaryList.ToDictionary<UserLiveDifficultySummaryLite, LiveDifficulty, UserLiveDifficultySummaryLite>(c => c.LiveDifficulty, c => c);
                this.LiveDifficultyClearCount = new List<LiveClearCount>();
                // Adds one entry per LiveDifficulty value in Enum.GetValues order, which is
                // ascending underlying value. This makes the list index follow difficulty order
                // whatever order the response uses.
                foreach (LiveDifficulty item in Enum.GetValues(typeof(LiveDifficulty))) {
                    if (dic.ContainsKey(item)) {
                        this.LiveDifficultyClearCount.Add(new LiveClearCount(dic[item].FullPerfectCount, dic[item].FullComboCount, dic[item].ClearKindsCount));
                    } else {
                        this.LiveDifficultyClearCount.Add(new LiveClearCount(0, 0, 0));
                    }
                }
                this.TotalLiveClearCount = userDetail.LiveTotalCount;
                // True when the shown profile belongs to the logged-in user.
                this.IsMine = UserDM.UserId == this.UserId;
                this.LiveUseIdolRankingList = new List<UserDetailDM.LiveUseIdolRanking>();
                // Keeps the top idols by participation count. Ranks count strictly larger values
                // across the whole idol list, so ties share a rank. Unlike the clear ranking, this
                // list is not padded and may be shorter than the constant.
                this.LiveUseIdolRankingList = userDetail.UserIdolList
                    .OrderByDescending(s => s.LiveParticipationCount)
                    .Take(Constant.IdolLiveParticipationCountRanking)
                    .Select(c => new UserDetailDM.LiveUseIdolRanking(c.IdolId, userDetail.UserIdolList.Count(s2 => s2.LiveParticipationCount > c.LiveParticipationCount) + 1, c.LiveParticipationCount))
                    .ToList<UserDetailDM.LiveUseIdolRanking>();
                HeartLinkList = new List<HeartLink>();

                // Every idol except the leader, in display priority order, gets a heart link. A
                // friendship record is matched by id = leader id × coefficient + other idol id; if
                // the coefficient were 1000, leader 3 and idol 7 would match 3007. An idol with no
                // matching record gets a zero-progress link.
                foreach (var otherIdol in IdolMaster.Select("WHERE id != ? ORDER BY display_priority", LeaderIdolId)) {
                    var us = userDetail.UserFriendshipList.FirstOrDefault(f => f.IdolFriendshipId == (LeaderIdolId * Constant.IdolFriendshipIdCoefficient + otherIdol.Id)); 
                    if (us != null) {
                        HeartLinkList.Add(new HeartLink(LeaderIdolId, us));
                    } else {
                        HeartLinkList.Add(new HeartLink(otherIdol.Id));
                    }
                }
                // Every IdolGroup key is added first, so groups without idols still appear as
                // empty lists and the indexer below cannot miss a key for any enum value.
                Idols = new Dictionary<IdolGroup, List<UserDetailDM.Idol>>();
                foreach (IdolGroup item2 in Enum.GetValues(typeof(IdolGroup)).Cast<IdolGroup>()) {
                    this.Idols.Add(item2, new List<UserDetailDM.Idol>());
                }
                // Idols are appended to their group in display priority order. The response must
                // contain a user idol entry for each idol in the master.
                foreach (IdolMaster.Row idolMaster in IdolMaster.Select(string.Empty, new object[0]).OrderBy(s => s.DisplayPriority)) {
                    this.Idols[idolMaster.IdolGroup].Add(new Idol(idolMaster, userDetail.UserIdolList.First(i => i.IdolId == idolMaster.Id), userDetail.FavoriteIdolId));
                }
            }

            public bool IsMine {
                get;
                private set;
            }

            public List<LiveUseIdolRanking> LiveUseIdolRankingList {
                get;
                private set;
            }

            public List<HeartLink> HeartLinkList {
                get;
                private set;
            }

            /// <summary>
            /// センターアイドル画像
            /// </summary>
            public string CenterIdolImagePath {
                get; private set;
            }
            /// <summary>
            /// オフセット調整率X
            /// </summary>
            public float CenterIdolOffsetX {
                get; private set;
            }
            /// <summary>
            /// オフセット調整率Y
            /// </summary>
            public float CenterIdolOffsetY {
                get; private set;
            }
            /// <summary>
            /// 角度
            /// </summary>
            public float CenterIdolRotationDegree {
                get; private set;
            }
            /// <summary>
            /// スケール調整率
            /// </summary>
            public float CenterIdolScale {
                get; private set;
            }

            /// <summary>
            /// ユーザーID
            /// </summary>
            public int UserId {
                get; private set;
            }

            /// <summary>
            /// 名前
            /// </summary>
            public string Name {
                get; private set;
            }

            /// <summary>
            /// レベル
            /// </summary>
            public int Level {
                get; private set;
            }

            /// <summary>
            /// 背景テーマ
            /// </summary>
            public BackgroundTheme BackgroundTheme {
                get; private set;
            }

            /// <summary>
            /// カードイメージ
            /// </summary>
            public CardImage CardImage {
                get; private set;
            }

            /// <summary>
            /// メッセージ
            /// </summary>
            public string Message {
                get; private set;
            }

            /// <summary>
            /// フレンドリクエスト可能か
            /// </summary>
            public bool CanFriendRequest {
                get; private set;
            }

            /// <summary>
            /// リーダーのカードのアイドルID
            /// </summary>
            public int LeaderIdolId {
                get; private set;
            }

            /// <summary>
            /// テーマカラー
            /// </summary>
            public RGBA ThemeColor {
                get; private set;
            }

            /// <summary>
            /// ユーザーが最後にログインした時間
            /// </summary>
            public string LastLogin {
                get; private set;
            }

            /// <summary>
            /// ライブクリア数ランキング
            /// </summary>
            public IList<LiveClearCountRank> LiveClearCountRanking {
                get; private set;
            }

            /// <summary>
            /// ライブ難易度別クリア数
            /// </summary>
            public IList<LiveClearCount> LiveDifficultyClearCount {
                get; private set;
            }

            /// <summary>
            /// 合計ライブクリア数
            /// </summary>
            public int TotalLiveClearCount {
                get; private set;
            }

            /// <summary>
            /// アイドル一覧
            /// </summary>
            public IDictionary<IdolGroup, List<Idol>> Idols {
                get; private set;
            }
        }

        /// <summary>
        /// 誕生日情報
        /// </summary>
        public class BirthdayInfo {
            /// <summary>
            /// Both birth month and birth day must be set for the formatted birthday. Otherwise the
            /// "not set" text is used and CanBirthDaySetting is false.
            /// </summary>
            public BirthdayInfo() {
                this.CanBirthDaySetting = UserDM.BirthMonth.HasValue && UserDM.BirthDay.HasValue;
                if (this.CanBirthDaySetting) {
                    this.Birthday = LocaleDM.GetText("profile", "profile_birthday_format", UserDM.BirthMonth.Value, UserDM.BirthDay.Value);
                } else {
                    this.Birthday = LocaleDM.GetText("profile", "profile_birth_day_no_setting");
                }
            }

            /// <summary>
            /// 誕生日(設定済みの場合誕生年日を文字列で返す,無設定の場合該当テキストを返す)
            /// </summary>
            public string Birthday {
                get; private set;
            }

            /// <summary>
            /// 誕生日が設定済みか
            /// </summary>
            public bool CanBirthDaySetting {
                get; private set;
            }
        }

        /// <summary>
        /// ユーザIDを取得する
        /// </summary>
        /// <returns>ユーザID</returns>
        public static int GetUserId() {
            return UserDM.UserId;
        }

        /// <summary>
        /// ユーザ詳細画面のデータを取得する
        /// </summary>
        /// <param name="userId">ユーザID</param>
        /// <param name="onSuccess">取得成功時のメソッド</param>
        public static void GetUserDetail(int userId, Action<UserDetail> onSuccess) {
            // Returns nothing itself. The caller receives the converted UserDetail only through
            // onSuccess, which is called from the Send callback with the response.
            var api = new GetUserDetail();
            var request = new UserDetailRequest(userId);
            api.Send(request, res => {
                // レスポンスをデータモデルに変換してバリューにセットして画面に表示する
                var dm = new UserDetail(res);
                // 取得に成功したらコールバック
                onSuccess(dm);
            });
        }

        /// <summary>
        /// 誕生日の情報を取得する
        /// </summary>
        /// <returns>誕生日情報</returns>
        public static BirthdayInfo GetBirthday() {
            // A new BirthdayInfo is built on each call, so it reflects UserDM's birth month and
            // day at that moment.
            var dm = new BirthdayInfo();
            return dm;
        }

        /// <summary>
        /// LiveUseIdolRanking
        /// </summary>
        public class LiveUseIdolRanking {
            /// <summary>
            /// Rank and count are formatted into localized strings here, and the raw numbers are
            /// not kept.
            /// </summary>
            public LiveUseIdolRanking(int idolId, int rank, int count) {
                this.IdolThumbnail = new DefaultIdolThumbnail(idolId);
                this.Ranking = LocaleDM.GetText("common", "ui_View_Common_UserDetail_UserDetailDialogItem_1", rank);
                this.Count = LocaleDM.GetText("common", "ui_View_Common_UserDetail_UserDetailDialogItem_2", count);
            }

            public DefaultIdolThumbnail IdolThumbnail {
                get;
                private set;
            }

            public string Ranking {
                get;
                private set;
            }

            public string Count {
                get;
                private set;
            }
        }

        /// <summary>
        /// アイドルDM
        /// </summary>
        public class Idol : IIdol {
            /// <summary>
            /// IsFavorite is true only when favoriteIdolId has a value equal to this idol's id, so
            /// a null favourite marks no idol. userIdol supplies only LoveLevel.
            /// </summary>
            public Idol(IdolMaster.Row idolMaster, UserIdolLite userIdol, int? favoriteIdolId) {
                this.IdolId = idolMaster.Id;
                this.Name = idolMaster.Name;
                this.IsFavorite = (favoriteIdolId != null) && (idolMaster.Id == favoriteIdolId);
                this.ThemeColor = new RGBA(idolMaster.ThemeColor);
                this.DefaultIdolThumbnail = new DefaultIdolThumbnail(this.IdolId);
                this.LoveLevel = userIdol.LoveLevel;
            }

            public int IdolId {
                get;
                private set;
            }

            public string Name {
                get;
                private set;
            }

            public bool IsFavorite {
                get;
                private set;
            }

            public RGBA ThemeColor {
                get;
                private set;
            }

            public DefaultIdolThumbnail DefaultIdolThumbnail {
                get;
                private set;
            }

            public int LoveLevel {
                get;
                private set;
            }
        }

        /// <summary>
        /// Heart link progress is computed against the friendship level master. Rank is the highest
        /// level reached, and the text fields are localized strings.
        /// </summary>
        public class HeartLink : IHeartLink {

            /// <summary>
            /// Zero-progress link for an idol with no friendship record. Rank and total are 0,
            /// MaxRank is the highest level in the master, and the next point is the friendship
            /// that level 1 requires.
            /// </summary>
            public HeartLink(int toIdolId) {
                this.IdolThumbnailPath = IdolMaster.Get(toIdolId).ThumbnailSmallAlphaAssetPath;
                this.Rank = 0;
                this.MaxRank = IdolFriendshipLevelMaster.Select(string.Empty).Select(s => s.FriendshipLevel).Max();
                this.TotalPoint = LocaleDM.GetText("friendship", "total_friendship_point", 0);
                int nextRank = IdolFriendshipLevelMaster.Get(1).Friendship;
                this.NextPoint = LocaleDM.GetText("friendship", "next_stage_friendship_point", nextRank);
            }
            public HeartLink(int fromIdolId, UserIdolFriendshipLite idolFriendship) {
                var dic = IdolFriendshipLevelMaster.Select(string.Empty).ToDictionary(s => s.FriendshipLevel);
                // Recovers the target idol id by reversing the encoding used in UserDetail; with a
                // coefficient of 1000, 3007 gives 7.
                int toIdolId = idolFriendship.IdolFriendshipId % Constant.IdolFriendshipIdCoefficient;

                var thumbnailPath = IdolMaster.Get(toIdolId).ThumbnailSmallAlphaAssetPath;
                // Current rank is the highest level whose required friendship is at most the
                // user's value, or 0 if none is reached. With levels 1:100, 2:300 and 3:600, a
                // friendship of 350 gives rank 2.
                int currentRank = dic.Where(s => s.Value.Friendship <= idolFriendship.Friendship).Select(s => s.Value.FriendshipLevel).OrderByDescending(s => s).FirstOrDefault();
                this.IdolThumbnailPath = thumbnailPath;
                this.Rank = currentRank;
                this.MaxRank = dic.Select(s => s.Value.FriendshipLevel).Max();
                this.TotalPoint = LocaleDM.GetText("friendship", "total_friendship_point", idolFriendship.Friendship);

                // At or above the top level there is no next target, so the next point text is
                // empty. Otherwise the remaining amount is that level's requirement minus the
                // current friendship: continuing the example, 600 − 350 = 250.
                if (this.Rank >= this.MaxRank) {
                    this.NextPoint = string.Empty;
                } else {
                    var next = Math.Min(currentRank + 1, this.MaxRank);
                    var nextPoint = IdolFriendshipLevelMaster.Get(next).Friendship - idolFriendship.Friendship;
                    this.NextPoint = LocaleDM.GetText("friendship", "next_stage_friendship_point", nextPoint);
                }
            }

            public string IdolThumbnailPath { get; private set; }
            public int Rank { get; private set; }

            public int MaxRank { get; private set; }

            public string TotalPoint { get; private set; }

            public string NextPoint { get; private set; }

        }
    }
}
