using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_live_tap_accuracy_map: the timing window, damage and score rate of each tap judgement per difficulty.</para>
	/// </summary>
	public static class LiveTapAccuracyMapMaster
	{
		public class Row
		{
			public readonly LiveDifficulty LiveDifficulty;
			public readonly LiveTapAccuracy Accuracy;
			public readonly int LagThreshold;
			public readonly int Damage;
			public readonly int DamageSlide;
			public readonly bool KeepCombo;
			public readonly int Rate;

			public Row(LiveDifficulty live_difficulty, LiveTapAccuracy accuracy, int lag_threshold, int damage, int damage_slide, bool keep_combo, int rate)
			{
				this.LiveDifficulty = live_difficulty;
				this.Accuracy = accuracy;
				this.LagThreshold = lag_threshold;
				this.Damage = damage;
				this.DamageSlide = damage_slide;
				this.KeepCombo = keep_combo;
				this.Rate = rate;
			}
		}

		public static Row Get(LiveDifficulty live_difficulty, LiveTapAccuracy accuracy)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT live_difficulty, accuracy, lag_threshold, damage, damage_slide, keep_combo, rate FROM m_live_tap_accuracy_map WHERE live_difficulty = ? AND accuracy = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindInt(_pStmt, 1, (int)live_difficulty);
				Sqlite.BindInt(_pStmt, 2, (int)accuracy);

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
				var _v0 = (LiveDifficulty)Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				}
				var _v1 = (LiveTapAccuracy)Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				}
				var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
				var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
				}
				var _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5) != 0;
				var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
				if (_c6 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c6));
				}
				var _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6);
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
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
			Sqlite.Prepare(_db, "SELECT live_difficulty, accuracy, lag_threshold, damage, damage_slide, keep_combo, rate FROM m_live_tap_accuracy_map " + cond, out _pStmt, out _zTail);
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
					var _v0 = (LiveDifficulty)Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = (LiveTapAccuracy)Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					}
					var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
					var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
					}
					var _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5) != 0;
					var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
					if (_c6 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c6));
					}
					var _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6);
					yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6);
				}
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
	}
}
