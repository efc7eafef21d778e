/*
 * Maps m_card_notice rows, each an integer id and an asset path string, into Row objects. Get
 * fetches one row by id, returning null if it is absent and throwing if it is duplicated. Select
 * streams the rows that match a caller's clause. Unlike the leader-skill master, the text column
 * is stored exactly as Sqlite.ColumnString returns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;
namespace Penguin.DM.Dbapi {
public static class CardNoticeMaster {
	const int SQLITE_INTEGER = 1;
	const int SQLITE_TEXT = 3;
	const int SQLITE_ROW = 100;
	const int SQLITE_DONE = 101;
	/// <summary>
	/// Returns null if there is no open database or no row with this id.
	/// </summary>
	public static CardNoticeMaster.Row Get(int id) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			return null;
		}
		var _pStmt = IntPtr.Zero;
		var _zTail = IntPtr.Zero;
		Sqlite.Prepare(
			_db,
			"SELECT id, center_image_asset_path FROM m_card_notice WHERE id = ?",
			out _pStmt,
			out _zTail
		);
		try {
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
			// The path must be stored as TEXT. A NULL path throws instead of producing a Row with
			// a null string.
			if (_c1 != SQLITE_TEXT) {
				throw new Exception("sqlite3_column_type error: " + _c1);
			}
			// The string is read while the statement is still on this row, before the next step
			// and the finalize.
			var _v1 = Sqlite.ColumnString(_pStmt, 1);
			var _step_2 = Sqlite3.sqlite3_step(_pStmt);
			if (_step_2 != SQLITE_DONE) {
				throw new Exception("multiple rows are selected");
			}
			return new CardNoticeMaster.Row(_v0, _v1);
		} finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	/// <summary>
	/// cond follows the table name directly, so "WHERE id IN (?, ?)" with two values in param
	/// yields up to two notices. An empty cond yields the whole table.
	/// </summary>
	public static IEnumerable<CardNoticeMaster.Row> Select(string cond, params object[] param) {
		var _db = Sqlite.DefaultDb;
		if (_db == IntPtr.Zero) {
			yield break;
		}
		var _pStmt = IntPtr.Zero;
		var _zTail = IntPtr.Zero;
		Sqlite.Prepare(
			_db,
			"SELECT id, center_image_asset_path FROM m_card_notice " + cond,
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
			if (_c1 != SQLITE_TEXT) {
			throw new Exception("sqlite3_column_type error: " + _c1);
			}
			var _v1 = Sqlite.ColumnString(_pStmt, 1);
			yield return
				new CardNoticeMaster.Row(_v0, _v1);
		}
		} finally {
			Sqlite3.sqlite3_finalize(_pStmt);
		}
	}
	/// <summary>
	/// Holds one notice. Both fields are readonly and set only by the constructor.
	/// </summary>
	public class Row {
		public readonly int Id;
		public readonly string CenterImageAssetPath;
		public Row(
			int id,
			string center_image_asset_path)
		{
			Id = id;
			CenterImageAssetPath = center_image_asset_path;
		}
	}
}
}
