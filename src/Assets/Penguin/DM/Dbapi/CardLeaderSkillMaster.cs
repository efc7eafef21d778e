/*
 * Reads skill definitions from m_card_leader_skill, each made of an integer id, an effect type, an
 * effect value and a text description. Get looks up one row by id and requires it to be unique;
 * Select runs a caller's clause and lazily yields every matching row. The description is read as a
 * string and passed through SelmeVel.Dic.Get before it is stored in the Row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;
namespace Penguin.DM.Dbapi {
public static class CardLeaderSkillMaster {
	const int SQLITE_INTEGER = 1;
	/// <summary>
	/// This is SQLite's type code for TEXT, needed here because the description column is checked
	/// against it.
	/// </summary>
	const int SQLITE_TEXT = 3;
	const int SQLITE_ROW = 100;
	const int SQLITE_DONE = 101;
	public static CardLeaderSkillMaster.Row Get(int id) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			return null;
		}
		var _pStmt = IntPtr.Zero;
		var _zTail = IntPtr.Zero;
		Sqlite.Prepare(
			_db,
			"SELECT id, effect_type, effect_value, description FROM m_card_leader_skill WHERE id = ?",
			out _pStmt,
			out _zTail
		);
		try {
			// The single placeholder in the WHERE clause takes the id.
			Sqlite.BindInt(_pStmt, 1, id);
			int _step = Sqlite3.sqlite3_step(_pStmt);
			if (_step == SQLITE_DONE) {
				return null;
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
			// The stored integer becomes a SkillEffectType with no range check, so a value that is
			// not defined in the enum still produces a Row.
			var _v1 = (SkillEffectType)Sqlite3.sqlite3_column_int(_pStmt, 1);
			var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
			if (_c2 != SQLITE_INTEGER) {
				throw new Exception("sqlite3_column_type error: " + _c2);
			}
			var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
			var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
			// The description must be stored as TEXT. A NULL description throws here instead of
			// producing a null string.
			if (_c3 != SQLITE_TEXT) {
				throw new Exception("sqlite3_column_type error: " + _c3);
			}
			// The Row stores what Dic.Get returns, not the raw column text.
			var _v3 = SelmeVel.Dic.Get(Sqlite.ColumnString(_pStmt, 3));
			var _step_2 = Sqlite3.sqlite3_step(_pStmt);
			if (_step_2 != SQLITE_DONE) {
				throw new Exception("multiple rows are selected");
			}
			return new CardLeaderSkillMaster.Row(_v0, _v1, _v2, _v3);
		} finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	/// <summary>
	/// For example, cond "WHERE effect_type = ?" with one value in param yields every skill of that
	/// type. Leaving the loop early still finalizes the statement through the enumerator's
	/// disposal.
	/// </summary>
	public static IEnumerable<CardLeaderSkillMaster.Row> Select(string cond, params object[] param) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			yield break;
		}
		var _pStmt = IntPtr.Zero;
		var _zTail = IntPtr.Zero;
		Sqlite.Prepare(
			_db,
			"SELECT id, effect_type, effect_value, description FROM m_card_leader_skill " + cond,
			out _pStmt,
			out _zTail
		);
		try {
			Sqlite.Bind(_pStmt, param);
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
			var _v1 = (SkillEffectType)Sqlite3.sqlite3_column_int(_pStmt, 1);
			var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
			if (_c2 != SQLITE_INTEGER) {
			throw new Exception("sqlite3_column_type error: " + _c2);
			}
			var _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
			var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
			if (_c3 != SQLITE_TEXT) {
			throw new Exception("sqlite3_column_type error: " + _c3);
			}
			var _v3 = SelmeVel.Dic.Get(Sqlite.ColumnString(_pStmt, 3));
			yield return
				new CardLeaderSkillMaster.Row(_v0, _v1, _v2, _v3);
		}
		} finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	/// <summary>
	/// Description holds the value returned by Dic.Get, and none of the fields change after
	/// construction.
	/// </summary>
	public class Row {
		public readonly int Id;
		public readonly SkillEffectType EffectType;
		public readonly int EffectValue;
		public readonly string Description;
		public Row(
			int id,
			SkillEffectType effect_type,
			int effect_value,
			string description)
		{
			Id = id;
			EffectType = effect_type;
			EffectValue = effect_value;
			Description = description;
		}
	}
}
}
