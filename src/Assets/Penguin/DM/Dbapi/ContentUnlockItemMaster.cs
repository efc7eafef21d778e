/*
 * Turns rows of the m_content_unlock_item SQLite table into immutable Row objects. Get returns the
 * one row for an id and rejects duplicates, while Select streams rows matching a caller-supplied
 * SQL tail. Each of the eight columns is read by fixed index after its storage type is checked. Of
 * the text columns, name, inline_image_tag and description pass through SelmeVel.Dic.Get, while
 * thumbnail_asset_path is kept as read.
 */
using System;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi {
    public static class ContentUnlockItemMaster {
        /// <summary>
        /// One table row in SELECT column order. None of the fields can be null from a database
        /// row, because every column is type-checked and none accepts NULL.
        /// </summary>
        public class Row {
            public readonly int Id;
            public readonly LiveAttribute LiveAttribute;
            public readonly string Name;
            public readonly ItemRarity ItemRarity;
            public readonly string ThumbnailAssetPath;
            public readonly string InlineImageTag;
            public readonly int DisplayPriority;
            public readonly string Description;
            public Row(int id, LiveAttribute live_attribute, string name, ItemRarity item_rarity, string thumbnail_asset_path, string inline_image_tag, int display_priority, string description) {
                this.Id = id;
                this.LiveAttribute = live_attribute;
                this.Name = name;
                this.ItemRarity = item_rarity;
                this.ThumbnailAssetPath = thumbnail_asset_path;
                this.InlineImageTag = inline_image_tag;
                this.DisplayPriority = display_priority;
                this.Description = description;
            }
        }
        /// <summary>
        /// Returns null when the database handle is zero or no row has the id, and a Row when
        /// exactly one does. Step errors, type mismatches and duplicate ids throw.
        /// </summary>
        public static Row Get(int id) {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) return null;
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            // The column order in this SELECT defines indexes 0 to 7 below. The SELECT in Select
            // must list the same columns in the same order for its reads to line up.
            SelmeVel.Sqlite.Prepare(_db, "SELECT id, live_attribute, name, item_rarity, thumbnail_asset_path, inline_image_tag, display_priority, description FROM m_content_unlock_item WHERE id = ?", out _pStmt, out _zTail);
            try {
                SelmeVel.Sqlite.BindInt(_pStmt, 1, id);
                var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == Forfeit.Sqlite3.SQLITE_DONE) return null;
                // Any step result besides ROW or DONE throws here; the finally block still
                // finalizes the statement.
                if (_step != Forfeit.Sqlite3.SQLITE_ROW) throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                const int _c0 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c0type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0type != _c0) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0type));
                var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                const int _c1 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c1type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1type != _c1) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1type));
                // The cast to LiveAttribute does not check the range, so an integer with no named
                // member still becomes a LiveAttribute value.
                var _v1 = (LiveAttribute)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                const int _c2 = Forfeit.Sqlite3.SQLITE_TEXT;
                var _c2type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2type != _c2) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2type));
                // name must be TEXT, and the Row receives the SelmeVel.Dic.Get result for it
                // rather than the column string.
                var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));
                const int _c3 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c3type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3type != _c3) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3type));
                var _v3 = (ItemRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                const int _c4 = Forfeit.Sqlite3.SQLITE_TEXT;
                var _c4type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4type != _c4) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4type));
                // thumbnail_asset_path is the one text column stored exactly as read, without
                // SelmeVel.Dic.Get.
                var _v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
                const int _c5 = Forfeit.Sqlite3.SQLITE_TEXT;
                var _c5type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                if (_c5type != _c5) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5type));
                // inline_image_tag goes through SelmeVel.Dic.Get like name and description; a NULL
                // throws at the type check before that call.
                var _v5 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 5));
                const int _c6 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c6type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
                if (_c6type != _c6) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6type));
                // display_priority must be a stored integer; a NULL or a text value such as "10"
                // throws instead of sorting as zero.
                var _v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);
                const int _c7 = Forfeit.Sqlite3.SQLITE_TEXT;
                var _c7type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
                if (_c7type != _c7) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7type));
                var _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
                var _stepLast = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                // Two rows with the same id make this second step return SQLITE_ROW, and the call
                // throws rather than returning either row.
                if (_stepLast != Forfeit.Sqlite3.SQLITE_DONE) throw new Exception("multiple rows are selected");
                return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
            } finally {
                // Runs on every exit path, including the early null return for no match and every
                // throw after Prepare.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// This iterator does no work until the first MoveNext. cond goes after the table name and
        /// a space, for example "ORDER BY display_priority", and an empty cond yields the whole
        /// table.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) yield break;
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            SelmeVel.Sqlite.Prepare(_db, "SELECT id, live_attribute, name, item_rarity, thumbnail_asset_path, inline_image_tag, display_priority, description FROM m_content_unlock_item " + cond, out _pStmt, out _zTail);
            try {
                // The values in param are passed to SelmeVel.Sqlite.Bind for the placeholders in
                // cond; a cond without placeholders needs no param.
                SelmeVel.Sqlite.Bind(_pStmt, param);
                for (; ; ) {
                    var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Forfeit.Sqlite3.SQLITE_DONE) yield break;
                    if (_step != Forfeit.Sqlite3.SQLITE_ROW) throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                    const int _c0 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c0type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0type != _c0) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0type));
                    var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                    const int _c1 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c1type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1type != _c1) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1type));
                    var _v1 = (LiveAttribute)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                    const int _c2 = Forfeit.Sqlite3.SQLITE_TEXT;
                    var _c2type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2type != _c2) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2type));
                    var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));
                    const int _c3 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c3type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                    if (_c3type != _c3) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3type));
                    var _v3 = (ItemRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                    const int _c4 = Forfeit.Sqlite3.SQLITE_TEXT;
                    var _c4type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                    if (_c4type != _c4) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4type));
                    var _v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
                    const int _c5 = Forfeit.Sqlite3.SQLITE_TEXT;
                    var _c5type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                    if (_c5type != _c5) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5type));
                    var _v5 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 5));
                    const int _c6 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c6type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
                    if (_c6type != _c6) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6type));
                    var _v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);
                    const int _c7 = Forfeit.Sqlite3.SQLITE_TEXT;
                    var _c7type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
                    if (_c7type != _c7) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7type));
                    // description, like name and inline_image_tag, is stored only as the
                    // SelmeVel.Dic.Get result.
                    var _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
                    // A row that fails a type check throws on the MoveNext that reaches it, after
                    // earlier rows have already been yielded to the caller.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
                }
            } finally {
                // Finalizes the statement at SQLITE_DONE, on an exception, or when the caller
                // disposes the enumerator early. An enumerator that is never disposed leaves the
                // statement open.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
