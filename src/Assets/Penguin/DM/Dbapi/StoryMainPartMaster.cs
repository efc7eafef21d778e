/*
 * Reads m_story_main_part rows from SelmeVel.Sqlite.DefaultDb into immutable ten-field Row
 * objects. Get looks up one row by chapter_no and part_no. It returns null when no database is
 * open or nothing matches, and throws on a step error, a column of the wrong storage class, or a
 * second matching row. Select takes a raw SQL tail plus bound parameters and yields each matching
 * row lazily. Both paths read the same columns in the same order, validate each column before
 * reading it, and release the prepared statement in a finally block.
 */
using System;
using Forfeit;

namespace Penguin.DM.Dbapi {

public static class StoryMainPartMaster {

    /// <summary>
    /// Snapshot of one m_story_main_part row; all fields are readonly and set once in the
    /// constructor. Id comes from the table itself, while ChapterNo and PartNo mirror the key Get
    /// looks up by.
    /// </summary>
    public class Row {
        public readonly int Id;
        public readonly int ChapterNo;
        public readonly int PartNo;
        public readonly int LiveId;
        /// <summary>
        /// Holds the integer clear_difficulty column converted by a plain cast, with no range check
        /// on the way in.
        /// </summary>
        public readonly LiveDifficulty ClearDifficulty;
        public readonly int LiveDisplayPriority;
        public readonly string StoryName;
        public readonly string Summary;
        public readonly string Actor;
        public readonly string BackgroundAssetPath;
        public Row(
            int id,
            int chapter_no,
            int part_no,
            int live_id,
            LiveDifficulty clear_difficulty,
            int live_display_priority,
            string story_name,
            string summary,
            string actor,
            string background_asset_path) {
            Id = id;
            ChapterNo = chapter_no;
            PartNo = part_no;
            LiveId = live_id;
            ClearDifficulty = clear_difficulty;
            LiveDisplayPriority = live_display_priority;
            StoryName = story_name;
            Summary = summary;
            Actor = actor;
            BackgroundAssetPath = background_asset_path;
        }
    }

    /// <summary>
    /// Treats chapter_no plus part_no as a unique key: zero matches return null, one returns a Row,
    /// and two or more throw.
    /// </summary>
    public static Row Get(
        int chapter_no,
        int part_no) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        // With no open database this returns null, indistinguishable from a pair that has no row.
        if (_db == System.IntPtr.Zero) {
            return null;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        SelmeVel.Sqlite.Prepare(_db, "SELECT id, chapter_no, part_no, live_id, clear_difficulty, live_display_priority, story_name, summary, actor, background_asset_path FROM m_story_main_part WHERE chapter_no = ? AND part_no = ?", out _pStmt, out _zTail);
        try {
            // Parameters are 1-based in ? order; Get(2, 5) binds 2 to chapter_no and 5 to part_no.
            SelmeVel.Sqlite.BindInt(_pStmt, 1, chapter_no);
            SelmeVel.Sqlite.BindInt(_pStmt, 2, part_no);
            int _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step == Sqlite3.SQLITE_DONE) {
                return null;
            } else if (_step != Sqlite3.SQLITE_ROW) {
                throw new Exception(string.Format("sqlite3_step error : {0}", _step));
            }
            // id INTEGER NOT NULL
            var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
            // SQLITE_NULL or any non-integer storage class fails here, so a NULL id throws instead
            // of being read as 0.
            if (_c0 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
            }
            var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
            // chapter_no INTEGER NOT NULL
            var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
            if (_c1 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
            }
            var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
            // part_no INTEGER NOT NULL
            var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
            if (_c2 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
            }
            var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
            // live_id INTEGER NOT NULL
            var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
            if (_c3 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
            }
            var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
            // clear_difficulty INTEGER NOT NULL
            var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
            // Only the storage class is checked; the integer is not compared with any known
            // difficulty before the cast, so a stored value such as 99 passes this code without
            // error.
            if (_c4 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
            }
            var _v4 = (LiveDifficulty)Sqlite3.sqlite3_column_int(_pStmt, 4);
            // live_display_priority INTEGER NOT NULL
            var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
            if (_c5 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
            }
            var _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
            // story_name TEXT NOT NULL
            var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
            if (_c6 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
            }
            // story_name, summary and actor each pass through SelmeVel.Dic.Get, while
            // background_asset_path in column 9 is kept as stored.
            var _v6 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 6));
            // summary TEXT NOT NULL
            var _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
            if (_c7 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
            }
            var _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
            // actor TEXT NOT NULL
            var _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
            if (_c8 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c8));
            }
            var _v8 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 8));
            // background_asset_path TEXT NOT NULL
            var _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
            if (_c9 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c9));
            }
            var _v9 = SelmeVel.Sqlite.ColumnString(_pStmt, 9);
            // All ten columns are read before stepping again, since the step leaves the current
            // row. Anything but DONE throws, so a duplicated chapter and part pair surfaces as an
            // exception rather than returning the first row.
            _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step != Sqlite3.SQLITE_DONE) {
                throw new Exception("multiple rows are selected");
            }
            return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9);
        } finally {
            // Runs on every exit path, including the early null return and every throw, so each
            // Get releases its statement.
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }

    /// <summary>
    /// Lazily yields the m_story_main_part rows that match cond. Preparation waits for the first
    /// MoveNext, and the finally block runs when enumeration finishes, throws, or the enumerator is
    /// disposed.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Row>
    Select(string cond = "", params object[] param) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        if (_db == System.IntPtr.Zero) {
            yield break;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        // cond is appended verbatim after the table name and a space, so it must be a full SQL
        // tail such as "WHERE chapter_no = ? ORDER BY live_display_priority"; the default empty
        // string returns every row.
        SelmeVel.Sqlite.Prepare(_db, "SELECT id, chapter_no, part_no, live_id, clear_difficulty, live_display_priority, story_name, summary, actor, background_asset_path FROM m_story_main_part " + cond, out _pStmt, out _zTail);
        try {
            // The values in param are handed to SelmeVel.Sqlite.Bind for the ? marks in cond; with
            // no extra arguments the array is empty.
            SelmeVel.Sqlite.Bind(_pStmt, param);
            for (;;) {
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE) {
                    yield break;
                } else if (_step != Sqlite3.SQLITE_ROW) {
                    throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                }
                // id INTEGER NOT NULL
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                }
                int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                // chapter_no INTEGER NOT NULL
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                }
                int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
                // part_no INTEGER NOT NULL
                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                }
                int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
                // live_id INTEGER NOT NULL
                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                }
                int _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
                // clear_difficulty INTEGER NOT NULL
                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                }
                // Same plain cast as in Get, again with only the storage class checked beforehand.
                LiveDifficulty _v4 = (LiveDifficulty)Sqlite3.sqlite3_column_int(_pStmt, 4);
                // live_display_priority INTEGER NOT NULL
                int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                if (_c5 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
                }
                int _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
                // story_name TEXT NOT NULL
                int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                if (_c6 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
                }
                var _v6 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 6));
                // summary TEXT NOT NULL
                int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                if (_c7 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
                }
                var _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
                // actor TEXT NOT NULL
                int _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
                if (_c8 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c8));
                }
                var _v8 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 8));
                // background_asset_path TEXT NOT NULL
                int _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
                if (_c9 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c9));
                }
                var _v9 = SelmeVel.Sqlite.ColumnString(_pStmt, 9);
                // No second-row check here, unlike Get: every matching row is yielded, duplicates
                // included, and the loop steps again only on the next MoveNext.
                yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9);
            }
        } finally {
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }
}

}
