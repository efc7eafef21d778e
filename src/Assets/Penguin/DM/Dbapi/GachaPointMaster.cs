/*
 * Reads rows of the m_gacha_point table from the default SQLite database into immutable Row
 * objects. Get looks up one row by id and returns null when there is no database handle or no
 * match; it throws when the id matches more than one row. Select lazily yields every row matched
 * by a clause the caller supplies. Both check each column's storage type before reading it and
 * throw on a mismatch, and only deactivated_at may be NULL. Name, description and inline_image_tag
 * pass through Dic.Get, while thumbnail_asset_path is used as read.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi {
	public static class GachaPointMaster
	{
		public static GachaPointMaster.Row Get(int id)
		{
			IntPtr _db = Sqlite.DefaultDb;
			// A missing database handle returns null, the same result as an id with no row, so
			// callers cannot tell the two cases apart.
			if (_db == IntPtr.Zero) {
				return null;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT id, name, item_rarity, description, thumbnail_asset_path, inline_image_tag, deactivated_at, is_billing FROM m_gacha_point WHERE id = ?", out _pStmt, out _zTail);
			try {
				// SQLite parameter indexes start at 1, so this fills the single ? in the WHERE
				// clause.
				Sqlite.BindInt(_pStmt, 1, id);
				int _step = Sqlite3.sqlite3_step(_pStmt);
				// SQLITE_DONE on the first step means the statement produced no row at all.
				if (_step == Sqlite3.SQLITE_DONE) {
					return null;
				}
				if (_step != Sqlite3.SQLITE_ROW) {
					throw new Exception(string.Format("sqlite3_step error : {0}", _step));
				}
				int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
				}
				int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
				int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
				}
				string _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
				int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
				}
				// The cast does not validate the value, so an integer with no matching ItemRarity
				// member is kept as that raw number.
				ItemRarity _v2 = (ItemRarity)Sqlite3.sqlite3_column_int(_pStmt, 2);
				int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
				}
				string _v3 = Dic.Get(Sqlite.ColumnString(_pStmt, 3));
				int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
				}
				string _v4 = Sqlite.ColumnString(_pStmt, 4);
				int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != Sqlite3.SQLITE_TEXT) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
				}
				string _v5 = Dic.Get(Sqlite.ColumnString(_pStmt, 5));
				int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
				// The value stays null when the column is NULL; any other type besides INTEGER
				// throws.
				long? _v6 = null;
				if (_c6 != Sqlite3.SQLITE_NULL) {
					if (_c6 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
					}
					_v6 = Sqlite3.sqlite3_column_int64(_pStmt, 6);
				}
				int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
				if (_c7 != Sqlite3.SQLITE_INTEGER) {
					throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
				}
				// Any nonzero integer reads as true; for example 2 gives true and 0 gives false.
				bool _v7 = Sqlite3.sqlite3_column_int(_pStmt, 7) != 0;
				// A second step must report DONE; another ROW means the id was not unique, and the
				// method throws instead of picking one row.
				int _stepCheck = Sqlite3.sqlite3_step(_pStmt);
				if (_stepCheck != Sqlite3.SQLITE_DONE) {
					throw new Exception("multiple rows are selected");
				}
				return new GachaPointMaster.Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
			} finally {
				// Finalizing in finally releases the statement on every path: the null return, a
				// thrown type error, and a normal return.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// As an iterator, this method prepares nothing until enumeration begins. Its finally block
		/// runs when the loop ends or when the enumerator is disposed, for example after a foreach
		/// exits early.
		/// </summary>
		public static IEnumerable<GachaPointMaster.Row> Select(string cond, params object[] param)
		{
			IntPtr _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero) {
				yield break;
			}
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			// cond is appended directly after the table name, so it carries the rest of the
			// statement, such as a WHERE or ORDER BY clause with ? placeholders for the values
			// passed to Sqlite.Bind.
			Sqlite.Prepare(_db, "SELECT id, name, item_rarity, description, thumbnail_asset_path, inline_image_tag, deactivated_at, is_billing FROM m_gacha_point " + cond, out _pStmt, out _zTail);
			try {
				Sqlite.Bind(_pStmt, param);
				while (true) {
					int _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == Sqlite3.SQLITE_DONE) {
						yield break;
					}
					// Any step result other than ROW or DONE throws, which also ends the
					// enumeration and finalizes the statement.
					if (_step != Sqlite3.SQLITE_ROW) {
						throw new Exception(string.Format("sqlite3_step error : {0}", _step));
					}
					int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
					}
					int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
					int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
					}
					string _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
					int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
					}
					ItemRarity _v2 = (ItemRarity)Sqlite3.sqlite3_column_int(_pStmt, 2);
					int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
					}
					string _v3 = Dic.Get(Sqlite.ColumnString(_pStmt, 3));
					int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
					}
					string _v4 = Sqlite.ColumnString(_pStmt, 4);
					int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != Sqlite3.SQLITE_TEXT) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
					}
					string _v5 = Dic.Get(Sqlite.ColumnString(_pStmt, 5));
					int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
					long? _v6 = null;
					if (_c6 != Sqlite3.SQLITE_NULL) {
						if (_c6 != Sqlite3.SQLITE_INTEGER) {
							throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
						}
						_v6 = Sqlite3.sqlite3_column_int64(_pStmt, 6);
					}
					int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
					if (_c7 != Sqlite3.SQLITE_INTEGER) {
						throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
					}
					bool _v7 = Sqlite3.sqlite3_column_int(_pStmt, 7) != 0;
					// Each row is read and yielded before the next step, so rows already received
					// stay valid if a later row fails its type check.
					yield return new GachaPointMaster.Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
				}
			} finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// The constructor parameters follow the SELECT column order, and every field is readonly,
		/// assigned once here.
		/// </summary>
		public class Row
		{
			public readonly int Id;
			public readonly string Name;
			public readonly ItemRarity ItemRarity;
			public readonly string Description;
			public readonly string ThumbnailAssetPath;
			public readonly string InlineImageTag;
			public readonly long? DeactivatedAt;
			public readonly bool IsBilling;

			public Row(int id, string name, ItemRarity item_rarity, string description, string thumbnail_asset_path, string inline_image_tag, long? deactivated_at, bool is_billing)
			{
				Id = id;
				Name = name;
				ItemRarity = item_rarity;
				Description = description;
				ThumbnailAssetPath = thumbnail_asset_path;
				InlineImageTag = inline_image_tag;
				DeactivatedAt = deactivated_at;
				IsBilling = is_billing;
			}
		}
	}
}
