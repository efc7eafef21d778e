/*
 * Reads reward rows from the m_live_clear_reward table of the default SQLite database into
 * immutable Row objects. Get looks up one row by three key columns and returns null when there is
 * no database or no match. Select appends a caller-given clause and yields each match lazily. Both
 * check each column's SQLite type before reading it, so a stored value of the wrong type throws
 * instead of being converted. Both finalize the prepared statement in a finally block, and both
 * build rows from the same eight columns in the same order.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi {
public static class LiveClearRewardMaster {
	/// <summary>
	/// Immutable copy of one table row. ItemId and ItemGrade are nullable because their columns may
	/// hold NULL; every other field must come from an INTEGER column.
	/// </summary>
	public class Row {
		public readonly int UniqueId;
		public readonly int ClearRewardId;
		public readonly LiveScoreRank Type;
		public readonly int DisplayPriority;
		public readonly ItemType ItemType;
		public readonly int? ItemId;
		public readonly int? ItemGrade;
		public readonly int ItemAmount;
		public Row (int unique_id, int clear_reward_id, LiveScoreRank type, int display_priority, ItemType item_type, int? item_id, int? item_grade, int item_amount)
		{
			UniqueId = unique_id;
			ClearRewardId = clear_reward_id;
			Type = type;
			DisplayPriority = display_priority;
			ItemType = item_type;
			ItemId = item_id;
			ItemGrade = item_grade;
			ItemAmount = item_amount;
		}
	}
	/// <summary>
	/// Returns the row matching all three keys, or null when the default database handle is zero or
	/// nothing matches. Throws if the keys match more than one row or if any column has an
	/// unexpected type.
	/// </summary>
	public static Row Get (int clear_reward_id, LiveScoreRank type, int display_priority)
	{
		IntPtr _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			return null;
		}

		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		Sqlite.Prepare (_db, "SELECT unique_id, clear_reward_id, type, display_priority, item_type, item_id, item_grade, item_amount FROM m_live_clear_reward WHERE clear_reward_id = ? AND type = ? AND display_priority = ?", out _pStmt, out _zTail);
		try {
			// Parameters are bound by 1-based position, following the order of the placeholders:
			// clear_reward_id, then type, then display_priority.
			Sqlite.BindInt (_pStmt, 1, clear_reward_id);
			// The enum is compared against its stored integer value, so it is bound through a
			// cast.
			Sqlite.BindInt (_pStmt, 2, (int)type);
			Sqlite.BindInt (_pStmt, 3, display_priority);
			// One step either lands on the first match (100), reports no match (101), or fails.
			// Any other code throws, with the raw code in the message.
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
			var unique_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 0);
			var _c1 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 1);
			if (_c1 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c1));
			}
			var clear_reward_id_value = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 1);
			var _c2 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 2);
			if (_c2 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c2));
			}
			// The cast accepts any stored integer, including values that are not named members of
			// LiveScoreRank.
			var type_value = (LiveScoreRank)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 2);
			var _c3 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 3);
			if (_c3 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c3));
			}
			var display_priority_value = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 3);
			var _c4 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 4);
			if (_c4 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c4));
			}
			var item_type = (ItemType)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 4);
			var _c5 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 5);
			// item_id may be NULL, and then it stays null. It is read only when the column is an
			// INTEGER. Any other type throws; a float column (2), for example, gives
			// "sqlite3_column_type error: 2".
			int? item_id = null;
			if (_c5 != 5) { // SQLITE_NULL
				if (_c5 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c5));
				}
				item_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 5);
			}
			var _c6 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 6);
			int? item_grade = null;
			if (_c6 != 5) { // SQLITE_NULL
				if (_c6 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c6));
				}
				item_grade = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 6);
			}
			var _c7 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 7);
			if (_c7 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c7));
			}
			var item_amount = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 7);
			// A second step confirms uniqueness. 101 means the keys matched exactly one row. 100
			// means a second row exists, and the lookup throws instead of picking one.
			var _step2 = Forfeit.Sqlite3.sqlite3_step (_pStmt);
			if (_step2 != 101) {
				throw new Exception ("multiple rows are selected");
			}
			return new Row (unique_id, clear_reward_id_value, type_value, display_priority_value, item_type, item_id, item_grade, item_amount);
		}
		finally {
			// Runs on every exit from the try block, including the early null return and thrown
			// exceptions, so the statement is released in each of those cases.
			Forfeit.Sqlite3.sqlite3_finalize (_pStmt);
		}
	}
	/// <summary>
	/// Appends cond verbatim after the table name, so cond must carry its own WHERE or ORDER BY
	/// keyword; param is handed to Sqlite.Bind for cond's placeholders. As an iterator, nothing
	/// runs until enumeration starts, not even the database check. A zero database handle or an
	/// empty result yields no rows.
	/// </summary>
	public static IEnumerable<Row> Select (string cond, params object[] param)
	{
		IntPtr _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			yield break;
		}

		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		Sqlite.Prepare (_db, "SELECT unique_id, clear_reward_id, type, display_priority, item_type, item_id, item_grade, item_amount FROM m_live_clear_reward " + cond, out _pStmt, out _zTail);
		try {
			Sqlite.Bind (_pStmt, param);
			// Each pass steps once and yields one Row, so rows are read only as the caller
			// advances. Unlike Get, several rows are expected here and no uniqueness check is
			// made.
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
				var unique_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 0);
				var _c1 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 1);
				if (_c1 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c1));
				}
				var clear_reward_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 1);
				var _c2 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 2);
				if (_c2 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c2));
				}
				var type = (LiveScoreRank)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 2);
				var _c3 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 3);
				if (_c3 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c3));
				}
				var display_priority = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 3);
				var _c4 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 4);
				if (_c4 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c4));
				}
				var item_type = (ItemType)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 4);
				var _c5 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 5);
				int? item_id = null;
				if (_c5 != 5) { // SQLITE_NULL
					if (_c5 != 1) { // SQLITE_INTEGER
						throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c5));
					}
					item_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 5);
				}
				var _c6 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 6);
				int? item_grade = null;
				if (_c6 != 5) { // SQLITE_NULL
					if (_c6 != 1) { // SQLITE_INTEGER
						throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c6));
					}
					item_grade = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 6);
				}
				var _c7 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 7);
				if (_c7 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c7));
				}
				var item_amount = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 7);
				yield return new Row (unique_id, clear_reward_id, type, display_priority, item_type, item_id, item_grade, item_amount);
			}
		}
		finally {
			// Runs when enumeration finishes, throws, or the enumerator is disposed early, as
			// foreach does on break. Until then, a partly consumed enumerator keeps the statement
			// open.
			Forfeit.Sqlite3.sqlite3_finalize (_pStmt);
		}
	}
	
}
}
