/*
 * Reads rows of m_live_achievement_condition from the SQLite database in SelmeVel.Sqlite.DefaultDb
 * into immutable Row objects. Get fetches the single row keyed by difficulty id, achievement type
 * and stage. Select streams the rows matched by a caller-supplied clause. Both require every
 * column to be stored as an integer before reading it, cast type and stage to their enums, and
 * finalize the statement in a finally block.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	
	public static class LiveAchievementConditionMaster
	{
		
		/// <summary>
		/// Field order mirrors the four selected columns, and the constructor only copies its
		/// arguments.
		/// </summary>
		public class Row
		{
			public readonly int LiveDifficultyId;
			public readonly LiveAchievementType Type;
			public readonly LiveAchievementStage Stage;
			public readonly int Condition;
			
			public Row(int live_difficulty_id, LiveAchievementType type, LiveAchievementStage stage, int condition)
			{
				this.LiveDifficultyId = live_difficulty_id;
				this.Type = type;
				this.Stage = stage;
				this.Condition = condition;
			}
		}
		
		/// <summary>
		/// Returns null when the database handle is zero or no row matches the three keys. Throws
		/// on a step error, a non-integer column, or a second matching row.
		/// </summary>
		public static Row Get(int live_difficulty_id, LiveAchievementType type, LiveAchievementStage stage)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}
			
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare (_db, "SELECT live_difficulty_id, type, stage, condition FROM m_live_achievement_condition WHERE live_difficulty_id = ? AND type = ? AND stage = ?", out _pStmt, out _zTail);
			try
			{
				SelmeVel.Sqlite.BindInt(_pStmt, 1, live_difficulty_id);
				// Both enum keys are bound as int values, the same form in which the columns are
				// read back.
				SelmeVel.Sqlite.BindInt(_pStmt, 2, (int)(type));
				SelmeVel.Sqlite.BindInt(_pStmt, 3, (int)(stage));
				
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				if (_step != Sqlite3.SQLITE_ROW)
				{
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				}
				// Each of the four columns must have integer storage; a NULL or text value throws
				// instead of being read as 0.
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				}
				var _v1 = (LiveAchievementType)Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = (LiveAchievementStage)Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
				
				// These casts repeat the ones already applied when _v1 and _v2 were read, so they
				// leave the values unchanged.
				var _result = new Row(_v0, (LiveAchievementType)_v1, (LiveAchievementStage)_v2, _v3);
				
				// Stepping once more checks that the key is unique: a second matching row throws
				// instead of the first row being returned silently.
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				
				return _result;
			}
			finally
			{
				// Releases the statement on every path, including the early null return and each
				// exception above.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
		/// <summary>
		/// The database check and the query run only once enumeration begins, so a missing database
		/// yields an empty sequence rather than null. The statement remains live until iteration
		/// finishes or the enumerator is disposed, which runs the finally block.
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
			SelmeVel.Sqlite.Prepare (_db, "SELECT live_difficulty_id, type, stage, condition FROM m_live_achievement_condition " + cond, out _pStmt, out _zTail);
			try
			{
				// The values in param fill the ? placeholders written in cond, for example "WHERE
				// live_difficulty_id = ?" with one int argument.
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
					var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = (LiveAchievementType)Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = (LiveAchievementStage)Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
					
					yield return new Row(_v0, (LiveAchievementType)_v1, (LiveAchievementStage)_v2, _v3);
				}
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
	}
	
}
