/*
 * Maps the m_user_level table, one row per level, to immutable Row objects with three integer
 * values: the level, its level_exp and its live_point_limit. Get returns the single row for one
 * level, and Select streams rows for a caller-supplied SQL tail. Both require every column to be
 * stored as INTEGER, read it with sqlite3_column_int, and finalize the prepared statement in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;
namespace Penguin.DM.Dbapi {
  public static class UserLevelMaster {
    /// <summary>
    /// The constructor arguments follow the SELECT column order: level, level_exp,
    /// live_point_limit.
    /// </summary>
    public class Row {
      public readonly int Level;
      public readonly int LevelExp;
      public readonly int LivePointLimit;
      public Row(int level, int level_exp, int live_point_limit) {
        this.Level = level;
        this.LevelExp = level_exp;
        this.LivePointLimit = live_point_limit;
      }
    }
    /// <summary>
    /// For example, Get(10) returns the row whose level is 10, or null when no such row exists or
    /// the database handle is zero. Two rows for level 10 throw.
    /// </summary>
    public static Row Get(int level) {
      var db = Sqlite.DefaultDb;
      if(db == IntPtr.Zero) {
        return null;
      }
      var pStmt = IntPtr.Zero;
      var zTail = IntPtr.Zero;
      Sqlite.Prepare(db, "SELECT level, level_exp, live_point_limit FROM m_user_level WHERE level = ?", out pStmt, out zTail);
      try {
        Sqlite.BindInt(pStmt, 1, level);
        var step = Sqlite3.sqlite3_step(pStmt);
        if(step == Sqlite3.SQLITE_DONE) {
          return null;
        }
        if(step != Sqlite3.SQLITE_ROW) {
          throw new Exception(string.Format("sqlite3_step error : {0}", step));
        }
        var t0 = Sqlite3.sqlite3_column_type(pStmt, 0);
        // A NULL or non-integer value in any column throws here rather than being read as 0 by
        // sqlite3_column_int.
        if(t0 != Sqlite3.SQLITE_INTEGER) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t0));
        }
        var v0 = Sqlite3.sqlite3_column_int(pStmt, 0);
        var t1 = Sqlite3.sqlite3_column_type(pStmt, 1);
        if(t1 != Sqlite3.SQLITE_INTEGER) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t1));
        }
        var v1 = Sqlite3.sqlite3_column_int(pStmt, 1);
        var t2 = Sqlite3.sqlite3_column_type(pStmt, 2);
        if(t2 != Sqlite3.SQLITE_INTEGER) {
          throw new Exception(string.Format("sqlite3_column_type error: {0}", t2));
        }
        var v2 = Sqlite3.sqlite3_column_int(pStmt, 2);
        // Stepping again proves that the level appeared only once; any further row throws.
        step = Sqlite3.sqlite3_step(pStmt);
        if(step != Sqlite3.SQLITE_DONE) {
          throw new Exception("multiple rows are selected");
        }
        return new Row(v0, v1, v2);
      }
      finally {
        // Runs after every exit from the try block, so the statement is finalized even on the null
        // return.
        Sqlite3.sqlite3_finalize(pStmt);
      }
    }

    /// <summary>
    /// cond is appended verbatim after the table name, so a call such as Select("WHERE level &lt;=
    /// ? ORDER BY level", 20) yields levels 1 through 20 in order when they exist, and Select("")
    /// yields all levels in the order SQLite returns them.
    /// </summary>
    public static IEnumerable<Row> Select(string cond, params object[] param) {
      var _db = Sqlite.DefaultDb;
      // The iterator body starts only on enumeration, so a zero handle is detected then and gives
      // an empty sequence.
      if(_db == IntPtr.Zero) {
        yield break;
      }
      var _pStmt = IntPtr.Zero;
      var _zTail = IntPtr.Zero;
      Sqlite.Prepare(_db, "SELECT level, level_exp, live_point_limit FROM m_user_level " + cond, out _pStmt, out _zTail);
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
          if(_c1 != Sqlite3.SQLITE_INTEGER) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
          }
          var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
          var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
          if(_c2 != Sqlite3.SQLITE_INTEGER) {
            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
          }
          var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
          // The statement stays open while the caller processes this row, and the finally block
          // finalizes it on loop end, on an exception, or when the enumerator is disposed.
          yield return new Row(_v0, _v1, _v2);
        }
      }
      finally {
        Sqlite3.sqlite3_finalize(_pStmt);
      }
    }

  }
}
