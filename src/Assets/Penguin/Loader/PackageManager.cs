/*
 * Resolves where downloaded packages, sound sheets and movies sit on disk, and downloads, measures
 * and clears those packages. When asset bundles are enabled, paths come from AssetMasterData;
 * otherwise they fall back to built-in locations. A download brings the asset DB up to date,
 * records which existing packs have become unused, fetches only the pack files not yet on disk,
 * then updates PackageInfo, commits the DB and deletes the recorded files. Disk work goes through
 * Subthread.Run, whose worker lambda returns an action that finishes the step. The garbage list's
 * file id passes between steps through LocalStorage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;

using Penguin.DM.Dbapi;

using SelmeVel;

using AssetMasterData = SelmeVel.AssetMasterData;
using Penguin.View.Common.Dialog;

namespace Penguin.Loader
{
    /// <summary>
    /// パッケージマネージャー
    /// </summary>
    public static class PackageManager
    {
        #region static field

        // 削除対象パッケージ一覧ファイルのIDを保持しておくKey
        private static readonly string GCFileIdKey = "PKG_GC_FILE_ID";

        #endregion

        #region static property

        /// <summary>
        /// 起動直後のDLが完了したかどうかのフラグ
        /// </summary>
        public static bool IsFirstPackageDownloaded
        {
            get
            {
                // True whenever asset bundles are disabled, so nothing needs downloading;
                // otherwise true once PackageInfo has stored its key.
                return !Config.EnableAssetBundle || PackageInfo.HasKey;
            }
        }

        #endregion

        #region static method

        /// <summary>
        /// パッケージのパスを取得
        /// </summary>
        /// <returns>パッケージのパス</returns>
        /// <param name="packName">パッケージ名（AssetDBのSheet名verなし）</param>
        public static string GetPackPath(string packName)
        {
            // Packs are grouped by the first character of their name, e.g. pack "abc" resolves to
            // the persistent path for "pkga" combined with "abc".
            return Path.Combine(GetPackDirPath(packName), packName);
        }

        /// <summary>
        /// Holds the paths of a sheet's .acb and .awb files. Either path may be null when the sheet
        /// comes from a pack that lacks that part.
        /// </summary>
        public class SheetInfo
        {
            public SheetInfo(string acbPath, string awbPath)
            {
                this.AcbPath = acbPath;
                this.AwbPath = awbPath;
            }

            public string AcbPath { get; private set; }
            public string AwbPath { get; private set; }
        }

        /// <summary>
        /// シートファイル格納パスを取得
        /// </summary>
        public static SheetInfo GetSheetInfo(string sheetName)
        {
            // With asset bundles disabled the lookup is skipped, so the built-in Sound path below
            // is always used.
            AssetMasterData.SoundPackName data = Config.EnableAssetBundle ? AssetMasterData.GetSoundPackName(sheetName) : null;

            if (data != null)
            {
                // Each half maps to its own pack independently, so a missing pack name yields a
                // null path for just that file.
                var acbPath = data.AcbPackName != null ? GetPackPath(data.AcbPackName) : null;
                var awbPath = data.AwbPackName != null ? GetPackPath(data.AwbPackName) : null;
                return new SheetInfo(acbPath, awbPath);
            }

            // Built-in fallback, e.g. sheet "bgm_0001" gives "Sound/BGM/bgm_0001.acb" and
            // "Sound/BGM/bgm_0001.awb".
            string dirPath = GetInternalSoundDirPath(sheetName);

            return new SheetInfo(
                string.Format("{0}{1}.acb", dirPath, sheetName),
                string.Format("{0}{1}.awb", dirPath, sheetName)
            );
        }

        /// <summary>
        /// ムービーのパスを取得
        /// </summary>
        public static string GetMoviePath(string path)
        {
            const string ThePrefix = "Movie/";
            const string TheExtension = ".usm";

            // Only "Movie/<id>.usm" paths are accepted; anything else throws before any lookup.
            if (!path.StartsWith("Movie/") || !path.EndsWith(".usm"))
            {
                throw new Exception("invalid movie path : " + path);
            }

            // Strips the prefix and extension, e.g. "Movie/m001.usm" has length 14, so
            // Substring(6, 14 - 6 - 4) yields "m001".
            var movieId = path.Substring(ThePrefix.Length, path.Length - ThePrefix.Length - TheExtension.Length);
            var packName = Config.EnableAssetBundle ? AssetMasterData.GetMoviePackName(movieId) : null;

            // No pack is registered for the movie, or asset bundles are off, so the caller gets
            // its original path back unchanged.
            if (packName == null)
            {
                return path;
            }

            return GetPackPath(packName);
        }

        /// <summary>単一パッケージをダウンロードする</summary>
        public static DownloadPackageOperation DownloadPackage(string packageKey, Action onSuccess, Action<Action> onRetry)
        {
            // The returned operation has already started; callers poll State, IsDone or
            // DownloaderProgress on it.
            return DownloadPackageOperation.SelmeVelCreate(packageKey, onSuccess, onRetry);
        }

        /// <summary>複数パッケージをダウンロードする</summary>
        public static DownloadPackageOperation DownloadPackage(List<string> packageKeys, Action onSuccess, Action<Action> onRetry)
        {
            return DownloadPackageOperation.SelmeVelCreate(packageKeys, onSuccess, onRetry);
        }

        /// <summary>local ストレージを消去する</summary>
        public static void ClearStorage(Action onSuccess)
        {
            // Clearing starts immediately; onSuccess fires after the file deletion finishes on the
            // worker thread.
            var operation = new ClearStorageOperation();
            operation.Run(onSuccess);
        }

        public static bool IsPackageDownloaded(string packageKey)
        {
            // True only when the asset DB is current and PackageInfo reports no version entries
            // for the key, the same lookup that download operations use to pick what to fetch.
            return MasterData.IsLatestAssetDb && PackageInfo.GetPackageVersion(packageKey) == null;
        }

        public static bool IsPackageDownloaded(List<string> packageKeys)
        {
            return MasterData.IsLatestAssetDb && PackageInfo.GetPackageVersion(packageKeys) == null;
        }

        /// <summary>不足ファイルのダウンロード容量と空き容量を確認する</summary>
        public static void CheckDownloadableCapacity(string packageKey, Action<DownloadCapacityInfo> callback)
        {
            // AssetDbが古い場合は何もしない
            if (!CheckAssetDb(packageKey))
            {
                // The callback is never invoked in this case; CheckAssetDb has already shown the
                // update dialog.
                return;
            }

            // AssetDbを更新する（トークンを消費しない）
            var undo = MasterData.UpdateAssetDb(false);

            // 不足ファイルのみ
            var newVersion = PackageInfo.GetPackageVersion(packageKey);

            // The worker lambda sums the sizes of missing files. The action it returns restores
            // the asset DB and reports to the callback, so the DB stays in its updated state until
            // that action runs.
            Subthread.Run(
                () =>
                {
                    // Keyed by pack name, so a pack listed under several original packs is counted
                    // once, with the last size seen.
                    var packNameFileSizes = new Dictionary<string, int>();
                    if (newVersion != null)
                    {
                        foreach (var originalPackName in newVersion.Keys)
                        {
                            foreach (var packNameFileSize in AssetMasterData.GetPackNameFileSizes(originalPackName))
                            {
                                packNameFileSizes[packNameFileSize.PackName] = packNameFileSize.FileSize;
                            }
                        }
                    }

                    long totalFileSize = 0;
                    foreach (var pair in packNameFileSizes)
                    {
                        var packName = pair.Key;

                        var filePath = GetPackPath(packName);
                        // Files already present cost nothing; only absent packs add to the total.
                        if (File.Exists(filePath))
                        {
                            continue;
                        }

                        // Integer math rounds each file up in 4096 blocks plus two extra blocks,
                        // times 4. For example, FileSize 10000 gives (2 + 2) * 4 = 16.
                        totalFileSize += (pair.Value / 4096 + 2) * 4;
                    }

                    return () =>
                    {
                        // AssetDbを元に戻す
                        undo.NullSafeInvoke();

                        // Free disk space is divided by 1024 to be reported in the same scaled
                        // units as the download figure.
                        var storageCapacity = Jackpot.Platform.GetDiskFreeSpace() / 1024;

                        // Zero stays zero, so nothing-to-download never asks for the margin.
                        // Otherwise, for example, a total of 16 gives 16 / 1024 = 0, plus 1, plus
                        // Constant.MarginCapacity.
                        var downloadCapacity = totalFileSize == 0 ? 0 : totalFileSize / 1024 + 1 + Constant.MarginCapacity;
                        callback(new DownloadCapacityInfo(downloadCapacity, storageCapacity));
                    };
                },
                e => { throw new Exception("CheckDownloadableCapacity " + packageKey, e); },
                null
            );
        }

        /// <summary>不足ファイルのダウンロード容量と空き容量を確認する（AssetDbの確認・更新なし）</summary>
        public static void CheckAllCapacity(string packageKey, Action<DownloadCapacityInfo> callback)
        {
            // Uses whatever asset DB is loaded now; unlike CheckDownloadableCapacity, it neither
            // checks, updates nor restores it.
            var newVersion = PackageInfo.GetPackageVersion(packageKey);

            Subthread.Run(
                () =>
                {
                    var packNameFileSizes = new Dictionary<string, int>();
                    if (newVersion != null)
                    {
                        foreach (var originalPackName in newVersion.Keys)
                        {
                            foreach (var packNameFileSize in AssetMasterData.GetPackNameFileSizes(originalPackName))
                            {
                                packNameFileSizes[packNameFileSize.PackName] = packNameFileSize.FileSize;
                            }
                        }
                    }

                    long totalFileSize = 0;
                    foreach (var pair in packNameFileSizes)
                    {
                        var packName = pair.Key;

                        var filePath = GetPackPath(packName);
                        if (File.Exists(filePath))
                        {
                            continue;
                        }

                        totalFileSize += (pair.Value / 4096 + 2) * 4;
                    }

                    return () =>
                    {
                        var storageCapacity = Jackpot.Platform.GetDiskFreeSpace() / 1024;

                        // Unlike CheckDownloadableCapacity, no +1 and no margin is added, so small
                        // totals can round down to 0. For example, 16 / 1024 = 0.
                        var downloadCapacity = totalFileSize == 0 ? 0 : totalFileSize / 1024;
                        callback(new DownloadCapacityInfo(downloadCapacity, storageCapacity));
                    };
                },
                e => { throw new Exception("CheckDownloadableCapacity " + packageKey, e); },
                null
            );
        }

        #endregion

        #region static internal method

        /// <summary>
        /// Pairs the scaled download size with the scaled free space so the caller can compare
        /// them.
        /// </summary>
        public class DownloadCapacityInfo
        {
            public DownloadCapacityInfo(long downloadCapacity, long storageCapacity)
            {
                this.DownloadCapacity = downloadCapacity;
                this.StorageCapacity = storageCapacity;
            }

            public long DownloadCapacity { get; private set; }
            public long StorageCapacity { get; private set; }
        }

        /// <summary>バッググラウンドダウンロードの状態を管理するクラス</summary>
        public class DownloadPackageOperation
        {
            /// <summary>
            /// Values record how far the operation got; the gap before 95 keeps the completion
            /// steps apart from the early steps.
            /// </summary>
            public enum Status
            {
                CheckAssetDb = 0,
                UpdateAssetDb = 1,
                GetPackageVersion = 2,
                PrepareGC = 3,
                Run2 = 4,
                GetPackNameFileSizes = 5,
                CheckFileExists = 6,
                GetPackUrl = 7,
                DownloaderRun = 8,
                DownloaderRunEnd = 95,
                UpdatePackageInfo = 96,
                Commit = 97,
                RunGC = 98,
                CallingOnSuccess = 99,
                Finished = 100,
            }

            /// <summary>
            /// Set only while a download runs and cleared on completion, which is what makes
            /// DownloaderProgress return -1 outside that window.
            /// </summary>
            private Downloader downloader;

            private DownloadPackageOperation()
            {
                // A new operation starts at CheckAssetDb; the single-key Run leaves it there if
                // the asset DB check fails.
                this.State = Status.CheckAssetDb;
            }

            /// <summary>現在どのプロセスにあるかを示している(デバッグ用)</summary>
            public Status State { get; private set; }

            public bool IsDone
            {
                get
                {
                    return this.State == Status.Finished;
                }
            }

            /// <summary>Downloaderの進捗状況（ダウンロード中でなければ-1）</summary>
            public float DownloaderProgress
            {
                get
                {
                    // -1 before the download starts and again after it completes, because the
                    // field is set back to null.
                    return this.downloader == null ? -1 : this.downloader.Progress;
                }
            }

            /// <summary>
            /// Run is called before the operation is returned, so it may already have progressed,
            /// or even finished, when the caller receives it.
            /// </summary>
            public static DownloadPackageOperation SelmeVelCreate(string packageKey, Action onSuccess, Action<Action> onRetry)
            {
                var operation = new DownloadPackageOperation();

                operation.Run(packageKey, onSuccess, onRetry);

                return operation;
            }

            public static DownloadPackageOperation SelmeVelCreate(List<string> packageKeys, Action onSuccess, Action<Action> onRetry)
            {
                var operation = new DownloadPackageOperation();

                operation.Run(packageKeys, onSuccess, onRetry);

                return operation;
            }

            /// <summary>単一パッケージのダウンロードとAssetDB更新を行う</summary>
            private void Run(string packageKey, Action onSuccess, Action<Action> onRetry)
            {
                // AssetDbが古い場合は中断
                if (!CheckAssetDb(packageKey))
                {
                    // The state stays CheckAssetDb, onSuccess is never called, and IsDone never
                    // becomes true for this operation.
                    return;
                }

                this.State = Status.UpdateAssetDb;
                // A non-null result is the action that commits the updated DB. It is held back
                // until packs are downloaded and PackageInfo is updated.
                var commit = MasterData.UpdateAssetDb(commit: true);

                this.State = Status.GetPackageVersion;
                var newVersion = PackageInfo.GetPackageVersion(packageKey);

                // Only a DB change can make packs unused, so the garbage list is recorded, and
                // later deleted, only on this branch.
                if (commit != null)
                {
                    PrepareGC(
                        () =>
                        {
                            Run2(
                                newVersion,
                                () =>
                                {
                                    // PackageInfo is updated before the DB commit, and unused
                                    // files are deleted only after both, so no file is deleted
                                    // until the new state is recorded.
                                    this.State = Status.UpdatePackageInfo;
                                    PackageInfo.Update(newVersion);

                                    this.State = Status.Commit;
                                    commit();

                                    this.State = Status.RunGC;
                                    RunGC(
                                        () =>
                                        {
                                            this.State = Status.CallingOnSuccess;
                                            onSuccess();

                                            this.State = Status.Finished;
                                        }
                                    );
                                },
                                onRetry
                            );
                        }
                    );
                }
                else
                {
                    // The DB was unchanged, so there is no commit or GC step; only missing packs
                    // are fetched and recorded.
                    Run2(
                        newVersion,
                        () =>
                        {
                            this.State = Status.UpdatePackageInfo;
                            PackageInfo.Update(newVersion);

                            this.State = Status.CallingOnSuccess;
                            onSuccess();

                            this.State = Status.Finished;
                        },
                        onRetry
                    );
                }
            }

            /// <summary>複数パッケージのダウンロードとAssetDB更新を行う</summary>
            private void Run(List<string> packageKeys, Action onSuccess, Action<Action> onRetry)
            {
                // Unlike the single-key Run, no CheckAssetDb gate is applied before updating the
                // DB. The steps that follow are the same.
                this.State = Status.UpdateAssetDb;
                var commit = MasterData.UpdateAssetDb(commit: true);

                this.State = Status.GetPackageVersion;
                var newVersion = PackageInfo.GetPackageVersion(packageKeys);

                if (commit != null)
                {
                    PrepareGC(
                        () =>
                        {
                            Run2(
                                newVersion,
                                () =>
                                {
                                    this.State = Status.UpdatePackageInfo;
                                    PackageInfo.Update(newVersion);

                                    this.State = Status.Commit;
                                    commit();

                                    this.State = Status.RunGC;
                                    RunGC(
                                        () =>
                                        {
                                            this.State = Status.CallingOnSuccess;
                                            onSuccess();

                                            this.State = Status.Finished;
                                        }
                                    );
                                },
                                onRetry
                            );
                        }
                    );
                }
                else
                {
                    Run2(
                        newVersion,
                        () =>
                        {
                            this.State = Status.UpdatePackageInfo;
                            PackageInfo.Update(newVersion);

                            this.State = Status.CallingOnSuccess;
                            onSuccess();

                            this.State = Status.Finished;
                        },
                        onRetry
                    );
                }
            }

            private void Run2(Dictionary<string, string> newVersion, Action onFinish, Action<Action> onRetry)
            {
                this.State = Status.Run2;

                // Nothing to fetch: onFinish runs synchronously and the pack lookups are skipped.
                if (newVersion == null || 0 == newVersion.Count)
                {
                    onFinish();
                    return;
                }

                this.State = Status.GetPackNameFileSizes;
                var packNameFileSizes = new Dictionary<string, int>();
                // Expands each original pack into its pack files. The dictionary merges
                // duplicates, keeping the last size.
                foreach (var originalPackName in newVersion.Keys)
                {
                    foreach (var packNameFileSize in AssetMasterData.GetPackNameFileSizes(originalPackName))
                    {
                        packNameFileSizes[packNameFileSize.PackName] = packNameFileSize.FileSize;
                    }
                }

                this.State = Status.CheckFileExists;
                var downloadPackNames = new List<string>();
                var downloadFilePaths = new List<string>();
                var downloadFileSizes = new List<long>();
                foreach (var pair in packNameFileSizes)
                {
                    var packName = pair.Key;

                    // すでにファイルがあるならダウンロードする必要は無い
                    var filePath = GetPackPath(packName);
                    // Existing files are never downloaded again, so a retried or partly done
                    // operation fetches only what is still absent.
                    if (File.Exists(filePath))
                    {
                        continue;
                    }

                    // Creates the first-character directory ahead of the download so the target
                    // path can be written.
                    var dirPath = GetPackDirPath(packName);
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    downloadPackNames.Add(packName);
                    downloadFilePaths.Add(filePath);
                    downloadFileSizes.Add(pair.Value);
                }

                // The three lists are built in lockstep, so index i in each one describes the same
                // pack.
                DownloadPackageMain(downloadPackNames, downloadFilePaths, downloadFileSizes, onFinish, onRetry);
            }

            private void DownloadPackageMain(List<string> packNames, List<string> filePaths, List<long> fileSizes, Action onFinish, Action<Action> onRetry)
            {
                // Guards that lockstep invariant, because the lists are consumed by index.
                if (packNames.Count != filePaths.Count || packNames.Count != fileSizes.Count)
                {
                    throw new Exception("arg error");
                }

                // All files were already present, so no URL lookup or download is started.
                if (packNames.Count == 0) // 不足ファイルなし
                {
                    onFinish();
                    return;
                }

                this.State = Status.GetPackUrl;
                AssetMasterData.GetPackUrl(
                    packNames,
                    urlList =>
                    {
                        this.State = Status.DownloaderRun;
                        // urlList is passed alongside filePaths and fileSizes, together with an
                        // array of urlList.Count empty byte-array slots. onRetry goes straight to
                        // the Downloader.
                        downloader = Downloader.Run(
                            urlList,
                            filePaths,
                            new byte[urlList.Count][],
                            fileSizes,
                            () =>
                            {
                                this.State = Status.DownloaderRunEnd;
                                // The field is cleared before onFinish so progress reads -1 from
                                // then on.
                                this.downloader = null;
                                onFinish();
                            },
                            onRetry
                        );
                    }
                );
            }

            private void PrepareGC(Action callback)
            {
                this.State = Status.PrepareGC;
                // A fresh GUID names the list file, so each DB update records its unused packs in
                // a separate file.
                var fileId = Guid.NewGuid().ToString();
                Subthread.Run(
                    () =>
                    {
                        // Lists only unused packs whose files exist on disk, one pack name per
                        // line.
                        using (var sw = new StreamWriter(PathResolver.ResolveFullPath(fileId)))
                        {
                            foreach (var packName in AssetMasterData.GetUnusedPackNames())
                            {
                                var filePath = GetPackPath(packName);
                                if (File.Exists(filePath))
                                {
                                    sw.WriteLine(packName);
                                }
                            }
                        }

                        return () =>
                        {
                            // The id is saved only after the file is fully written and closed, and
                            // before the download begins.
                            LocalStorage.SetString(GCFileIdKey, fileId);
                            LocalStorage.Save();

                            callback();
                        };
                    },
                    e =>
                    {
                        throw new NotImplementedException(string.Empty, e);
                    }
                );
            }

            private void RunGC(Action callback)
            {
                // The id is read from LocalStorage rather than from this object. If no id was
                // saved, the empty-string default is resolved as the path.
                var gcFileId = LocalStorage.GetString(GCFileIdKey, string.Empty);
                var gcFilePath = PathResolver.ResolveFullPath(gcFileId);
                Subthread.Run(
                    () =>
                    {
                        // With no list file nothing is deleted, but the cleanup below still runs.
                        if (File.Exists(gcFilePath))
                        {
                            using (var sr = new StreamReader(gcFilePath))
                            {
                                string line;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    // Each line is a pack name, turned back into its path the same
                                    // way PrepareGC built it.
                                    var filePath = GetPackPath(line);
                                    if (File.Exists(filePath))
                                    {
                                        File.Delete(filePath);
                                    }
                                }
                            }
                        }

                        return () =>
                        {
                            // The list file is removed only after every listed pack has been
                            // processed.
                            if (File.Exists(gcFilePath))
                            {
                                File.Delete(gcFilePath);
                            }

                            // Removing the key marks the GC as complete.
                            LocalStorage.DeleteKey(GCFileIdKey);
                            LocalStorage.Save();

                            callback();
                        };
                    },
                    e =>
                    {
                        throw new NotImplementedException(string.Empty, e);
                    }
                );
            }
        }

        /// <summary>
        /// Resets downloaded state: stored records are cleared synchronously, then the persistent
        /// directory's contents are deleted on a worker thread.
        /// </summary>
        private class ClearStorageOperation
        {
            public void Run(Action onSuccess)
            {
                // PackageInfo, MasterData and the light/heavy download cache are cleared and
                // LocalStorage saved before any file is touched.
                PackageInfo.DeleteKey();
                MasterData.Clear();
                LocalStorage.Save();
                Penguin.View.Title.CheckLightOrHeavyDownload.Instance.ClearCache();

                // Finds the persistent directory as the parent folder of a resolved dummy name.
                var persistentDirPath = Path.GetDirectoryName(PathResolver.ResolveFullPath("a"));
                Subthread.Run(
                    () =>
                    {
                        DeleteFiles(persistentDirPath);
                        // onSuccess is called whether or not every file could be deleted; the
                        // result of DeleteFiles is not passed on.
                        return () => { onSuccess(); };
                    },
                    e =>
                    {
                        throw new NotImplementedException(string.Empty, e);
                    }
                );
            }

            /// <summary>すべて削除できたかどうかを返す</summary>
            private bool DeleteFiles(string dirPath)
            {
                // Recurses depth-first. A subdirectory is removed only if everything inside it was
                // deleted. An IOException only clears the flag, so one locked file keeps its
                // parent directories but does not stop the other deletions.
                var succeed = true;
                foreach (var subDirPath in Directory.GetDirectories(dirPath))
                {
                    var f = DeleteFiles(subDirPath);
                    // If a nested delete failed, the directory still has content, so no attempt is
                    // made to remove it.
                    if (f)
                    {
                        try
                        {
                            Directory.Delete(subDirPath);
                        }
                        catch (IOException)
                        {
                            succeed = false;
                        }
                    }
                    else
                    {
                        succeed = false;
                    }
                }

                // Files at this level are deleted after the subdirectories, and the top directory
                // itself is never removed.
                foreach (var filePath in Directory.GetFiles(dirPath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (IOException)
                    {
                        succeed = false;
                    }
                }

                return succeed;
            }
        }

        #region Private Methods

        /// <summary>パッケージ格納ディレクトリを取得（永続化フォルダ/pkg + パッケージ名の先頭1文字）</summary>
        private static string GetPackDirPath(string packageName)
        {
            // Throws on an empty name because Substring(0, 1) needs at least one character.
            return PathResolver.ResolveFullPath("pkg" + packageName.Substring(0, 1));
        }

        private static string GetInternalSoundDirPath(string sheetName)
        {
            var dotsound = new StringBuilder("Sound/");

            // Unanchored, so the pattern can match anywhere in the name. For example, "se_0123"
            // gives "Sound/SE/". The captured id does not affect the path.
            Regex regex_default = new Regex(@"(?<categoryname>(music|se|bgm))_(?<id>\d{4})");
            Match m = regex_default.Match(sheetName);
            if (m.Success)
            {
                string category = m.Groups["categoryname"].ToString();
                string id = m.Groups["id"].ToString();

                dotsound.Append(category.ToUpper());
                dotsound.Append("/");

                return dotsound.ToString();
            }

            // For example, "vox_abc_01" gives "Sound/VOX/abc/". The name between the underscores
            // must be 2 to 10 characters and contain no underscore.
            Regex regex_vox = new Regex(@"(?<categoryname>(vox|fullvox))_(?<idolname>[^_]{2,10})_\d{2}.*");
            Match m2 = regex_vox.Match(sheetName);
            if (m2.Success)
            {
                string category = m2.Groups["categoryname"].ToString();
                string idolname = m2.Groups["idolname"].ToString();

                dotsound.Append(category.ToUpper());
                dotsound.Append("/");
                dotsound.Append(idolname);
                dotsound.Append("/");

                return dotsound.ToString();
            }

            // A name matching neither pattern is logged as fatal, but "Sound/" is still returned
            // so a path can be built.
            PeLogger.Fatal(sheetName + " は無効なシート名です！！");
            return dotsound.ToString();
        }

        /// <summary>AssetDbが最新でなく、メインかチュートリアル以外のパッケージなら更新を促すダイアログを出してfalseを返す</summary>
        private static bool CheckAssetDb(string packageKey)
        {
            // "main" and the tutorial story key pass even with an outdated DB. Any other key
            // triggers the update dialog and returns false.
            if (MasterData.IsLatestAssetDb || packageKey == "main" || packageKey == "story:" + Constant.TutorialScenarioScriptFileName)
            {
                return true;
            }

            SystemMessageDialog.NeedUpdateAssetError();

            return false;
        }
        #endregion // Private Methods
        #endregion // static internal method
    }
}
