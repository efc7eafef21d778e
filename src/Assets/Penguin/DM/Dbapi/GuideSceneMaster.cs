/*
 * Reads rows of the m_guide_scene table from the SQLite database at SelmeVel.Sqlite.DefaultDb and
 * turns each one into an immutable Row. Get looks up one row by its three-part key of sub scene,
 * guide and display priority. Select streams every row that matches a SQL tail supplied by the
 * caller. Both methods prepare a statement and step it, then check each column's storage type
 * against what the Row field expects and throw on a mismatch, and finally release the statement in
 * a finally block. The title, caption, yes_label and no_label columns pass through
 * SelmeVel.Dic.Get before they are stored, while the path columns and the sub-scene name are kept
 * as read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.DM.Dbapi
{
	public static class GuideSceneMaster
	{
		/// <summary>
		/// Returns null both when no database is open and when no row has the key, so the result
		/// alone does not tell the two cases apart. If a second row matches, the method throws
		/// rather than picking one.
		/// </summary>
		public static Row Get(string sub_scene, GuideScene guide, int display_priority)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			// A zero handle means there is no database, so the method returns before preparing
			// anything and no statement needs finalizing.
			if (_db == IntPtr.Zero)
			{
				return null;
			}
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			// The column order in this SELECT fixes the indices 0 to 10 read below. Adding or
			// moving a column means renumbering every column read and the arguments to the Row
			// constructor.
			SelmeVel.Sqlite.Prepare(_db, "SELECT sub_scene, guide, display_priority, asset_path, movie_asset_path, title, caption, is_confirmation_button, yes_label, no_label, to_sub_scene_name FROM m_guide_scene WHERE sub_scene = ? AND guide = ? AND display_priority = ?", out _pStmt, out _zTail);
			try
			{
				// Parameter positions start at 1 while column indices start at 0, as in SQLite.
				// The guide enum is bound as its underlying int.
				SelmeVel.Sqlite.BindString(_pStmt, 1, sub_scene);
				SelmeVel.Sqlite.BindInt(_pStmt, 2, (int)guide);
				SelmeVel.Sqlite.BindInt(_pStmt, 3, display_priority);

				// SQLITE_DONE on the first step means no row matched, and any result other than
				// SQLITE_ROW is treated as an error.
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if (_step == Forfeit.Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				if (_step != Forfeit.Sqlite3.SQLITE_ROW)
				{
					throw new Exception(string.Format ("sqlite3_step error : {0}", _step));
				}

				// Each column's storage type is checked before it is read. A value of the wrong
				// type, including NULL in a required column, throws with the type code instead of
				// being coerced.
				int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != Forfeit.Sqlite3.SQLITE3_TEXT)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);

				int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c1));
				}
				// The stored integer is cast to GuideScene without checking that it is a defined
				// member, so an unlisted value comes through as that number.
				var _v1 = (GuideScene)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

				int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c2));
				}
				var _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

				int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
				string _v3 = default (string);
				// asset_path may be NULL, in which case _v3 stays null. Only a non-NULL value has
				// to be text.
				if(_c3 != Forfeit.Sqlite3.SQLITE_NULL)
				{
					if (_c3 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c3));
					}
					_v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
				}

				int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
				string _v4 = default (string);
				if(_c4 != Forfeit.Sqlite3.SQLITE_NULL)
				{
					if (_c4 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c4));
					}
					_v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
				}

				int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != Forfeit.Sqlite3.SQLITE3_TEXT)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c5));
				}
				// The title text is passed through SelmeVel.Dic.Get rather than stored raw, and
				// the same is done for caption, yes_label and no_label below.
				var _v5 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 5));

				int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
				if (_c6 != Forfeit.Sqlite3.SQLITE3_TEXT)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c6));
				}
				var _v6 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 6));

				int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
				if (_c7 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c7));
				}
				// Any non-zero integer counts as true, so 1 and 2 both give true and only 0 gives
				// false.
				var _v7 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 7) != 0;

				int _c8 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
				if (_c8 != Forfeit.Sqlite3.SQLITE3_TEXT)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c8));
				}
				var _v8 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 8));

				int _c9 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 9);
				if (_c9 != Forfeit.Sqlite3.SQLITE3_TEXT)
				{
					throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c9));
				}
				var _v9 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 9));

				int _c10 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 10);
				string _v10 = default (string);
				// to_sub_scene_name is the third nullable text column and is handled the same way
				// as asset_path.
				if(_c10 != Forfeit.Sqlite3.SQLITE_NULL)
				{
					if (_c10 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c10));
					}
					_v10 = SelmeVel.Sqlite.ColumnString(_pStmt, 10);
				}


				// A second step checks that the key is unique. SQLITE_DONE means exactly one row
				// matched, while a further row or an error code throws and the values already read
				// are discarded.
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if(_step2 != Forfeit.Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}

				return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10);
			}
			finally
			{
				// Runs on every exit after Prepare, including the null return and any thrown
				// exception, so the statement is released exactly once.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Works as a lazy iterator, so nothing is prepared until the first MoveNext. cond is
		/// appended right after the table name and a space, so it has to begin with a clause such
		/// as WHERE or ORDER BY. Its ? placeholders are filled from param in order.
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
			SelmeVel.Sqlite.Prepare(_db, "SELECT sub_scene, guide, display_priority, asset_path, movie_asset_path, title, caption, is_confirmation_button, yes_label, no_label, to_sub_scene_name FROM m_guide_scene " + cond, out _pStmt, out _zTail);
			try
			{
				SelmeVel.Sqlite.Bind(_pStmt, param);
				while(true)
				{
					// Each pass reads one row and yields it before stepping again, so rows are
					// produced one at a time as the caller iterates. SQLITE_DONE ends the
					// sequence.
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
					if (_c0 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c0));
					}
					var _v0 = SelmeVel.Sqlite.ColumnString(_pStmt, 0);

					int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = (GuideScene)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

					int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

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
					string _v4 = default (string);
					if(_c4 != Forfeit.Sqlite3.SQLITE_NULL)
					{
						if (_c4 != Forfeit.Sqlite3.SQLITE3_TEXT)
						{
							throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c4));
						}
						_v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
					}

					int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c5));
					}
					var _v5 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 5));

					int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
					if (_c6 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c6));
					}
					var _v6 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 6));

					int _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
					if (_c7 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c7));
					}
					var _v7 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 7) != 0;

					int _c8 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
					if (_c8 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c8));
					}
					var _v8 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 8));

					int _c9 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 9);
					if (_c9 != Forfeit.Sqlite3.SQLITE3_TEXT)
					{
						throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c9));
					}
					var _v9 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 9));

					int _c10 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 10);
					string _v10 = default (string);
					if(_c10 != Forfeit.Sqlite3.SQLITE_NULL)
					{
						if (_c10 != Forfeit.Sqlite3.SQLITE3_TEXT)
						{
							throw new Exception(string.Format ("sqlite3_column_type error: {0}", _c10));
						}
						_v10 = SelmeVel.Sqlite.ColumnString(_pStmt, 10);
					}

					// Values are gathered and type-checked in the same way as in Get, so a bad
					// column throws partway through the iteration after earlier rows have already
					// been yielded.
					yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10);
				}
			}
			finally
			{
				// Inside an iterator this finally runs when enumeration ends, when an exception
				// escapes, or when the enumerator is disposed, as foreach does after a break. It
				// does not run for an enumerator that is dropped without being disposed.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// <summary>
		/// Holds the values of one m_guide_scene row. Every field is readonly and set once by the
		/// constructor. The readers above leave AssetPath, MovieAssetPath and ToSubSceneName null
		/// when their columns are NULL.
		/// </summary>
		public class Row
		{
			public readonly string SubScene;
			public readonly GuideScene Guide;
			public readonly int DisplayPriority;
			public readonly string AssetPath;
			public readonly string MovieAssetPath;
			public readonly string Title;
			public readonly string Caption;
			public readonly bool IsConfirmationButton;
			public readonly string YesLabel;
			public readonly string NoLabel;
			public readonly string ToSubSceneName;

			public Row(string sub_scene, GuideScene guide, int display_priority, string asset_path, string movie_asset_path, string title, string caption, bool is_confirmation_button, string yes_label, string no_label, string to_sub_scene_name)
			{
				this.SubScene = sub_scene;
				this.Guide = guide;
				this.DisplayPriority = display_priority;
				this.AssetPath = asset_path;
				this.MovieAssetPath = movie_asset_path;
				this.Title = title;
				this.Caption = caption;
				this.IsConfirmationButton = is_confirmation_button;
				this.YesLabel = yes_label;
				this.NoLabel = no_label;
				this.ToSubSceneName = to_sub_scene_name;
			}
		}
	}
}
