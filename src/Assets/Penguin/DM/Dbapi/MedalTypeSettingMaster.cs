using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// <para>Master table m_medal_type_setting: the name and images of each medal type.</para>
	/// </summary>
	public static class MedalTypeSettingMaster
	{
		public class Row
		{
			public readonly MedalType MedalType;
			public readonly string Name;
			public readonly ItemRarity ItemRarity;
			public readonly string ThumbnailAssetPath;
			public readonly string InlineImageTag;

			public Row(MedalType medal_type, string name, ItemRarity item_rarity, string thumbnail_asset_path, string inline_image_tag)
			{
				this.MedalType = medal_type;
				this.Name = name;
				this.ItemRarity = item_rarity;
				this.ThumbnailAssetPath = thumbnail_asset_path;
				this.InlineImageTag = inline_image_tag;
			}
		}

		public static Row Get(MedalType medal_type)
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT medal_type, name, item_rarity, thumbnail_asset_path, inline_image_tag FROM m_medal_type_setting WHERE medal_type = ?", out _pStmt, out _zTail);
			try
			{
				Sqlite.BindInt(_pStmt, 1, (int)medal_type);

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
				var _v0 = (MedalType)Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				}
				var _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = (ItemRarity)Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _v3 = Sqlite.ColumnString(_pStmt, 3);
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != Sqlite3.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				}
				var _v4 = Sqlite.ColumnString(_pStmt, 4);
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0, _v1, _v2, _v3, _v4);
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		public static IEnumerable<Row> Select()
		{
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				yield break;
			}

			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, "SELECT medal_type, name, item_rarity, thumbnail_asset_path, inline_image_tag FROM m_medal_type_setting", out _pStmt, out _zTail);
			try
			{
				for (;;)
				{
					var _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == Sqlite3.SQLITE_DONE)
					{
						yield break;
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
					var _v0 = (MedalType)Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = (ItemRarity)Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _v3 = Sqlite.ColumnString(_pStmt, 3);
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != Sqlite3.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					}
					var _v4 = Sqlite.ColumnString(_pStmt, 4);
					yield return new Row(_v0, _v1, _v2, _v3, _v4);
				}
			}
			finally
			{
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
	}
}
