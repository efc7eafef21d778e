/*
 * Keeps the game's master-data SQLite files in step with a server version and tells the Sqlite
 * layer which local file backs each logical database name. A metadata file, whose first 20 bytes
 * hold a SHA-1 of the rest, lists every database file with its digest and size. Update fetches and
 * checks that file, downloads only the databases not yet on disk, then deletes files the old
 * metadata named that the new one does not. Paths to the active metadata and asset database
 * persist in LocalStorage, and MetaData is rebuilt lazily from them. The asset database is swapped
 * separately through UpdateAssetDb, which returns a commit or rollback action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SelmeVel.SVAPI;
using Penguin;
using Penguin.DM;
using Penguin.Loader;
using UnityEngine;

namespace SelmeVel
{
    public static class MasterData
    {
        /// <summary>
        /// Logical name under which the current asset database is registered with Sqlite, both in
        /// LoadMapping and in UpdateAssetDb.
        /// </summary>
        public static readonly string AssetDbName = "_asset";
        /// <summary>
        /// Name that UpdateAssetDb uses to keep the previous asset database open until its returned
        /// action runs.
        /// </summary>
        public static readonly string OldAssetDbName = "_asset_old";
        private static readonly string CurrentAssetDbFileNameKey = "ASSETDB_FILENAME";
        private static readonly string MetadataPathKey = "MASTERDATA_META";

        /// <summary>
        /// Parallel lists of the files still to fetch, plus the set of stored file names to delete
        /// once the update finishes.
        /// </summary>
        private class DownloadInfo
        {
            public DownloadInfo(List<string> urlList, List<string> filePathList, List<byte[]> digestList, List<long> fileSizeList, HashSet<string> deletePathSet)
            {
                UrlList = urlList;
                FilePathList = filePathList;
                DigestList = digestList;
                FileSizeList = fileSizeList;
                DeletePathSet = deletePathSet;
            }

            public List<string> UrlList { private set; get; }
            public List<string> FilePathList { private set; get; }
            public List<byte[]> DigestList { private set; get; }
            public List<long> FileSizeList { private set; get; }
            public HashSet<string> DeletePathSet { private set; get; }
        }

        /// <summary>
        /// Parsed contents of one metadata file. A null path or a missing file leaves every
        /// property null and the name list empty, so a fresh install still yields a usable object.
        /// </summary>
        private class MetaDataClass
        {
            private static readonly string PrefixAsset = "asset_";
            private string realPath;
            private List<string> fileNameList = new List<string>();
            private Dictionary<string, string> realFileNameDict = new Dictionary<string, string>();
            private List<byte[]> digestList;
            private List<int> fileSizeList;

            public MetaDataClass(string path, bool additionalFlag)
            {
                if (path == null)
                {
                    return;
                }
                realPath = PathResolver.ResolveFullPath(path);
                if (!File.Exists(realPath))
                {
                    return;
                }
                using (var stream = new FileStream(realPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The first 20 bytes are the hash that ValidateMetaDataFile checks, so parsing
                    // starts after them.
                    stream.Seek(20, SeekOrigin.Begin);
                    MasterVersion = ReadString(stream);
                    LanguageCode = ReadString(stream);
                    var count = ReadInt(stream);
                    for (int i = 0; i < count; ++i)
                    {
                        var key = ReadString(stream);
                        var value = ReadString(stream);
                        fileNameList.Add(key);
                        // Each key is stored on disk as key_value.db, so a changed value gives a
                        // new local file and the old one is later dropped through DeletePathSet.
                        realFileNameDict[key] = GetRealFileName(key, value);

                        // If more than one key starts with asset_, the last one read wins.
                        if (key.StartsWith(PrefixAsset)) AssetFileName = GetRealFileName(key, value);
                    }
                    // Digest and size records follow all name pairs in the same order, one 20-byte
                    // digest and one packed int per file; only DownloadSqlites asks for them.
                    if (additionalFlag)
                    {
                        digestList = new List<byte[]>();
                        fileSizeList = new List<int>();
                        for (int i = 0; i < count; ++i)
                        {
                            digestList.Add(ReadDigest(stream));
                            fileSizeList.Add(ReadInt(stream));
                        }
                    }
                }
            }

            public string MasterVersion { private set; get; }
            public string LanguageCode { private set; get; }
            public string AssetFileName { private set; get; }

            /// <summary>
            /// newMeta must have been read with additionalFlag true, because its digest and size
            /// lists are indexed here and are null otherwise.
            /// </summary>
            public static DownloadInfo CalcDownloadInfo(MetaDataClass oldMeta, MetaDataClass newMeta)
            {
                var urlList = new List<string>();
                var filePathList = new List<string>();
                var digestList = new List<byte[]>();
                var fileSizeList = new List<long>();
                var realNewDbPathSet = new HashSet<string>();
                for (int i = 0; i < newMeta.fileNameList.Count; ++i)
                {
                    var fileName = newMeta.fileNameList[i];
                    var realFileName = newMeta.realFileNameDict[fileName];
                    realNewDbPathSet.Add(realFileName);
                    // Files already present are skipped, which is what makes an update
                    // incremental: only new key_value combinations are downloaded.
                    if (File.Exists(PathResolver.ResolveFullPath(realFileName))) continue;
                    // The URL uses the bare key, while the local path uses the key_value.db name.
                    urlList.Add(string.Format("{0}/static/{1}/{2}", ServerConfig.ServerMasterDataEndpoint, newMeta.MasterVersion, fileName));
                    filePathList.Add(realFileName);
                    digestList.Add(newMeta.digestList[i]);
                    fileSizeList.Add(newMeta.fileSizeList[i]);
                }

                // The asset database in use is added to the kept set so the delete pass never
                // removes it, even when the new metadata names a different asset file.
                var curAssetFilePath = CurrentAssetDbFileName;
                if (curAssetFilePath != null)
                {
                    realNewDbPathSet.Add(curAssetFilePath);
                }
                var realOldDbPathSet = new HashSet<string>();
                // The delete set comes from the static MetaData currently loaded, not from the
                // oldMeta argument: any of its files missing from the new set is removed in
                // Finish.
                foreach (var v in MetaData.realFileNameDict.Values)
                {
                    if (realNewDbPathSet.Contains(v)) continue;
                    realOldDbPathSet.Add(v);
                }
                return new DownloadInfo(urlList, filePathList, digestList, fileSizeList, realOldDbPathSet);
            }

            /// <summary>
            /// Names starting with asset_ are already on-disk file names, so they are returned
            /// unchanged; other names go through the key table, and unknown ones give null.
            /// </summary>
            public string GetRealFileName(string fileName)
            {
                if (fileName.StartsWith(PrefixAsset))
                {
                    return fileName;
                }
                string ret;
                if (realFileNameDict.TryGetValue(fileName, out ret))
                {
                    return ret;
                }
                return null;
            }

            /// <summary>
            /// Builds the logical-name-to-file map handed to Sqlite.Open. With LanguageCode "en",
            /// the key "dictionary_en_item.db" becomes the entry "item" mapped to
            /// "dictionary_en_item.db"; keys for other languages are left out.
            /// </summary>
            public Dictionary<string, string> LoadMapping()
            {
                var prefix = "dictionary_" + LanguageCode + "_";
                var suffix = ".db";
                var dict = new Dictionary<string, string>();
                foreach (var fileName in fileNameList)
                {
                    if (!fileName.StartsWith(prefix) || !fileName.EndsWith(suffix))
                        continue;

                    var valueLength = fileName.Length - (prefix.Length + suffix.Length);
                    dict[fileName.Substring(prefix.Length, valueLength)] = fileName;
                }

                // A stored asset file from an earlier UpdateAssetDb commit takes priority over the
                // one named in the metadata.
                var currentAssetFilePath = CurrentAssetDbFileName ?? AssetFileName;
                if (currentAssetFilePath != null)
                    dict[AssetDbName] = currentAssetFilePath;
                return dict;
            }

            private static string GetRealFileName(string key, string value)
            {
                return key + "_" + value + ".db";
            }

            private static int ReadByte(Stream stream)
            {
                var value = stream.ReadByte();
                if (value < 0) throw new Exception("ReadByte error");
                return value;
            }

            /// <summary>
            /// Variable-length int: one byte below 128 stands for itself, otherwise three more
            /// bytes follow. For bytes 200, 1, 0, 0 the result is 0 * 128 + 1 * 128 + 200 = 328;
            /// the first byte is added whole.
            /// </summary>
            private static int ReadInt(Stream stream)
            {
                var value = ReadByte(stream);
                if (value < 128) return value;
                var value1 = ReadByte(stream);
                var value2 = ReadByte(stream);
                var value3 = ReadByte(stream);
                return (value3 * 256 + value2) * 256 * 128 + value1 * 128 + value;
            }

            /// <summary>
            /// Length-prefixed UTF-8; a short read throws instead of returning a partial string.
            /// </summary>
            private static string ReadString(Stream stream)
            {
                var length = ReadInt(stream);
                byte[] bytes = new byte[length];
                if (stream.Read(bytes, 0, length) != length) throw new Exception("ReadString error");
                return Encoding.UTF8.GetString(bytes);
            }

            private static byte[] ReadDigest(Stream stream)
            {
                int length = 20;
                byte[] bytes = new byte[length];
                if (stream.Read(bytes, 0, length) != length) throw new Exception("ReadDigest error");
                return bytes;
            }
        }

        /// <summary>
        /// One pending update run; every Update call for the same version and language made while
        /// it runs shares it, and its callbacks all fire together when it finishes.
        /// </summary>
        private class UpdateClass
        {
            private string version;
            private string languageCode;
            private List<Action> updateCallbackList;

            private static Action<Action> dln;
            private static Action<Action> dlo;
            public UpdateClass(string version, string languageCode, Action callback)
            {
                this.version = version;
                this.languageCode = languageCode;
                updateCallbackList = new List<Action> { callback };
            }

            /// <summary>
            /// Throws when a second caller asks for a different version or language while this run
            /// is still going.
            /// </summary>
            public void Add(string version, string languageCode, Action callback)
            {
                if (version != this.version || languageCode != this.languageCode) throw new Exception("something wrong");
                updateCallbackList.Add(callback);
            }

            public void Run()
            {
                DownloadMetaData();
            }

            private void DownloadMetaData()
            {
                string hash = "a";
                string url = string.Format("{0}/static/{1}/masterdata_{2}_{3}", ServerConfig.ServerMasterDataEndpoint, version, hash, languageCode);
                string filePath = string.Format("masterdata_{0}_{1}_{2}", hash, languageCode, version);
                string realFilePath = PathResolver.ResolveFullPath(filePath);
                // A metadata file already saved for this version and language is trusted as is and
                // goes straight to the database step.
                if (File.Exists(realFilePath))
                {
                    DownloadSqlites(filePath);
                    return;
                };

                string tmpFilePath = PathResolver.GetTmpFileName(filePath);
                
                // The metadata is fetched with no digest entry and a zero size; its check is
                // ValidateMetaDataFile instead. It goes to a temporary name so a bad or partial
                // download never takes the real path.
                Downloader.Run(new[] { url }, new[] { tmpFilePath }, new byte[1][], new long[] { 0 }, () =>
                {
                    var tmpFileName = PathResolver.ResolveFullPath(tmpFilePath);
                    if (ValidateMetaDataFile(tmpFileName))
                    {
                        File.Move(tmpFileName, realFilePath);
                        DownloadSqlites(filePath);
                    }
                    else
                    {
                        // A failed check hands a retry of the whole metadata step to HttpSubject
                        // rather than going on with bad data.
                        HttpSubject.OnMasterDataDownloadRetry(() => { DownloadMetaData(); });
                    }
                }, HttpSubject.OnMasterDataDownloadRetry);
            }

            private bool ValidateMetaDataFile(string filePath)
            {
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var hash = new byte[20];

                    if (stream.Read(hash, 0, 20) != 20)
                    {
                        PeLogger.Error("metadata validation : Read failure");
                        return false;
                    }
                    // The hash covers only the bytes after the stored 20-byte header, since the
                    // stream is already past it.
                    var realHash = new SHA1CryptoServiceProvider().ComputeHash(stream);
                    if (!hash.SequenceEqual(realHash))
                    {
                        PeLogger.Error(string.Format("metadata validation : error {0} != {1}", BitConverter.ToString(hash), BitConverter.ToString(realHash)));
                        return false;
                    }
                }
                return true;
            }

            private void DownloadSqlites(string filePath)
            {
                var newMeta = new MetaDataClass(filePath, true);
                var info = MetaDataClass.CalcDownloadInfo(MetaData, newMeta);

                // When every listed file is already on disk, the run finishes at once without
                // calling Downloader.
                if (info.UrlList.Count == 0)
                {
                    Finish(info.DeletePathSet, filePath, newMeta);
                }
                else
                {
                    Downloader.Run(info.UrlList, info.FilePathList, info.DigestList, info.FileSizeList, () =>
                    {
                        Finish(info.DeletePathSet, filePath, newMeta);
                    }, HttpSubject.OnMasterDataDownloadRetry);
                }
            }

            /// <summary>
            /// Order matters: the new metadata path is saved first, every database is closed before
            /// files are deleted, and only then is the new metadata installed and reopened through
            /// the MetaData setter.
            /// </summary>
            private void Finish(HashSet<string> deletePathSet, string filePath, MetaDataClass newMeta)
            {
                MetadataPath = filePath;
                Sqlite.CloseAll();
                foreach (var path in deletePathSet)
                {
                    File.Delete(PathResolver.ResolveFullPath(path));
                }
                MetaData = newMeta;
                // updateInst is cleared and the list detached before any callback runs, so a
                // callback that calls Update starts a new run rather than adding to this finished
                // one.
                updateInst = null;
                var list = updateCallbackList;
                updateCallbackList = null;
                foreach (var cb in list)
                {
                    cb();
                }
            }
        }

        private static UpdateClass updateInst;
        private static MetaDataClass metaDataInst;

        public static string MasterVersion
        {
            get
            {
                return MetaData.MasterVersion;
            }
        }

        public static string LanguageCode
        {
            get
            {
                return MetaData.LanguageCode;
            }
        }

        public static bool IsLatestAssetDb
        {
            get
            {
                // Also true when no asset file is stored and the metadata names none, since both
                // sides are then null.
                return CurrentAssetDbFileName == MetaData.AssetFileName;
            }
        }

        /// <summary>
        /// Reads as null when the key is missing or the file it names no longer exists.
        /// </summary>
        private static string CurrentAssetDbFileName
        {
            get
            {
                if (!LocalStorage.HasKey(CurrentAssetDbFileNameKey)) return null;
                var path = LocalStorage.GetString(CurrentAssetDbFileNameKey, string.Empty);
                if (File.Exists(PathResolver.ResolveFullPath(path))) return path;

                // アセットを削除してしまった場合は通常ダウンロード
                return null;
            }
            set
            {
                LocalStorage.SetString(CurrentAssetDbFileNameKey, value);
                LocalStorage.Save();
            }
        }

        private static string MetadataPath
        {
            get
            {
                if (!LocalStorage.HasKey(MetadataPathKey)) return null;
                var path = LocalStorage.GetString(MetadataPathKey, string.Empty);
                return path;
            }
            set
            {
                LocalStorage.SetString(MetadataPathKey, value);
                LocalStorage.Save();
            }
        }

        /// <summary>
        /// Built lazily from the stored metadata path on first use, and the Sqlite mapping is
        /// opened then; setting a new instance reopens the mapping as well.
        /// </summary>
        private static MetaDataClass MetaData
        {
            get
            {
                if (metaDataInst == null)
                {
                    var path = MetadataPath;
                    metaDataInst = new MetaDataClass(path, false);
                    Sqlite.Open(metaDataInst.LoadMapping);
                }
                return metaDataInst;
            }
            set
            {
                metaDataInst = value;
                Sqlite.Open(metaDataInst.LoadMapping);
            }
        }

        /// <summary>
        /// Returns the full path for a logical or asset_ name, or null when the current metadata
        /// does not list it.
        /// </summary>
        public static string DbPath(string fileName)
        {
            var realFileName = MetaData.GetRealFileName(fileName);
            if (realFileName == null)
                return null;

            return PathResolver.ResolveFullPath(realFileName);
        }

        /// <summary>
        /// The language is read at call time; a second call while a run is pending joins it, or
        /// throws if its version or language differ.
        /// </summary>
        public static void Update(string version, Action callback)
        {
            string languageCode = LocaleDM.GetLanguageCode();
            if (updateInst != null)
            {
                updateInst.Add(version, languageCode, callback);
            }
            else
            {
                updateInst = new UpdateClass(version, languageCode, callback);
                updateInst.Run();
            }
        }

        /// <summary>
        /// Returns null when nothing needs doing. Otherwise the new asset database is already
        /// registered as AssetDbName and the previous one as OldAssetDbName, and the caller must
        /// invoke the returned action to either keep the new file or go back to the old one.
        /// </summary>
        public static Action UpdateAssetDb(bool commit)
        {
            if (IsLatestAssetDb)
                return null;

            var assetFileName = MetaData.AssetFileName;
            var oldFileName = CurrentAssetDbFileName;
            Sqlite.Remove(AssetDbName);
            Sqlite.Add(AssetDbName, PathResolver.ResolveFullPath(assetFileName));
            if (oldFileName != null)
            {
                Sqlite.Add(OldAssetDbName, PathResolver.ResolveFullPath(oldFileName));
            }
            if (commit)
            {
                // Commit: stores the new file name and deletes the previous file, so later
                // LoadMapping calls pick it up.
                return () =>
                {
                    Sqlite.Remove(OldAssetDbName);
                    CurrentAssetDbFileName = assetFileName;
                    if (oldFileName != null) File.Delete(PathResolver.ResolveFullPath(oldFileName));
                };
            }
            else
            {
                // Rollback: restores the previous file under AssetDbName and leaves the stored
                // name unchanged.
                return () =>
                {
                    Sqlite.Remove(OldAssetDbName);
                    Sqlite.Remove(AssetDbName);
                    if (oldFileName != null) Sqlite.Add(AssetDbName, PathResolver.ResolveFullPath(oldFileName));
                };
            }
        }

        /// <summary>
        /// Throws if an update is still running; otherwise the next MetaData access rereads the
        /// metadata from the stored path.
        /// </summary>
        public static void Reset()
        {
            if (updateInst != null) throw new Exception("something wrong");
            metaDataInst = null;
        }

        /// <summary>
        /// Closes every database and forgets both stored paths, but leaves metaDataInst as it is.
        /// </summary>
        public static void Clear()
        {
            Sqlite.CloseAll();
            LocalStorage.DeleteKey(CurrentAssetDbFileNameKey);
            LocalStorage.DeleteKey(MetadataPathKey);
        }
    }
}
