/*
 * Reads per-level card data from m_card_level, where a card_id and level pair selects a row of exp
 * and three ability values, all stored as integers. Get returns the single row for one pair, or
 * null if the pair is absent, and throws if the pair occurs twice. Select runs a caller-supplied
 * clause and yields rows one by one as they are stepped. Each call prepares its own statement and
 * finalizes it before it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;
namespace Penguin.DM.Dbapi {
public static class CardLevelMaster {
	const int SQLITE_INTEGER = 1;
	const int SQLITE_ROW = 100;
	const int SQLITE_DONE = 101;
	/// <summary>
	/// Both key parts are plain ints with no enum, and they are bound in order: card_id to the
	/// first ? and level to the second.
	/// </summary>
	public static CardLevelMaster.Row Get(int card_id,int level) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			return null;
		}
		var _pStmt = IntPtr.Zero;
		var _zTail = IntPtr.Zero;
		Sqlite.Prepare(
			_db,
			"SELECT card_id, level, exp, ability_1, ability_2, ability_3 FROM m_card_level WHERE card_id = ? AND level = ?",
			out _pStmt,
			out _zTail
		);
		try {
			Sqlite.BindInt(_pStmt, 1, card_id);
			Sqlite.BindInt(_pStmt, 2, level);
			int _step = Sqlite3.sqlite3_step(_pStmt);
			if (_step == SQLITE_DONE) {
				return null;
			}
			// A step result that is neither DONE nor ROW is raised as an exception that carries
			// the code.
			if (_step != SQLITE_ROW) {
				throw new Exception("sqlite3_step error : " + _step);
			}
			// Each of the six columns is checked to be INTEGER before it is read. A single NULL
			// ability value makes the whole lookup throw.
			var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
			if (_c0 != SQLITE_INTEGER) {
				throw new Exception("sqlite3_column_type error: " + _c0);
			}
			var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
			var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
			if (_c1 != SQLITE_INTEGER) {
				throw new Exception("sqlite3_column_type error: " + _c1);
			}
			var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
			var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
			if (_c2 != SQLITE_INTEGER) {
				throw new Exception("sqlite3_column_type error: " + _c2);
			}
			var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
			var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
			if (_c3 != SQLITE_INTEGER) {
				throw new Exception("sqlite3_column_type error: " + _c3);
			}
			var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
			var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
			if (_c4 != SQLITE_INTEGER) {
				throw new Exception("sqlite3_column_type error: " + _c4);
			}
			var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
			var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
			if (_c5 != SQLITE_INTEGER) {
				throw new Exception("sqlite3_column_type error: " + _c5);
			}
			var _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
			// A second row for the same card_id and level makes this step return ROW, which turns
			// into the "multiple rows" exception.
			var _step_2 = Sqlite3.sqlite3_step(_pStmt);
			if (_step_2 != SQLITE_DONE) {
				throw new Exception("multiple rows are selected");
			}
			return new CardLevelMaster.Row(_v0, _v1, _v2, _v3, _v4, _v5);
		} finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	/// <summary>
	/// For example, cond "WHERE card_id = ? ORDER BY level" with param {5} yields card 5's levels
	/// in ascending order. Rows come out in whatever order the clause gives, because the method
	/// adds no ordering of its own.
	/// </summary>
	public static IEnumerable<CardLevelMaster.Row> Select(string cond, params object[] param) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			yield break;
		}
		var _pStmt = IntPtr.Zero;
		var _zTail = IntPtr.Zero;
		Sqlite.Prepare(
			_db,
			"SELECT card_id, level, exp, ability_1, ability_2, ability_3 FROM m_card_level " + cond,
			out _pStmt,
			out _zTail
		);
		try {
			Sqlite.Bind(_pStmt, param);
		// The statement stays open between yields, so a consumer that pauses the enumeration keeps
		// it prepared until it resumes or disposes.
		for (;;) {
			int _step = Sqlite3.sqlite3_step(_pStmt);
			if (_step == SQLITE_DONE) {
				yield break;
			}
			if (_step != SQLITE_ROW) {
				throw new Exception("sqlite3_step error : " + _step);
			}
			var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
			if (_c0 != SQLITE_INTEGER) {
			throw new Exception("sqlite3_column_type error: " + _c0);
			}
			var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
			var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
			if (_c1 != SQLITE_INTEGER) {
			throw new Exception("sqlite3_column_type error: " + _c1);
			}
			var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
			var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
			if (_c2 != SQLITE_INTEGER) {
			throw new Exception("sqlite3_column_type error: " + _c2);
			}
			var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
			var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
			if (_c3 != SQLITE_INTEGER) {
			throw new Exception("sqlite3_column_type error: " + _c3);
			}
			var _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
			var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
			if (_c4 != SQLITE_INTEGER) {
			throw new Exception("sqlite3_column_type error: " + _c4);
			}
			var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
			var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
			if (_c5 != SQLITE_INTEGER) {
			throw new Exception("sqlite3_column_type error: " + _c5);
			}
			var _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
			yield return
				new CardLevelMaster.Row(_v0, _v1, _v2, _v3, _v4, _v5);
		}
		} finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	/// <summary>
	/// Ability1 to Ability3 come from columns ability_1 to ability_3 in that order. The fields are
	/// readonly and assigned once.
	/// </summary>
	public class Row {
		public readonly int CardId;
		public readonly int Level;
		public readonly int Exp;
		public readonly int Ability1;
		public readonly int Ability2;
		public readonly int Ability3;
		public Row(
			int card_id,
			int level,
			int exp,
			int ability_1,
			int ability_2,
			int ability_3)
		{
			CardId = card_id;
			Level = level;
			Exp = exp;
			Ability1 = ability_1;
			Ability2 = ability_2;
			Ability3 = ability_3;
		}
	}
}
}
