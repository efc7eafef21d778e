using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_idol_lip_sync: the lip-sync settings of an idol, in ten-thousandths.</para>
	/// </summary>
	public static class IdolLipSyncMaster
	{
		public class Row
		{
			public readonly int IdolId;
			public readonly int AmplitudeScale;
			public readonly int SlienceThreshold;
			public readonly int SamplingThreshold;
			public readonly int FullOpenAmplitudeLine;
			public readonly int LipFullOpenBaseSize;
			public readonly int LipHalfOpenBaseSize;

			public Row(int idol_id, int amplitude_scale, int slience_threshold, int sampling_threshold, int full_open_amplitude_line, int lip_full_open_base_size, int lip_half_open_base_size)
			{
				this.IdolId = idol_id;
				this.AmplitudeScale = amplitude_scale;
				this.SlienceThreshold = slience_threshold;
				this.SamplingThreshold = sampling_threshold;
				this.FullOpenAmplitudeLine = full_open_amplitude_line;
				this.LipFullOpenBaseSize = lip_full_open_base_size;
				this.LipHalfOpenBaseSize = lip_half_open_base_size;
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
			Sqlite.Prepare(_db, "SELECT idol_id, amplitude_scale, slience_threshold, sampling_threshold, full_open_amplitude_line, lip_full_open_base_size, lip_half_open_base_size FROM m_idol_lip_sync WHERE idol_id = ?", out _pStmt, out _zTail);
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
