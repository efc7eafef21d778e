using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_live_score_condition: the score each rank of a live difficulty needs.</para>
	/// </summary>
	public static class LiveScoreConditionMaster
	{
		public class Row
		{
			public readonly int LiveDifficultyId;
			public readonly LiveScoreRank ScoreRank;
			public readonly int Condition;

			public Row(int live_difficulty_id, LiveScoreRank score_rank, int condition)
			{
				this.LiveDifficultyId = live_difficulty_id;
				this.ScoreRank = score_rank;
				this.Condition = condition;
			}
		}

		public static Row Get(int live_difficulty_id, LiveScoreRank score_rank)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT live_difficulty_id, score_rank, condition FROM m_live_score_condition WHERE live_difficulty_id = ? AND score_rank = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindInt(_pStmt, 1, live_difficulty_id);
				Sqlite.BindInt(_pStmt, 2, (int)score_rank);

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
				if (_c0 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				}
				var _v1 = (LiveScoreRank)Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0, _v1, _v2);
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		public static IEnumerable<Row> Select(string cond, params object[] param)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				yield break;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT live_difficulty_id, score_rank, condition FROM m_live_score_condition " + cond, out _pStmt, out _zTail);
			try
			{
				Sqlite.Bind(_pStmt, param);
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
					if (_c0 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					}
					var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = (LiveScoreRank)Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					yield return new Row(_v0, _v1, _v2);
				}
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
	}
}
