using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_live_tap_se: the sets of tap sound.</para>
	/// </summary>
	public static class LiveTapSeMaster
	{
		public class Row
		{
			public readonly TapSeType TapSeType;
			public readonly string Name;
			public readonly string Detail;
			public readonly string PerfectCue;
			public readonly string GreatCue;
			public readonly string OkCue;
			public readonly string HoldCue;

			public Row(TapSeType tap_se_type, string name, string detail, string perfect_cue, string great_cue, string ok_cue, string hold_cue)
			{
				this.TapSeType = tap_se_type;
				this.Name = name;
				this.Detail = detail;
				this.PerfectCue = perfect_cue;
				this.GreatCue = great_cue;
				this.OkCue = ok_cue;
				this.HoldCue = hold_cue;
			}
		}

		public static Row Get(TapSeType tap_se_type)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT tap_se_type, name, detail, perfect_cue, great_cue, ok_cue, hold_cue FROM m_live_tap_se WHERE tap_se_type = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindInt(_pStmt, 1, (int)tap_se_type);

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
				var _v0 = (TapSeType)Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				}
				var _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = Dic.Get(Sqlite.ColumnString(_pStmt, 2));
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _v3 = Sqlite.ColumnString(_pStmt, 3);
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				}
				var _v4 = Sqlite.ColumnString(_pStmt, 4);
				var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
				}
				var _v5 = Sqlite.ColumnString(_pStmt, 5);
				var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
				if (_c6 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c6));
				}
				var _v6 = Sqlite.ColumnString(_pStmt, 6);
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
			Sqlite.Prepare(_db, "SELECT tap_se_type, name, detail, perfect_cue, great_cue, ok_cue, hold_cue FROM m_live_tap_se " + cond, out _pStmt, out _zTail);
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
					var _v0 = (TapSeType)Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = Dic.Get(Sqlite.ColumnString(_pStmt, 2));
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _v3 = Sqlite.ColumnString(_pStmt, 3);
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					}
					var _v4 = Sqlite.ColumnString(_pStmt, 4);
					var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
					}
					var _v5 = Sqlite.ColumnString(_pStmt, 5);
					var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
					if (_c6 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c6));
					}
					var _v6 = Sqlite.ColumnString(_pStmt, 6);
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
