/*
 * Reads the m_asset_sound_sheet table, which pairs a cue name with a sheet name, from the
 * connection in Sqlite.DefaultDb. Get fetches one row by exact cue name, and Select streams the
 * rows that match a SQL tail written by the caller. Both check that each column holds TEXT before
 * reading it, and both finalize their statement in a finally block. With no open connection, Get
 * returns null and Select yields nothing.
 */
using System;
using System.Collections.Generic;
using SelmeVel;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    public static class AssetSoundSheetMaster
    {
        public class Row
        {
            public readonly string CueName; // = cue_name
            public readonly string SheetName; // = sheet_name
            public Row(string cue_name, string sheet_name)
            {
                CueName = cue_name;
                SheetName = sheet_name;
            }
        }
        /// <summary>
        /// Returns null when nothing matches or when no connection is open.
        /// </summary>
        public static Row Get(string cue_name)
        {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) { return null; }
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT cue_name, sheet_name FROM m_asset_sound_sheet WHERE cue_name = ?", out _pStmt, out _zTail);
            try {
                Sqlite.BindString(_pStmt, 1, cue_name);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE) { return null; }
                if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                // A NULL column reports SQLITE_NULL rather than SQLITE_TEXT, so a row with a NULL
                // value throws here instead of giving a null field.
                if (_c0 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                string _v0 = Sqlite.ColumnString(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                string _v1 = Sqlite.ColumnString(_pStmt, 1);
                // A second step must report SQLITE_DONE. Another row means cue_name matched twice,
                // and the call throws rather than pick one.
                _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step != Sqlite3.SQLITE_DONE) { throw new System.Exception(string.Format("multiple rows are selected")); }
                return new Row(_v0, _v1);
            }
            finally {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
        /// <summary>
        /// cond is placed straight after the table name, for example "WHERE sheet_name = ?" with
        /// param holding one string, or left empty to read every row. As an iterator it runs
        /// nothing until enumerated. The finally below finalizes the statement when enumeration
        /// ends, throws, or the enumerator is disposed.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) { yield break; }
            IntPtr _pStmt =  IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT cue_name, sheet_name FROM m_asset_sound_sheet " + cond, out _pStmt, out _zTail);
            try {
                Sqlite.Bind(_pStmt, param);
                for (;;) {
                    int _step = Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Sqlite3.SQLITE_DONE) { break; }
                    if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                    int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                    string _v0 = Sqlite.ColumnString(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                    string _v1 = Sqlite.ColumnString(_pStmt, 1);
                    yield return new Row(_v0, _v1);
                }
            }
            finally {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
