using System;

namespace Penguin.DM
{
    /// <summary>
    /// ライブポイントと次の回復までの時間
    /// </summary>
    public class UserLivePoint
    {
        public UserLivePoint(int livePoint, long remainingSeconds, int maxLivePoint)
        {
            LivePoint = livePoint;
            MaxLivePoint = maxLivePoint;
            var remaining = TimeSpan.FromSeconds(Math.Max(0L, remainingSeconds));
            LivePointRemainingTime = string.Format("{0:00}:{1:00}", (int)remaining.TotalMinutes, remaining.Seconds);
        }

        public int LivePoint { get; private set; }
        public int MaxLivePoint { get; private set; }
        public string LivePointRemainingTime { get; private set; }
    }
}
