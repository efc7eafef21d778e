/*
 * Provides lookups on m_settings_history, turning each row into an immutable Row keyed by a
 * HistoryType value rather than by a numeric id. Get binds the enum as an integer for a single-row
 * lookup, and Select runs a caller-supplied clause and streams the matching rows. Both depend on
 * Read to validate column types in the order Columns lists them. title and info are passed through
 * Dic.Get, and none of the four columns may be NULL.
 */
using System;
using System.Collections.Generic;
using Enum = System.Enum;
using String = System.String;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi {
public static class SettingsHistoryMaster {
	//	カラムが増えるとき変更すること
	static string Columns() {
		return "history_type, title, info, display_priority";
	}
	static Row Read(IntPtr pStmt) {
		var _c0 = Sqlite3.sqlite3_column_type(pStmt, 0);
		if (_c0 != Sqlite3.SQLITE_INTEGER)
			throw new Exception("sqlite3_column_type error: " + _c0);
		// Any stored integer becomes a HistoryType, even one that has no named member.
		var _v0 = (HistoryType)Sqlite3.sqlite3_column_int(pStmt, 0);
		var _c1 = Sqlite3.sqlite3_column_type(pStmt, 1);
		if (_c1 != Sqlite3.SQLITE_TEXT)
			throw new Exception("sqlite3_column_type error: " + _c1);
		var _v1 = Dic.Get(Sqlite.ColumnString(pStmt, 1));
		var _c2 = Sqlite3.sqlite3_column_type(pStmt, 2);
		if (_c2 != Sqlite3.SQLITE_TEXT)
			throw new Exception("sqlite3_column_type error: " + _c2);
		var _v2 = Dic.Get(Sqlite.ColumnString(pStmt, 2));
		var _c3 = Sqlite3.sqlite3_column_type(pStmt, 3);
		if (_c3 != Sqlite3.SQLITE_INTEGER)
			throw new Exception("sqlite3_column_type error: " + _c3);
		var _v3 = Sqlite3.sqlite3_column_int(pStmt, 3);
		return new Row(_v0, _v1, _v2, _v3);
	}
	public class Row {
		public readonly HistoryType HistoryType;
		public readonly string Title;
		public readonly string Info;
		public readonly int DisplayPriority;
		public Row(HistoryType history_type, string title, string info, int display_priority) {
			this.HistoryType = history_type;
			Title = title;
			Info = info;
			DisplayPriority = display_priority;
		}
	}
	public static Row Get(HistoryType history_type) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero)
			return null;
		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		Sqlite.Prepare(_db, "SELECT " + Columns() + " FROM m_settings_history WHERE history_type = ?", out _pStmt, out _zTail);
		try {
			// The enum is bound as its (int) value, matching how Read casts the column back; for
			// example, a member whose value is 3 matches a row whose history_type is 3.
			Sqlite.BindInt(_pStmt, 1, (int)history_type);
			var _step = Sqlite3.sqlite3_step(_pStmt);
			if (_step == Sqlite3.SQLITE_DONE)
				return null;
			if (_step != Sqlite3.SQLITE_ROW)
				throw new Exception("sqlite3_step error : " + _step);
			var _row = Read(_pStmt);
			if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				throw new Exception("multiple rows are selected");
			return _row;
		}
		finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	public static IEnumerable<Row> Select(string cond, params Object[] param) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero)
			yield break;
		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		// With an empty cond the query returns every row of the table; with a cond but no param,
		// Sqlite.Bind receives an empty array.
		Sqlite.Prepare(_db, "SELECT " + Columns() + " FROM m_settings_history " + cond, out _pStmt, out _zTail);
		try {
			Sqlite.Bind(_pStmt, param);
			for (;;) {
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == Sqlite3.SQLITE_DONE)
					yield break;
				if (_step != Sqlite3.SQLITE_ROW)
					throw new Exception("sqlite3_step error : " + _step);
				yield return Read(_pStmt);
			}
		}
		finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
}
}
