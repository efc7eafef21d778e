// Stand-in server's own use of the SQLite library (the e_sqlite3 build of the NuGet package
// SQLitePCLRaw.lib.e_sqlite3): creating a database file and running an SQL script in it.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Server
{
    public static class SqliteNative
    {
        private const string Lib = "e_sqlite3";
        private const int SQLITE_OK = 0;
        private const int SQLITE_OPEN_READWRITE = 0x00000002;
        private const int SQLITE_OPEN_CREATE = 0x00000004;

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_open_v2(byte[] filename, out IntPtr db, int flags, IntPtr zVfs);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_exec(IntPtr db, byte[] sql, IntPtr callback, IntPtr arg, out IntPtr errmsg);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern void sqlite3_free(IntPtr p);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_close(IntPtr db);

        // Creates the database file at path and runs the script in it.
        public static void Build(string path, string script)
        {
            IntPtr db;
            if (sqlite3_open_v2(Utf8(path), out db, SQLITE_OPEN_READWRITE | SQLITE_OPEN_CREATE, IntPtr.Zero) != SQLITE_OK)
            {
                sqlite3_close(db);
                throw new Exception("cannot create " + path);
            }
            try
            {
                IntPtr errmsg;
                if (sqlite3_exec(db, Utf8(script), IntPtr.Zero, IntPtr.Zero, out errmsg) != SQLITE_OK)
                {
                    var message = Marshal.PtrToStringUTF8(errmsg);
                    sqlite3_free(errmsg);
                    throw new Exception(path + ": " + message);
                }
            }
            finally
            {
                sqlite3_close(db);
            }
        }

        private static byte[] Utf8(string text)
        {
            return Encoding.UTF8.GetBytes(text + "\0");
        }
    }
}
