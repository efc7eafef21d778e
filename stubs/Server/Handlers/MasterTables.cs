// Stand-in server: reading its own master data (the master.db it built from masterdata/, its texts the attached
// dictionary_ja_master.db) to answer the job paths, through the SQLite library of the NuGet package SQLitePCLRaw.lib.e_sqlite3.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Server
{
    public static class MasterTables
    {
        private const string Lib = "e_sqlite3";
        private const int SQLITE_OK = 0;
        private const int SQLITE_ROW = 100;
        private const int SQLITE_INTEGER = 1;
        private const int SQLITE_FLOAT = 2;
        private const int SQLITE_NULL = 5;
        private const int SQLITE_OPEN_READONLY = 0x00000001;

        private static readonly object Gate = new object();
        private static IntPtr db;

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_open_v2(byte[] filename, out IntPtr db, int flags, IntPtr zVfs);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_prepare_v2(IntPtr db, byte[] sql, int nByte, out IntPtr stmt, IntPtr tail);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_bind_int64(IntPtr stmt, int index, long value);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_step(IntPtr stmt);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_column_count(IntPtr stmt);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr sqlite3_column_name(IntPtr stmt, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_column_type(IntPtr stmt, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern long sqlite3_column_int64(IntPtr stmt, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern double sqlite3_column_double(IntPtr stmt, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr sqlite3_column_text(IntPtr stmt, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_finalize(IntPtr stmt);

        /// <summary>The rows of <paramref name="sql"/> (integer parameters bound in order), column name to value (long, double, string or null).</summary>
        public static List<Dictionary<string, object>> Select(string sql, params long[] parameters)
        {
            lock (Gate)
            {
                IntPtr stmt;
                if (sqlite3_prepare_v2(Db(), Utf8(sql), -1, out stmt, IntPtr.Zero) != SQLITE_OK)
                {
                    throw new InvalidOperationException("bad master query: " + sql);
                }
                try
                {
                    for (var i = 0; i < parameters.Length; i++)
                    {
                        sqlite3_bind_int64(stmt, i + 1, parameters[i]);
                    }
                    var rows = new List<Dictionary<string, object>>();
                    while (sqlite3_step(stmt) == SQLITE_ROW)
                    {
                        var row = new Dictionary<string, object>();
                        for (var c = 0; c < sqlite3_column_count(stmt); c++)
                        {
                            row[Marshal.PtrToStringUTF8(sqlite3_column_name(stmt, c))] = Column(stmt, c);
                        }
                        rows.Add(row);
                    }
                    return rows;
                }
                finally
                {
                    sqlite3_finalize(stmt);
                }
            }
        }

        private static object Column(IntPtr stmt, int index)
        {
            switch (sqlite3_column_type(stmt, index))
            {
                case SQLITE_INTEGER:
                    return sqlite3_column_int64(stmt, index);
                case SQLITE_FLOAT:
                    return sqlite3_column_double(stmt, index);
                case SQLITE_NULL:
                    return null;
                default:
                    return Marshal.PtrToStringUTF8(sqlite3_column_text(stmt, index));
            }
        }

        private static IntPtr Db()
        {
            if (db == IntPtr.Zero)
            {
                var path = Written("master.db");
                if (sqlite3_open_v2(Utf8(path), out db, SQLITE_OPEN_READONLY, IntPtr.Zero) != SQLITE_OK)
                {
                    throw new InvalidOperationException("cannot open " + path);
                }
                // the texts of the master tables' "master.{id}" keys, in the server's language (ja), as "dictionary"
                Select("ATTACH DATABASE '" + Written("dictionary_ja_master.db") + "' AS dictionary");
            }
            return db;
        }

        private static string Written(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), "penguin-server-" + Path.GetFileNameWithoutExtension(name) + "-" + GameServer.MasterData.Version + ".db");
            File.WriteAllBytes(path, GameServer.MasterData.Get(GameServer.MasterData.Version, name));
            return path;
        }

        private static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }
    }
}
