/*==========================================================================
 * MoveBackMotionMaster.cs
 *  戻る動き Database API
 *=========================================================================*/
using System;
using System.Collections.Generic;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// Read-only access to m_move_back_motion, keyed by the integer idol_id. Each Row pairs that id
    /// with its motion_path.
    /// </summary>
    public static class MoveBackMotionMaster
    {
        public class Row
        {
            public readonly int IdolId;
            public readonly string MotionPath;

            public Row(int idol_id, string motion_path)
            {
                IdolId = idol_id;
                MotionPath = motion_path;
            }
        }

        /// <summary>
        /// Returns null when no database is open or no row has this id. Throws when stepping fails,
        /// when either column has the wrong storage type, or when the id matches several rows.
        /// </summary>
        public static Row Get(int idol_id)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                return null;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            SelmeVel.Sqlite.Prepare(_db, "SELECT idol_id, motion_path FROM m_move_back_motion WHERE idol_id = ?", out _pStmt, out _zTail);
            try
            {
                // The single placeholder takes the integer id directly.
                SelmeVel.Sqlite.BindInt(_pStmt, 1, idol_id);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE)
                    return null;
                if (_step != Sqlite3.SQLITE_ROW)
                    throw new Exception(string.Format("sqlite3_step error : {0}", _step));

                // Column 0 must hold an integer (type 1) and column 1 must hold text (type 3). A
                // NULL motion_path has type 5 and throws rather than becoming a null string.
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != 1)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != 3)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                string _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);

                // Stepping again must return SQLITE_DONE; another row means idol_id is not unique
                // in the table.
                _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step != Sqlite3.SQLITE_DONE)
                    throw new Exception("multiple rows are selected");

                return new Row(_v0, _v1);
            }
            finally
            {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Lazy iterator that yields nothing if no database is open. Otherwise it prepares, binds
        /// and steps only while the caller enumerates.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                yield break;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            // cond is appended after the table name as written, for example "WHERE idol_id > ?",
            // with param supplying the ? values in order.
            SelmeVel.Sqlite.Prepare(_db, "SELECT idol_id, motion_path FROM m_move_back_motion " + cond, out _pStmt, out _zTail);
            try
            {
                SelmeVel.Sqlite.Bind(_pStmt, param);

                for (;;)
                {
                    int _step = Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Sqlite3.SQLITE_DONE)
                        break;
                    if (_step != Sqlite3.SQLITE_ROW)
                        throw new Exception(string.Format("sqlite3_step error : {0}", _step));

                    int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != 1)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                    int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != 3)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                    string _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);

                    // The statement stays open between yields and is finalized when the loop ends,
                    // an exception escapes, or the enumerator is disposed.
                    yield return new Row(_v0, _v1);
                }
            }
            finally
            {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
