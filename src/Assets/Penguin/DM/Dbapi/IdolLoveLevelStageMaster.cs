using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_idol_love_level_stage: the stages of love level, from the love level where each begins.</para>
	/// </summary>
	public static class IdolLoveLevelStageMaster
	{
		public class Row
		{
			public readonly int LoveLevelStage;
			public readonly int LoveLevel;
			public readonly int PackageStage;
			public readonly string Hint;
			public readonly bool IsAppearance;

			public Row(int love_level_stage, int love_level, int package_stage, string hint, bool is_appearance)
			{
				this.LoveLevelStage = love_level_stage;
				this.LoveLevel = love_level;
				this.PackageStage = package_stage;
				this.Hint = hint;
				this.IsAppearance = is_appearance;
			}
		}

		public static Row Get(int love_level_stage)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT love_level_stage, love_level, package_stage, hint, is_appearance FROM m_idol_love_level_stage WHERE love_level_stage = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindInt(_pStmt, 1, love_level_stage);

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
				var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				string _v3 = null;
				if (_c3 == Sqlite3.SQLITE_TEXT)
				{
					_v3 = Dic.Get(Sqlite.ColumnString(_pStmt, 3));
				}
				else if (_c3 != Sqlite3.SQLITE_NULL)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				}
				var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4) != 0;
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0, _v1, _v2, _v3, _v4);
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
			Sqlite.Prepare(_db, "SELECT love_level_stage, love_level, package_stage, hint, is_appearance FROM m_idol_love_level_stage " + cond, out _pStmt, out _zTail);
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
					var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					string _v3 = null;
					if (_c3 == Sqlite3.SQLITE_TEXT)
					{
						_v3 = Dic.Get(Sqlite.ColumnString(_pStmt, 3));
					}
					else if (_c3 != Sqlite3.SQLITE_NULL)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					}
					var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4) != 0;
					yield return new Row(_v0, _v1, _v2, _v3, _v4);
				}
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
	}
}
