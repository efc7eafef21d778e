/*
 * Reads m_filter rows, each keyed by a FilterSorterScene and FilterCondType pair with a display
 * priority, into immutable Row objects. Get returns the single row for a pair, or null when there
 * is none or no database is open, and it throws if the pair matches more than one row. Select adds
 * a clause from the caller and yields rows lazily from one open statement. Every column must be
 * stored as an integer or the read throws, and each statement is finalized in a finally block.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi {
	public static class FilterMaster
	{
		public static FilterMaster.Row Get(FilterSorterScene filter_sorter_scene, FilterCondType filter_cond_type)
		{
			IntPtr _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero) {
				return null;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT filter_sorter_scene, filter_cond_type, display_priority FROM m_filter WHERE filter_sorter_scene = ? AND filter_cond_type = ?", out _pStmt, out _zTail);
			try {
				Sqlite.BindInt(_pStmt, 1, (int)filter_sorter_scene);
				// The enum keys go to the two placeholders as plain ints, scene first.
				Sqlite.BindInt(_pStmt, 2, (int)filter_cond_type);
				int _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == Sqlite3.SQLITE_DONE) {
					// A missing pair returns null rather than throwing.
					return null;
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
				// Enum casts accept any stored integer, including values with no named member.
				FilterCondType _v1 = (FilterCondType)Sqlite3.sqlite3_column_int(_pStmt, 1);
				int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
				}
				int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				// The extra step checks that the key pair is unique and throws if a second row
				// exists.
				int _stepCheck = Sqlite3.sqlite3_step(_pStmt);
				if (_stepCheck != Sqlite3.SQLITE_DONE) {
					throw new Exception("multiple rows are selected");
				}
				return new FilterMaster.Row(_v0, _v1, _v2);
			} finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// cond is raw SQL appended after the table name and must supply any WHERE or ORDER BY
		/// keywords itself; param values fill its placeholders. Because this is an iterator, the
		/// database is first touched on the first MoveNext.
		/// </summary>
		public static IEnumerable<FilterMaster.Row> Select(string cond, params object[] param)
		{
			IntPtr _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero) {
				yield break;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT filter_sorter_scene, filter_cond_type, display_priority FROM m_filter " + cond, out _pStmt, out _zTail);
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
					FilterCondType _v1 = (FilterCondType)Sqlite3.sqlite3_column_int(_pStmt, 1);
					int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
					}
					int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					// The statement stays open between yields until the loop ends or the
					// enumerator is disposed.
					yield return new FilterMaster.Row(_v0, _v1, _v2);
				}
			} finally {
				// Finalization runs on completion, on an exception, or on disposal of the
				// enumerator.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Immutable copy of one m_filter row, with fields in the SELECT column order.
		/// </summary>
		public class Row
		{
			public readonly FilterSorterScene FilterSorterScene;
			public readonly FilterCondType FilterCondType;
			public readonly int DisplayPriority;

			public Row(FilterSorterScene filter_sorter_scene, FilterCondType filter_cond_type, int display_priority)
			{
				FilterSorterScene = filter_sorter_scene;
				FilterCondType = filter_cond_type;
				DisplayPriority = display_priority;
			}
		}
	}
}
