using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_idol_love_level: the love an idol needs for each love level.</para>
	/// </summary>
	public static class IdolLoveLevelMaster
	{
		public class Row
		{
			public readonly int LoveLevel;
			public readonly int Love;

			public Row(int love_level, int love)
			{
				this.LoveLevel = love_level;
				this.Love = love;
			}
		}

		public static Row Get(int love_level)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT love_level, love FROM m_idol_love_level WHERE love_level = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindInt(_pStmt, 1, love_level);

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
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0, _v1);
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
	}
}
