/*
 * Reads rows of the m_idol_friendship_level table into immutable Row objects, each pairing a
 * friendship level with its friendship value. Get runs a keyed query for one row, and Select
 * streams every row matched by a SQL tail that the caller supplies. Both read the same two integer
 * columns in the same order. Both throw when a column is not stored as an integer or when stepping
 * fails, and both finalize their statement in a finally block.
 */
namespace Penguin.DM.Dbapi {
public static class IdolFriendshipLevelMaster {
  /// <summary>
  /// The constructor takes its arguments in the order of the SELECT columns: level first, then
  /// friendship.
  /// </summary>
  public class Row {
    public readonly int FriendshipLevel;
    public readonly int Friendship;
    public Row(
      int friendship_level,
      int friendship
    ) {
      FriendshipLevel = friendship_level;
      Friendship = friendship;
    }
  }
  /// <summary>
  /// Returns null when SelmeVel.Sqlite.DefaultDb is IntPtr.Zero or when no row matches. For
  /// example, Get(3) binds 3 to the single placeholder. A matching row (3, 120) yields Row(3, 120),
  /// and a second matching row throws after the first has been read.
  /// </summary>
  public static Row Get(int friendship_level) {
    var _db = SelmeVel.Sqlite.DefaultDb;
    if (_db == System.IntPtr.Zero) {
      return null;
    }
    var _stmt = System.IntPtr.Zero;
    var _tail = System.IntPtr.Zero;
    SelmeVel.Sqlite.Prepare(_db, "SELECT friendship_level, friendship FROM m_idol_friendship_level WHERE friendship_level = ?", out _stmt, out _tail);
    try {
      SelmeVel.Sqlite.BindInt(_stmt, 1, friendship_level);
      var _step = Forfeit.Sqlite3.sqlite3_step(_stmt);
      if (_step == Forfeit.Sqlite3.SQLITE_DONE) {
        return null;
      }
      if (_step != Forfeit.Sqlite3.SQLITE_ROW) {
        throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));
      }
      var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 0);
      if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
      }
      var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_stmt, 0);
      var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 1);
      if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
      }
      var _v1 = Forfeit.Sqlite3.sqlite3_column_int(_stmt, 1);
      _step = Forfeit.Sqlite3.sqlite3_step(_stmt);
      if(_step != Forfeit.Sqlite3.SQLITE_DONE) {
        throw new System.Exception("multiple rows are selected");
      }
      return new Row(_v0, _v1);
    }
    finally {
      Forfeit.Sqlite3.sqlite3_finalize(_stmt);
    }
  }
  /// <summary>
  /// Runs lazily, so nothing happens until enumeration starts, not even the handle check. cond is
  /// appended verbatim after the table name, for example "WHERE friendship_level &gt; ?" with one
  /// value in param.
  /// </summary>
  public static System.Collections.Generic.IEnumerable<Row> Select(string cond, params object[] param) {
    var _db = SelmeVel.Sqlite.DefaultDb;
    if (_db == System.IntPtr.Zero) {
      yield break;
    }
    var _pStmt = System.IntPtr.Zero;
    var _zTail = System.IntPtr.Zero;
    SelmeVel.Sqlite.Prepare(_db, "SELECT friendship_level, friendship FROM m_idol_friendship_level " + cond, out _pStmt, out _zTail);
    try {
      SelmeVel.Sqlite.Bind(_pStmt, param);
      for (;;) {
        var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
        if (_step == Forfeit.Sqlite3.SQLITE_DONE) {
          yield break;
        }
        if (_step != Forfeit.Sqlite3.SQLITE_ROW) {
          throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));
        }
            var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
            if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
            }
            var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
            var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
            if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
            }
            var _v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
        yield return new Row(_v0, _v1);
      }
    }
    finally {
      // Finalizes the statement when the loop reaches SQLITE_DONE, when a check throws, or when
      // the enumerator is disposed early.
      Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
    }
  }
}
}
