/*
 * Maps the m_system_background table, which is keyed by idol_id, to immutable Row objects holding
 * five text values for each idol. Get fetches the single row for one idol_id, and Select streams
 * rows filtered by a caller-supplied SQL tail. Both read the columns by position from a prepared
 * statement, require the first column to be INTEGER and the other five to be TEXT, and finalize
 * the statement when done. A zero database handle gives null or an empty sequence instead of an
 * error.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;
namespace Penguin.DM.Dbapi {
  public static class SystemBackgroundMaster {
    /// <summary>
    /// One row of the table; the constructor's parameter order matches the column order of both
    /// queries, so reordering either one shifts values into the wrong fields.
    /// </summary>
    public class Row {
      public readonly int IdolId;
      public readonly string StripeMainColor;
      public readonly string StripeSubColor;
      public readonly string BlockMainColor;
      public readonly string BlockSubColor;
      public readonly string ThumbnailAssetPath;
      public Row(int idol_id, string stripe_main_color, string stripe_sub_color, string block_main_color, string block_sub_color, string thumbnail_asset_path) {
        this.IdolId = idol_id;
        this.StripeMainColor = stripe_main_color;
        this.StripeSubColor = stripe_sub_color;
        this.BlockMainColor = block_main_color;
        this.BlockSubColor = block_sub_color;
        this.ThumbnailAssetPath = thumbnail_asset_path;
      }
    }
    /// <summary>
    /// Gives null for a zero database handle or an unknown idol_id, and throws on a step error, a
    /// type mismatch, or more than one row for the same idol_id.
    /// </summary>
    public static Row Get(int idol_id) {
      var db = Sqlite.DefaultDb;
      if(db == IntPtr.Zero) {
        return null;
      }
      var pStmt = IntPtr.Zero;
      var zTail = IntPtr.Zero;
      Sqlite.Prepare(db, "SELECT idol_id, stripe_main_color, stripe_sub_color, block_main_color, block_sub_color, thumbnail_asset_path FROM m_system_background WHERE idol_id = ?", out pStmt, out zTail);
      try {
        Sqlite.BindInt(pStmt, 1, idol_id);
        var step = Sqlite3.sqlite3_step(pStmt);
        if(step == Sqlite3.SQLITE_DONE) {
          return null;
        }
        if(step != Sqlite3.SQLITE_ROW) {
          throw new Exception(string.Format("sqlite3_step error : {0}", step));
        }
        // Column indexes are zero-based positions in the SELECT list, while the bind index above
        // is one-based.
        var t0 = Sqlite3.sqlite3_column_type(pStmt, 0);
        if(t0 != Sqlite3.SQLITE_INTEGER) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t0));
        }
        var v0 = Sqlite3.sqlite3_column_int(pStmt, 0);
        // Each of the five string columns must be stored as TEXT; a NULL or numeric value in any
        // of them, such as an unset sub color, throws instead of giving an empty string.
        var t1 = Sqlite3.sqlite3_column_type(pStmt, 1);
        if(t1 != Sqlite3.SQLITE_TEXT) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t1));
        }
        var v1 = Sqlite.ColumnString(pStmt, 1);
        var t2 = Sqlite3.sqlite3_column_type(pStmt, 2);
        if(t2 != Sqlite3.SQLITE_TEXT) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t2));
        }
        var v2 = Sqlite.ColumnString(pStmt, 2);
        var t3 = Sqlite3.sqlite3_column_type(pStmt, 3);
        if(t3 != Sqlite3.SQLITE_TEXT) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t3));
        }
        var v3 = Sqlite.ColumnString(pStmt, 3);
        var t4 = Sqlite3.sqlite3_column_type(pStmt, 4);
        if(t4 != Sqlite3.SQLITE_TEXT) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t4));
        }
        var v4 = Sqlite.ColumnString(pStmt, 4);
        var t5 = Sqlite3.sqlite3_column_type(pStmt, 5);
        if(t5 != Sqlite3.SQLITE_TEXT) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t5));
        }
        var v5 = Sqlite.ColumnString(pStmt, 5);
        // This extra step checks that idol_id is unique. With two rows for idol 3, Get(3) throws
        // here even though the first row was read without error.
        step = Sqlite3.sqlite3_step(pStmt);
        if(step != Sqlite3.SQLITE_DONE) {
          throw new Exception("multiple rows are selected");
        }
        return new Row(v0, v1, v2, v3, v4, v5);
      }
      finally {
        // Runs on each exit from the try block, including the null return, so no prepared
        // statement is left open.
        Sqlite3.sqlite3_finalize(pStmt);
      }
    }

    /// <summary>
    /// cond follows the table name directly, so it must be empty or start with a clause such as
    /// WHERE or ORDER BY. Select("WHERE idol_id IN (?, ?)", 1, 2) yields up to two rows, and
    /// placeholders in cond are filled from param through Sqlite.Bind.
    /// </summary>
    public static IEnumerable<Row> Select(string cond, params object[] param) {
      var _db = Sqlite.DefaultDb;
      // The body runs only when enumeration starts, so a zero handle is seen then and ends the
      // sequence with no rows.
      if(_db == IntPtr.Zero) {
        yield break;
      }
      var _pStmt = IntPtr.Zero;
      var _zTail = IntPtr.Zero;
      Sqlite.Prepare(_db, "SELECT idol_id, stripe_main_color, stripe_sub_color, block_main_color, block_sub_color, thumbnail_asset_path FROM m_system_background " + cond, out _pStmt, out _zTail);
      try {
        Sqlite.Bind(_pStmt, param);
        for(;;) {
          var _step = Sqlite3.sqlite3_step(_pStmt);
          if(_step == Sqlite3.SQLITE_DONE) {
            yield break;
          }
          if(_step != Sqlite3.SQLITE_ROW) {
            throw new Exception(string.Format("sqlite3_step error : {0}", _step));
          }
          var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
          if(_c0 != Sqlite3.SQLITE_INTEGER) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
          }
          var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
          var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
          // Same TEXT rule as in Get: a NULL in any string column throws during enumeration, after
          // the earlier rows have already been yielded to the caller.
          if(_c1 != Sqlite3.SQLITE_TEXT) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
          }
          var _v1 = Sqlite.ColumnString(_pStmt, 1);
          var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
          if(_c2 != Sqlite3.SQLITE_TEXT) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
          }
          var _v2 = Sqlite.ColumnString(_pStmt, 2);
          var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
          if(_c3 != Sqlite3.SQLITE_TEXT) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
          }
          var _v3 = Sqlite.ColumnString(_pStmt, 3);
          var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
          if(_c4 != Sqlite3.SQLITE_TEXT) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
          }
          var _v4 = Sqlite.ColumnString(_pStmt, 4);
          var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
          if(_c5 != Sqlite3.SQLITE_TEXT) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
          }
          var _v5 = Sqlite.ColumnString(_pStmt, 5);
          // The statement stays open between rows; the finally block finalizes it once the loop
          // ends, an exception escapes, or the enumerator is disposed early.
          yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5);
        }
      }
      finally {
        Sqlite3.sqlite3_finalize(_pStmt);
      }
    }

  }
}
