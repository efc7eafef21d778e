/*
 * Maps rows of the m_card_rarity_setting SQLite table, one per CardRarity, into immutable Row
 * objects. Get fetches the row for one rarity and requires it to be unique. Select yields every
 * row matching a caller-supplied SQL tail. Both read nine columns by fixed index and enforce a
 * storage type on each one. The two exchange medal columns may be NULL, and the rarity_text value
 * is passed through SelmeVel.Dic.Get before it is stored.
 */
using System;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi {
    public static class CardRaritySettingMaster {
        /// <summary>
        /// One table row. Every field except the two exchange medal fields is guaranteed non-null
        /// by the type checks in the readers.
        /// </summary>
        public class Row {
            public readonly CardRarity Rarity;
            public readonly ItemRarity ItemRarity;
            public readonly int MaxGrade;
            public readonly int UseCardExp;
            public readonly int UseFollowerSkillExp;
            /// <summary>
            /// Null when exchange_medal_type is NULL in the table. The two exchange columns are
            /// checked independently, so one can be null while the other holds a value.
            /// </summary>
            public readonly MedalType? ExchangeMedalType;
            public readonly int? ExchangeMedalAmount;
            /// <summary>
            /// Holds the result of SelmeVel.Dic.Get for the rarity_text column, not the raw column
            /// string.
            /// </summary>
            public readonly string RarityText;
            public readonly int MaxSkillLevel;
            public Row(CardRarity rarity, ItemRarity item_rarity, int max_grade, int use_card_exp, int use_follower_skill_exp, MedalType? exchange_medal_type, int? exchange_medal_amount, string rarity_text, int max_skill_level) {
                this.Rarity = rarity;
                this.ItemRarity = item_rarity;
                this.MaxGrade = max_grade;
                this.UseCardExp = use_card_exp;
                this.UseFollowerSkillExp = use_follower_skill_exp;
                this.ExchangeMedalType = exchange_medal_type;
                this.ExchangeMedalAmount = exchange_medal_amount;
                this.RarityText = rarity_text;
                this.MaxSkillLevel = max_skill_level;
            }
        }
        /// <summary>
        /// Keyed on rarity alone. Returns null when there is no database handle or no matching row,
        /// and throws on a step error, a type mismatch or a second matching row.
        /// </summary>
        public static Row Get(CardRarity rarity) {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) return null;
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            // The SELECT list fixes the indexes 0 to 8 read below. Adding, removing or reordering
            // a column means changing every index and the Row constructor call, both here and in
            // Select.
            SelmeVel.Sqlite.Prepare(_db, "SELECT rarity, item_rarity, max_grade, use_card_exp, use_follower_skill_exp, exchange_medal_type, exchange_medal_amount, rarity_text, max_skill_level FROM m_card_rarity_setting WHERE rarity = ?", out _pStmt, out _zTail);
            try {
                SelmeVel.Sqlite.BindInt(_pStmt, 1, (int)rarity);
                var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == Forfeit.Sqlite3.SQLITE_DONE) return null;
                // Any step result other than ROW or DONE throws here; the finally block still
                // finalizes the statement.
                if (_step != Forfeit.Sqlite3.SQLITE_ROW) throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                const int _c0 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c0type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0type != _c0) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0type));
                // The casts to CardRarity and ItemRarity do no range check, so a stored integer
                // with no named member still becomes an enum value.
                var _v0 = (CardRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                const int _c1 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c1type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1type != _c1) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1type));
                var _v1 = (ItemRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                const int _c2 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c2type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2type != _c2) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2type));
                var _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                const int _c3 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c3type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3type != _c3) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3type));
                // use_card_exp and use_follower_skill_exp are required integers; a NULL in either
                // throws instead of defaulting to zero.
                var _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                const int _c4 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c4type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4type != _c4) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4type));
                var _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
                const int _c5 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c5type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                // _v5 starts as null and keeps that value when the column is NULL. Only a non-NULL
                // value has to be an integer, so a text value such as "2" still throws.
                MedalType? _v5 = null;
                if(_c5type != Forfeit.Sqlite3.SQLITE_NULL) {
                    if (_c5type != _c5) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5type));
                    _v5 = (MedalType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);
                }
                const int _c6 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c6type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
                // exchange_medal_amount follows the same NULL rule as column 5. A stored 0 becomes
                // 0, not null, so callers can tell zero apart from absent.
                int? _v6 = null;
                if(_c6type != Forfeit.Sqlite3.SQLITE_NULL) {
                    if (_c6type != _c6) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6type));
                    _v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);
                }
                // rarity_text must be stored as TEXT; a NULL here throws, so RarityText is never
                // built from a missing value.
                const int _c7 = Forfeit.Sqlite3.SQLITE_TEXT;
                var _c7type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
                if (_c7type != _c7) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7type));
                // The column string is read first and then handed to SelmeVel.Dic.Get; only that
                // call's result reaches the Row.
                var _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
                const int _c8 = Forfeit.Sqlite3.SQLITE_INTEGER;
                var _c8type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
                if (_c8type != _c8) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c8type));
                var _v8 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 8);
                // A second step returning SQLITE_ROW means the table holds two rows for this
                // rarity, and the lookup throws rather than choosing one.
                var _stepLast = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_stepLast != Forfeit.Sqlite3.SQLITE_DONE) throw new Exception("multiple rows are selected");
                return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8);
            } finally {
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Lazy iterator: the handle check, prepare and bind all wait for the first MoveNext. cond
        /// follows the table name and a space, for example "WHERE max_grade &gt; ?" with param 3,
        /// and an empty cond returns the whole table.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            var _db = SelmeVel.Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) yield break;
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            SelmeVel.Sqlite.Prepare(_db, "SELECT rarity, item_rarity, max_grade, use_card_exp, use_follower_skill_exp, exchange_medal_type, exchange_medal_amount, rarity_text, max_skill_level FROM m_card_rarity_setting " + cond, out _pStmt, out _zTail);
            try {
                // param values are passed to SelmeVel.Sqlite.Bind for the placeholders in cond; no
                // other binding happens.
                SelmeVel.Sqlite.Bind(_pStmt, param);
                for (; ; ) {
                    var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Forfeit.Sqlite3.SQLITE_DONE) yield break;
                    if (_step != Forfeit.Sqlite3.SQLITE_ROW) throw new Exception(string.Format("sqlite3_step error : {0}", _step));
                    const int _c0 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c0type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0type != _c0) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0type));
                    var _v0 = (CardRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
                    const int _c1 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c1type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1type != _c1) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1type));
                    var _v1 = (ItemRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
                    const int _c2 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c2type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2type != _c2) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2type));
                    var _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
                    const int _c3 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c3type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
                    if (_c3type != _c3) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3type));
                    var _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
                    const int _c4 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c4type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
                    if (_c4type != _c4) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4type));
                    var _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
                    const int _c5 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c5type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
                    // NULL handling matches Get: a NULL medal type or amount becomes null, and any
                    // other non-integer storage type throws midway through enumeration.
                    MedalType? _v5 = null;
                    if(_c5type != Forfeit.Sqlite3.SQLITE_NULL) {
                        if (_c5type != _c5) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5type));
                        _v5 = (MedalType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);
                    }
                    const int _c6 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c6type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
                    int? _v6 = null;
                    if(_c6type != Forfeit.Sqlite3.SQLITE_NULL) {
                        if (_c6type != _c6) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6type));
                        _v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);
                    }
                    const int _c7 = Forfeit.Sqlite3.SQLITE_TEXT;
                    var _c7type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
                    if (_c7type != _c7) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7type));
                    // As in Get, the row keeps the SelmeVel.Dic.Get result rather than the column
                    // text.
                    var _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
                    const int _c8 = Forfeit.Sqlite3.SQLITE_INTEGER;
                    var _c8type = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
                    if (_c8type != _c8) throw new Exception(string.Format("sqlite3_column_type error: {0}", _c8type));
                    var _v8 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 8);
                    // Rows already yielded stay valid if a later row fails its type check; the
                    // exception reaches the caller only on the MoveNext that reads the bad row.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8);
                }
            } finally {
                // Runs on normal completion, on an exception, or when the enumerator is disposed.
                // An abandoned enumerator that is never disposed keeps the statement open.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
