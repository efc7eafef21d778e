/*
 * Reads m_filter_card rows, each keyed by a FilterSorterScene and CardFilterCond pair, into
 * immutable Row objects. Get fetches the one row for a given pair, while Select appends a clause
 * from the caller and yields the matches lazily. Each read checks that every column is stored as
 * an integer, casts the key columns to their enums and the last column to a flag, and finalizes
 * the statement in a finally block. A missing connection or a missing row gives null from Get and
 * an empty sequence from Select.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi {
	public static class FilterCardMaster
	{
		public static FilterCardMaster.Row Get(FilterSorterScene filter_sorter_scene, CardFilterCond filter_cond)
		{
			IntPtr _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero) {
				return null;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT filter_sorter_scene, filter_cond, display_priority, is_default FROM m_filter_card WHERE filter_sorter_scene = ? AND filter_cond = ?", out _pStmt, out _zTail);
			try {
				// Both enum keys are bound as their int values, to placeholders 1 and 2 in that
				// order.
				Sqlite.BindInt(_pStmt, 1, (int)filter_sorter_scene);
				Sqlite.BindInt(_pStmt, 2, (int)filter_cond);
				int _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == Sqlite3.SQLITE_DONE) {
					// No row for the pair gives null, which is also what a missing connection
					// gives.
					return null;
				}
				if (_step != Sqlite3.SQLITE_ROW) {
					throw new Exception(string.Format("sqlite3_step error : {0}", _step));
				}
				int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
				}
				// The cast does no range check, so a stored integer with no matching enum member
				// is kept as it is.
				FilterSorterScene _v0 = (FilterSorterScene)Sqlite3.sqlite3_column_int(_pStmt, 0);
				int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
				}
				CardFilterCond _v1 = (CardFilterCond)Sqlite3.sqlite3_column_int(_pStmt, 1);
				int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
				}
				int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
				}
				// Any nonzero value counts as true: 1 or 2 give true, and only 0 gives false.
				bool _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3) != 0;
				int _stepCheck = Sqlite3.sqlite3_step(_pStmt);
				// Two rows for the same scene and condition pair throw here instead of returning
				// the first row.
				if (_stepCheck != Sqlite3.SQLITE_DONE) {
					throw new Exception("multiple rows are selected");
				}
				return new FilterCardMaster.Row(_v0, _v1, _v2, _v3);
			} finally {
				// Releases the statement on the null return, on success and on every exception.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// cond follows the table name directly, for example "WHERE filter_sorter_scene = ? ORDER
		/// BY display_priority", and param binds its placeholders. The query runs only once
		/// enumeration begins.
		/// </summary>
		public static IEnumerable<FilterCardMaster.Row> Select(string cond, params object[] param)
		{
			IntPtr _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero) {
				yield break;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT filter_sorter_scene, filter_cond, display_priority, is_default FROM m_filter_card " + cond, out _pStmt, out _zTail);
			try {
				Sqlite.Bind(_pStmt, param);
				while (true) {
					int _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == Sqlite3.SQLITE_DONE) {
						yield break;
					}
					if (_step != Sqlite3.SQLITE_ROW) {
						throw new Exception(string.Format("sqlite3_step error : {0}", _step));
					}
					int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
					}
					FilterSorterScene _v0 = (FilterSorterScene)Sqlite3.sqlite3_column_int(_pStmt, 0);
					int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
					}
					CardFilterCond _v1 = (CardFilterCond)Sqlite3.sqlite3_column_int(_pStmt, 1);
					int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
					}
					int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
					}
					bool _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3) != 0;
					// Rows are yielded one at a time with the statement still open, so stopping
					// early leaves cleanup to disposal of the enumerator.
					yield return new FilterCardMaster.Row(_v0, _v1, _v2, _v3);
				}
			} finally {
				// Runs at SQLITE_DONE, on an exception, or when the enumerator is disposed.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Immutable copy of one m_filter_card row.
		/// </summary>
		public class Row
		{
			public readonly FilterSorterScene FilterSorterScene;
			public readonly CardFilterCond FilterCond;
			public readonly int DisplayPriority;
			public readonly bool IsDefault;

			public Row(FilterSorterScene filter_sorter_scene, CardFilterCond filter_cond, int display_priority, bool is_default)
			{
				FilterSorterScene = filter_sorter_scene;
				FilterCond = filter_cond;
				DisplayPriority = display_priority;
				IsDefault = is_default;
			}
		}
	}
}
