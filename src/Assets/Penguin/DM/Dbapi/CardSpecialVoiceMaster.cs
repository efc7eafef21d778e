/*
 * Reads the m_card_special_voice SQLite table into immutable Row objects keyed by integer id. Get
 * returns the single row for an id, and Select lazily yields rows matching a caller-supplied SQL
 * tail. Both insist that id is an integer and that both text columns are TEXT. They keep
 * special_voice_cue as the raw string but store special_voice_text only after passing it through
 * SelmeVel.Dic.Get.
 */
using System;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi {
    public static class CardSpecialVoiceMaster {
        public class Row {
            public readonly int Id;
            public readonly string SpecialVoiceCue;
            public readonly string SpecialVoiceText;
            public Row(int id, string special_voice_cue, string special_voice_text) {
                this.Id = id;
                this.SpecialVoiceCue = special_voice_cue;
                this.SpecialVoiceText = special_voice_text;
            }
        }
        /// <summary>
        /// Returns null for a zero database handle or an unknown id. It throws on a step error, a
        /// wrong column type, or when more than one row carries the id.
        /// </summary>
        public static Row Get(int id) {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) return null;
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            SelmeVel.Sqlite.Prepare(_db, "SELECT id, special_voice_cue, special_voice_text FROM m_card_special_voice WHERE id = ?", out _pStmt, out _zTail);
            try {
                SelmeVel.Sqlite.BindInt(_pStmt, 1, id);
                var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == Forfeit.Sqlite3.SQLITE_DONE) return null;
                // Step codes other than ROW and DONE throw; the finally block still releases the
                // statement.
                if (_step != Forfeit.Sqlite3.SQLITE_ROW) throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                const int _c0 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c0type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0type != _c0) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0type));
                var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                const int _c1 = Forfeit.Sqlite3.SQLITE_TEXT;
                var _c1type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1type != _c1) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1type));
                // The cue column is kept exactly as read, with no SelmeVel.Dic.Get call, unlike
                // the text column below.
                var _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
                const int _c2 = Forfeit.Sqlite3.SQLITE_TEXT;
                // A NULL in either text column fails this type check and throws, so neither string
                // field is built from a missing value.
                var _c2type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2type != _c2) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2type));
                // special_voice_text reaches the Row only as the value SelmeVel.Dic.Get returns
                // for the column string.
                var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));
                var _stepLast = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                // Uniqueness check: a duplicate id makes this step return SQLITE_ROW, so the call
                // throws instead of returning the first match.
                if (_stepLast != Forfeit.Sqlite3.SQLITE_DONE) throw new Exception("multiple rows are selected");
                return new Row(_v0, _v1, _v2);
            } finally {
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Nothing executes until enumeration starts. cond is appended after the table name and a
        /// space, so it must open with WHERE, ORDER BY or similar, and param supplies its
        /// placeholder values.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) yield break;
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            SelmeVel.Sqlite.Prepare(_db, "SELECT id, special_voice_cue, special_voice_text FROM m_card_special_voice " + cond, out _pStmt, out _zTail);
            try {
                SelmeVel.Sqlite.Bind(_pStmt, param);
                for (; ; ) {
                    var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Forfeit.Sqlite3.SQLITE_DONE) yield break;
                    if (_step != Forfeit.Sqlite3.SQLITE_ROW) throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                    const int _c0 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c0type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0type != _c0) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0type));
                    var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                    const int _c1 = Forfeit.Sqlite3.SQLITE_TEXT;
                    var _c1type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1type != _c1) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1type));
                    var _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
                    const int _c2 = Forfeit.Sqlite3.SQLITE_TEXT;
                    var _c2type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2type != _c2) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2type));
                    var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));
                    // Each yield leaves the statement open. The finally block finalizes it at
                    // SQLITE_DONE, on an exception, or when the enumerator is disposed early.
                    yield return new Row(_v0, _v1, _v2);
                }
            } finally {
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
