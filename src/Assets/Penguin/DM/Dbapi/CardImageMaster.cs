/*
 * Reads the m_card_image table into Row objects whose fields cannot change; the table maps a card
 * id and a CardImageStep to five asset path strings. Get returns the single row for one card and
 * step, or null when no database is open or no row matches. Select streams the rows picked by a
 * SQL tail from the caller. Both check that the first two columns are integers and the five paths
 * are text. They keep the paths exactly as stored, with no Dic.Get pass, and finalize the
 * statement on every exit.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
    public static class CardImageMaster
    {
        /// <summary>
        /// One set of image paths for one card at one step; the fields are readonly and set only by
        /// the constructor.
        /// </summary>
        public class Row
        {
            public readonly int CardId;
            public readonly CardImageStep Step;
            public readonly string ThumbnailSmallAssetPath;
            public readonly string ThumbnailSmallBackgroundAssetPath;
            public readonly string CardAssetPath;
            public readonly string CardSmallAssetPath;
            public readonly string IdolAssetPath;

            /// <summary>
            /// Parameter order matches the SELECT column order, which Get and Select rely on when
            /// they pass _v0 to _v6.
            /// </summary>
            public Row(int card_id, CardImageStep step, string thumbnail_small_asset_path, string thumbnail_small_background_asset_path, string card_asset_path, string card_small_asset_path, string idol_asset_path)
            {
                CardId = card_id;
                Step = step;
                ThumbnailSmallAssetPath = thumbnail_small_asset_path;
                ThumbnailSmallBackgroundAssetPath = thumbnail_small_background_asset_path;
                CardAssetPath = card_asset_path;
                CardSmallAssetPath = card_small_asset_path;
                IdolAssetPath = idol_asset_path;
            }
        }

        /// <summary>
        /// Returns null when DefaultDb is zero or the card has no row for this step. Throws when
        /// the pair matches more than one row or a column has an unexpected type.
        /// </summary>
        public static Row Get(int card_id, CardImageStep step)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                return null;

            System.IntPtr _pStmt = System.IntPtr.Zero;
            System.IntPtr _zTail = System.IntPtr.Zero;

            // Indexes 0 to 6 below follow this column list. card_id and step are read back from
            // the row and stored in the Row with the paths.
            Sqlite.Prepare(_db, "SELECT card_id, step, thumbnail_small_asset_path, thumbnail_small_background_asset_path, card_asset_path, card_small_asset_path, idol_asset_path FROM m_card_image WHERE card_id = ? AND step = ?", out _pStmt, out _zTail);
            try
            {
                Sqlite.BindInt(_pStmt, 1, card_id);
                // step is bound as its underlying int, so values in the table must follow the
                // numbering of CardImageStep.
                Sqlite.BindInt(_pStmt, 2, (int)step);

                int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                // SQLITE_DONE on the first step means this card has no image row for the given
                // step.
                if (_step == 101)
                    return null;
                
                if (_step != 100)
                    throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                if (_c0 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                if (_c1 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

                int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                // Each path column must be SQLITE_TEXT (type 3); a NULL path throws instead of
                // giving a null or empty string.
                if (_c2 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                // CardExpItemMaster passes Name through Dic.Get, but these paths are kept exactly
                // as read from the column.
                string _v2 = Sqlite.ColumnString(_pStmt, 2);

                int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                if (_c3 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                string _v3 = Sqlite.ColumnString(_pStmt, 3);

                int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);

                if (_c4 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));

                string _v4 = Sqlite.ColumnString(_pStmt, 4);

                int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);

                if (_c5 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));

                string _v5 = Sqlite.ColumnString(_pStmt, 5);

                int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);

                if (_c6 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6));

                string _v6 = Sqlite.ColumnString(_pStmt, 6);

                _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                // A second row for the same card and step, or any step error, throws here.
                if (_step != 101)
                    throw new System.Exception("multiple rows are selected");

                return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
            }
            finally
            {
                // Runs on the null return, the normal return and every exception.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Lazy: the database is checked only when enumeration starts, and no database gives an
        /// empty sequence.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                yield break;

            System.IntPtr _pStmt = IntPtr.Zero;
            System.IntPtr _zTail = IntPtr.Zero;

            // For example, Select("WHERE card_id = ?", 42) prepares "... FROM m_card_image WHERE
            // card_id = ?" and hands {42} to Sqlite.Bind, yielding one row for each step stored
            // for card 42.
            Sqlite.Prepare(_db, "SELECT card_id, step, thumbnail_small_asset_path, thumbnail_small_background_asset_path, card_asset_path, card_small_asset_path, idol_asset_path FROM m_card_image " + cond, out _pStmt, out _zTail);
            try
            {
                Sqlite.Bind(_pStmt, param);

                int _step;

                while (true)
                {
                    _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                    // This is the normal end of results. Any code other than 100 throws, after
                    // earlier rows have already been yielded.
                    if (_step == 101)
                        yield break;
                    
                    if (_step != 100)
                        throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                    int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                    if (_c0 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                    int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                    int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                    if (_c1 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                    CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

                    int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                    if (_c2 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                    string _v2 = Sqlite.ColumnString(_pStmt, 2);

                    int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                    if (_c3 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                    string _v3 = Sqlite.ColumnString(_pStmt, 3);

                    int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);

                    if (_c4 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));

                    string _v4 = Sqlite.ColumnString(_pStmt, 4);

                    int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);

                    if (_c5 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));

                    string _v5 = Sqlite.ColumnString(_pStmt, 5);

                    int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);

                    if (_c6 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6));

                    string _v6 = Sqlite.ColumnString(_pStmt, 6);

                    // The statement stays open between yields while the caller handles each Row.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
                }
            }
            finally
            {
                // Also reached when the caller disposes the enumerator early, such as by leaving a
                // foreach with break.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
