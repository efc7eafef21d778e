/*
 * Reads rows of the m_live_difficulty table from the default SQLite database into immutable Row
 * objects. Get looks up one row by live id and difficulty. It returns null when there is no
 * database handle or no match, and throws when a column has an unexpected storage type or more
 * than one row matches. Select appends a caller-supplied clause to the same column list, binds the
 * given parameters and lazily yields one Row per result row. Both methods read columns 0 to 14 by
 * position, in the order the SELECT lists them, and finalize the prepared statement in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi {
public static class LiveDifficultyMaster {
	/// <summary>
	/// One table row, copied into readonly fields that only the constructor sets. The constructor's
	/// parameter order matches the column order of both queries, so adding or moving a column means
	/// changing the SQL, the reads and this constructor together.
	/// </summary>
	public class Row {
		public readonly int Id;
		public readonly int LiveId;
		/// <summary>
		/// Filled by casting the integer column straight to the enum, so any stored integer becomes
		/// a LiveDifficulty value, including one with no named member.
		/// </summary>
		public readonly LiveDifficulty Difficulty;
		public readonly int DifficultyNum;
		public readonly int LivePoint;
		public readonly string Notes;
		public readonly int InitialHp;
		public readonly int RankSScore;
		public readonly int ClearRewardId;
		/// <summary>
		/// AchievementRewardId is the only nullable field; it is null exactly when column 9 holds
		/// SQL NULL.
		/// </summary>
		public readonly int? AchievementRewardId;
		public readonly int RewardUserExp;
		public readonly int RewardCardExp;
		public readonly int LongNoteHoldParameterUpdateCycle;
		/// <summary>
		/// CanAutoPlay and CanBoost are true for any nonzero integer in their columns, not only for
		/// 1.
		/// </summary>
		public readonly bool CanAutoPlay;
		public readonly bool CanBoost;
		public Row (int id, int live_id, LiveDifficulty difficulty, int difficulty_num, int live_point, string notes, int initial_hp, int rank_s_score, int clear_reward_id, int? achievement_reward_id, int reward_user_exp, int reward_card_exp, int long_note_hold_parameter_update_cycle, bool can_auto_play, bool can_boost)
		{
			Id = id;
			LiveId = live_id;
			Difficulty = difficulty;
			DifficultyNum = difficulty_num;
			LivePoint = live_point;
			Notes = notes;
			InitialHp = initial_hp;
			RankSScore = rank_s_score;
			ClearRewardId = clear_reward_id;
			AchievementRewardId = achievement_reward_id;
			RewardUserExp = reward_user_exp;
			RewardCardExp = reward_card_exp;
			LongNoteHoldParameterUpdateCycle = long_note_hold_parameter_update_cycle;
			CanAutoPlay = can_auto_play;
			CanBoost = can_boost;
		}
	}
	/// <summary>
	/// Returns the single row matching both keys, or null. It throws if a column has the wrong type
	/// or if the keys match two or more rows.
	/// </summary>
	public static Row Get (int live_id, LiveDifficulty difficulty)
	{
		// A zero handle yields null, which callers cannot tell apart from a lookup that found no
		// row.
		IntPtr _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			return null;
		}

		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		// The two placeholders are bound by 1-based position below, live_id first and difficulty
		// second.
		Sqlite.Prepare (_db, "SELECT id, live_id, difficulty, difficulty_num, live_point, notes, initial_hp, rank_s_score, clear_reward_id, achievement_reward_id, reward_user_exp, reward_card_exp, long_note_hold_parameter_update_cycle, can_auto_play, can_boost FROM m_live_difficulty WHERE live_id = ? AND difficulty = ?", out _pStmt, out _zTail);
		try {
			Sqlite.BindInt (_pStmt, 1, live_id);
			// The enum is bound as its underlying integer, so the stored difficulty column must
			// use the same numbering as LiveDifficulty.
			Sqlite.BindInt (_pStmt, 2, (int)difficulty);
			// SQLite returns 101 (SQLITE_DONE) when no row matched and 100 (SQLITE_ROW) when a row
			// is ready; any other code is treated as an error.
			var _step = Forfeit.Sqlite3.sqlite3_step (_pStmt);
			if (_step == 101) { // SQLITE_DONE
				return null;
			} else if (_step != 100) { // SQLITE_ROW
				throw new Exception (string.Format ("sqlite3_step error : {0}", _step));
			}
			// Each column's storage type is checked before it is read. Type code 1 is
			// SQLITE_INTEGER, so a NULL or text value in a required integer column throws instead
			// of silently reading as 0.
			var _c0 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 0);
			if (_c0 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c0));
			}
			var id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 0);
			var _c1 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 1);
			if (_c1 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c1));
			}
			var live_id_value = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 1);
			var _c2 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 2);
			if (_c2 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c2));
			}
			// The value is renamed from live_id so it does not clash with the parameter; it should
			// equal the bound key.
			var difficulty_value = (LiveDifficulty)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 2);
			var _c3 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 3);
			if (_c3 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c3));
			}
			var difficulty_num = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 3);
			var _c4 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 4);
			if (_c4 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c4));
			}
			var live_point = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 4);
			var _c5 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 5);
			// Type code 3 is SQLITE_TEXT; a NULL notes column throws here, so Notes is never built
			// from a NULL column.
			if (_c5 != 3) { // SQLITE_TEXT
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c5));
			}
			var notes = Sqlite.ColumnString (_pStmt, 5);
			var _c6 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 6);
			if (_c6 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c6));
			}
			var initial_hp = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 6);
			var _c7 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 7);
			if (_c7 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c7));
			}
			var rank_s_score = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 7);
			var _c8 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 8);
			if (_c8 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c8));
			}
			var clear_reward_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 8);
			var _c9 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 9);
			// Starts as null and stays null for type 5 (SQLITE_NULL). An integer is read into it,
			// and any other type throws.
			int? achievement_reward_id = null;
			if (_c9 != 5) { // SQLITE_NULL
				if (_c9 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c9));
				}
				achievement_reward_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 9);
			}
			var _c10 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 10);
			if (_c10 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c10));
			}
			var reward_user_exp = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 10);
			var _c11 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 11);
			if (_c11 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c11));
			}
			var reward_card_exp = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 11);
			var _c12 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 12);
			if (_c12 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c12));
			}
			var long_note_hold_parameter_update_cycle = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 12);
			var _c13 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 13);
			if (_c13 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c13));
			}
			// The check above still requires an integer storage type before the value is turned
			// into a bool.
			var can_auto_play = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 13) != 0;
			var _c14 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 14);
			if (_c14 != 1) { // SQLITE_INTEGER
				throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c14));
			}
			var can_boost = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 14) != 0;
			// A second step confirms uniqueness: with two matching rows it returns 100 and the
			// method throws. Any other non-DONE code also throws, with the same message.
			var _step2 = Forfeit.Sqlite3.sqlite3_step (_pStmt);
			if (_step2 != 101) {
				throw new Exception ("multiple rows are selected");
			}
			return new Row (id, live_id_value, difficulty_value, difficulty_num, live_point, notes, initial_hp, rank_s_score, clear_reward_id, achievement_reward_id, reward_user_exp, reward_card_exp, long_note_hold_parameter_update_cycle, can_auto_play, can_boost);
		}
		finally {
			// Runs on every exit path, including the early null return for no match and every
			// thrown exception, so the statement is always released.
			Forfeit.Sqlite3.sqlite3_finalize (_pStmt);
		}
	}
	/// <summary>
	/// An iterator: nothing, including the database check and statement preparation, runs until
	/// enumeration begins. cond is appended as raw SQL after the table name. With the default empty
	/// string, every row is returned in whatever order SQLite produces.
	/// </summary>
	public static IEnumerable<Row> Select (string cond = "", params object[] param)
	{
		IntPtr _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			// A missing handle gives an empty sequence rather than null or an exception.
			yield break;
		}

		IntPtr _pStmt = IntPtr.Zero;
		IntPtr _zTail = IntPtr.Zero;
		// For example, Select("WHERE live_id = ? ORDER BY difficulty", 5) prepares the fixed
		// column list followed by that clause, and binds 5 to the placeholder.
		Sqlite.Prepare (_db, "SELECT id, live_id, difficulty, difficulty_num, live_point, notes, initial_hp, rank_s_score, clear_reward_id, achievement_reward_id, reward_user_exp, reward_card_exp, long_note_hold_parameter_update_cycle, can_auto_play, can_boost FROM m_live_difficulty " + cond, out _pStmt, out _zTail);
		try {
			// param values are bound to the placeholders in cond in order; the count must match
			// the placeholders written into cond.
			Sqlite.Bind (_pStmt, param);
			// Each pass steps once and, if a row is ready, decodes and yields it; the loop ends
			// only through yield break or an exception.
			while (true) {
				var _step = Forfeit.Sqlite3.sqlite3_step (_pStmt);
				if (_step == 101) { // SQLITE_DONE
					// Leaving the iterator here runs the finally block, so the statement is
					// finalized once the last row has been read.
					yield break;
				} else if (_step != 100) { // SQLITE_ROW
					throw new Exception (string.Format ("sqlite3_step error : {0}", _step));
				}
				var _c0 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 0);
				if (_c0 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c0));
				}
				var id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 0);
				var _c1 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 1);
				if (_c1 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c1));
				}
				var live_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 1);
				var _c2 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 2);
				if (_c2 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c2));
				}
				var difficulty = (LiveDifficulty)Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 2);
				var _c3 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 3);
				if (_c3 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c3));
				}
				var difficulty_num = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 3);
				var _c4 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 4);
				if (_c4 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c4));
				}
				var live_point = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 4);
				var _c5 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 5);
				if (_c5 != 3) { // SQLITE_TEXT
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c5));
				}
				var notes = Sqlite.ColumnString (_pStmt, 5);
				var _c6 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 6);
				if (_c6 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c6));
				}
				var initial_hp = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 6);
				var _c7 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 7);
				if (_c7 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c7));
				}
				var rank_s_score = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 7);
				var _c8 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 8);
				if (_c8 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c8));
				}
				var clear_reward_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 8);
				var _c9 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 9);
				int? achievement_reward_id = null;
				// Same nullable handling as in Get: NULL leaves the value null, an integer is
				// read, and any other type throws.
				if (_c9 != 5) { // SQLITE_NULL
					if (_c9 != 1) { // SQLITE_INTEGER
						throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c9));
					}
					achievement_reward_id = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 9);
				}
				var _c10 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 10);
				if (_c10 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c10));
				}
				var reward_user_exp = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 10);
				var _c11 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 11);
				if (_c11 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c11));
				}
				var reward_card_exp = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 11);
				var _c12 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 12);
				if (_c12 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c12));
				}
				var long_note_hold_parameter_update_cycle = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 12);
				var _c13 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 13);
				if (_c13 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c13));
				}
				var can_auto_play = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 13) != 0;
				var _c14 = Forfeit.Sqlite3.sqlite3_column_type (_pStmt, 14);
				if (_c14 != 1) { // SQLITE_INTEGER
					throw new Exception (string.Format ("sqlite3_column_type error: {0}", _c14));
				}
				var can_boost = Forfeit.Sqlite3.sqlite3_column_int (_pStmt, 14) != 0;
				// A fresh Row is built for each result row. A foreach that exits early disposes
				// the enumerator, which also runs the finally block below.
				yield return new Row (id, live_id, difficulty, difficulty_num, live_point, notes, initial_hp, rank_s_score, clear_reward_id, achievement_reward_id, reward_user_exp, reward_card_exp, long_note_hold_parameter_update_cycle, can_auto_play, can_boost);
			}
		}
		finally {
			// Also reached if the enumerator is disposed partway through, or if a type check
			// throws in the middle of enumeration.
			Forfeit.Sqlite3.sqlite3_finalize (_pStmt);
		}
	}
	
}
}
