/*
 * Reads the m_anti_addiction table of the SQLite database held in SelmeVel.Sqlite.DefaultDb into
 * immutable Row objects. Get fetches one row by id, while Select appends a caller-supplied SQL
 * tail to the same six-column query and streams the matching rows lazily. Both read columns by
 * position 0 to 5, in the order of Row's constructor. Both check each column's SQLite storage type
 * before reading it and finalize their prepared statement in a finally block. When DefaultDb is
 * IntPtr.Zero, Get returns null and Select yields nothing.
 */
namespace Penguin.DM.Dbapi
{
	public static class AntiAddictionMaster
	{
		public class Row
		{
			public readonly int Id;
			public readonly int Time;
			/// <summary>
			/// Null when hint_frequency is SQL NULL; otherwise it holds the stored integer.
			/// </summary>
			public readonly int? HintFrequency;
			public readonly string HintDescription;
			/// <summary>
			/// True for any nonzero stored integer, e.g. 2 gives true and 0 gives false.
			/// </summary>
			public readonly bool ForceOffline;
			public readonly int HeartBeatTime;
			public Row(int id, int time, int? hint_frequency, string hint_description, bool force_offline, int heart_beat_time)
			{
				Id = id;
				Time = time;
				HintFrequency = hint_frequency;
				HintDescription = hint_description;
				ForceOffline = force_offline;
				HeartBeatTime = heart_beat_time;
			}
		}

		/// <summary>
		/// Returns null when there is no database or no row with this id. Throws on a step error,
		/// on a column of the wrong storage type, or on a second matching row.
		/// </summary>
		public static Row Get(int id)
		{
			var db = global::SelmeVel.Sqlite.DefaultDb;
			if (db == global::System.IntPtr.Zero)
			{
				return null;
			}

			global::System.IntPtr __pStmt = global::System.IntPtr.Zero;
			global::System.IntPtr __zTail = global::System.IntPtr.Zero;
			global::SelmeVel.Sqlite.Prepare(db, "SELECT id, time, hint_frequency, hint_description, force_offline, " +
				"heart_beat_time FROM m_anti_addiction WHERE id = ?", out __pStmt, out __zTail);
			try
			{
				global::SelmeVel.Sqlite.BindInt(__pStmt, 1, id);

				// SQLite step codes: 100 means a row is ready, 101 means the query is done, and
				// any other value is treated as an error.
				int __step = global::Forfeit.Sqlite3.sqlite3_step(__pStmt);
				if (__step == 101)
				{
					return null;
				}
				if (__step != 100)
				{
					throw new global::System.Exception(string.Format("sqlite3_step error : {0}", __step));
				}

				// Type 1 is SQLite INTEGER, so a NULL, REAL or TEXT id throws instead of being
				// coerced by sqlite3_column_int.
				int __c0 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 0);
				if (__c0 != 1)
				{
					throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c0));
				}
				int __v0 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 0);

				int __c1 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 1);
				if (__c1 != 1)
				{
					throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c1));
				}
				int __v1 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 1);

				int __c2 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 2);
				int? __v2 = null;
				// Type 5 is SQLite NULL and leaves the value null; any type other than INTEGER or
				// NULL throws.
				if (__c2 != 5)
				{
					if (__c2 != 1)
					{
						throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c2));
					}
					__v2 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 2);
				}

				int __c3 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 3);
				string __v3 = null;
				if (__c3 != 5)
				{
					// Type 3 is SQLite TEXT.
					if (__c3 != 3)
					{
						throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c3));
					}
					__v3 = global::SelmeVel.Sqlite.ColumnString(__pStmt, 3);
				}

				int __c4 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 4);
				if (__c4 != 1)
				{
					throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c4));
				}
				bool __v4 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 4) != 0;

				int __c5 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 5);
				if (__c5 != 1)
				{
					throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c5));
				}
				int __v5 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 5);

				// The second step must report done, so two rows sharing one id throw instead of
				// returning the first.
				__step = global::Forfeit.Sqlite3.sqlite3_step(__pStmt);
				if (__step != 101)
				{
					throw new global::System.Exception("multiple rows are selected");
				}
				return new Row(__v0, __v1, __v2, __v3, __v4, __v5);
			}
			finally
			{
				// Runs on each exit, including the null return and thrown exceptions, so the
				// statement is released on every path.
				global::Forfeit.Sqlite3.sqlite3_finalize(__pStmt);
			}
		}

		/// <summary>
		/// cond is pasted after the table name, e.g. "WHERE time &gt;= ? ORDER BY id", and param
		/// fills its ? placeholders in order. Because this is an iterator, nothing runs until
		/// enumeration starts. The finally block runs only when enumeration ends or the enumerator
		/// is disposed, so callers should use foreach or dispose the enumerator.
		/// </summary>
		public static global::System.Collections.Generic.IEnumerable<Row> Select(string cond, params object[] param)
		{
			var __db = global::SelmeVel.Sqlite.DefaultDb;
			if (__db == global::System.IntPtr.Zero)
			{
				yield break;
			}

			global::System.IntPtr __pStmt = global::System.IntPtr.Zero;
			global::System.IntPtr __zTail = global::System.IntPtr.Zero;
			global::SelmeVel.Sqlite.Prepare(__db, "SELECT id, time, hint_frequency, hint_description, force_offline, " +
				"heart_beat_time FROM m_anti_addiction " + cond, out __pStmt, out __zTail);
			try
			{
				global::SelmeVel.Sqlite.Bind(__pStmt, param);

				while (true)
				{
					int __step = global::Forfeit.Sqlite3.sqlite3_step(__pStmt);
					// Done ends the sequence normally, so a condition that matches nothing yields
					// an empty sequence.
					if (__step == 101)
					{
						yield break;
					}
					if (__step != 100)
					{
						throw new global::System.Exception(string.Format("sqlite3_step error : {0}", __step));
					}

					int __c0 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 0);
					if (__c0 != 1)
					{
						throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c0));
					}
					int __v0 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 0);

					int __c1 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 1);
					if (__c1 != 1)
					{
						throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c1));
					}
					int __v1 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 1);

					int __c2 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 2);
					int? __v2 = null;
					if (__c2 != 5)
					{
						if (__c2 != 1)
						{
							throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c2));
						}
						__v2 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 2);
					}

					int __c3 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 3);
					string __v3 = null;
					if (__c3 != 5)
					{
						if (__c3 != 3)
						{
							throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c3));
						}
						__v3 = global::SelmeVel.Sqlite.ColumnString(__pStmt, 3);
					}

					int __c4 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 4);
					if (__c4 != 1)
					{
						throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c4));
					}
					bool __v4 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 4) != 0;

					int __c5 = global::Forfeit.Sqlite3.sqlite3_column_type(__pStmt, 5);
					if (__c5 != 1)
					{
						throw new global::System.Exception(string.Format("sqlite3_column_type error: {0}", __c5));
					}
					int __v5 = global::Forfeit.Sqlite3.sqlite3_column_int(__pStmt, 5);

					// Each row is handed out before the next step, so rows are read one at a time
					// as the caller advances.
					yield return new Row(__v0, __v1, __v2, __v3, __v4, __v5);
				}
			}
			finally
			{
				global::Forfeit.Sqlite3.sqlite3_finalize(__pStmt);
			}
		}
	}
}
