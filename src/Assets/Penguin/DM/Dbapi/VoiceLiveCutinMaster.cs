/*
 * Reads rows of the m_voice_live_cutin table through the handle in Sqlite.DefaultDb and turns each
 * into an immutable Row. Get looks up one row by integer id, and Select appends a caller-supplied
 * SQL tail to the same column list and streams every match. Both prepare a statement, bind
 * parameters, step it, check each column's SQLite storage type before reading it, and finalize the
 * statement in a finally block. Without a database handle, Get returns null and Select yields
 * nothing.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi {
    public static class VoiceLiveCutinMaster {
        /// <summary>
        /// Immutable record of one table row. The constructor copies its arguments into readonly
        /// fields in the order of the SELECT column list, and it does no checking.
        /// </summary>
        public class Row {
            public readonly int    Id;
            public readonly int    IdolId;
            /// <summary>
            /// Holds whatever integer the rarity column contained, cast to the enum. C# enum casts
            /// also accept values that have no named member.
            /// </summary>
            public readonly CardRarity    Rarity;
            public readonly int    MinCutinCount;
            public readonly int    MaxCutinCount;
            public readonly bool    SingerOnly;
            public readonly string    CueName;
            public readonly int    Weight;

            public Row(
                int    id,
                int    idol_id,
                CardRarity    rarity,
                int    min_cutin_count,
                int    max_cutin_count,
                bool    singer_only,
                string    cue_name,
                int    weight
            ) {
                Id = id;
                IdolId = idol_id;
                Rarity = rarity;
                MinCutinCount = min_cutin_count;
                MaxCutinCount = max_cutin_count;
                SingerOnly = singer_only;
                CueName = cue_name;
                Weight = weight;
            }
        }

        /// <summary>
        /// Returns the row with this id, or null when there is no database handle or no matching
        /// row. Throws on a step error, on any column whose type differs from the expected one, or
        /// when a second row has the same id.
        /// </summary>
        public static Row Get(int id) {
            var _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                return null;
            }

            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, idol_id, rarity, min_cutin_count, max_cutin_count, singer_only, cue_name, weight FROM m_voice_live_cutin WHERE id = ?", out _pStmt, out _zTail);
            try {
                // SQLite numbers bind parameters from 1, so the id fills the single ? placeholder.
                Sqlite.BindInt(_pStmt, 1, id);
                // 100 is SQLITE_ROW (a row is ready) and 101 is SQLITE_DONE (no more rows), so an
                // immediate 101 means the id is absent.
                var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == 101) {
                    return null;
                }

                if (_step != 100) {
                    throw new Exception("sqlite3_step error : " + _step);
                }
                // Columns are read by zero-based index in SELECT order. Type code 1 is
                // SQLITE_INTEGER, so a NULL, real or text value in an integer column throws
                // instead of being coerced.
                var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != 1) {
                    throw new Exception("sqlite3_column_type error: " + _c0);
                }

                var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != 1) {
                    throw new Exception("sqlite3_column_type error: " + _c1);
                }

                var _v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                var _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != 1) {
                    throw new Exception("sqlite3_column_type error: " + _c2);
                }

                var _v2 = (CardRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                var _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3 != 1) {
                    throw new Exception("sqlite3_column_type error: " + _c3);
                }

                var _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                var _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4 != 1) {
                    throw new Exception("sqlite3_column_type error: " + _c4);
                }

                var _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
                var _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                if (_c5 != 1) {
                    throw new Exception("sqlite3_column_type error: " + _c5);
                }

                // singer_only is read as a flag: 0 becomes false, and any other value, such as 1
                // or 2, becomes true.
                var _v5 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5) != 0);
                var _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
                // Type code 3 is SQLITE_TEXT, so cue_name must be non-NULL text.
                if (_c6 != 3) {
                    throw new Exception("sqlite3_column_type error: " + _c6);
                }

                var _v6 = Sqlite.ColumnString(_pStmt, 6);
                var _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
                if (_c7 != 1) {
                    throw new Exception("sqlite3_column_type error: " + _c7);
                }

                var _v7 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 7);
                // A second step must report SQLITE_DONE. Any other code, including another row,
                // throws the multiple-rows message.
                var _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step2 != 101) {
                    throw new Exception("multiple rows are selected");
                }

                return new Row(
                    _v0,
                    _v1,
                    _v2,
                    _v3,
                    _v4,
                    _v5,
                    _v6,
                    _v7
                );
            } finally {
                // Runs on every exit from the try block, including the null return and thrown
                // exceptions, so the prepared statement is released.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Yields rows matching cond, which follows the table name verbatim, for example "WHERE
        /// idol_id = ?" with param holding the idol id. As an iterator it does nothing until
        /// enumerated, and the statement stays open until SQLITE_DONE is reached or the enumerator
        /// is disposed. foreach disposes it, but callers who enumerate by hand must call Dispose
        /// for the finally block to run.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            var _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                yield break;
            }

            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, idol_id, rarity, min_cutin_count, max_cutin_count, singer_only, cue_name, weight FROM m_voice_live_cutin " + cond, out _pStmt, out _zTail);
            try {
                // The param values are bound in array order, so they must line up with the ?
                // placeholders in cond.
                Sqlite.Bind(_pStmt, param);
                while (true) {
                    var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                    if (_step == 101) {
                        yield break;
                    }

                    if (_step != 100) {
                        throw new Exception("sqlite3_step error : " + _step);
                    }
                    // The type checks match those in Get. A malformed row throws partway through,
                    // after earlier rows have already been yielded.
                    var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != 1) {
                        throw new Exception("sqlite3_column_type error: " + _c0);
                    }

                    var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                    var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != 1) {
                        throw new Exception("sqlite3_column_type error: " + _c1);
                    }

                    var _v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                    var _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2 != 1) {
                        throw new Exception("sqlite3_column_type error: " + _c2);
                    }

                    var _v2 = (CardRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                    var _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                    if (_c3 != 1) {
                        throw new Exception("sqlite3_column_type error: " + _c3);
                    }

                    var _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                    var _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                    if (_c4 != 1) {
                        throw new Exception("sqlite3_column_type error: " + _c4);
                    }

                    var _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
                    var _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                    if (_c5 != 1) {
                        throw new Exception("sqlite3_column_type error: " + _c5);
                    }

                    var _v5 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5) != 0);
                    var _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
                    if (_c6 != 3) {
                        throw new Exception("sqlite3_column_type error: " + _c6);
                    }

                    var _v6 = Sqlite.ColumnString(_pStmt, 6);
                    var _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
                    if (_c7 != 1) {
                        throw new Exception("sqlite3_column_type error: " + _c7);
                    }

                    var _v7 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 7);
                    yield return new Row(
                        _v0,
                        _v1,
                        _v2,
                        _v3,
                        _v4,
                        _v5,
                        _v6,
                        _v7
                    );
                }
            } finally {
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
