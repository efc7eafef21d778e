using System;
using System.Collections.Generic;

namespace SelmeVel
{
    /// <summary>
    /// アセットDB: アセットのパスからパック (ファイル名、位置、サイズ、鍵)、依存、パッケージのバージョンを引く。
    /// アセットはパックに入らずプレースホルダーのみのため、登録されたパックはない (アセットバンドル無効で動く)。
    /// </summary>
    public static class AssetMasterData
    {
        public class Data
        {
            public string PackName;
            public int Head;
            public int Size;
            public uint Key1;
            public uint Key2;
        }

        public class SoundPackName
        {
            public string AcbPackName;
            public string AwbPackName;
        }

        public class PackNameFileSize
        {
            public string PackName;
            public int FileSize;
        }

        private static readonly Dictionary<string, Data> assets = new Dictionary<string, Data>();
        private static readonly Dictionary<string, List<string>> dependencies = new Dictionary<string, List<string>>();
        private static readonly Dictionary<string, SoundPackName> soundPacks = new Dictionary<string, SoundPackName>();
        private static readonly Dictionary<string, string> moviePacks = new Dictionary<string, string>();
        private static readonly Dictionary<string, List<PackNameFileSize>> packFiles = new Dictionary<string, List<PackNameFileSize>>();
        private static readonly Dictionary<string, string> packageVersions = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> packUrls = new Dictionary<string, string>();

        public static Data Get(string path)
        {
            Data data;
            return assets.TryGetValue(path, out data) ? data : null;
        }

        public static IEnumerable<string> GetDependencies(string path)
        {
            List<string> list;
            return dependencies.TryGetValue(path, out list) ? list : new List<string>();
        }

        public static SoundPackName GetSoundPackName(string sheetName)
        {
            SoundPackName name;
            return soundPacks.TryGetValue(sheetName, out name) ? name : null;
        }

        public static string GetMoviePackName(string movieId)
        {
            string name;
            return moviePacks.TryGetValue(movieId, out name) ? name : null;
        }

        public static IEnumerable<PackNameFileSize> GetPackNameFileSizes(string originalPackName)
        {
            List<PackNameFileSize> list;
            return packFiles.TryGetValue(originalPackName, out list) ? list : new List<PackNameFileSize>();
        }

        public static string GetPackageVersion(string packageKey)
        {
            string version;
            return packageVersions.TryGetValue(packageKey, out version) ? version : null;
        }

        public static IEnumerable<string> GetAllPackKeys()
        {
            return packageVersions.Keys;
        }

        /// <summary>
        /// パックのダウンロードURLを引く
        /// </summary>
        public static void GetPackUrl(List<string> packNames, Action<List<string>> callback)
        {
            var urls = new List<string>();
            foreach (var packName in packNames)
            {
                string url;
                if (!packUrls.TryGetValue(packName, out url))
                {
                    throw new Exception("unknown pack : " + packName);
                }
                urls.Add(url);
            }
            callback(urls);
        }

        /// <summary>
        /// どのパッケージにも属さないパック
        /// </summary>
        public static IEnumerable<string> GetUnusedPackNames()
        {
            var used = new HashSet<string>();
            foreach (var list in packFiles.Values)
            {
                foreach (var file in list)
                {
                    used.Add(file.PackName);
                }
            }
            var unused = new List<string>();
            foreach (var data in assets.Values)
            {
                if (!used.Contains(data.PackName))
                {
                    unused.Add(data.PackName);
                }
            }
            return unused;
        }
    }
}
