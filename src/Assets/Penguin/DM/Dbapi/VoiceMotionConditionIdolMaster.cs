/*
 * Reads rows of m_voice_motion_condition_idol from the shared SQLite handle
 * SelmeVel.Sqlite.DefaultDb and wraps each one in an immutable Row. Get fetches one row by id and
 * requires that id to match at most one row. Select streams every row that matches a SQL tail the
 * caller supplies. Both check each column's storage type before reading it and throw on any
 * mismatch, so a NULL or wrongly typed cell stops the read instead of giving a default value. Each
 * call prepares its own statement and finalizes it in a finally block, so no statement state is
 * shared between calls.
 */
namespace Penguin.DM.Dbapi
{
    public static class VoiceMotionConditionIdolMaster
    {
        /// <summary>
        /// Returns null when no database is open or no row has this id. Throws on a step error, a
        /// column of unexpected type, or a second matching row.
        /// </summary>
        public static Row Get(int id)
        {
            var db = SelmeVel.Sqlite.DefaultDb;
            // A zero handle means no database is open, and it gives null just as a missing row
            // does, so callers cannot tell the two cases apart.
            if (db == System.IntPtr.Zero)
            {
                return null;
            }

            var _pStmt = System.IntPtr.Zero;
            var _zTail = System.IntPtr.Zero;
            SelmeVel.Sqlite.Prepare(db, "SELECT id, idol_id, condition_type, voice_motion_id, priority, love_level_stage FROM m_voice_motion_condition_idol WHERE id = ?", out _pStmt, out _zTail);
            try
            {
                // Parameter indices are 1-based, so index 1 fills the single ? in the WHERE
                // clause.
                SelmeVel.Sqlite.BindInt(_pStmt, 1, id);

                var step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                // SQLITE_DONE on the first step means that zero rows matched.
                if (step == Forfeit.Sqlite3.SQLITE_DONE)
                {
                    return null;
                }
                else if (step != Forfeit.Sqlite3.SQLITE_ROW)
                {
                    throw new System.Exception(string.Format("sqlite3_step error : {0}", step));
                }

                
                // Each column's type is checked before it is read, because sqlite3_column_int
                // would otherwise turn a NULL cell into 0 without complaint.
                int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                }
                int __v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                }
                int __v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                }
                // condition_type is cast straight to the enum with no range check, so a stored
                // number with no named member still produces a Row.
                var __v2 = (VoiceMotionConditionType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                // Unlike the other columns, voice_motion_id must be TEXT and is read as a string.
                if (_c3 != Forfeit.Sqlite3.SQLITE_TEXT)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                }
                var __v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
                int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                }
                int __v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
                int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                if (_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));
                }
                int __v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

                // 2回呼ぶと SQLITE_DONE が返ってくる
                step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                // A second row means id is not unique in the table, and the method throws instead
                // of picking one of them.
                if (step != Forfeit.Sqlite3.SQLITE_DONE)
                {
                    throw new System.Exception("multiple rows are selected");
                }
    			
                return new Row(__v0, __v1, __v2, __v3, __v4, __v5);
            }
            finally
            {
                // Runs on every exit path, including the early null return and each throw, so the
                // prepared statement is released in all cases.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Lazy iterator: nothing touches the database until the first MoveNext. The DefaultDb
        /// check and Prepare therefore happen at enumeration time, and each new enumeration runs
        /// the query again.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Row> Select(string cond, params object[] param)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == System.IntPtr.Zero)
            {
                // 存在しない
                yield break;
            }
            var _pStmt = System.IntPtr.Zero;
            var _zTail = System.IntPtr.Zero;
            // cond is appended directly after the table name, so it must be empty or a complete
            // clause such as WHERE or ORDER BY, with ? placeholders for the values.
            SelmeVel.Sqlite.Prepare(_db, "SELECT id, idol_id, condition_type, voice_motion_id, priority, love_level_stage FROM m_voice_motion_condition_idol " + cond, out _pStmt, out _zTail);
            try
            {
                // param is handed to SelmeVel.Sqlite.Bind to fill the placeholders in cond.
                SelmeVel.Sqlite.Bind(_pStmt, param);
                while (true)
                {
                    // Each pass of the loop advances one row. A type error thrown partway through
                    // leaves the caller with the rows already yielded.
                    var step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				
                    if (step == Forfeit.Sqlite3.SQLITE_DONE)
                    {
                        yield break;
                    }
                    else if (step != Forfeit.Sqlite3.SQLITE_ROW)
                    {
                        // 異常
                        throw new System.Exception(string.Format("sqlite3_step error : {0}", step));
                    }
                    int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                    }
                    int __v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                    int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                    }
                    int __v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                    int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                    }
                    var __v2 = (VoiceMotionConditionType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                    int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                    if (_c3 != Forfeit.Sqlite3.SQLITE_TEXT)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                    }
                    var __v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
                    int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                    if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                    }
                    int __v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
                    int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                    if (_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));
                    }
                    int __v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);
                    // Execution pauses here until the caller asks for the next row, and the
                    // statement stays open in between.
                    yield return new Row(__v0, __v1, __v2, __v3, __v4, __v5);
                }
        	
            }
            finally
            {
                // Runs when the loop ends, when an exception escapes, or when the enumerator is
                // disposed, as foreach does on break. Only then is the statement finalized.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Immutable snapshot of one table row: every field is readonly and set only by the
        /// constructor.
        /// </summary>
        public class Row
        {
            public readonly int Id;
            public readonly int IdolId;
            public readonly VoiceMotionConditionType ConditionType;
            public readonly string VoiceMotionId;
            public readonly int Priority;
            public readonly int LoveLevelStage;
			
            public Row(int id, int idol_id, VoiceMotionConditionType condition_type, string voice_motion_id, int priority, int love_level_stage)
            {
                Id = id;
                IdolId = idol_id;
                ConditionType = condition_type;
                VoiceMotionId = voice_motion_id;
                Priority = priority;
                LoveLevelStage		= love_level_stage;
            }
        }
    }
}
