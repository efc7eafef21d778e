/*
 * Reads m_settings_item_list, whose rows are identified by the pair of item_type and item_id, into
 * immutable Row objects. Get binds both parts of that pair and expects at most one match, while
 * Select streams any rows that match a caller-written clause. Each row goes through Read, which
 * requires all three columns to be non-NULL integers. Lookups produce nothing when
 * Sqlite.DefaultDb is IntPtr.Zero.
 */
using System;
using System.Collections.Generic;
using Enum = System.Enum;
using String = System.String;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi {
public static class SettingsItemListMaster {
	//	カラムが増えるとき変更すること
	static string Columns() {
		return "item_type, item_id, display_priority";
	}
	static Row Read(IntPtr pStmt) {
		var _c0 = Sqlite3.sqlite3_column_type(pStmt, 0);
		if (_c0 != Sqlite3.SQLITE_INTEGER)
			throw new Exception("sqlite3_column_type error: " + _c0);
		// item_type is cast to ItemType without a range check.
		var _v0 = (ItemType)Sqlite3.sqlite3_column_int(pStmt, 0);
		var _c1 = Sqlite3.sqlite3_column_type(pStmt, 1);
		if (_c1 != Sqlite3.SQLITE_INTEGER)
			throw new Exception("sqlite3_column_type error: " + _c1);
		var _v1 = Sqlite3.sqlite3_column_int(pStmt, 1);
		var _c2 = Sqlite3.sqlite3_column_type(pStmt, 2);
		if (_c2 != Sqlite3.SQLITE_INTEGER)
			throw new Exception("sqlite3_column_type error: " + _c2);
		var _v2 = Sqlite3.sqlite3_column_int(pStmt, 2);
		return new Row(_v0, _v1, _v2);
	}
	public class Row {
		public readonly ItemType ItemType;
		public readonly int ItemId;
		public readonly int DisplayPriority;
		public Row(ItemType item_type, int item_id, int display_priority) {
			this.ItemType = item_type;
			ItemId = item_id;
			DisplayPriority = display_priority;
		}
	}
	public static Row Get(ItemType item_type, int item_id) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero)
			return null;
		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		// The two placeholders are bound by position, so index 1 must carry item_type and index 2
		// item_id; swapping them would search with the values reversed. For example,
		// Get((ItemType)2, 10) matches only the row with item_type 2 and item_id 10.
		Sqlite.Prepare(_db, "SELECT " + Columns() + " FROM m_settings_item_list WHERE item_type = ? AND item_id = ?", out _pStmt, out _zTail);
		try {
			Sqlite.BindInt(_pStmt, 1, (int)item_type);
			Sqlite.BindInt(_pStmt, 2, item_id);
			var _step = Sqlite3.sqlite3_step(_pStmt);
			if (_step == Sqlite3.SQLITE_DONE)
				return null;
			if (_step != Sqlite3.SQLITE_ROW)
				throw new Exception("sqlite3_step error : " + _step);
			var _row = Read(_pStmt);
			// A duplicate key pair throws here instead of returning the first row.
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
		Sqlite.Prepare(_db, "SELECT " + Columns() + " FROM m_settings_item_list " + cond, out _pStmt, out _zTail);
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
