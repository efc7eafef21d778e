/*
 * Reads m_help_category rows from the SQLite database at SelmeVel.Sqlite.DefaultDb into immutable
 * Row objects. It follows the same sequence of prepare, bind, step, type check and finalize as
 * GuideSceneMaster. Get fetches the single row for a category and platform pair, and Select lazily
 * streams the rows that match a SQL tail supplied by the caller. The name column passes through
 * SelmeVel.Dic.Get. text_asset_path and guide may be NULL, and category, platform and guide are
 * cast from stored integers to their enums.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.DM.Dbapi
{
	public static class HelpCategoryMaster
	{
		/// <summary>
		/// Returns null when no database is open or when no row has this category and platform.
		/// Throws when the pair matches more than one row.
		/// </summary>
		public static Row Get(HelpCategory category, Platform platform)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			// The SELECT order fixes column indices 0 to 5, so these must stay in step with the
			// reads below and with the Row constructor.
			SelmeVel.Sqlite.Prepare(_db, "SELECT category, platform, name, text_asset_path, guide, display_priority FROM m_help_category WHERE category = ? AND platform = ?", out _pStmt, out _zTail);
			try
			{
				// Both enum keys are bound as their underlying ints, at parameter positions that
				// start at 1.
				SelmeVel.Sqlite.BindInt(_pStmt, 1, (int)category);
				SelmeVel.Sqlite.BindInt(_pStmt, 2, (int)platform);

				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if (_step == Forfeit.Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				if (_step != Forfeit.Sqlite3.SQLITE_ROW)
				{
					throw new Exception(string.Format ("sqlite3_step error : {0}", _step));
				}

				// A stored value whose type differs from the expected one throws with the type
				// code. This includes NULL in any column except text_asset_path and guide.
				int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = (HelpCategory)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

				int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c1));
				}
				var _v1 = (Platform)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

				int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Forfeit.Sqlite3.SQLITE3_TEXT)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));

				int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
				string _v3 = default (string);
				if(_c3 != Forfeit.Sqlite3.SQLITE_NULL)
				{
					if (_c3 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c3));
					}
					_v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
				}

				int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
				// guide is a nullable integer column. NULL leaves _v4 as a null GuideScene?, and
				// any other value must be an integer, which is cast to the enum without checking
				// that it is a defined member.
				GuideScene? _v4 = default (GuideScene?);
				if(_c4 != Forfeit.Sqlite3.SQLITE_NULL)
				{
					if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c4));
					}
					_v4 = (GuideScene)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
				}

				int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c5));
				}
				var _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);


				// The second step makes sure only one row has this category and platform. Any
				// result other than SQLITE_DONE throws.
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if(_step2 != Forfeit.Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}

				return new Row(_v0, _v1, _v2, _v3, _v4, _v5);
			}
			finally
			{
				// Releases the statement on every exit after Prepare, including the not-found
				// return and any thrown exception.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Works lazily, so the query is prepared on the first MoveNext. cond is appended after the
		/// table name and has to start with a clause such as WHERE or ORDER BY, and param fills its
		/// ? placeholders in order.
		/// </summary>
		public static IEnumerable<Row> Select(string cond, params object[] param)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				yield break;
			}
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db, "SELECT category, platform, name, text_asset_path, guide, display_priority FROM m_help_category " + cond, out _pStmt, out _zTail);
			try
			{
				SelmeVel.Sqlite.Bind(_pStmt, param);
				while(true)
				{
					// One row is read and yielded on each pass, and SQLITE_DONE ends the sequence.
					int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
					if(_step == Forfeit.Sqlite3.SQLITE_DONE)
					{
						yield break;
					}
					if (_step != Forfeit.Sqlite3.SQLITE_ROW)
					{
						throw new Exception(string.Format ("sqlite3_step error : {0}", _step));
					}

					int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c0));
					}
					var _v0 = (HelpCategory)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

					int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = (Platform)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

					int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));

					int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
					string _v3 = default (string);
					if(_c3 != Forfeit.Sqlite3.SQLITE_NULL)
					{
						if (_c3 != Forfeit.Sqlite3.SQLITE3_TEXT)
						{
							throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c3));
						}
						_v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
					}

					int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
					GuideScene? _v4 = default (GuideScene?);
					if(_c4 != Forfeit.Sqlite3.SQLITE_NULL)
					{
						if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c4));
						}
						_v4 = (GuideScene)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
					}

					int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c5));
					}
					var _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

					yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5);
				}
			}
			finally
			{
				// Runs when enumeration completes, when an exception is thrown, or when the
				// enumerator is disposed, which includes a foreach that leaves early through
				// break.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Holds the values of one m_help_category row in readonly fields. Guide is null when the
		/// guide column is NULL, and TextAssetPath is null when text_asset_path is NULL.
		/// </summary>
		public class Row
		{
			public readonly HelpCategory Category;
			public readonly Platform Platform;
			public readonly string Name;
			public readonly string TextAssetPath;
			public readonly GuideScene? Guide;
			public readonly int DisplayPriority;

			public Row(HelpCategory category, Platform platform, string name, string text_asset_path, GuideScene? guide, int display_priority)
			{
				this.Category = category;
				this.Platform = platform;
				this.Name = name;
				this.TextAssetPath = text_asset_path;
				this.Guide = guide;
				this.DisplayPriority = display_priority;
			}
		}
	}
}
