using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_idol_lip_sync_param_override: the lip-sync settings that override an idol's for one voice, in ten-thousandths.</para>
	/// </summary>
	public static class IdolLipSyncParamOverrideMaster
	{
		public class Row
		{
			public readonly string Path;
			public readonly int SlienceThreshold;
			public readonly int SamplingThreshold;
			public readonly int FullOpenAmplitudeLine;

			public Row(string path, int slience_threshold, int sampling_threshold, int full_open_amplitude_line)
			{
				this.Path = path;
				this.SlienceThreshold = slience_threshold;
				this.SamplingThreshold = sampling_threshold;
				this.FullOpenAmplitudeLine = full_open_amplitude_line;
			}
		}

		public static Row Get(string path)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT path, slience_threshold, sampling_threshold, full_open_amplitude_line FROM m_idol_lip_sync_param_override WHERE path = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindString(_pStmt, 1, path);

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
				if (_c0 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = Sqlite.ColumnString(_pStmt, 0);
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
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0, _v1, _v2, _v3);
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
	}
}
