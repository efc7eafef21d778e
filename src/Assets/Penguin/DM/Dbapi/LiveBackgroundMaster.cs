/*
 * Looks up the background asset path for a live id in m_live_background. Get returns the one row
 * for an id, or null if the database is unavailable or the id has no row, and throws when the id
 * appears on more than one row. Select lazily yields every row matched by a caller-supplied SQL
 * tail. Both verify that live_id is INTEGER and the path is TEXT before reading, and finalize the
 * statement in a finally block.
 */
using System;
using SelmeVel;
using Forfeit;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi {
    public static class LiveBackgroundMaster {
        public class Row {
            public readonly int LiveId;
            public readonly string BackgroundAssetPath;
            public Row(int live_id, string background_asset_path) {
                LiveId = live_id;
                BackgroundAssetPath = background_asset_path;
            }
        }
        /// <summary>
        /// Returns the row for live_id, or null when there is no default database or no matching
        /// row.
        /// </summary>
        public static Row Get(int live_id) {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                return null;
            }
            IntPtr _pStmt = IntPtr.Zero;
            IntPtr _zTail = IntPtr.Zero;
            const string _SQL = "SELECT live_id, background_asset_path FROM m_live_background WHERE live_id = ?";
            Sqlite.Prepare(_db, _SQL, out _pStmt, out _zTail);
            try {
                Sqlite.BindInt(_pStmt, 1, live_id);
                var _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE) {
                    return null;
                }
                if (_step != Sqlite3.SQLITE_ROW) {
                    throw new Exception($"sqlite3_step error : {_step}");
                }
                var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception($"sqlite3_column_type error: {_c0}");
                }
                var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                // A path stored as NULL or any non-TEXT type throws instead of producing a Row.
                if (_c1 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception($"sqlite3_column_type error: {_c1}");
                }
                var _v1 = Sqlite.ColumnString(_pStmt, 1);
                // The row is only returned after a second step reports SQLITE_DONE, so duplicate
                // live ids throw.
                var _step2 = Sqlite3.sqlite3_step(_pStmt);
                if (_step2 != Sqlite3.SQLITE_DONE) {
                    throw new Exception("multiple rows are selected");
                }
                return new Row(_v0, _v1);
            }
            finally {
                // Runs on every exit from the try, releasing the prepared statement after returns
                // and exceptions alike.
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// cond is appended verbatim after the table name, so an empty string yields every row, and
        /// its ? markers are bound from param. The query runs only once enumeration begins.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                yield break;
            }
            IntPtr _pStmt = IntPtr.Zero;
            IntPtr _zTail = IntPtr.Zero;
            string _SQL = "SELECT live_id, background_asset_path FROM m_live_background " + cond;
            Sqlite.Prepare(_db, _SQL, out _pStmt, out _zTail);
            try {
                Sqlite.Bind(_pStmt, param);
                
                while (true) {
                    var _step = Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Sqlite3.SQLITE_DONE) {
                        yield break;
                    }
                    if (_step != Sqlite3.SQLITE_ROW) {
                        throw new Exception($"sqlite3_step error : {_step}");
                    }
                    var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c0}");
                    }
                    var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                    var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Sqlite3.SQLITE_TEXT) {
                        throw new Exception($"sqlite3_column_type error: {_c1}");
                    }
                    var _v1 = Sqlite.ColumnString(_pStmt, 1);
                    
                    // The statement stays open between yields and is finalized by the finally
                    // block when enumeration ends or the enumerator is disposed.
                    yield return new Row(_v0, _v1);
                }
            }
            finally {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
