/*
 * Reads the m_card_gradeup_reward table, where each row pairs a CardRarity and a LiveAttribute
 * with a content_unlock_item_id and an amount. Get looks up the row for one rarity and attribute
 * pair, and returns null when no database is open or nothing matches. Select streams the rows
 * chosen by a SQL tail from the caller. All four columns must be stored as integers, and the two
 * enum columns are converted with plain casts both when binding and when reading.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
    public static class CardGradeupRewardMaster
    {
        /// <summary>
        /// A result row that cannot change; the constructor takes its values in SELECT column
        /// order.
        /// </summary>
        public class Row
        {
            public readonly CardRarity Rarity;
            public readonly LiveAttribute LiveAttribute;
            public readonly int ContentUnlockItemId;
            public readonly int Amount;

            public Row(CardRarity rarity, LiveAttribute live_attribute, int content_unlock_item_id, int amount)
            {
                Rarity = rarity;
                LiveAttribute = live_attribute;
                ContentUnlockItemId = content_unlock_item_id;
                Amount = amount;
            }
        }

        /// <summary>
        /// Keyed on the pair of rarity and live_attribute; more than one row for a pair throws
        /// rather than picking one.
        /// </summary>
        public static Row Get(CardRarity rarity, LiveAttribute live_attribute)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                return null;

            System.IntPtr _pStmt = System.IntPtr.Zero;
            System.IntPtr _zTail = System.IntPtr.Zero;

            Sqlite.Prepare(_db, "SELECT rarity, live_attribute, content_unlock_item_id, amount FROM m_card_gradeup_reward WHERE rarity = ? AND live_attribute = ?", out _pStmt, out _zTail);
            try
            {
                // Enums are bound by their underlying int values, so the numbers in the table must
                // follow the numbering of CardRarity and LiveAttribute.
                Sqlite.BindInt(_pStmt, 1, (int)rarity);
                Sqlite.BindInt(_pStmt, 2, (int)live_attribute);

                int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == 101)
                    return null;
                
                // 100 is SQLITE_ROW; any code other than 100 or 101 is treated as an error.
                if (_step != 100)
                    throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                if (_c0 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                // The cast back accepts any integer, including values that no CardRarity member
                // defines.
                CardRarity _v0 = (CardRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                if (_c1 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                LiveAttribute _v1 = (LiveAttribute)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

                int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                if (_c2 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                // content_unlock_item_id is returned as a bare number; this method looks nothing
                // up with it.
                int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

                int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                if (_c3 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

                _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                // Only SQLITE_DONE shows that the pair matched exactly one row.
                if (_step != 101)
                    throw new System.Exception("multiple rows are selected");

                return new Row(_v0, _v1, _v2, _v3);
            }
            finally
            {
                // Finalizes the statement on every path out of the try.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                yield break;

            System.IntPtr _pStmt = IntPtr.Zero;
            System.IntPtr _zTail = IntPtr.Zero;

            // cond follows the table name after a space. For example, Select("WHERE amount > ?",
            // 10) prepares "... FROM m_card_gradeup_reward WHERE amount > ?" and hands {10} to
            // Sqlite.Bind. An empty cond returns the whole table.
            Sqlite.Prepare(_db, "SELECT rarity, live_attribute, content_unlock_item_id, amount FROM m_card_gradeup_reward " + cond, out _pStmt, out _zTail);
            try
            {
                Sqlite.Bind(_pStmt, param);

                int _step;

                while (true)
                {
                    _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                    if (_step == 101)
                        yield break;
                    
                    if (_step != 100)
                        throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                    int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                    if (_c0 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                    CardRarity _v0 = (CardRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                    int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                    if (_c1 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                    LiveAttribute _v1 = (LiveAttribute)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

                    int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                    if (_c2 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                    int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

                    int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                    if (_c3 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                    int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

                    // Rows are produced one at a time while the statement stays open.
                    yield return new Row(_v0, _v1, _v2, _v3);
                }
            }
            finally
            {
                // Also runs when a caller disposes the enumerator before the last row.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
