using System;
using System.IO;

namespace Jackpot
{
    /// <summary>
    ///     端末 (プラットフォーム) の情報と機能
    /// </summary>
    public static class Platform
    {
        /// <summary>
        ///     永続化フォルダ下のパスを返します。
        /// </summary>
        public static string GetPersistentDirectoryPath(string path)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, path);
        }

        /// <summary>
        ///     永続化フォルダのあるディスクの空き容量 (KB)
        /// </summary>
        public static long GetDiskFreeSpace()
        {
            var root = Path.GetPathRoot(Path.GetFullPath(UnityEngine.Application.persistentDataPath));
            return new DriveInfo(root).AvailableFreeSpace / 1024;
        }

        /// <summary>
        ///     端末のタイムゾーン名
        /// </summary>
        public static string GetDeviceTimeZone()
        {
            return TimeZoneInfo.Local.Id;
        }

        /// <summary>
        ///     ストアのレビュー画面を開きます (ストアのない端末では記録のみ)。
        /// </summary>
        public static void StoreReview()
        {
            UnityEngine.Debug.Log("Platform.StoreReview: no store on this device");
        }
    }
}
