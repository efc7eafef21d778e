/*
 * Maps rows of m_voice_motion_condition_card, which link a card id to a voice motion id with a
 * stage and a priority, into immutable Row objects read from Sqlite.DefaultDb. Get fetches exactly
 * one row by integer id, and Select lazily yields the rows matched by a caller-supplied SQL tail.
 * Each method prepares a statement, binds, steps, checks every column's storage type, and
 * finalizes in a finally block. A missing database handle gives null or an empty sequence, and an
 * unexpected column type throws.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi {
    public static class VoiceMotionConditionCardMaster {
        /// <summary>
        /// Immutable row. VoiceMotionId is text, while the other four fields are integers copied
        /// without checking.
        /// </summary>
        public class Row {
            public readonly int    Id;
            public readonly int    CardId;
            public readonly string    VoiceMotionId;
            public readonly int    VoiceConditionStage;
            public readonly int    Priority;

            public Row(
                int    id,
                int    card_id,
                string    voice_motion_id,
                int    voice_condition_stage,
                int    priority
            ) {
                Id = id;
                CardId = card_id;
                VoiceMotionId = voice_motion_id;
                VoiceConditionStage = voice_condition_stage;
                Priority = priority;
            }
        }

        /// <summary>
        /// Returns null when there is no database handle or no row with this id. Throws on a step
        /// error, a mistyped column, or a second row sharing the id.
        /// </summary>
        public static Row Get(int id) {
            var _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                return null;
            }

            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, card_id, voice_motion_id, voice_condition_stage, priority FROM m_voice_motion_condition_card WHERE id = ?", out _pStmt, out _zTail);
            try {
                Sqlite.BindInt(_pStmt, 1, id);
                // 101 is SQLITE_DONE and 100 is SQLITE_ROW, so an immediate 101 means no row has
                // this id.
                var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == 101) {
                    return null;
                }

                if (_step != 100) {
                    throw new Exception("sqlite3_step error : " + _step);
                }
                // Type code 1 is SQLITE_INTEGER, and a NULL in any integer column throws.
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
                // voice_motion_id must be stored as SQLITE_TEXT (code 3). An integer or NULL value
                // there throws.
                if (_c2 != 3) {
                    throw new Exception("sqlite3_column_type error: " + _c2);
                }

                var _v2 = Sqlite.ColumnString(_pStmt, 2);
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
                // Stepping once more must give SQLITE_DONE to prove the id matched a single row.
                var _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step2 != 101) {
                    throw new Exception("multiple rows are selected");
                }

                return new Row(
                    _v0,
                    _v1,
                    _v2,
                    _v3,
                    _v4
                );
            } finally {
                // Releases the statement after a return or an exception inside the try block.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// cond is placed after the table name as written, for example "WHERE card_id = ? ORDER BY
        /// priority", and param fills its ? placeholders in order. Rows are produced only while the
        /// caller enumerates. The statement is finalized when the loop finishes or the enumerator
        /// is disposed.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            var _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                yield break;
            }

            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, card_id, voice_motion_id, voice_condition_stage, priority FROM m_voice_motion_condition_card " + cond, out _pStmt, out _zTail);
            try {
                Sqlite.Bind(_pStmt, param);
                while (true) {
                    var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                    // SQLITE_DONE ends the sequence normally; an empty result simply yields no
                    // rows.
                    if (_step == 101) {
                        yield break;
                    }

                    if (_step != 100) {
                        throw new Exception("sqlite3_step error : " + _step);
                    }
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
                    if (_c2 != 3) {
                        throw new Exception("sqlite3_column_type error: " + _c2);
                    }

                    var _v2 = Sqlite.ColumnString(_pStmt, 2);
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
                    // The iterator pauses here between items, keeping the statement positioned on
                    // the current row.
                    yield return new Row(
                        _v0,
                        _v1,
                        _v2,
                        _v3,
                        _v4
                    );
                }
            } finally {
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
