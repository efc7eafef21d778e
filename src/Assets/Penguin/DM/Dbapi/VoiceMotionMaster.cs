/*
 * Reads m_voice_motion rows, keyed by a text id, into immutable Row objects using the handle in
 * Sqlite.DefaultDb. Get binds the id as a string and returns one row. Select appends a
 * caller-supplied SQL tail and lazily yields every match. Unlike the integer-keyed tables, path,
 * time_ms and lip_size_ratio may be NULL and become null in the Row. Any other unexpected storage
 * type still throws, and the prepared statement is finalized in a finally block.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi {
    public static class VoiceMotionMaster {
        /// <summary>
        /// Immutable row. Id is always text, while Path, TimeMs and LipSizeRatio are null whenever
        /// the database column is NULL.
        /// </summary>
        public class Row {
            public readonly string    Id;
            public readonly string    Path;
            public readonly int?    TimeMs;
            public readonly int?    LipSizeRatio;

            public Row(
                string    id,
                string    path,
                int?    time_ms,
                int?    lip_size_ratio
            ) {
                Id = id;
                Path = path;
                TimeMs = time_ms;
                LipSizeRatio = lip_size_ratio;
            }
        }

        /// <summary>
        /// Returns null when there is no database handle or no row has this text id. Throws on a
        /// step error, on a column type outside the accepted set, or on a duplicate id.
        /// </summary>
        public static Row Get(string id) {
            var _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                return null;
            }

            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, path, time_ms, lip_size_ratio FROM m_voice_motion WHERE id = ?", out _pStmt, out _zTail);
            try {
                // The key is text here, so it is bound with BindString as parameter 1.
                Sqlite.BindString(_pStmt, 1, id);
                // 100 is SQLITE_ROW and 101 is SQLITE_DONE. An immediate 101 means the id was not
                // found.
                var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == 101) {
                    return null;
                }

                if (_step != 100) {
                    throw new Exception("sqlite3_step error : " + _step);
                }
                var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                // The id column must be SQLITE_TEXT (code 3), so an integer-typed id in the table
                // throws.
                if (_c0 != 3) {
                    throw new Exception("sqlite3_column_type error: " + _c0);
                }

                var _v0 = Sqlite.ColumnString(_pStmt, 0);
                var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                string _v1;
                // Code 5 is SQLITE_NULL, which maps to a null path. Code 3 (text) is read as a
                // string, and any other type throws.
                if (_c1 == 5) {
                    _v1 = null;
                }
                else if (_c1 == 3) {
                    _v1 = Sqlite.ColumnString(_pStmt, 1);
                }
                else {
                    throw new Exception("sqlite3_column_type error: " + _c1);
                }

                var _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                int? _v2;
                // time_ms accepts NULL or integer: a NULL gives TimeMs == null, while a stored
                // 1200 gives 1200. A real or text value throws.
                if (_c2 == 5) {
                    _v2 = null;
                }
                else if (_c2 == 1) {
                    _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                }
                else {
                    throw new Exception("sqlite3_column_type error: " + _c2);
                }

                var _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                int? _v3;
                // lip_size_ratio follows the same NULL-or-integer rule as time_ms.
                if (_c3 == 5) {
                    _v3 = null;
                }
                else if (_c3 == 1) {
                    _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                }
                else {
                    throw new Exception("sqlite3_column_type error: " + _c3);
                }

                // The second step must reach SQLITE_DONE, confirming that the id matched only one
                // row.
                var _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step2 != 101) {
                    throw new Exception("multiple rows are selected");
                }

                return new Row(
                    _v0,
                    _v1,
                    _v2,
                    _v3
                );
            } finally {
                // Releases the statement on return or exception.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// cond follows the table name as written, for example "WHERE path IS NOT NULL", and param
        /// binds to its ? placeholders in order. The query runs only while the caller enumerates.
        /// The statement is finalized when the loop ends or the enumerator is disposed.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            var _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                yield break;
            }

            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, path, time_ms, lip_size_ratio FROM m_voice_motion " + cond, out _pStmt, out _zTail);
            try {
                Sqlite.Bind(_pStmt, param);
                while (true) {
                    var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                    if (_step == 101) {
                        yield break;
                    }

                    if (_step != 100) {
                        throw new Exception("sqlite3_step error : " + _step);
                    }
                    var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != 3) {
                        throw new Exception("sqlite3_column_type error: " + _c0);
                    }

                    var _v0 = Sqlite.ColumnString(_pStmt, 0);
                    var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                    string _v1;
                    // Same nullable handling as in Get: SQLITE_NULL gives null, the expected type
                    // is read, and anything else throws mid-enumeration.
                    if (_c1 == 5) {
                        _v1 = null;
                    }
                    else if (_c1 == 3) {
                        _v1 = Sqlite.ColumnString(_pStmt, 1);
                    }
                    else {
                        throw new Exception("sqlite3_column_type error: " + _c1);
                    }

                    var _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                    int? _v2;
                    if (_c2 == 5) {
                        _v2 = null;
                    }
                    else if (_c2 == 1) {
                        _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                    }
                    else {
                        throw new Exception("sqlite3_column_type error: " + _c2);
                    }

                    var _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                    int? _v3;
                    if (_c3 == 5) {
                        _v3 = null;
                    }
                    else if (_c3 == 1) {
                        _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                    }
                    else {
                        throw new Exception("sqlite3_column_type error: " + _c3);
                    }

                    yield return new Row(
                        _v0,
                        _v1,
                        _v2,
                        _v3
                    );
                }
            } finally {
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
