/*
 * Converts between Unix seconds and DateTimeOffset. It also turns the gap between a Unix time and
 * the current time read from Clock.Timestamp.Value into spans, day-change checks and localized
 * "ago" or "remaining" text. All arithmetic is in whole seconds as long values. The text helpers
 * pad the gap by one minute less one second so that partial minutes round up. They then pick the
 * largest unit the padded gap reaches and divide by that unit.
 */
using System;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.DM.SelmeVelDM
{
    /// <summary>
    /// 時間関連の static クラス
    /// </summary>
    public static partial class TimeDM
    {
        /// <summary>
        /// UNIX エポック
        /// </summary>
        static readonly DateTimeOffset UnixEpoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// 経過時間取得
        /// </summary>
        /// <returns>経過時間の TimeSpan</returns>
        /// <param name="unixTime">UNIX 時間</param>
        public static TimeSpan GetElapsedTime(long unixTime)
        {
            // A past time gives a positive span, while a unixTime in the future is clamped to zero
            // by ToTimeSpan instead of going negative.
            return ToTimeSpan(Clock.Timestamp.Value - unixTime);
        }

        /// <summary>
        /// 残り時間取得
        /// </summary>
        /// <returns>残り時間の TimeSpan</returns>
        /// <param name="unixTime">UNIX 時間</param>
        public static TimeSpan GetRemainingTime(this long unixTime)
        {
            // Declared as an extension method, so it can be called as endTime.GetRemainingTime().
            // Once endTime has passed, the result is TimeSpan.Zero.
            return ToTimeSpan(unixTime - Clock.Timestamp.Value);
        }

        /// <summary>
        /// UNIX 時間から DateTimeOffset へ変換
        /// </summary>
        /// <returns>DateTimeOffset 時間データ</returns>
        /// <param name="unixTime">UNIX 時間</param>
        public static DateTimeOffset ToDateTimeOffset(long unixTime)
        {
            // The result has a zero offset (UTC), and negative values give times before 1970.
            return UnixEpoch.AddSeconds(unixTime);
        }

        /// <summary>
        /// UNIX 時間からローカルの DateTimeOffset へ変換
        /// </summary>
        /// <returns>DateTimeOffset 時間データ</returns>
        /// <param name="unixTime">UNIX 時間</param>
        public static DateTimeOffset ToLocalTime(long unixTime)
        {
            return ToDateTimeOffset(unixTime).ToLocalTime();
        }

        /// <summary>
        /// DateTimeOffset から UNIX 時間へ変換
        /// </summary>
        /// <returns>UNIX 時間</returns>
        /// <param name="targetTime">DateTimeOffset 時間データ</param>
        public static long ToUnixTimestamp(DateTimeOffset targetTime)
        {
            targetTime = targetTime.ToUniversalTime();
            // Converting to UTC first makes the result independent of the input's offset. The cast
            // truncates toward zero, which drops fractional seconds.
            return (long)(targetTime - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// 指定した補正時間を元に日付が変更したかどうかを返却する.
        /// </summary>
        /// <param name="unixTime">UNIX 時間</param>
        /// <param name="offsetSeconds">補正秒数</param>
        /// <returns>日付が変更していれば true</returns>
        public static bool HasChangedDate(long unixTime, long offsetSeconds)
        {
            // A time equal to or later than now never counts as a day change.
            if (unixTime >= Clock.Timestamp.Value)
            {
                return false;
            }

            TimeSpan timeOffset = TimeSpan.FromSeconds(offsetSeconds);
            // Both instants are shifted to the same offset, so the date boundary falls at midnight
            // of that offset rather than at midnight UTC. For example, with offset 0, a target at
            // 23:59 and now at 00:01 the next day gives true. With a one-hour offset, both
            // instants map to the same date and the result is false.
            DateTimeOffset now = ToDateTimeOffset(Clock.Timestamp.Value).ToOffset(timeOffset);
            DateTimeOffset target = ToDateTimeOffset(unixTime).ToOffset(timeOffset);
            return now.Date != target.Date;
        }

        /// <summary>
        /// 最終ログイン時間：時間差計算した文字列(n...分前, n...時間前, n...日前, 一か月以上前)
        /// (テキストFMでの作成文言を取得して、時間差計算した結果を返却する)
        /// </summary>
        /// <param name="lastPlayedAt">前回ゲームプレイ時間</param>
        /// <returns>時間差計算した文字列</returns>
        public static string ConvertToLastLoginString(long lastPlayedAt)
        {
            // Padding rounds partial minutes up: if the minute constant is 60, 61 s elapsed
            // becomes 120 and shows 2 minutes, while 0 s gives 59 and shows 0 minutes. The hour
            // and day branches divide the same padded value, so they round down unless the padding
            // crosses a unit boundary.
            long remainTime = Clock.Timestamp.Value - lastPlayedAt + Constant.NumberOfSecondInAMinute - 1;
            if (remainTime < Constant.NumberOfSecondInAnHour) {
                long minute = remainTime / Constant.NumberOfSecondInAMinute;
                return string.Format(LocaleDM.GetText("common", "before_xx_minute"), minute);
            }

            if (remainTime < Constant.NumberOfSecondInADay) {
                long hour = remainTime / Constant.NumberOfSecondInAnHour;
                return string.Format(LocaleDM.GetText("common", "before_xx_hour"), hour);
            }

            if (remainTime < Constant.NumberOfSecondInAMonth) {
                long day = remainTime / Constant.NumberOfSecondInADay;
                return string.Format(LocaleDM.GetText("common", "before_xx_day"), day);
            }

            if (remainTime >= Constant.NumberOfSecondInAMonth) {
                return LocaleDM.GetText("common", "more_than_a_month_ago");
            }

            return string.Empty;
        }

        /// <summary>
        /// 残り時間差計算した文字列（n...日, n...時間, n...分, 終了まで）
        /// (テキストFMでの作成文言を取得して、時間差計算した結果を返却する)
        /// </summary>
        /// <param name="format">Format.</param>
        /// <param name="time">対象時間</param>
        public static string ConvertToLastRemainingTimeString(string format, long time)
        {
            // Uses the same padding as ConvertToLastLoginString, but counts toward a future time
            // and checks from the largest unit down. The count is passed to the localized text as
            // an argument, and that text is then inserted into format.
            long remainTime = time - Clock.Timestamp.Value + Constant.NumberOfSecondInAMinute - 1;
            if (remainTime >= Constant.NumberOfSecondInADay) {
                long day = remainTime / Constant.NumberOfSecondInADay;
                return string.Format(format, LocaleDM.GetText("common", "xx_days_remaining", day));
            }

            if (remainTime >= Constant.NumberOfSecondInAnHour) {
                long hour = remainTime / Constant.NumberOfSecondInAnHour;
                return string.Format(format, LocaleDM.GetText("common", "xx_hours_remaining", hour));
            }

            if (remainTime >= Constant.NumberOfSecondInAMinute) {
                long minute = remainTime / Constant.NumberOfSecondInAMinute;
                return string.Format(format, LocaleDM.GetText("common", "xx_minutes_remaining", minute));
            }

            // Reached once the padded value is under one minute, which happens exactly when time
            // is at or before now. This text is returned without applying format.
            return LocaleDM.GetText("common", "sales_period_end");
        }

        /// <summary>
        /// ガシャ用大タブ上部の残り時間の差計算した文字列を取得
        /// </summary>
        /// <returns>ガシャ用大タブ上部の残り時間の差計算した文字列</returns>
        /// <param name="time">Time.</param>
        public static string ConvertToGachaRemainingTimeString(long time){
            long remainTime = time - Clock.Timestamp.Value + Constant.NumberOfSecondInAMinute - 1;
            // Thirty or more days remaining shows one fixed text with no count, so this check must
            // come before the per-day text.
            if(remainTime >= Constant.NumberOfSecondInADay * 30){
                return LocaleDM.GetText("gacha", "m_gacha_remaining_time_per_30day_over");
            }
            if(remainTime >= Constant.NumberOfSecondInADay){
                long day = remainTime / Constant.NumberOfSecondInADay;
                return LocaleDM.GetText("gacha", "m_gacha_remaining_time_per_day", day);
            }

            if (remainTime >= Constant.NumberOfSecondInAnHour) {
                long hour = remainTime / Constant.NumberOfSecondInAnHour;
                return LocaleDM.GetText("gacha", "m_gacha_remaining_time_per_hour", hour);
            }

            if (remainTime >= Constant.NumberOfSecondInAMinute) {
                long minute = remainTime / Constant.NumberOfSecondInAMinute;
                return LocaleDM.GetText("gacha", "m_gacha_remaining_time_per_minute", minute);
            }

            // Reached when the end time is now or already past.
            return LocaleDM.GetText("gacha", "m_gacha_remaining_time_end");
        }

        /// <summary>
        /// 差分秒数を TimeSpan に変換
        /// </summary>
        /// <returns>指定した秒数の TimeSpan</returns>
        /// <param name="diffSeconds">差分秒数</param>
        static TimeSpan ToTimeSpan(long diffSeconds)
        {
            // Zero and negative differences both map to TimeSpan.Zero, so callers never see a
            // negative span.
            if(diffSeconds <= 0)
            {
                return TimeSpan.Zero;
            }

            return TimeSpan.FromSeconds(diffSeconds);
        }
    }
}
