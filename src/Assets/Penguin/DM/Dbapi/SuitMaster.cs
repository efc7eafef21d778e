/*
 * Reads m_suit rows from SelmeVel.Sqlite.DefaultDb into immutable Row objects holding an id, an
 * idol_id and three text fields. Get looks one row up by id. It returns null when no database is
 * open or no row matches, and throws on a step error, a column of the wrong storage class, or a
 * second match. Select takes a raw SQL tail and parameters and yields matching rows lazily. Both
 * read the same five columns in the same order and finalize the statement in a finally block.
 */
using System;
using Forfeit;

namespace Penguin.DM.Dbapi {

public static class SuitMaster {

    /// <summary>
    /// Snapshot of one m_suit row with readonly fields set only in the constructor; all three text
    /// fields are stored as read, without SelmeVel.Dic.Get.
    /// </summary>
    public class Row {
        public readonly int Id;
        public readonly int IdolId;
        public readonly string ModelName;
        public readonly string MocAssetPath;
        public readonly string PhysicsJsonAssetPath;
        public Row(
            int id,
            int idol_id,
            string model_name,
            string moc_asset_path,
            string physics_json_asset_path) {
            Id = id;
            IdolId = idol_id;
            ModelName = model_name;
            MocAssetPath = moc_asset_path;
            PhysicsJsonAssetPath = physics_json_asset_path;
        }
    }

    /// <summary>
    /// Looks up by id alone; no match returns null, and a second row with the same id throws.
    /// </summary>
    public static Row Get(
        int id) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        // No open database yields null, the same result as an id with no row.
        if (_db == System.IntPtr.Zero) {
            return null;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        SelmeVel.Sqlite.Prepare(_db, "SELECT id, idol_id, model_name, moc_asset_path, physics_json_asset_path FROM m_suit WHERE id = ?", out _pStmt, out _zTail);
        try {
            SelmeVel.Sqlite.BindInt(_pStmt, 1, id);
            int _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step == Sqlite3.SQLITE_DONE) {
                return null;
            } else if (_step != Sqlite3.SQLITE_ROW) {
                throw new Exception(string.Format("sqlite3_step error : {0}", _step));
            }
            // id INTEGER NOT NULL
            var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
            // SQLITE_NULL or any non-integer storage class fails this check and throws instead of
            // reading as 0.
            if (_c0 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
            }
            var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
            // idol_id INTEGER NOT NULL
            var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
            if (_c1 != Sqlite3.SQLITE_INTEGER) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
            }
            var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
            // model_name TEXT NOT NULL
            var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
            if (_c2 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
            }
            var _v2 = SelmeVel.Sqlite.ColumnString(_pStmt, 2);
            // moc_asset_path TEXT NOT NULL
            var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
            if (_c3 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
            }
            var _v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
            // physics_json_asset_path TEXT NOT NULL
            var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
            if (_c4 != Sqlite3.SQLITE_TEXT) {
                throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
            }
            var _v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
            // All five columns are read before this step, which leaves the current row; a result
            // other than DONE means a duplicate id or an error and throws.
            _step = Sqlite3.sqlite3_step(_pStmt);
            if (_step != Sqlite3.SQLITE_DONE) {
                throw new Exception("multiple rows are selected");
            }
            return new Row(_v0, _v1, _v2, _v3, _v4);
        } finally {
            // Runs on every exit, so each Get finalizes its statement even when it returns null or
            // throws.
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }

    /// <summary>
    /// Unlike the other Select methods shown, cond has no default here, so callers must pass one;
    /// an empty string selects the whole table. Preparation waits for the first MoveNext, and
    /// finalization happens when enumeration ends, throws, or the enumerator is disposed.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Row>
    Select(string cond, params object[] param) {
        var _db = SelmeVel.Sqlite.DefaultDb;
        if (_db == System.IntPtr.Zero) {
            yield break;
        }
        IntPtr _pStmt = System.IntPtr.Zero;
        IntPtr _zTail = System.IntPtr.Zero;
        // cond is appended verbatim after the table name and a space, for example "WHERE idol_id =
        // ?".
        SelmeVel.Sqlite.Prepare(_db, "SELECT id, idol_id, model_name, moc_asset_path, physics_json_asset_path FROM m_suit " + cond, out _pStmt, out _zTail);
        try {
            // The param values go to SelmeVel.Sqlite.Bind for the ? marks in cond.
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
                // idol_id INTEGER NOT NULL
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                }
                int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
                // model_name TEXT NOT NULL
                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                }
                var _v2 = SelmeVel.Sqlite.ColumnString(_pStmt, 2);
                // moc_asset_path TEXT NOT NULL
                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                }
                var _v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
                // physics_json_asset_path TEXT NOT NULL
                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4 != Sqlite3.SQLITE_TEXT) {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                }
                var _v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
                // No duplicate check here; every matching row is yielded, and the next step waits
                // for the following MoveNext.
                yield return new Row(_v0, _v1, _v2, _v3, _v4);
            }
        } finally {
            Sqlite3.sqlite3_finalize(_pStmt);
        }
    }
}

}
