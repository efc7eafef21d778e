/*
 * Reads m_story_side rows from SelmeVel.Sqlite.DefaultDb into immutable Row objects. Get finds the
 * one row for a card_id and episode_no pair. It returns null when no database is open or no row
 * matches, and throws on a step error, an unexpected column storage class or a duplicate match.
 * Select appends a caller-supplied SQL tail, binds the given parameters and yields rows one at a
 * time. Each path validates every column's storage class before reading it and finalizes the
 * statement in a finally block.
 */
using System;
using Forfeit;

namespace Penguin.DM.Dbapi {

public static class StorySideMaster {

    /// <summary>
    /// Snapshot of one m_story_side row; every field is readonly and assigned only in the
    /// constructor.
    /// </summary>
    public class Row {
        public readonly int Id;
        public readonly int CardId;
        public readonly int EpisodeNo;
        public readonly string FileName;
        public readonly int DisplayPriority;
        public readonly int IdolLove;
        public readonly bool IsDebugToolActive;
        public Row(
            int id,
            int card_id,
            int episode_no,
            string file_name,
            int display_priority,
            int idol_love,
            bool is_debug_tool_active) {
            Id = id;
            CardId = card_id;
            EpisodeNo = episode_no;
            FileName = file_name;
            DisplayPriority = display_priority;
            IdolLove = idol_love;
            IsDebugToolActive = is_debug_tool_active;
        }
    }

    /// <summary>
    /// card_id and episode_no together act as a unique key: a miss returns null, one hit returns a
    /// Row, and a second hit throws.
    /// </summary>
    public static Row Get(
        int card_id,
        int episode_no) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        // A zero handle means no open database; null comes back just as it does for a missing row.
        if (_db == System.IntPtr.Zero) {
            return null;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        SelmeVel.Sqlite.Prepare(_db, "SELECT id, card_id, episode_no, file_name, display_priority, idol_love, is_debug_tool_active FROM m_story_side WHERE card_id = ? AND episode_no = ?", out _pStmt, out _zTail);
        try {
            // Parameters are 1-based in the order of the ? marks; Get(10, 1) binds 10 to card_id
            // and 1 to episode_no.
            SelmeVel.Sqlite.BindInt(_pStmt, 1, card_id);
            SelmeVel.Sqlite.BindInt(_pStmt, 2, episode_no);
            int _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step == Sqlite3.SQLITE_DONE) {
                return null;
            } else if (_step != Sqlite3.SQLITE_ROW) {
                throw new Exception(string.Format("sqlite3_step error : {0}", _step));
            }
            // id INTEGER NOT NULL
            var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
            // A NULL id reports SQLITE_NULL and fails this check, so it throws rather than reading
            // as 0.
            if (_c0 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
            }
            var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
            // card_id INTEGER NOT NULL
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
            // file_name TEXT NOT NULL
            var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
            if (_c3 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
            }
            // file_name is kept as the stored text, without passing through SelmeVel.Dic.Get.
            var _v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
            // display_priority INTEGER NOT NULL
            var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
            if (_c4 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
            }
            var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
            // idol_love INTEGER NOT NULL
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
            // Any non-zero integer maps to true; 0 gives false, and 1 and 5 both give true.
            var _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6) != 0;
            // The step comes only after all seven columns are read, since stepping leaves the
            // current row. Anything other than DONE, such as a second row for the same key, raises
            // this exception.
            _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step != Sqlite3.SQLITE_DONE) {
                throw new Exception("multiple rows are selected");
            }
            return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
        } finally {
            // Executes on the null return, the Row return and every throw, so the statement is
            // finalized once per call.
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }

    /// <summary>
    /// Lazily yields the matching m_story_side rows. Nothing is prepared before the first MoveNext,
    /// and the statement is finalized when enumeration ends, throws, or the enumerator is disposed.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Row>
    Select(string cond = "", params object[] param) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        if (_db == System.IntPtr.Zero) {
            yield break;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        // cond goes verbatim after the table name and a space, for example "WHERE card_id = ?
        // ORDER BY display_priority"; leaving it empty selects the whole table.
        SelmeVel.Sqlite.Prepare(_db, "SELECT id, card_id, episode_no, file_name, display_priority, idol_love, is_debug_tool_active FROM m_story_side " + cond, out _pStmt, out _zTail);
        try {
            // The param values are given to SelmeVel.Sqlite.Bind for the ? marks in cond.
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
                // card_id INTEGER NOT NULL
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
                // file_name TEXT NOT NULL
                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                }
                var _v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
                // display_priority INTEGER NOT NULL
                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                }
                int _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
                // idol_love INTEGER NOT NULL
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
                // Unlike Get, duplicate keys are not rejected; each matching row is yielded in
                // turn.
                yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
            }
        } finally {
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }
}

}
