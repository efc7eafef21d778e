/*
 * Reads rows of the m_story_main table from the SQLite database held in SelmeVel.Sqlite.DefaultDb
 * and turns each one into an immutable Row. Get fetches the single row for a chapter, part and
 * episode triple. It returns null when no database is open or nothing matches, and throws when the
 * key matches more than one row. Select runs the same column list with a caller-supplied SQL tail
 * and yields rows lazily. Both paths prepare a statement, step it, check each column's storage
 * class before reading it, and finalize the statement in a finally block.
 */
using System;
using Forfeit;

namespace Penguin.DM.Dbapi {

public static class StoryMainMaster {

    /// <summary>
    /// Snapshot of one m_story_main row; every field is readonly and set only by the constructor,
    /// so a Row cannot change after Get or Select builds it.
    /// </summary>
    public class Row {
        public readonly int ChapterNo;
        public readonly int PartNo;
        public readonly int EpisodeNo;
        public readonly string Title;
        public readonly string FileName;
        public readonly int StoryMainPoint;
        public readonly bool IsDebugToolActive;
        public Row(
            int chapter_no,
            int part_no,
            int episode_no,
            string title,
            string file_name,
            int story_main_point,
            bool is_debug_tool_active) {
            ChapterNo = chapter_no;
            PartNo = part_no;
            EpisodeNo = episode_no;
            Title = title;
            FileName = file_name;
            StoryMainPoint = story_main_point;
            IsDebugToolActive = is_debug_tool_active;
        }
    }

    /// <summary>
    /// Treats chapter_no, part_no and episode_no together as a unique key: no match returns null,
    /// one match returns a Row, and two or more throw instead of picking one.
    /// </summary>
    public static Row Get(
        int chapter_no,
        int part_no,
        int episode_no) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        // A zero handle means no database is open; the result is null, the same as a missing row,
        // so callers cannot tell the two cases apart.
        if (_db == System.IntPtr.Zero) {
            return null;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        SelmeVel.Sqlite.Prepare(_db, "SELECT chapter_no, part_no, episode_no, title, file_name, story_main_point, is_debug_tool_active FROM m_story_main WHERE chapter_no = ? AND part_no = ? AND episode_no = ?", out _pStmt, out _zTail);
        try {
            // Bind indices are 1-based and follow the order of the ? marks; Get(1, 2, 3) binds
            // chapter_no = 1, part_no = 2 and episode_no = 3.
            SelmeVel.Sqlite.BindInt(_pStmt, 1, chapter_no);
            SelmeVel.Sqlite.BindInt(_pStmt, 2, part_no);
            SelmeVel.Sqlite.BindInt(_pStmt, 3, episode_no);
            int _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step == Sqlite3.SQLITE_DONE) {
                return null;
            } else if (_step != Sqlite3.SQLITE_ROW) {
                throw new Exception(string.Format("sqlite3_step error : {0}", _step));
            }
            // chapter_no INTEGER NOT NULL
            var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
            // Any storage class other than INTEGER fails this check, SQLITE_NULL included, so a
            // NULL or text value throws rather than being read as 0.
            if (_c0 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
            }
            var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
            // part_no INTEGER NOT NULL
            var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
            if (_c1 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
            }
            var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
            // episode_no INTEGER NOT NULL
            var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
            if (_c2 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
            }
            var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
            // title TEXT NOT NULL
            var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
            if (_c3 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
            }
            // Unlike file_name, the title text is passed through SelmeVel.Dic.Get before it is
            // stored in the Row.
            var _v3 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 3));
            // file_name TEXT NOT NULL
            var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
            if (_c4 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
            }
            var _v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
            // story_main_point INTEGER NOT NULL
            var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
            if (_c5 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
            }
            var _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
            // is_debug_tool_active INTEGER NOT NULL
            var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
            if (_c6 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
            }
            // Any non-zero integer becomes true: a stored 0 gives false, while 1 and 2 both give
            // true.
            var _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6) != 0;
            // All seven columns are read before this second step because stepping moves the
            // statement off the current row. A second SQLITE_ROW means the key is duplicated in
            // the table, and any other result that is not DONE also ends in this exception.
            _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step != Sqlite3.SQLITE_DONE) {
                throw new Exception("multiple rows are selected");
            }
            return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
        } finally {
            // Runs on every exit, whether a normal return, the null return or an exception, so the
            // prepared statement is released on each call.
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }

    /// <summary>
    /// Lazily yields each m_story_main row matching cond. As an iterator, it prepares nothing until
    /// the first MoveNext. The statement is finalized only when enumeration reaches the end,
    /// throws, or the enumerator is disposed, as foreach does on break.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Row>
    Select(string cond = "", params object[] param) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        if (_db == System.IntPtr.Zero) {
            yield break;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        // cond is pasted verbatim after the table name and a space, so it must be a complete SQL
        // tail such as "WHERE chapter_no = ? ORDER BY part_no"; the default empty string selects
        // the whole table.
        SelmeVel.Sqlite.Prepare(_db, "SELECT chapter_no, part_no, episode_no, title, file_name, story_main_point, is_debug_tool_active FROM m_story_main " + cond, out _pStmt, out _zTail);
        try {
            // The param values go to SelmeVel.Sqlite.Bind for the ? marks in cond; calling Select
            // with no extra arguments passes an empty array.
            SelmeVel.Sqlite.Bind(_pStmt, param);
            for (;;) {
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE) {
                    yield break;
                } else if (_step != Sqlite3.SQLITE_ROW) {
                    throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                }
                // chapter_no INTEGER NOT NULL
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                }
                int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                // part_no INTEGER NOT NULL
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                }
                int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
                // episode_no INTEGER NOT NULL
                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                }
                int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
                // title TEXT NOT NULL
                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                }
                var _v3 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 3));
                // file_name TEXT NOT NULL
                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                }
                var _v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
                // story_main_point INTEGER NOT NULL
                int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                if (_c5 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
                }
                int _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
                // is_debug_tool_active INTEGER NOT NULL
                int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                if (_c6 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
                }
                bool _v6 = (Sqlite3.sqlite3_column_int(_pStmt, 6) != 0);
                // Unlike Get, no uniqueness check is made, so duplicate keys yield several rows;
                // each Row is complete before the loop steps again.
                yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
            }
        } finally {
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }
}

}
