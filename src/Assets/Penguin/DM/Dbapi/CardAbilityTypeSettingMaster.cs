/*
 * Reads the m_card_ability_type_setting table, which maps each CardAbilityType to a name, from the
 * connection in Sqlite.DefaultDb. Get looks up one row by type, and Select streams the rows for a
 * SQL tail written by the caller. Each read checks that column 0 is INTEGER and column 1 is TEXT,
 * turns the integer back into the enum, and passes the stored name through Dic.Get before building
 * the immutable Row. Statements are finalized in finally blocks, and a missing connection gives
 * null or an empty sequence.
 */
using System;
using System.Collections.Generic;
using SelmeVel;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    public static class CardAbilityTypeSettingMaster
    {
        public class Row
        {
            public readonly CardAbilityType CardAbilityType; // = card_ability_type
            public readonly string Name; // = name
            public Row(CardAbilityType card_ability_type, string name)
            {
                CardAbilityType = card_ability_type;
                Name = name;
            }
        }
        public static Row Get(CardAbilityType card_ability_type)
        {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) { return null; }
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT card_ability_type, name FROM m_card_ability_type_setting WHERE card_ability_type = ?", out _pStmt, out _zTail);
            try {
                // The enum is bound by its underlying int value, so the card_ability_type column
                // must store those same numbers.
                Sqlite.BindInt(_pStmt, 1, (int)card_ability_type);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE) { return null; }
                if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                // The cast accepts any int, so a stored number with no matching CardAbilityType
                // member still yields a Row holding that raw value.
                CardAbilityType _v0 = (CardAbilityType)(int)Sqlite3.sqlite3_column_int(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                // Name holds what Dic.Get returns for the stored text, not the stored text itself.
                string _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
                _step = Sqlite3.sqlite3_step(_pStmt);
                // Only one row per type is allowed. A further row throws instead of returning the
                // first one.
                if (_step != Sqlite3.SQLITE_DONE) { throw new System.Exception(string.Format("multiple rows are selected")); }
                return new Row(_v0, _v1);
            }
            finally {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
        /// <summary>
        /// cond is appended after the table name, for example "WHERE card_ability_type = ?" with
        /// param holding the value, or left empty for all rows. Nothing runs until the sequence is
        /// enumerated.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) { yield break; }
            IntPtr _pStmt =  IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT card_ability_type, name FROM m_card_ability_type_setting " + cond, out _pStmt, out _zTail);
            try {
                Sqlite.Bind(_pStmt, param);
                for (;;) {
                    int _step = Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Sqlite3.SQLITE_DONE) { break; }
                    if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                    int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                    CardAbilityType _v0 = (CardAbilityType)(int)Sqlite3.sqlite3_column_int(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                    string _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
                    yield return new Row(_v0, _v1);
                }
            }
            finally {
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
