using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Forfeit;

namespace SelmeVel
{
    /// <summary>
    /// <para>The master-data databases: the default one (the master tables) and the named ones (a dictionary
    /// per tag, the asset database), opened read-only on first use, and the helpers the master tables call.</para>
    /// </summary>
    public static class Sqlite
    {
        public const int SQLITE_INTEGER = Sqlite3.SQLITE_INTEGER;
        public const int SQLITE_TEXT = Sqlite3.SQLITE_TEXT;
        public const int SQLITE_NULL = Sqlite3.SQLITE_NULL;
        public const int SQLITE_ROW = Sqlite3.SQLITE_ROW;
        public const int SQLITE_DONE = Sqlite3.SQLITE_DONE;

        // The metadata key of the master tables' database.
        public static readonly string DefaultDbName = "master.db";

        private static Func<Dictionary<string, string>> mappingLoader;
        private static Dictionary<string, string> mapping;
        private static readonly Dictionary<string, string> addedPaths = new Dictionary<string, string>();
        private static readonly Dictionary<string, IntPtr> openDbs = new Dictionary<string, IntPtr>();

        public static IntPtr DefaultDb
        {
            get
            {
                return GetDb(DefaultDbName);
            }
        }

        public static IntPtr GetDb(string name)
        {
            IntPtr db;
            if (openDbs.TryGetValue(name, out db))
            {
                return db;
            }
            string path;
            if (!addedPaths.TryGetValue(name, out path))
            {
                if (mappingLoader == null)
                {
                    // reading the metadata hands its mapping to Open
                    MasterData.DbPath(DefaultDbName);
                }
                if (mapping == null && mappingLoader != null)
                {
                    mapping = mappingLoader();
                }
                string fileName;
                if (mapping == null || !mapping.TryGetValue(name, out fileName))
                {
                    fileName = name;
                }
                path = MasterData.DbPath(fileName);
            }
            return OpenDb(name, path);
        }

        public static void Open(Func<Dictionary<string, string>> loader)
        {
            CloseAll();
            mappingLoader = loader;
        }

        public static void Add(string name, string path)
        {
            Remove(name);
            addedPaths[name] = path;
        }

        public static void Remove(string name)
        {
            IntPtr db;
            if (openDbs.TryGetValue(name, out db))
            {
                Sqlite3.sqlite3_close(db);
                openDbs.Remove(name);
            }
            addedPaths.Remove(name);
        }

        public static void CloseAll()
        {
            foreach (var db in openDbs.Values)
            {
                Sqlite3.sqlite3_close(db);
            }
            openDbs.Clear();
            addedPaths.Clear();
            mapping = null;
        }

        public static void Prepare(IntPtr db, string sql, out IntPtr stmt, out IntPtr tail)
        {
            var rc = Sqlite3.sqlite3_prepare_v2(db, Utf8(sql), -1, out stmt, out tail);
            if (rc != Sqlite3.SQLITE_OK)
            {
                throw new Exception(string.Format("sqlite3_prepare_v2 error {0}: {1} ({2})", rc, ErrorMessage(db), sql));
            }
        }

        public static void Bind(IntPtr stmt, params object[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                if (arg == null)
                {
                    Check(Sqlite3.sqlite3_bind_null(stmt, i + 1), "sqlite3_bind_null");
                }
                else if (arg is string)
                {
                    BindString(stmt, i + 1, (string)arg);
                }
                else if (arg is int)
                {
                    BindInt(stmt, i + 1, (int)arg);
                }
                else if (arg is long || arg is Enum || arg is bool)
                {
                    Check(Sqlite3.sqlite3_bind_int64(stmt, i + 1, Convert.ToInt64(arg)), "sqlite3_bind_int64");
                }
                else
                {
                    throw new ArgumentException(string.Format("cannot bind {0} at {1}", arg == null ? "null" : arg.GetType().Name, i + 1));
                }
            }
        }

        public static void BindInt(IntPtr stmt, int index, int value)
        {
            Check(Sqlite3.sqlite3_bind_int(stmt, index, value), "sqlite3_bind_int");
        }

        public static void BindString(IntPtr stmt, int index, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            Check(Sqlite3.sqlite3_bind_text(stmt, index, bytes, bytes.Length, Sqlite3.SQLITE_TRANSIENT), "sqlite3_bind_text");
        }

        public static string ColumnString(IntPtr stmt, int index)
        {
            var text = Sqlite3.sqlite3_column_text(stmt, index);
            if (text == IntPtr.Zero)
            {
                return null;
            }
            var length = Sqlite3.sqlite3_column_bytes(stmt, index);
            var bytes = new byte[length];
            Marshal.Copy(text, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }

        private static IntPtr OpenDb(string name, string path)
        {
            if (path == null || !File.Exists(path))
            {
                return IntPtr.Zero;
            }
            IntPtr db;
            var rc = Sqlite3.sqlite3_open_v2(Utf8(path), out db, Sqlite3.SQLITE_OPEN_READONLY, IntPtr.Zero);
            if (rc != Sqlite3.SQLITE_OK)
            {
                var message = ErrorMessage(db);
                Sqlite3.sqlite3_close(db);
                throw new Exception(string.Format("sqlite3_open_v2 error {0}: {1} ({2})", rc, message, path));
            }
            openDbs[name] = db;
            return db;
        }

        private static void Check(int rc, string function)
        {
            if (rc != Sqlite3.SQLITE_OK)
            {
                throw new Exception(string.Format("{0} error : {1}", function, rc));
            }
        }

        private static string ErrorMessage(IntPtr db)
        {
            return Marshal.PtrToStringUTF8(Sqlite3.sqlite3_errmsg(db));
        }

        private static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }
    }
}
