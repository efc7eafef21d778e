using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel.Structure;
using SelmeVel.SVAPI;

namespace SelmeVel
{
    /// <summary>
    /// <para>The asset database (MasterData.AssetDbName): where each asset lies in which pack, the packs of each
    /// package with their sizes and versions, and the packs of the sound sheets and movies.</para>
    /// </summary>
    public static class AssetMasterData
    {
        public class Data
        {
            public readonly string PackName;
            public readonly int Head;
            public readonly int Size;
            public readonly uint Key1;
            public readonly uint Key2;

            public Data(string packName, int head, int size, uint key1, uint key2)
            {
                this.PackName = packName;
                this.Head = head;
                this.Size = size;
                this.Key1 = key1;
                this.Key2 = key2;
            }
        }

        public class SoundPackName
        {
            public readonly string AcbPackName;
            public readonly string AwbPackName;

            public SoundPackName(string acbPackName, string awbPackName)
            {
                this.AcbPackName = acbPackName;
                this.AwbPackName = awbPackName;
            }
        }

        public class PackNameFileSize
        {
            public readonly string PackName;
            public readonly int FileSize;

            public PackNameFileSize(string packName, int fileSize)
            {
                this.PackName = packName;
                this.FileSize = fileSize;
            }
        }

        public static Data Get(string path)
        {
            foreach (var data in Query(MasterData.AssetDbName, "SELECT pack_name, head, size, key1, key2 FROM m_asset WHERE path = ?", path,
                stmt => new Data(Sqlite.ColumnString(stmt, 0), Sqlite3.sqlite3_column_int(stmt, 1), Sqlite3.sqlite3_column_int(stmt, 2),
                    (uint)Sqlite3.sqlite3_column_int(stmt, 3), (uint)Sqlite3.sqlite3_column_int(stmt, 4))))
            {
                return data;
            }
            return null;
        }

        public static IEnumerable<string> GetDependencies(string path)
        {
            return Query(MasterData.AssetDbName, "SELECT dependency FROM m_asset_dependency WHERE path = ?", path,
                stmt => Sqlite.ColumnString(stmt, 0));
        }

        public static SoundPackName GetSoundPackName(string sheetName)
        {
            foreach (var data in Query(MasterData.AssetDbName, "SELECT acb_pack_name, awb_pack_name FROM m_sound_pack WHERE sheet_name = ?", sheetName,
                stmt => new SoundPackName(Sqlite.ColumnString(stmt, 0), Sqlite.ColumnString(stmt, 1))))
            {
                return data;
            }
            return null;
        }

        public static string GetMoviePackName(string movieId)
        {
            foreach (var packName in Query(MasterData.AssetDbName, "SELECT pack_name FROM m_movie_pack WHERE movie_id = ?", movieId,
                stmt => Sqlite.ColumnString(stmt, 0)))
            {
                return packName;
            }
            return null;
        }

        public static string GetPackageVersion(string packageKey)
        {
            foreach (var version in Query(MasterData.AssetDbName, "SELECT version FROM m_package WHERE package_key = ?", packageKey,
                stmt => Sqlite.ColumnString(stmt, 0)))
            {
                return version;
            }
            return null;
        }

        public static IEnumerable<string> GetAllPackKeys()
        {
            return Query(MasterData.AssetDbName, "SELECT package_key FROM m_package", null, stmt => Sqlite.ColumnString(stmt, 0));
        }

        public static IEnumerable<PackNameFileSize> GetPackNameFileSizes(string packageKey)
        {
            return Query(MasterData.AssetDbName, "SELECT pack_name, file_size FROM m_pack WHERE package_key = ?", packageKey,
                stmt => new PackNameFileSize(Sqlite.ColumnString(stmt, 0), Sqlite3.sqlite3_column_int(stmt, 1)));
        }

        // The packs of the asset database being replaced that the new one no longer names.
        public static IEnumerable<string> GetUnusedPackNames()
        {
            var used = new HashSet<string>(Query(MasterData.AssetDbName, "SELECT pack_name FROM m_pack", null, stmt => Sqlite.ColumnString(stmt, 0)));
            foreach (var packName in Query(MasterData.OldAssetDbName, "SELECT pack_name FROM m_pack", null, stmt => Sqlite.ColumnString(stmt, 0)))
            {
                if (!used.Contains(packName))
                {
                    yield return packName;
                }
            }
        }

        public static void GetPackUrl(List<string> packNames, Action<List<string>> callback)
        {
            new GetPackUrl().Send(new GetPackUrlRequest(packNames), res => callback(res.UrlList));
        }

        private static IEnumerable<T> Query<T>(string dbName, string sql, string arg, Func<IntPtr, T> read)
        {
            var db = Sqlite.GetDb(dbName);
            if (db == IntPtr.Zero)
            {
                yield break;
            }
            IntPtr stmt;
            IntPtr tail;
            Sqlite.Prepare(db, sql, out stmt, out tail);
            try
            {
                if (arg != null)
                {
                    Sqlite.BindString(stmt, 1, arg);
                }
                for (;;)
                {
                    var step = Sqlite3.sqlite3_step(stmt);
                    if (step == Sqlite3.SQLITE_DONE)
                    {
                        yield break;
                    }
                    if (step != Sqlite3.SQLITE_ROW)
                    {
                        throw new Exception(string.Format("sqlite3_step error : {0}", step));
                    }
                    yield return read(stmt);
                }
            }
            finally
            {
                Sqlite3.sqlite3_finalize(stmt);
            }
        }
    }
}
