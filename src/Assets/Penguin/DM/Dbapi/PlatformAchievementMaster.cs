/*==========================================================================
 * PlatformAchievementMaster.cs
 *  プラットフォーム実績 Database API
 *=========================================================================*/
using System;
using System.Collections.Generic;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// Read-only access to m_platform_achievement, keyed by a string id. Each Row carries a
    /// category enum and an integer score.
    /// </summary>
    public static class PlatformAchievementMaster
    {
        /// <summary>
        /// Immutable row whose fields follow the SELECT order: id, category, score.
        /// </summary>
        public class Row
        {
            public readonly string Id;
            public readonly PlatformAchievementCategory Category;
            /// <summary>
            /// Score is whatever integer the table stores; nothing here limits it.
            /// </summary>
            public readonly int Score;

            public Row(string id, PlatformAchievementCategory category, int score)
            {
                Id = id;
                Category = category;
                Score = score;
            }
        }

        /// <summary>
        /// Returns null when no database is open or no row has this id. Throws on a step error, a
        /// wrong column storage type, or duplicate ids.
        /// </summary>
        public static Row Get(string id)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                return null;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            SelmeVel.Sqlite.Prepare(_db, "SELECT id, category, score FROM m_platform_achievement WHERE id = ?", out _pStmt, out _zTail);
            try
            {
                // The id is bound as text, so it matches only rows whose stored id compares equal
                // as text.
                SelmeVel.Sqlite.BindString(_pStmt, 1, id);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE)
                    return null;
                if (_step != Sqlite3.SQLITE_ROW)
                    throw new Exception(string.Format("sqlite3_step error : {0}", _step));

                // id must be text (type 3), and category and score must be integers (type 1). A
                // score stored as '100' is text and throws rather than converting.
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != 3)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                string _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != 1)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                // Casting the stored int to PlatformAchievementCategory does not validate it, so
                // unlisted numbers pass through as unnamed enum values.
                PlatformAchievementCategory _v1 = (PlatformAchievementCategory)Sqlite3.sqlite3_column_int(_pStmt, 1);
                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != 1)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);

                // A second step is needed to confirm the id is unique; anything other than
                // SQLITE_DONE throws.
                _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step != Sqlite3.SQLITE_DONE)
                    throw new Exception("multiple rows are selected");

                return new Row(_v0, _v1, _v2);
            }
            finally
            {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Lazy iterator: nothing touches the database until enumeration. If no database is open,
        /// the sequence is empty.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                yield break;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            // cond is concatenated after the table name, so a tail such as "WHERE category = ?
            // ORDER BY score DESC" works, with param bound to the placeholders in order.
            SelmeVel.Sqlite.Prepare(_db, "SELECT id, category, score FROM m_platform_achievement " + cond, out _pStmt, out _zTail);
            try
            {
                // Binding happens once, before the first step, and the values stay in place for
                // the whole enumeration.
                SelmeVel.Sqlite.Bind(_pStmt, param);

                for (;;)
                {
                    int _step = Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Sqlite3.SQLITE_DONE)
                        break;
                    if (_step != Sqlite3.SQLITE_ROW)
                        throw new Exception(string.Format("sqlite3_step error : {0}", _step));

                    int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != 3)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                    string _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != 1)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                    PlatformAchievementCategory _v1 = (PlatformAchievementCategory)Sqlite3.sqlite3_column_int(_pStmt, 1);
                    int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2 != 1)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                    int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);

                    // Each row is built and yielded before the next step. The finally block
                    // finalizes the statement when enumeration ends, fails, or is disposed.
                    yield return new Row(_v0, _v1, _v2);
                }
            }
            finally
            {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
