/*
 * Builds absolute paths under the platform's persistent directory and hands out randomly suffixed
 * temporary names inside a fixed subfolder of it, creating that subfolder when it is missing.
 */
using System;
using System.IO;

using Jackpot;

namespace Penguin.Loader
{
    public static class PathResolver
    {
        #region static readonly field

        // 永続化フォルダのパスを取得
        private static readonly string BasePath;

        #endregion

        #region static field

        private const string TmpDirName = "tmp64400211";

        private static Random random;  // 一時ファイル名用の乱数

        #endregion

        #region static constructor

        static PathResolver()
        {
            random = new Random();
            // Resolved once here, so every path this class returns shares the same base.
            BasePath = Platform.GetPersistentDirectoryPath(string.Empty);
        }

        #endregion

        #region static method

        /// <summary>
        /// ファイルパスの解決
        /// </summary>
        /// <returns>ファイルパス</returns>
        /// <param name="fileName">ファイル名</param>
        public static string ResolveFullPath(string fileName)
        {
            // GetFullPath normalizes the combined path; if fileName is already rooted,
            // Path.Combine ignores BasePath.
            return Path.GetFullPath(Path.Combine(BasePath, fileName));
        }

        public static string GetTmpFileName(string targetPath)
        {
            var fileName = Path.GetFileName(targetPath);
            if (!Directory.Exists(ResolveFullPath(TmpDirName)))
            {
                Directory.CreateDirectory(ResolveFullPath(TmpDirName));
            }

            // The result stays relative to BasePath: a targetPath of "x/data.bin" with Next()
            // returning 42 gives the tmp folder joined with "data.bin.42", and GetTmpFilePath
            // makes it absolute.
            return Path.Combine(TmpDirName, string.Format("{0}.{1}", fileName, random.Next()));
        }

        public static string GetTmpFilePath(string targetPath)
        {
            return ResolveFullPath(GetTmpFileName(targetPath));
        }

        #endregion
    }
}
