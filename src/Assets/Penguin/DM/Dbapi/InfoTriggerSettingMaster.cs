/*
 * Looks up rows of the m_info_trigger_setting table, whose only selected column is info_trigger,
 * through the shared SQLite handle in SelmeVel.Sqlite.DefaultDb. Get returns the one row matching
 * a given value or null, and Select streams every row chosen by a caller-supplied SQL tail. Both
 * prepare a statement, step through the results, require the column to be stored as an integer,
 * and finalize the statement in a finally block.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	
	public static class InfoTriggerSettingMaster
	{
		
		public class Row
		{
			public readonly InfoTrigger InfoTrigger;
			
			public Row(InfoTrigger info_trigger)
			{
				this.InfoTrigger = info_trigger;
			}
		}
		
		/// <summary>
		/// Returns null both when no database is open and when no row matches; a failed step or a
		/// non-integer column throws.
		/// </summary>
		public static Row Get(InfoTrigger info_trigger)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}
			
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare (_db, "SELECT info_trigger FROM m_info_trigger_setting WHERE info_trigger = ?", out _pStmt, out _zTail);
			try
			{
				SelmeVel.Sqlite.BindInt(_pStmt, 1, (int)(info_trigger));
				
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				if (_step != Sqlite3.SQLITE_ROW)
				{
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				}
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = (InfoTrigger)Sqlite3.sqlite3_column_int(_pStmt, 0);
				
				var _result = new Row((InfoTrigger)_v0);
				
				// Stepping once more must report SQLITE_DONE, so the key has to match exactly one
				// row; on a second row the Row already built is discarded and the call throws.
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				
				return _result;
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
		/// <summary>
		/// Lazily yields rows, and yields none when no database is open. cond is appended after the
		/// table name and param is bound to its placeholders, so the default empty cond returns the
		/// whole table.
		/// </summary>
		public static IEnumerable<Row> Select(string cond = "", params object[] param)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				yield break;
			}
			
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare (_db, "SELECT info_trigger FROM m_info_trigger_setting " + cond, out _pStmt, out _zTail);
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
					if (_c0 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					}
					var _v0 = (InfoTrigger)Sqlite3.sqlite3_column_int(_pStmt, 0);
					
					yield return new Row((InfoTrigger)_v0);
				}
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
	}
	
}
