/*
 * Reads display settings per reward type from m_live_clear_reward_setting; each row holds a type,
 * a display order and an optional image asset path. Get fetches the row for one type and returns
 * null when there is no database or no match. Select lazily yields the rows selected by a
 * caller-given clause. Both verify column types before reading and finalize the statement in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi {
public static class LiveClearRewardSettingMaster {
	public class Row {
		public readonly LiveClearRewardType Type;
		public readonly int DisplayOrder;
		/// <summary>
		/// Null when the column is NULL; otherwise holds the text read through Sqlite.ColumnString.
		/// </summary>
		public readonly string RewardTypeImageAssetPath;
		public Row (LiveClearRewardType type, int display_order, string reward_type_image_asset_path)
		{
			Type = type;
			DisplayOrder = display_order;
			RewardTypeImageAssetPath = reward_type_image_asset_path;
		}
	}
	/// <summary>
	/// Keyed by type alone. Returns null on a zero database handle or when no row matches. Throws
	/// when more than one row shares the type or when a column has the wrong type.
	/// </summary>
	public static Row Get (LiveClearRewardType type)
	{
		IntPtr _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			return null;
		}

		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		Sqlite.Prepare (_db, "SELECT type, display_order, reward_type_image_asset_path FROM m_live_clear_reward_setting WHERE type = ?", out _pStmt, out _zTail);
		try {
			// The enum is bound as its integer value, the same form in which it is read back in
			// column 0.
			Sqlite.BindInt (_pStmt, 1, (int)type);
			var _step = Forfeit.Sqlite3.sqlite3_step (_pStmt);
			if (_step == 101) { // SQLITE_DONE
				return null;
			} else if (_step != 100) { // SQLITE_ROW
				throw new Exception (string.Format ("sqlite3_step error : {0}", _step));
			}
			var _c0 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 0);
			if (_c0 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c0));
			}
			// Any stored integer is cast as is, whether or not it names a LiveClearRewardType
			// member.
			var type_value = (LiveClearRewardType)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 0);
			var _c1 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 1);
			if (_c1 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c1));
			}
			var display_order = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 1);
			var _c2 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 2);
			string reward_type_image_asset_path = null;
			// Only NULL (5) or TEXT (3) is accepted here. An integer path (1) throws
			// "sqlite3_column_type error: 1" instead of being converted to a string.
			if (_c2 != 5) { // SQLITE_NULL
				if (_c2 != 3) { // SQLITE_TEXT
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c2));
				}
				reward_type_image_asset_path = Sqlite.ColumnString (_pStmt, 2);
			}
			// The second step must report SQLITE_DONE; a second row for the same type makes the
			// lookup throw.
			var _step2 = Forfeit.Sqlite3.sqlite3_step (_pStmt);
			if (_step2 != 101) {
				throw new Exception ("multiple rows are selected");
			}
			return new Row (type_value, display_order, reward_type_image_asset_path);
		}
		finally {
			Forfeit.Sqlite3.sqlite3_finalize (_pStmt);
		}
	}
	/// <summary>
	/// cond is appended right after the table name, and param goes to Sqlite.Bind. Execution waits
	/// until the result is enumerated, and each step yields one Row in the order the query returns
	/// them.
	/// </summary>
	public static IEnumerable<Row> Select (string cond, params object[] param)
	{
		IntPtr _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			yield break;
		}

		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		Sqlite.Prepare (_db, "SELECT type, display_order, reward_type_image_asset_path FROM m_live_clear_reward_setting " + cond, out _pStmt, out _zTail);
		try {
			Sqlite.Bind (_pStmt, param);
			// No uniqueness check is made; every matching row is yielded, and the loop ends only
			// on SQLITE_DONE or a thrown error.
			while (true) {
				var _step = Forfeit.Sqlite3.sqlite3_step (_pStmt);
				if (_step == 101) { // SQLITE_DONE
					yield break;
				} else if (_step != 100) { // SQLITE_ROW
					throw new Exception (string.Format ("sqlite3_step error : {0}", _step));
				}
				var _c0 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 0);
				if (_c0 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c0));
				}
				var type = (LiveClearRewardType)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 0);
				var _c1 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 1);
				if (_c1 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c1));
				}
				var display_order = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 1);
				var _c2 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 2);
				string reward_type_image_asset_path = null;
				if (_c2 != 5) { // SQLITE_NULL
					if (_c2 != 3) { // SQLITE_TEXT
						throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c2));
					}
					reward_type_image_asset_path = Sqlite.ColumnString (_pStmt, 2);
				}
				yield return new Row (type, display_order, reward_type_image_asset_path);
			}
		}
		finally {
			// Releases the statement when enumeration ends, fails, or the enumerator is disposed.
			Forfeit.Sqlite3.sqlite3_finalize (_pStmt);
		}
	}
	
}
}
