/*==========================================================================
 * NoticeCategorySettingMaster.cs
 *  お知らせカテゴリ設定 Database API
 *=========================================================================*/
using System;
using System.Collections.Generic;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// Read-only access to m_notice_category_setting. Rows are keyed by a NoticeCategory enum that
    /// is stored as an integer column.
    /// </summary>
    public static class NoticeCategorySettingMaster
    {
        /// <summary>
        /// One setting row: a category and the MainContentHeight stored for it.
        /// </summary>
        public class Row
        {
            public readonly NoticeCategory Category;
            public readonly int MainContentHeight;

            public Row(NoticeCategory category, int main_content_height)
            {
                Category = category;
                MainContentHeight = main_content_height;
            }
        }

        /// <summary>
        /// Returns null when no database is open or the category has no row. Throws on a step
        /// error, on a non-integer column, or when a category appears in more than one row.
        /// </summary>
        public static Row Get(NoticeCategory category)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                return null;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            SelmeVel.Sqlite.Prepare(_db, "SELECT category, main_content_height FROM m_notice_category_setting WHERE category = ?", out _pStmt, out _zTail);
            try
            {
                // The enum is bound by its underlying int value, so a member whose value is 2
                // matches the row whose category is 2.
                SelmeVel.Sqlite.BindInt(_pStmt, 1, (int)category);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE)
                    return null;
                if (_step != Sqlite3.SQLITE_ROW)
                    throw new Exception(string.Format("sqlite3_step error : {0}", _step));

                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != 1)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                // Casting an int to an enum in C# does not check the range. A stored number with
                // no named NoticeCategory member still produces a value, and no error is raised.
                NoticeCategory _v0 = (NoticeCategory)Sqlite3.sqlite3_column_int(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != 1)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                // The height is any stored integer; this code checks no range or sign.
                int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);

                // A further row after the first means the category key is duplicated, and this
                // throws.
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
        /// Deferred iterator; an unopened database gives an empty sequence instead of an error.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                yield break;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            // cond is the raw tail after the table name, for example "WHERE category = ?", where
            // param supplies the enum's int value for the placeholder.
            SelmeVel.Sqlite.Prepare(_db, "SELECT category, main_content_height FROM m_notice_category_setting " + cond, out _pStmt, out _zTail);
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
                    NoticeCategory _v0 = (NoticeCategory)Sqlite3.sqlite3_column_int(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != 1)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                    int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);

                    // The enum value is converted the same way as in Get. The statement is
                    // finalized after the last row, on an exception, or on early disposal of the
                    // enumerator.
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
