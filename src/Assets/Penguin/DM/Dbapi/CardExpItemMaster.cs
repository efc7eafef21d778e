/*
 * Reads rows of the m_card_exp_item table from the SQLite database held in Sqlite.DefaultDb and
 * turns each into a Row whose fields cannot change. Get looks up one row by id and returns null
 * when no database is open or no row matches. Select streams every row picked out by a SQL tail
 * the caller supplies. Both prepare a statement, bind parameters, step through results with the
 * raw sqlite3 calls on Forfeit.Sqlite3, check each column's storage type before reading it, and
 * finalize the statement in a finally block.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
    public static class CardExpItemMaster
    {
        /// <summary>
        /// Holds one table row; every field is readonly and set only by the constructor, so a Row
        /// never changes after it is built.
        /// </summary>
        public class Row
        {
            public readonly int Id;
            public readonly string Name;
            public readonly ItemRarity ItemRarity;
            /// <summary>
            /// Name, InlineImageTag and Description pass through Dic.Get, but this path is stored
            /// exactly as read from its column.
            /// </summary>
            public readonly string ThumnailAssetPath;
            public readonly string InlineImageTag;
            public readonly int CardExp;
            public readonly int FollowerSkillExp;
            public readonly string Description;

            /// <summary>
            /// Parameters come in the same order as the columns of the SELECT lists below, and Get
            /// and Select pass values to it by position.
            /// </summary>
            public Row(int id, string name, ItemRarity item_rarity, string thumnail_asset_path, string inline_image_tag, int card_exp, int follower_skill_exp, string description)
            {
                Id = id;
                Name = name;
                ItemRarity = item_rarity;
                ThumnailAssetPath = thumnail_asset_path;
                InlineImageTag = inline_image_tag;
                CardExp = card_exp;
                FollowerSkillExp = follower_skill_exp;
                Description = description;
            }
        }

        /// <summary>
        /// Returns the single row with this id, or null when Sqlite.DefaultDb is zero or no row
        /// matches; a second matching row or an unexpected column type throws instead.
        /// </summary>
        public static Row Get(int id)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                return null;

            System.IntPtr _pStmt = System.IntPtr.Zero;
            System.IntPtr _zTail = System.IntPtr.Zero;

            // Column indexes 0 to 7 below follow the order of this SELECT list, so reordering or
            // adding columns means updating every index, type check and the Row constructor call
            // together.
            Sqlite.Prepare(_db, "SELECT id, name, item_rarity, thumnail_asset_path, inline_image_tag, card_exp, follower_skill_exp, description FROM m_card_exp_item WHERE id = ?", out _pStmt, out _zTail);
            try
            {
                // SQLite numbers parameters from 1, so index 1 is the single ? in the query.
                Sqlite.BindInt(_pStmt, 1, id);

                // sqlite3_step returns 100 (SQLITE_ROW) when a row is ready and 101 (SQLITE_DONE)
                // when none remain, so 101 here means no row has this id.
                int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                if (_step == 101)
                    return null;
                
                if (_step != 100)
                    throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                // Type 1 is SQLITE_INTEGER; a NULL or text id throws rather than being read as 0.
                if (_c0 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                // Type 3 is SQLITE_TEXT; a NULL name throws here.
                if (_c1 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                // The Row keeps the result of Dic.Get, not the raw column text.
                string _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));

                int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                if (_c2 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                // The cast does not check that the number is a defined ItemRarity member, so any
                // integer in the column is accepted.
                ItemRarity _v2 = (ItemRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

                int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                if (_c3 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                string _v3 = Sqlite.ColumnString(_pStmt, 3);

                int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);

                if (_c4 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));

                string _v4 = Dic.Get(Sqlite.ColumnString(_pStmt, 4));

                int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);

                if (_c5 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));

                int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

                int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);

                if (_c6 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6));

                int _v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);

                int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);

                if (_c7 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7));

                string _v7 = Dic.Get(Sqlite.ColumnString(_pStmt, 7));

                // Steps once more to confirm the id is unique: only 101 shows the results ended
                // after one row, and any other result, an error code included, throws with this
                // message.
                _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                if (_step != 101)
                    throw new System.Exception("multiple rows are selected");

                return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
            }
            finally
            {
                // Runs on every exit from the try, including the null return and thrown
                // exceptions, so the prepared statement is released each time.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// This is an iterator method, so nothing in it runs until the caller starts enumerating,
        /// not even the read of Sqlite.DefaultDb. A missing database gives an empty sequence, not
        /// null.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                yield break;

            System.IntPtr _pStmt = IntPtr.Zero;
            System.IntPtr _zTail = IntPtr.Zero;

            // cond is appended after the table name and a space, so it should be a clause such as
            // WHERE or ORDER BY. For example, Select("WHERE card_exp > ?", 100) prepares "... FROM
            // m_card_exp_item WHERE card_exp > ?" and hands {100} to Sqlite.Bind. An empty cond
            // selects every row.
            Sqlite.Prepare(_db, "SELECT id, name, item_rarity, thumnail_asset_path, inline_image_tag, card_exp, follower_skill_exp, description FROM m_card_exp_item " + cond, out _pStmt, out _zTail);
            try
            {
                Sqlite.Bind(_pStmt, param);

                int _step;

                while (true)
                {
                    _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                    // 101 ends the sequence normally. Any result other than 100 throws
                    // mid-enumeration, after earlier rows have already reached the caller.
                    if (_step == 101)
                        yield break;
                    
                    if (_step != 100)
                        throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                    int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                    if (_c0 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                    int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                    int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                    if (_c1 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                    string _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));

                    int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                    if (_c2 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                    ItemRarity _v2 = (ItemRarity)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

                    int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                    if (_c3 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                    string _v3 = Sqlite.ColumnString(_pStmt, 3);

                    int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);

                    if (_c4 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));

                    string _v4 = Dic.Get(Sqlite.ColumnString(_pStmt, 4));

                    int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);

                    if (_c5 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));

                    int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

                    int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);

                    if (_c6 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6));

                    int _v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);

                    int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);

                    if (_c7 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7));

                    string _v7 = Dic.Get(Sqlite.ColumnString(_pStmt, 7));

                    // Each row is yielded as soon as it is read, so the statement stays open while
                    // the caller handles that row.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
                }
            }
            finally
            {
                // Runs when enumeration finishes, when an exception escapes, or when the
                // enumerator is disposed early, as foreach does when left by break.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
