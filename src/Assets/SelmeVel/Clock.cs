namespace SelmeVel
{
    /// <summary>
    /// サーバ時刻 (Unix 秒). 応答ごとに合わせ、その後は端末の経過時間で進める.
    /// </summary>
    public static class Clock
    {
        /// <summary>この秒数より前に合わせた時刻は同期し直す</summary>
        const float SyncInterval = 600.0f;

        static long? serverTime;
        static float syncedAt;

        /// <summary>現在のサーバ時刻. 一度も合わせていなければ null</summary>
        public static long? Timestamp
        {
            get
            {
                if (serverTime == null)
                {
                    return null;
                }
                return serverTime.Value + (long)(UnityEngine.Time.realtimeSinceStartup - syncedAt);
            }
        }

        /// <summary>一度合わせた時刻が SyncInterval 秒より古い</summary>
        public static bool NeedSyncTime
        {
            get { return serverTime != null && UnityEngine.Time.realtimeSinceStartup - syncedAt > SyncInterval; }
        }

        /// <summary>送信時刻 sentTime にサーバが返した時刻 time で合わせる</summary>
        public static void Sync(long time, float sentTime)
        {
            serverTime = time;
            syncedAt = sentTime;
        }

        public static void Reset()
        {
            serverTime = null;
        }
    }
}
