/*
 * Reads rows from four SQLite tables (m_mission, m_motion, m_motion_pattern and
 * m_motion_without_blink) on SelmeVel.Sqlite.DefaultDb and turns them into immutable Row objects.
 * Each static class has a Get that looks up one row by its key columns and a lazy Select that
 * takes an optional SQL suffix with bound parameters. Both read the columns by index in the order
 * of their SELECT list and check each column's storage type before reading it. They throw on a
 * step error or a type mismatch. Get also throws when its key matches more than one row.
 */
#pragma warning disable 219
#pragma warning restore 219

namespace Penguin.DM.Dbapi {
	/// <summary>
	/// Maps m_mission rows to Row objects; Get uses mission and stage together as the lookup key.
	/// </summary>
	public static class MissionMaster {
		/// <summary>
		/// Returns null when no database handle is open or no row matches, a Row when exactly one
		/// row matches, and throws when more match.
		/// </summary>
		public static Row Get(Mission mission, int stage) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			// A missing handle gives null instead of an exception, so callers cannot tell "no
			// database" from "no such mission" by the return value alone.
			if (_db == System.IntPtr.Zero) { return null; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			// The SELECT list fixes the column indexes 0 to 11 read below; adding, removing or
			// reordering a column means changing every index, cast and Row argument after it.
			SelmeVel.Sqlite.Prepare(_db, "SELECT id, mission, stage, mission_type, display_priority, condition, title, detail, reward_item_type, reward_item_id, reward_item_grade, reward_item_amount FROM m_mission WHERE mission = ? AND stage = ?", out _pStmt, out _zTail);
			try {
				// SQLite parameter indexes start at 1 and follow the order of the ? marks, so 1 is
				// mission and 2 is stage; the enum is bound as its underlying int.
				SelmeVel.Sqlite.BindInt(_pStmt, 1, (int)(mission));
				SelmeVel.Sqlite.BindInt(_pStmt, 2, (int)(stage));
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				// SQLITE_DONE on the first step means the query produced no rows, so null is
				// returned and the finally block still finalizes the statement.
				if (_step == Forfeit.Sqlite3.SQLITE_DONE) { return null; }
				if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
				int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
				// Type checks are strict: a REAL or TEXT value stored in an integer column throws
				// here instead of being converted.
				if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
				int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
				int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
				// The cast from int to the enum is unchecked, so a number with no matching Mission
				// member still becomes a Mission value.
				Mission _v1 = (Mission)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1));
				int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
				int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
				int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
				MissionType _v3 = (MissionType)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3));
				int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
				int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
				int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
				// Column 5 may be NULL, which stays null here; any other non-integer type still
				// throws. Columns 9 and 10 follow the same pattern.
				int? _v5 = null;
				if (_c5 != Forfeit.Sqlite3.SQLITE_NULL) {
					if (_c5 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
					_v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);
				}
				int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
				if (_c6 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
				// Title and detail text is passed through SelmeVel.Dic.Get before it is stored,
				// unlike the text columns of the motion tables, which are stored as read.
				string _v6 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 6));
				int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
				if (_c7 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
				string _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
				int _c8 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
				if (_c8 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
				ItemType _v8 = (ItemType)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 8));
				int _c9 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 9);
				int? _v9 = null;
				if (_c9 != Forfeit.Sqlite3.SQLITE_NULL) {
					if (_c9 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9)); }
					_v9 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 9);
				}
				int _c10 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 10);
				int? _v10 = null;
				if (_c10 != Forfeit.Sqlite3.SQLITE_NULL) {
					if (_c10 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c10)); }
					_v10 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 10);
				}
				int _c11 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 11);
				if (_c11 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c11)); }
				int _v11 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 11);
				// A second step checks that the key is unique. Any result other than SQLITE_DONE,
				// including a second matching row, throws instead of silently returning the first
				// row.
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if (_step2 != Forfeit.Sqlite3.SQLITE_DONE) { throw new System.Exception("multiple rows are selected"); }
				// The constructor arguments must stay in the same order as the Row constructor's
				// parameters, since several neighbouring ones share the type int or int?.
				return new Row((int)_v0, (Mission)_v1, (int)_v2, (MissionType)_v3, (int)_v4, (int?)_v5, (string)_v6, (string)_v7, (ItemType)_v8, (int?)_v9, (int?)_v10, (int)_v11);
			} finally {
				// The statement is finalized on every exit path: the null return, each throw and
				// the normal return.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Runs "SELECT ... FROM m_mission " followed by cond, so cond carries its own keywords,
		/// for example "WHERE stage = ? ORDER BY display_priority" with one param. An empty cond
		/// returns every row.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Row> Select(string cond = "", params object[] param) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			// Iterator bodies run only on the first MoveNext, so the handle is read then, not when
			// Select is called; a missing handle gives an empty sequence.
			if (_db == System.IntPtr.Zero) { yield break; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			// cond is appended to the SQL text as given, and its ? marks are filled from param
			// rather than from the string.
			SelmeVel.Sqlite.Prepare(_db, "SELECT id, mission, stage, mission_type, display_priority, condition, title, detail, reward_item_type, reward_item_id, reward_item_grade, reward_item_amount FROM m_mission " + cond, out _pStmt, out _zTail);
			try {
				// The values in param are handed to SelmeVel.Sqlite.Bind in order for the ? marks
				// in cond; with an empty cond, param is expected to be empty as well.
				SelmeVel.Sqlite.Bind(_pStmt, param);
				// Each pass steps once and yields at most one Row, so rows are read from the
				// database only as the caller enumerates.
				while (true) {
					int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
					if (_step == Forfeit.Sqlite3.SQLITE_DONE) { yield break; }
					if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
					int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
					int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
					int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
					Mission _v1 = (Mission)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1));
					int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
					int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
					int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
					MissionType _v3 = (MissionType)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3));
					int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
					int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
					int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
					int? _v5 = null;
					if (_c5 != Forfeit.Sqlite3.SQLITE_NULL) {
						if (_c5 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
						_v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);
					}
					int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
					if (_c6 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
					string _v6 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 6));
					int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
					if (_c7 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
					string _v7 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 7));
					int _c8 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
					if (_c8 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
					ItemType _v8 = (ItemType)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 8));
					int _c9 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 9);
					int? _v9 = null;
					if (_c9 != Forfeit.Sqlite3.SQLITE_NULL) {
						if (_c9 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9)); }
						_v9 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 9);
					}
					int _c10 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 10);
					int? _v10 = null;
					if (_c10 != Forfeit.Sqlite3.SQLITE_NULL) {
						if (_c10 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c10)); }
						_v10 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 10);
					}
					int _c11 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 11);
					if (_c11 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c11)); }
					int _v11 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 11);
					// The statement stays open between yields, so the caller's enumeration keeps
					// it alive until the sequence ends or the enumerator is disposed.
					yield return new Row((int)_v0, (Mission)_v1, (int)_v2, (MissionType)_v3, (int)_v4, (int?)_v5, (string)_v6, (string)_v7, (ItemType)_v8, (int?)_v9, (int?)_v10, (int)_v11);
				}
			} finally {
				// In an iterator this finally runs when enumeration reaches SQLITE_DONE, when a
				// throw occurs, or when the enumerator is disposed. foreach disposes it for you,
				// but a hand-driven enumerator that is dropped early leaves the statement
				// unfinalized.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// An immutable snapshot of one m_mission row: every field is readonly and set once by the
		/// constructor.
		/// </summary>
		public class Row {
			public readonly int Id;
			public readonly Mission Mission;
			public readonly int Stage;
			public readonly MissionType MissionType;
			public readonly int DisplayPriority;
			/// <summary>
			/// Condition, RewardItemId and RewardItemGrade are null exactly when the stored column
			/// is NULL; the other fields always hold a value.
			/// </summary>
			public readonly int? Condition;
			public readonly string Title;
			public readonly string Detail;
			public readonly ItemType RewardItemType;
			public readonly int? RewardItemId;
			public readonly int? RewardItemGrade;
			public readonly int RewardItemAmount;
			public Row(int id, Mission mission, int stage, MissionType mission_type, int display_priority, int? condition, string title, string detail, ItemType reward_item_type, int? reward_item_id, int? reward_item_grade, int reward_item_amount) {
				this.Id = id;
				this.Mission = mission;
				this.Stage = stage;
				this.MissionType = mission_type;
				this.DisplayPriority = display_priority;
				this.Condition = condition;
				this.Title = title;
				this.Detail = detail;
				this.RewardItemType = reward_item_type;
				this.RewardItemId = reward_item_id;
				this.RewardItemGrade = reward_item_grade;
				this.RewardItemAmount = reward_item_amount;
			}
		}
	}
	/// <summary>
	/// Maps m_motion rows to Row objects; Get uses motion_pattern_id and order_no together as the
	/// lookup key.
	/// </summary>
	public static class MotionMaster {
		/// <summary>
		/// Follows the same null, single-row and throw rules as MissionMaster.Get, with a text key
		/// in the first parameter.
		/// </summary>
		public static Row Get(string motion_pattern_id, int order_no) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == System.IntPtr.Zero) { return null; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			// The column indexes 0 to 8 below follow this SELECT list.
			SelmeVel.Sqlite.Prepare(_db, "SELECT id, motion_pattern_id, order_no, time_ms, fade_time_ms, path, is_loop, is_fit_previous, type FROM m_motion WHERE motion_pattern_id = ? AND order_no = ?", out _pStmt, out _zTail);
			try {
				// The pattern id is bound as text in parameter 1 and order_no as an integer in
				// parameter 2.
				SelmeVel.Sqlite.BindString(_pStmt, 1, (string)(motion_pattern_id));
				SelmeVel.Sqlite.BindInt(_pStmt, 2, (int)(order_no));
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if (_step == Forfeit.Sqlite3.SQLITE_DONE) { return null; }
				if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
				int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
				int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
				int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
				// Text columns here are returned directly from ColumnString, with no SelmeVel.Dic
				// lookup.
				string _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
				int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
				int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
				int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
				int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
				int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
				int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
				int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
				string _v5 = SelmeVel.Sqlite.ColumnString(_pStmt, 5);
				int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
				if (_c6 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
				// Flags are stored as integers and any non-zero value reads as true, so 2 or -1
				// give true and only 0 gives false. A NULL flag throws at the type check.
				bool _v6 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6) != 0);
				int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
				if (_c7 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
				bool _v7 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 7) != 0);
				int _c8 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
				if (_c8 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
				// Unchecked cast: an undefined number still becomes a MotionType value.
				MotionType _v8 = (MotionType)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 8));
				// Throws if the pattern id and order number match more than one row.
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if (_step2 != Forfeit.Sqlite3.SQLITE_DONE) { throw new System.Exception("multiple rows are selected"); }
				return new Row((int)_v0, (string)_v1, (int)_v2, (int)_v3, (int)_v4, (string)_v5, (bool)_v6, (bool)_v7, (MotionType)_v8);
			} finally {
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Works like MissionMaster.Select; for example, cond "WHERE motion_pattern_id = ? ORDER BY
		/// order_no" with one id returns that pattern's steps, sorted only because the cond asks
		/// for it.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Row> Select(string cond = "", params object[] param) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == System.IntPtr.Zero) { yield break; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			// The SQL ends with a space, so cond can start with its keyword without adding one.
			SelmeVel.Sqlite.Prepare(_db, "SELECT id, motion_pattern_id, order_no, time_ms, fade_time_ms, path, is_loop, is_fit_previous, type FROM m_motion " + cond, out _pStmt, out _zTail);
			try {
				SelmeVel.Sqlite.Bind(_pStmt, param);
				while (true) {
					int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
					if (_step == Forfeit.Sqlite3.SQLITE_DONE) { yield break; }
					if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
					int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
					int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
					int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
					string _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
					int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
					int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
					int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
					int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
					int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
					int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
					int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
					string _v5 = SelmeVel.Sqlite.ColumnString(_pStmt, 5);
					int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
					if (_c6 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
					bool _v6 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6) != 0);
					int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
					if (_c7 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
					bool _v7 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 7) != 0);
					int _c8 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
					if (_c8 != Forfeit.Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
					MotionType _v8 = (MotionType)(Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 8));
					// Each Row is built from the current step before the next step moves the
					// statement on.
					yield return new Row((int)_v0, (string)_v1, (int)_v2, (int)_v3, (int)_v4, (string)_v5, (bool)_v6, (bool)_v7, (MotionType)_v8);
				}
			} finally {
				// Finalizes on completion, error or disposal, as in the other Select methods.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// An immutable snapshot of one m_motion row; IsLoop and IsFitPrevious have already been
		/// turned from integers into booleans.
		/// </summary>
		public class Row {
			public readonly int Id;
			public readonly string MotionPatternId;
			public readonly int OrderNo;
			public readonly int TimeMs;
			public readonly int FadeTimeMs;
			public readonly string Path;
			public readonly bool IsLoop;
			public readonly bool IsFitPrevious;
			public readonly MotionType Type;
			public Row(int id, string motion_pattern_id, int order_no, int time_ms, int fade_time_ms, string path, bool is_loop, bool is_fit_previous, MotionType type) {
				this.Id = id;
				this.MotionPatternId = motion_pattern_id;
				this.OrderNo = order_no;
				this.TimeMs = time_ms;
				this.FadeTimeMs = fade_time_ms;
				this.Path = path;
				this.IsLoop = is_loop;
				this.IsFitPrevious = is_fit_previous;
				this.Type = type;
			}
		}
	}
	/// <summary>
	/// Maps m_motion_pattern rows, a text id with a text description, to Row objects.
	/// </summary>
	public static class MotionPatternMaster {
		/// <summary>
		/// Returns null when no handle is open or the id is not found, and throws if the id matches
		/// more than one row.
		/// </summary>
		public static Row Get(string id) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == System.IntPtr.Zero) { return null; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db, "SELECT id, description FROM m_motion_pattern WHERE id = ?", out _pStmt, out _zTail);
			try {
				SelmeVel.Sqlite.BindString(_pStmt, 1, (string)(id));
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if (_step == Forfeit.Sqlite3.SQLITE_DONE) { return null; }
				if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
				int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
				// The id is read as text, so a pattern id stored as an INTEGER fails this check
				// and throws.
				if (_c0 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
				string _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
				int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
				string _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				// Uniqueness check for the id: any further step result other than SQLITE_DONE
				// throws.
				if (_step2 != Forfeit.Sqlite3.SQLITE_DONE) { throw new System.Exception("multiple rows are selected"); }
				return new Row((string)_v0, (string)_v1);
			} finally {
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Lazy, cond-driven listing like the other Select methods; an empty cond yields every
		/// pattern.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Row> Select(string cond = "", params object[] param) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == System.IntPtr.Zero) { yield break; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db, "SELECT id, description FROM m_motion_pattern " + cond, out _pStmt, out _zTail);
			try {
				SelmeVel.Sqlite.Bind(_pStmt, param);
				while (true) {
					int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
					if (_step == Forfeit.Sqlite3.SQLITE_DONE) { yield break; }
					if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
					int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
					string _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
					int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
					string _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
					yield return new Row((string)_v0, (string)_v1);
				}
			} finally {
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Immutable pair of id and description; a NULL description never reaches this constructor,
		/// because the type check throws first.
		/// </summary>
		public class Row {
			public readonly string Id;
			public readonly string Description;
			public Row(string id, string description) {
				this.Id = id;
				this.Description = description;
			}
		}
	}
	/// <summary>
	/// Reads m_motion_without_blink, whose only selected column is motion_path, so a lookup tells
	/// whether a path is listed.
	/// </summary>
	public static class MotionWithoutBlinkMaster {
		/// <summary>
		/// The returned Row only repeats the path it was given, so callers can treat a non-null
		/// result as "listed" and null as "not listed or no database".
		/// </summary>
		public static Row Get(string motion_path) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == System.IntPtr.Zero) { return null; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db, "SELECT motion_path FROM m_motion_without_blink WHERE motion_path = ?", out _pStmt, out _zTail);
			try {
				// The path is bound as text; the match is done by SQLite's = on the stored text.
				SelmeVel.Sqlite.BindString(_pStmt, 1, (string)(motion_path));
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if (_step == Forfeit.Sqlite3.SQLITE_DONE) { return null; }
				if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
				int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
				string _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				// A path stored twice makes Get throw instead of returning either copy.
				if (_step2 != Forfeit.Sqlite3.SQLITE_DONE) { throw new System.Exception("multiple rows are selected"); }
				return new Row((string)_v0);
			} finally {
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Lists stored paths lazily; with an empty cond it returns the whole table, one Row per
		/// row, duplicates included.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Row> Select(string cond = "", params object[] param) {
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == System.IntPtr.Zero) { yield break; }
			System.IntPtr _pStmt = System.IntPtr.Zero;
			System.IntPtr _zTail = System.IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db, "SELECT motion_path FROM m_motion_without_blink " + cond, out _pStmt, out _zTail);
			try {
				SelmeVel.Sqlite.Bind(_pStmt, param);
				while (true) {
					int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
					if (_step == Forfeit.Sqlite3.SQLITE_DONE) { yield break; }
					if (_step != Forfeit.Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
					int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != Forfeit.Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
					string _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);
					// Yields one single-field Row per row stepped.
					yield return new Row((string)_v0);
				}
			} finally {
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Holds one stored motion path; it is immutable once constructed.
		/// </summary>
		public class Row {
			public readonly string MotionPath;
			public Row(string motion_path) {
				this.MotionPath = motion_path;
			}
		}
	}
}
