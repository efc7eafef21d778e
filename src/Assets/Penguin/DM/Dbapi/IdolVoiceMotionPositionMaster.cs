using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_idol_voice_motion_position: the offset of an idol's Live2D model, in ten-thousandths.</para>
	/// </summary>
	public static class IdolVoiceMotionPositionMaster
	{
		public class Row
		{
			public readonly int IdolId;
			public readonly int OffsetX;
			public readonly int OffsetY;
			public readonly int OffsetScale;
			public readonly int UiOffsetX;
			public readonly int UiOffsetY;
			public readonly int UiOffsetScale;

			public Row(int idol_id, int offset_x, int offset_y, int offset_scale, int ui_offset_x, int ui_offset_y, int ui_offset_scale)
			{
				this.IdolId = idol_id;
				this.OffsetX = offset_x;
				this.OffsetY = offset_y;
				this.OffsetScale = offset_scale;
				this.UiOffsetX = ui_offset_x;
				this.UiOffsetY = ui_offset_y;
				this.UiOffsetScale = ui_offset_scale;
			}
		}

		public static Row Get(int idol_id)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT idol_id, offset_x, offset_y, offset_scale, ui_offset_x, ui_offset_y, ui_offset_scale FROM m_idol_voice_motion_position WHERE idol_id = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindInt(_pStmt, 1, idol_id);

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
				var _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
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
	}
}
