/*
 * Reads rows of the m_custom_tag table from the default SQLite connection and turns each one into
 * an immutable Row. Get looks up a single row by id, while Select runs the same column list with a
 * clause supplied by the caller and yields the matching rows lazily. Both methods prepare a
 * statement, bind parameters, step it, check each column's storage type before reading it, and
 * finalize the statement in a finally block. When no database is open, Get returns null and Select
 * yields nothing; an unexpected step result or column type throws an Exception.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi {
	public static class CustomTagMaster
	{
		public static CustomTagMaster.Row Get(int id)
		{
			IntPtr _db = Sqlite.DefaultDb;
			// A missing connection also gives null, just like an id with no row, so callers cannot
			// tell the two cases apart.
			if (_db == IntPtr.Zero) {
				return null;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT id, tag_name, start_tag, close_tag, empty_element_tag_text FROM m_custom_tag WHERE id = ?", out _pStmt, out _zTail);
			try {
				Sqlite.BindInt(_pStmt, 1, id);
				int _step = Sqlite3.sqlite3_step(_pStmt);
				// SQLITE_DONE on the first step means no row matched the id.
				if (_step == Sqlite3.SQLITE_DONE) {
					return null;
				}
				if (_step != Sqlite3.SQLITE_ROW) {
					throw new Exception(string.Format("sqlite3_step error : {0}", _step));
				}
				int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				// Each type check runs before its read, so a NULL column reports SQLITE_NULL and
				// throws instead of giving 0 or null.
				if (_c0 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
				}
				int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
				int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
				}
				string _v1 = Sqlite.ColumnString(_pStmt, 1);
				int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
				}
				string _v2 = Sqlite.ColumnString(_pStmt, 2);
				int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
				}
				string _v3 = Sqlite.ColumnString(_pStmt, 3);
				int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
				}
				// Only this column is passed through Dic.Get before it is stored; the other text
				// columns are kept exactly as read.
				string _v4 = Dic.Get(Sqlite.ColumnString(_pStmt, 4));
				// A second step must report SQLITE_DONE, so an id that matches two rows throws
				// instead of returning the first one.
				int _stepCheck = Sqlite3.sqlite3_step(_pStmt);
				if (_stepCheck != Sqlite3.SQLITE_DONE) {
					throw new Exception("multiple rows are selected");
				}
				return new CustomTagMaster.Row(_v0, _v1, _v2, _v3, _v4);
			} finally {
				// Runs on every exit path, including the null return and thrown exceptions, so the
				// statement is always released.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// cond is appended after the table name, so it must be a valid SQL tail such as "WHERE
		/// tag_name = ?", and param fills its placeholders in order. As an iterator, nothing runs
		/// until enumeration starts, and the DefaultDb check happens only then.
		/// </summary>
		public static IEnumerable<CustomTagMaster.Row> Select(string cond, params object[] param)
		{
			IntPtr _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero) {
				yield break;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT id, tag_name, start_tag, close_tag, empty_element_tag_text FROM m_custom_tag " + cond, out _pStmt, out _zTail);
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
					int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
					int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
					}
					string _v1 = Sqlite.ColumnString(_pStmt, 1);
					int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
					}
					string _v2 = Sqlite.ColumnString(_pStmt, 2);
					int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
					}
					string _v3 = Sqlite.ColumnString(_pStmt, 3);
					int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
					}
					string _v4 = Dic.Get(Sqlite.ColumnString(_pStmt, 4));
					// The row is handed out while the statement stays open, and the next MoveNext
					// resumes stepping from here.
					yield return new CustomTagMaster.Row(_v0, _v1, _v2, _v3, _v4);
				}
			} finally {
				// In an iterator this runs when the loop reaches SQLITE_DONE, when an exception
				// escapes, or when the enumerator is disposed, for example on a break out of
				// foreach.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Immutable copy of one m_custom_tag row, with fields in the SELECT column order.
		/// </summary>
		public class Row
		{
			public readonly int Id;
			public readonly string TagName;
			public readonly string StartTag;
			public readonly string CloseTag;
			public readonly string EmptyElementTagText;

			public Row(int id, string tag_name, string start_tag, string close_tag, string empty_element_tag_text)
			{
				Id = id;
				TagName = tag_name;
				StartTag = start_tag;
				CloseTag = close_tag;
				EmptyElementTagText = empty_element_tag_text;
			}
		}
	}
}
