/*==========================================================================
 * PresentRouteTypeSettingMaster.cs
 *  プレゼント入手経路種別設定 Database API
 *=========================================================================*/
using System;
using System.Collections.Generic;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// Read-only access to m_present_route_type_setting, keyed by a PresentRouteType enum stored as
    /// an integer. Both description columns are passed through SelmeVel.Dic.Get before they reach a
    /// Row.
    /// </summary>
    public static class PresentRouteTypeSettingMaster
    {
        /// <summary>
        /// One row: a route type plus two description strings, each taken from the SelmeVel.Dic.Get
        /// result for its column.
        /// </summary>
        public class Row
        {
            public readonly PresentRouteType RouteType;
            public readonly string DescriptionBase;
            public readonly string DescriptionDefault;

            public Row(PresentRouteType route_type, string description_base, string description_default)
            {
                RouteType = route_type;
                DescriptionBase = description_base;
                DescriptionDefault = description_default;
            }
        }

        /// <summary>
        /// Returns null when no database is open or the route type has no row. Throws on a step
        /// error, a wrong storage type in any column, or duplicate route types.
        /// </summary>
        public static Row Get(PresentRouteType route_type)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                return null;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            SelmeVel.Sqlite.Prepare(_db, "SELECT route_type, description_base, description_default FROM m_present_route_type_setting WHERE route_type = ?", out _pStmt, out _zTail);
            try
            {
                // The enum is bound by its underlying int value, which must equal the stored
                // route_type number.
                SelmeVel.Sqlite.BindInt(_pStmt, 1, (int)route_type);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE)
                    return null;
                if (_step != Sqlite3.SQLITE_ROW)
                    throw new Exception(string.Format("sqlite3_step error : {0}", _step));

                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != 1)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                // The int-to-enum cast performs no check, so a stored value with no named member
                // still yields a PresentRouteType.
                PresentRouteType _v0 = (PresentRouteType)Sqlite3.sqlite3_column_int(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != 3)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                // The column must be text (type 3), or the code throws before any lookup. Row
                // receives the result of SelmeVel.Dic.Get for the column text, not the raw text
                // itself.
                string _v1 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 1));
                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != 3)
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                // description_default goes through the same type check and Dic.Get call as
                // description_base, independently, so each column can produce its own result.
                string _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));

                // The extra step proves route_type is unique; another row throws instead of being
                // silently ignored.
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
        /// Deferred iterator: if no database is open it yields nothing. Otherwise each step runs
        /// only as the caller asks for the next row.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero)
                yield break;
            var _pStmt = IntPtr.Zero;
            var _zTail = IntPtr.Zero;

            // cond is appended verbatim after the table name, for example "WHERE route_type = ?",
            // with its placeholders filled from param in order.
            SelmeVel.Sqlite.Prepare(_db, "SELECT route_type, description_base, description_default FROM m_present_route_type_setting " + cond, out _pStmt, out _zTail);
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
                    PresentRouteType _v0 = (PresentRouteType)Sqlite3.sqlite3_column_int(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != 3)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                    // Select applies the same Dic.Get pass per column as Get does, so Rows from
                    // either method hold the same kind of values.
                    string _v1 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 1));
                    int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2 != 3)
                        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                    string _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));

                    // The statement stays open between yields. It is finalized once the loop
                    // finishes, an exception escapes, or the caller disposes the enumerator early.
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
