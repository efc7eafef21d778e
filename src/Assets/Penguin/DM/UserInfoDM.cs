/*
 * Provides the local player's status for the UI, and per-character input filters for the name and
 * message fields. UserInfo takes a snapshot of level, experience progress, live points and SNS
 * coin from UserDM when constructed. ValidateName and ValidateMessage return the character to
 * insert, or '\0' to reject it, and pass ordinary characters to StringValidateDM.ValidateChar.
 */
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;

namespace Penguin.DM {
    public static class UserInfoDM {
        /// <summary>
        /// 自プレイヤーの現在のライブポイントを取得する
        /// </summary>
        /// <returns>ユーザーライブポイント</returns>
        public static UserLivePoint GetLivePoint() {
            return UserDM.GetLivePoint();
        }

        /// <summary>
        /// ユーザデータを取得する
        /// </summary>
        /// <returns>ユーザ情報</returns>
        public static UserInfo GetUserInfo() {
            var dm = new UserInfo();

            return dm;
        }

        /// <summary>
        /// 名前に入力できる文字かを検証する
        /// </summary>
        /// <param name="text">入力前の文字列</param>
        /// <param name="insertIndex">追加位置</param>
        /// <param name="addedChar">追加文字</param>
        /// <returns>検証後の文字</returns>
        public static Char ValidateName(string text, int insertIndex, char addedChar) {
            // Once the text already has the maximum length, every further character is rejected.
            // Length counts UTF-16 code units.
            if (text.Length >= Constant.UserNameMaxLength) {
                return '\0';
            }
            return StringValidateDM.ValidateChar(addedChar);
        }

        /// <summary>
        /// メッセージに入力できる文字かを検証する
        /// </summary>
        /// <param name="text">入力前の文字列</param>
        /// <param name="insertIndex">追加位置</param>
        /// <param name="addedChar">追加文字</param>
        /// <returns>検証後の文字</returns>
        public static Char ValidateMessage(string text, int insertIndex, char addedChar) {
            if (text.Length >= Constant.MessageMaxLength) {
                return '\0';
            }
            // A newline skips ValidateChar and is accepted only while the text has fewer lines
            // than allowed. Split yields the newline count plus one, so with a limit of 3, "a\nb"
            // gives 2 and is accepted, while "a\nb\nc" gives 3 and is rejected.
            if (addedChar == '\n') {
                // 改行数判定
                if (text.Split('\n').Length >= Constant.MessageMaxNumLines) {
                    return '\0';
                } else {
                    return addedChar;
                }
            }
            return StringValidateDM.ValidateChar(addedChar);
        }

        public class UserInfo {
            /// <summary>
            /// Values are copied from UserDM once, so a UserInfo does not follow later changes.
            /// </summary>
            public UserInfo() {
                this.Level = UserDM.Level;
                var levelMasterCurrent = UserLevelMaster.Get(this.Level);
                var levelMasterNext = UserLevelMaster.Get(this.Level + 1);
                var livePoint = UserInfoDM.GetLivePoint();

                this.MaxLivePoint = livePoint.MaxLivePoint;
                this.LivePoint = livePoint.LivePoint;
                this.LivePointRemainingTime = livePoint.LivePointRemainingTime;
                this.SnsCoinAmount = UserDM.SnsCoin;

                // The gauge shows progress within the current level. With a current level
                // threshold of 1000, a next threshold of 1500 and 1200 exp, the gauge is 200 / 500
                // = 0.4. If either level row is missing, the gauge is full and the alternative
                // text is shown.
                if (levelMasterCurrent != null && levelMasterNext != null) {
                    int nextExp = levelMasterNext.LevelExp - levelMasterCurrent.LevelExp;
                    int currentExp = UserDM.Exp - levelMasterCurrent.LevelExp;
                    this.GuageValue = (currentExp * 1f) / nextExp;
                    // The percentage uses integer division and truncates, so 333 of 1000 shows 33.
                    this.GaugeText = LocaleDM.GetText("common", "ui_View_Common_UserStatus_UserStatus_1", ((currentExp * 100) / nextExp));
                } else {
                    this.GaugeText = LocaleDM.GetText("common", "ui_View_Common_UserStatus_UserStatus_3");
                    this.GuageValue = 1f;
                }
            }

            /// <summary>
            /// ユーザーレベル
            /// </summary>
            public int Level {
                get; private set;
            }
            
            /// <summary>
            /// ユーザー経験値ゲージ値
            /// </summary>
            public float GuageValue {
                get; private set;
            }

            /// <summary>
            /// ユーザー経験値ゲージ値テキスト
            /// </summary>
            public string GaugeText {
                get;private set;
            }

            /// <summary>
            /// ライブポイント残り時間テキスト
            /// </summary>
            public string LivePointRemainingTime {
                get; private set;
            }

            /// <summary>
            /// プレイヤーのライブポイント
            /// </summary>
            public int LivePoint {
                get; private set;
            }

            /// <summary>
            /// プレイヤーのライブポイント最大値
            /// </summary>
            public int MaxLivePoint {
                get; private set;
            }
            
            /// <summary>
            /// SNSコインの金額
            /// </summary>
            public int SnsCoinAmount {
                get; private set;
            }
        }
    }

}
