/*
 * Reads the single text column motion_path of m_approach_motion from SelmeVel.Sqlite.DefaultDb
 * into Row objects. Get looks up one path, and Select streams the rows for a caller-supplied SQL
 * tail. Both use the same step, type-check and finalize pattern, and return null or nothing when
 * no database is open.
 */
namespace Penguin.DM.Dbapi
{
	public static class ApproachMotionMaster
	{
		public class Row
		{
			public readonly string MotionPath;
			public Row(string motion_path)
			{
				MotionPath = motion_path;
			}
		}

		/// <summary>
		/// Returns a Row whose path equals the argument, or null when the path is absent or no
		/// database is open, so it works as an existence check.
		/// </summary>
		public static Row Get(string motion_path)
		{
			var db = global::SelmeVel.Sqlite.DefaultDb;
			if (db == global::System.IntPtr.Zero)
			{
				return null;
			}

			global::System.IntPtr __pStmt = global::System.IntPtr.Zero;
			global::System.IntPtr __zTail = global::System.IntPtr.Zero;
			global::SelmeVel.Sqlite.Prepare(db, "SELECT motion_path FROM m_approach_motion WHERE motion_path = ?", out __pStmt, out __zTail);
			try
			{
				global::SelmeVel.Sqlite.BindString(__pStmt, 1, motion_path);

				int __step = global::Forfeit.Sqlite3.sqlite3_step(__pStmt);
				if (__step == 101)
				{
					return null;
				}
				if (__step != 100)
				{
					throw new global::System.Exception(string.Format("sqlite3_step error : {0}", __step));
				}

				int __c0 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 0);
				// Type 3 is SQLite TEXT, so a NULL path throws.
				if (__c0 != 3)
				{
					throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c0));
				}
				string __v0 = global::SelmeVel.Sqlite.ColumnString(__pStmt, 0);

				// Duplicate paths in the table throw here rather than returning the first match.
				__step = global::Forfeit.Sqlite3.sqlite3_step(__pStmt);
				if (__step != 101)
				{
					throw new global::System.Exception("multiple rows are selected");
				}
				return new Row(__v0);
			}
			finally
			{
				global::Forfeit.Sqlite3.sqlite3_finalize(__pStmt);
			}
		}

		public static global::System.Collections.Generic.IEnumerable<Row> Select(string cond, params object[] param)
		{
			var __db = global::SelmeVel.Sqlite.DefaultDb;
			if (__db == global::System.IntPtr.Zero)
			{
				yield break;
			}

			global::System.IntPtr __pStmt = global::System.IntPtr.Zero;
			global::System.IntPtr __zTail = global::System.IntPtr.Zero;
			// cond follows the table name after its trailing space, e.g. "WHERE motion_path LIKE
			// ?" with one matching param.
			global::SelmeVel.Sqlite.Prepare(__db, "SELECT motion_path FROM m_approach_motion " + cond, out __pStmt, out __zTail);
			try
			{
				global::SelmeVel.Sqlite.Bind(__pStmt, param);

				while (true)
				{
					int __step = global::Forfeit.Sqlite3.sqlite3_step(__pStmt);
					if (__step == 101)
					{
						yield break;
					}
					if (__step != 100)
					{
						throw new global::System.Exception(string.Format("sqlite3_step error : {0}", __step));
					}

					int __c0 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 0);
					if (__c0 != 3)
					{
						throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c0));
					}
					string __v0 = global::SelmeVel.Sqlite.ColumnString(__pStmt, 0);

					yield return new Row(__v0);
				}
			}
			finally
			{
				global::Forfeit.Sqlite3.sqlite3_finalize(__pStmt);
			}
		}
	}
}
