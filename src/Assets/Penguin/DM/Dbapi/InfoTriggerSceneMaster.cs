/*
 * Reads rows of the m_info_trigger_scene table from the SQLite database in
 * SelmeVel.Sqlite.DefaultDb and turns each into an immutable Row. Get looks up one row by scene,
 * trigger and display priority. Select appends a caller-supplied clause to the same column list
 * and streams the matching rows. Both bind parameters, step through the results, check each
 * column's storage type before reading it, and finalize the statement in a finally block.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	
	public static class InfoTriggerSceneMaster
	{
		
		/// <summary>
		/// Immutable record of one table row, with fields in the same order as the columns selected
		/// by both queries.
		/// </summary>
		public class Row
		{
			public readonly string Scene;
			public readonly string SubScene;
			public readonly InfoTrigger InfoTrigger;
			public readonly int DisplayPriority;
			public readonly bool IsSinglePush;
			
			public Row(string scene, string sub_scene, InfoTrigger info_trigger, int display_priority, bool is_single_push)
			{
				this.Scene = scene;
				this.SubScene = sub_scene;
				this.InfoTrigger = info_trigger;
				this.DisplayPriority = display_priority;
				this.IsSinglePush = is_single_push;
			}
		}
		
		/// <summary>
		/// Returns null when no database is open or no row matches. Throws if the step fails, a
		/// column has an unexpected type, or the three keys match more than one row.
		/// </summary>
		public static Row Get(string scene, InfoTrigger info_trigger, int display_priority)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}
			
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare (_db, "SELECT scene, sub_scene, info_trigger, display_priority, is_single_push FROM m_info_trigger_scene WHERE scene = ? AND info_trigger = ? AND display_priority = ?", out _pStmt, out _zTail);
			try
			{
				// SQLite parameter indices start at 1 and match the three ? placeholders in order.
				SelmeVel.Sqlite.BindString(_pStmt, 1, scene);
				SelmeVel.Sqlite.BindInt(_pStmt, 2, (int)(info_trigger));
				SelmeVel.Sqlite.BindInt(_pStmt, 3, display_priority);
				
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				// Any step result other than DONE or ROW, such as a busy or error code, ends the
				// lookup with an exception.
				if (_step != Sqlite3.SQLITE_ROW)
				{
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				}
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				// A NULL column also fails this check, because its type is SQLITE_NULL rather than
				// TEXT.
				if (_c0 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				}
				var _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				// The stored integer is cast without a range check, so a value with no named
				// InfoTrigger member still passes through.
				var _v2 = (InfoTrigger)Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				}
				// Any nonzero integer counts as true: for example, 2 yields true and 0 yields
				// false.
				var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4) != 0;
				
				var _result = new Row(_v0, _v1, (InfoTrigger)_v2, _v3, _v4);
				
				// A second step must report DONE; another row means the key matched twice, and the
				// result is rejected.
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				
				return _result;
			}
			finally
			{
				// Runs on every exit path, including the null return and the exceptions, so the
				// statement handle is always released.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
		/// <summary>
		/// As an iterator, nothing runs, not even the database check, until enumeration starts. The
		/// statement stays open until the loop ends or the enumerator is disposed. The cond clause
		/// is appended after the table name (for example "WHERE scene = ?"), and param supplies its
		/// values.
		/// </summary>
		public static IEnumerable<Row> Select(string cond, params object[] param)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				yield break;
			}
			
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare (_db, "SELECT scene, sub_scene, info_trigger, display_priority, is_single_push FROM m_info_trigger_scene " + cond, out _pStmt, out _zTail);
			try
			{
				SelmeVel.Sqlite.Bind(_pStmt, param);
				for (;;)
				{
					var _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == Sqlite3.SQLITE_DONE)
					{
						yield break;
					}
					if (_step != Sqlite3.SQLITE_ROW)
					{
						throw new Exception(String.Format("sqlite3_step error : {0}", _step));
					}
					var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					}
					var _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = (InfoTrigger)Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					}
					var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4) != 0;
					
					// Each row is handed out before the next step, so leaving a foreach early
					// stops stepping and runs the finally block.
					yield return new Row(_v0, _v1, (InfoTrigger)_v2, _v3, _v4);
				}
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
	}
	
}
