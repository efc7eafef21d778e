/*
 * Tracks which package versions are already installed, caching them from a tab-separated file
 * whose generated name is stored in LocalStorage. GetPackageVersion compares the versions from
 * AssetMasterData against the cache and returns only keys that are missing or differ. It returns
 * null when none differ or asset bundles are disabled. Update applies new versions to the cache,
 * and Save rewrites the file under a new name; Load fills the cache lazily on first use, and
 * ClearCache makes the next call reread the file.
 */
namespace Penguin.Loader
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public static class PackageInfo
    {
        static readonly string FormatVersion = "1";
        static readonly string PackageInfoKey = "PKG_INFO_FILE_ID";

        /// <summary>
        /// Null until Load runs; maps each package key to its installed version.
        /// </summary>
        static Dictionary<string, string> cache;

        public static bool HasKey {
            get { return SelmeVel.LocalStorage.HasKey(PackageInfoKey); }
        }

        public static void DeleteKey()
        {
            SelmeVel.LocalStorage.DeleteKey(PackageInfoKey);
        }

        public static Dictionary<string, string> GetPackageVersion(string packageKey)
        {
            if (!SelmeVel.Config.EnableAssetBundle) {
                return null;
            }

            Load();
            
            //version.csv上のパッケージバージョンを取得
            if (packageKey == "main") {
                // The key main stands for every key from GetMainPackageKeys, each checked on its
                // own. For example, a cached a=3 with a master version of 4 adds a=4 to the
                // result.
                Dictionary<string, string> newVers = new Dictionary<string, string>();
                foreach (string k in Penguin.DM.DownloadDM.GetMainPackageKeys()) {
                    string version = SelmeVel.AssetMasterData.GetPackageVersion(k);

                    //キャッシュに無い もしくはキャッシュの値と米パッケージバージョンが異なる場合はダウンロード
                    if (!cache.ContainsKey(k) || cache[k] != version) {
                        newVers[k] = version;
                    }
                }
                return (newVers.Count > 0) ? newVers : null;
            } else {
                //version.csv上のパッケージバージョンを取得
                String version = SelmeVel.AssetMasterData.GetPackageVersion(packageKey);

                //キャッシュに無い もしくはキャッシュの値と米パッケージバージョンが異なる場合はダウンロード
                if (cache.ContainsKey(packageKey) && cache[packageKey] == version) {
                    return null;
                } else {
                    return new Dictionary<string, string>{ { packageKey, version } };
                }
            }
        }

        public static Dictionary<string, string> GetPackageVersion(List<string> packageKeys)
        {
            if (!SelmeVel.Config.EnableAssetBundle) {
                return null;
            }

            Load();

            //version.csv上のパッケージバージョンを取得
            Dictionary<string, string> newVers = new Dictionary<string, string>();
            foreach (string k in packageKeys) {
                String version = SelmeVel.AssetMasterData.GetPackageVersion(k);

                //キャッシュに無い もしくはキャッシュの値と米パッケージバージョンが異なる場合はダウンロードリストに入れる
                if (!cache.ContainsKey(k) || cache[k] != version) {
                    newVers[k] = version;
                }
            }
            return (newVers.Count > 0) ? newVers : null;
        }

        public static void Update(Dictionary<string, string> versions)
        {
            if (versions == null || versions.Count == 0) {
                return;
            }

            Load();
            
            //キャッシュを書き換える
            foreach (var kv in versions) {
                // A null value removes the key from the cache instead of storing it.
                if (kv.Value != null) {
                    cache[kv.Key] = kv.Value;
                } else {
                    cache.Remove(kv.Key);
                }
            }
            Save();
        }

        public static void ClearCache()
        {
            cache = null;
        }

        static string GetPackageInfoPath()
        {
            // If the stored name points to a missing file, the key is removed and null is
            // returned. Load then starts with an empty cache, and every package reads as outdated.
            if(SelmeVel.LocalStorage.HasKey(PackageInfoKey)) {
                string key  = SelmeVel.LocalStorage.GetString(PackageInfoKey, String.Empty);
                string path = PathResolver.ResolveFullPath(key);
                if (File.Exists(path)) {
                    return path;
                } else {
                    //壊れていたらGameData上から消しておく
                    SelmeVel.LocalStorage.DeleteKey(PackageInfoKey);
                    SelmeVel.LocalStorage.Save();
                    return null;
                }
            } else {
                return null;
            }
        }

        //ゲーム起動中で未読み込み かつavailableならば読み込んでキャッシュに保持する
        static void Load()
        {
            if (cache == null) {
                cache = new Dictionary<string, string>();
                var path = GetPackageInfoPath();
                if (path != null) {
                    using(var reader = new StreamReader(path)) {
                        reader.ReadLine(); //先頭の1行は捨てる
                        string line;
                        while((line = reader.ReadLine()) != null) {
                            // Each line is a key, a tab and a version; when a key repeats, the
                            // last value wins.
                            string[] row = line.Split('\t');
                            cache[row[0]] = row[1];
                        }
                    }
                }
            }
        }

        static void Save()
        {
            string oldName  = GetPackageInfoPath(); //更新前のファイル名
            // Each save uses a fresh GUID name. The LocalStorage key moves to it only after the
            // file is fully written, so the key never names a half-written file, and the old file
            // is deleted last.
            string fileName = System.Guid.NewGuid().ToString();

            //更新後のファイルを保存する
            using(var writer = new StreamWriter(PathResolver.ResolveFullPath(fileName))) {
                // Load skips this format version line.
                writer.WriteLine(FormatVersion);
                foreach (var kv in cache) {
                    writer.WriteLine(string.Format("{0}\t{1}", kv.Key, kv.Value));
                }
            }

            //更新後のファイル名を保存する
            SelmeVel.LocalStorage.SetString(PackageInfoKey, fileName);
            SelmeVel.LocalStorage.Save();

            //古いファイルを削除する
            if(File.Exists(oldName)) {
                File.Delete(oldName);
            }
    }
}
}
