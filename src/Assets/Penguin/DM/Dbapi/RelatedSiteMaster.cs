/*
 * Reads the m_related_site table into immutable Row objects through the same Columns, Read, Get
 * and Select pattern used for the other master tables. Unlike those tables, type and channel_id
 * are stored as TEXT and kept as raw strings, while name and url are passed through Dic.Get before
 * being stored. Every column is required, so a NULL in any of them makes Read throw.
 */
using System;
using System.Collections.Generic;
using Enum = System.Enum;
using String = System.String;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi {
public static class RelatedSiteMaster {
	//	カラムが増えるとき変更すること
	static string Columns() {
		return "id, type, channel_id, name, url, display_priority";
	}
	static Row Read(IntPtr pStmt) {
		var _c0 = Sqlite3.sqlite3_column_type(pStmt, 0);
		if (_c0 != Sqlite3.SQLITE_INTEGER)
			throw new Exception("sqlite3_column_type error: " + _c0);
		var _v0 = Sqlite3.sqlite3_column_int(pStmt, 0);
		var _c1 = Sqlite3.sqlite3_column_type(pStmt, 1);
		if (_c1 != Sqlite3.SQLITE_TEXT)
			throw new Exception("sqlite3_column_type error: " + _c1);
		var _v1 = Sqlite.ColumnString(pStmt, 1);
		var _c2 = Sqlite3.sqlite3_column_type(pStmt, 2);
		if (_c2 != Sqlite3.SQLITE_TEXT)
			throw new Exception("sqlite3_column_type error: " + _c2);
		var _v2 = Sqlite.ColumnString(pStmt, 2);
		var _c3 = Sqlite3.sqlite3_column_type(pStmt, 3);
		if (_c3 != Sqlite3.SQLITE_TEXT)
			throw new Exception("sqlite3_column_type error: " + _c3);
		// Only name and url go through Dic.Get; type and channel_id keep the text exactly as read.
		var _v3 = Dic.Get(Sqlite.ColumnString(pStmt, 3));
		var _c4 = Sqlite3.sqlite3_column_type(pStmt, 4);
		if (_c4 != Sqlite3.SQLITE_TEXT)
			throw new Exception("sqlite3_column_type error: " + _c4);
		var _v4 = Dic.Get(Sqlite.ColumnString(pStmt, 4));
		var _c5 = Sqlite3.sqlite3_column_type(pStmt, 5);
		if (_c5 != Sqlite3.SQLITE_INTEGER)
			throw new Exception("sqlite3_column_type error: " + _c5);
		var _v5 = Sqlite3.sqlite3_column_int(pStmt, 5);
		return new Row(_v0, _v1, _v2, _v3, _v4, _v5);
	}
	public class Row {
		public readonly int Id;
		public readonly string Type;
		public readonly string ChannelId;
		public readonly string Name;
		public readonly string Url;
		public readonly int DisplayPriority;
		public Row(int id, string type, string channel_id, string name, string url, int display_priority) {
			Id = id;
			Type = type;
			ChannelId = channel_id;
			Name = name;
			Url = url;
			DisplayPriority = display_priority;
		}
	}
	/// <summary>
	/// Returns null both when DefaultDb is IntPtr.Zero and when no row has this id, so callers
	/// cannot tell the two cases apart from the result. A second matching row throws, so the id
	/// must select at most one row.
	/// </summary>
	public static Row Get(int id) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero)
			return null;
		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		Sqlite.Prepare(_db, "SELECT " + Columns() + " FROM m_related_site WHERE id = ?", out _pStmt, out _zTail);
		try {
			Sqlite.BindInt(_pStmt, 1, id);
			var _step = Sqlite3.sqlite3_step(_pStmt);
			if (_step == Sqlite3.SQLITE_DONE)
				return null;
			if (_step != Sqlite3.SQLITE_ROW)
				throw new Exception("sqlite3_step error : " + _step);
			var _row = Read(_pStmt);
			// Stepping once more must report SQLITE_DONE; anything else, including a second
			// SQLITE_ROW, throws even though the first row has already been read.
			if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				throw new Exception("multiple rows are selected");
			return _row;
		}
		finally {
			// Runs on every exit path, including the returns and throws above, so the statement
			// handle is finalized once whichever way the method ends.
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	public static IEnumerable<Row> Select(string cond, params Object[] param) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero)
			yield break;
		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		Sqlite.Prepare(_db, "SELECT " + Columns() + " FROM m_related_site " + cond, out _pStmt, out _zTail);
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
