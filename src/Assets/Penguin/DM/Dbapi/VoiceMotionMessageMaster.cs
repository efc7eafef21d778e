/*
 * Looks up rows of m_voice_motion_message, keyed by a text voice_motion_id, through the shared
 * SQLite handle. Get returns the single row for an id or null, and Select lazily streams the rows
 * that match a SQL tail the caller supplies. Both require both columns to be TEXT. Both also pass
 * the stored message through SelmeVel.Dic.Get, so Row.Message holds the result of that call rather
 * than the raw column text.
 */
namespace Penguin.DM.Dbapi
{

    public static class VoiceMotionMessageMaster
    {
        /// <summary>
        /// Returns null when no database is open or the id has no row. Throws on a step error, a
        /// non-TEXT column, or duplicate rows.
        /// </summary>
        public static Row Get(string voice_motion_id)
        {
            var db = SelmeVel.Sqlite.DefaultDb;
            if (db == System.IntPtr.Zero)
            {
                return null;
            }

            var _pStmt = System.IntPtr.Zero;
            var _zTail = System.IntPtr.Zero;
            SelmeVel.Sqlite.Prepare(db, "SELECT voice_motion_id, message FROM m_voice_motion_message WHERE voice_motion_id = ?", out _pStmt, out _zTail);
            try
            {
                // Binds the string to the only placeholder, which is index 1.
                SelmeVel.Sqlite.BindString(_pStmt, 1, voice_motion_id);

                var step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                if (step == Forfeit.Sqlite3.SQLITE_DONE)
                {
                    return null;
                }
                else if (step != Forfeit.Sqlite3.SQLITE_ROW)
                {
                    throw new System.Exception(string.Format("sqlite3_step error : {0}", step));
                }

                
                int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != Forfeit.Sqlite3.SQLITE_TEXT)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                }
                var __v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
                int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT)
                {
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                }
                // The message column is read as a string and then handed to SelmeVel.Dic.Get. A
                // NULL message never reaches this line because of the TEXT check above.
                var __v1 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 1));

                // 2回呼ぶと SQLITE_DONE が返ってくる
                step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                // A second row with the same voice_motion_id makes the method throw instead of
                // returning either row.
                if (step != Forfeit.Sqlite3.SQLITE_DONE)
                {
                    throw new System.Exception("multiple rows are selected");
                }
    			
                return new Row(__v0, __v1);
            }
            finally
            {
                // Finalizes the statement on every exit, including the null return.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Deferred like the other Select methods: the query runs only when the result is
        /// enumerated, and cond follows the table name word for word. The statement is finalized
        /// when the enumerator finishes, throws, or is disposed.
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
            SelmeVel.Sqlite.Prepare(_db, "SELECT voice_motion_id, message FROM m_voice_motion_message " + cond, out _pStmt, out _zTail);
            try
            {
                SelmeVel.Sqlite.Bind(_pStmt, param);
                while (true)
                {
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
                    if (_c0 != Forfeit.Sqlite3.SQLITE_TEXT)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                    }
                    var __v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
                    int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT)
                    {
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                    }
                    // Each yielded message goes through SelmeVel.Dic.Get, as in Get, so both paths
                    // produce the same Message for a given row.
                    var __v1 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 1));
                    yield return new Row(__v0, __v1);
                }
        	
            }
            finally
            {
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Read-only pair of a key and its processed message.
        /// </summary>
        public class Row
        {
            public readonly string VoiceMotionId;
            public readonly string Message;
			
            public Row(string voice_motion_id, string message)
            {
                VoiceMotionId = voice_motion_id;
                Message = message;
            }
        }
    }
}
