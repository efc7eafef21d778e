/*
 * Reads the m_live table into immutable Row objects through the shared SQLite handle
 * SelmeVel.Sqlite.DefaultDb. Get fetches the single row with a given id, and Select streams rows
 * chosen by a caller-supplied SQL tail; both run the same sixteen-column SELECT and decode the
 * columns by the same steps. The storage type of each column is checked before it is read, text in
 * five columns is passed through Dic.Get, three columns may be NULL and map to nullable fields,
 * and any other type mismatch throws. The prepared statement is finalized in a finally block
 * however a call ends.
 */
using System;
using System.Collections.Generic;
using Forfeit;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
	
	public static class LiveMaster
	{
		
		/// <summary>
		/// One m_live row. The constructor's parameter order matches the SELECT column order, which
		/// both readers rely on when they pass _v0 to _v15 by position.
		/// </summary>
		public class Row
		{
			public readonly int Id;
			public readonly string Name;
			public readonly LiveAttribute Attribute;
			/// <summary>
			/// Null when card_ability_type is NULL in the table.
			/// </summary>
			public readonly CardAbilityType? CardAbilityType;
			public readonly int LiveInfoId;
			public readonly string CueName;
			public readonly string PreviewCueName;
			public readonly string JacketImageAssetPath;
			public readonly string Singer;
			public readonly string LyricsBy;
			public readonly string MusicBy;
			public readonly string ArrangedBy;
			public readonly string EffectTimelineAssetPath;
			public readonly string BeforeLiveEffectParameterAssetPath;
			/// <summary>
			/// Null when the matching column is NULL in the table, as is
			/// HelpLiveInfoDisplayStartAt.
			/// </summary>
			public readonly int? HelpLiveInfoOrder;
			public readonly long? HelpLiveInfoDisplayStartAt;
			
			public Row(int id, string name, LiveAttribute attribute, CardAbilityType? card_ability_type, int live_info_id, string cue_name, string preview_cue_name, string jacket_image_asset_path, string singer, string lyrics_by, string music_by, string arranged_by, string effect_timeline_asset_path, string before_live_effect_parameter_asset_path, int? help_live_info_order, long? help_live_info_display_start_at)
			{
				this.Id = id;
				this.Name = name;
				this.Attribute = attribute;
				this.CardAbilityType = card_ability_type;
				this.LiveInfoId = live_info_id;
				this.CueName = cue_name;
				this.PreviewCueName = preview_cue_name;
				this.JacketImageAssetPath = jacket_image_asset_path;
				this.Singer = singer;
				this.LyricsBy = lyrics_by;
				this.MusicBy = music_by;
				this.ArrangedBy = arranged_by;
				this.EffectTimelineAssetPath = effect_timeline_asset_path;
				this.BeforeLiveEffectParameterAssetPath = before_live_effect_parameter_asset_path;
				this.HelpLiveInfoOrder = help_live_info_order;
				this.HelpLiveInfoDisplayStartAt = help_live_info_display_start_at;
			}
		}
		
		/// <summary>
		/// Returns null when no database is open or no row has this id. It throws if a step fails,
		/// if a column has an unexpected storage type, or if more than one row matches.
		/// </summary>
		public static Row Get(int id)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				return null;
			}
			
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare (_db, "SELECT id, name, attribute, card_ability_type, live_info_id, cue_name, preview_cue_name, jacket_image_asset_path, singer, lyrics_by, music_by, arranged_by, effect_timeline_asset_path, before_live_effect_parameter_asset_path, help_live_info_order, help_live_info_display_start_at FROM m_live WHERE id = ?", out _pStmt, out _zTail);
			try
			{
				// Binds id to the single ? placeholder, which SQLite numbers from 1.
				SelmeVel.Sqlite.BindInt(_pStmt, 1, id);
				
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				if (_step != Sqlite3.SQLITE_ROW)
				{
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				}
				// sqlite3_column_type reports how the value is stored. A non-integer id, for
				// example one stored as text, throws here instead of being converted by
				// sqlite3_column_int.
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				}
				var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				}
				// The name column is passed through Dic.Get before it is stored, as are singer,
				// lyrics_by, music_by and arranged_by at columns 8 to 11. Cue names and asset
				// paths at columns 5, 6, 7, 12 and 13 are stored as read.
				var _v1 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 1));
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				// The integer is cast to LiveAttribute without being checked against the enum's
				// defined members, so an undefined value still produces a Row.
				var _v2 = (LiveAttribute)Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				// card_ability_type is optional: INTEGER becomes a CardAbilityType, NULL leaves
				// _v3 null, and any other storage type throws.
				CardAbilityType? _v3 = null;
				if (_c3 == SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					_v3 = (CardAbilityType)Sqlite3.sqlite3_column_int(_pStmt, 3);
				}
				else if (_c3 != SelmeVel.Sqlite.SQLITE_NULL)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				}
				var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
				var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
				}
				var _v5 = SelmeVel.Sqlite.ColumnString(_pStmt, 5);
				var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
				if (_c6 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c6));
				}
				var _v6 = SelmeVel.Sqlite.ColumnString(_pStmt, 6);
				var _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
				if (_c7 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c7));
				}
				var _v7 = SelmeVel.Sqlite.ColumnString(_pStmt, 7);
				var _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
				if (_c8 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c8));
				}
				var _v8 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 8));
				var _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
				if (_c9 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c9));
				}
				var _v9 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 9));
				var _c10 = Sqlite3.sqlite3_column_type(_pStmt, 10);
				if (_c10 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c10));
				}
				var _v10 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 10));
				var _c11 = Sqlite3.sqlite3_column_type(_pStmt, 11);
				if (_c11 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c11));
				}
				var _v11 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 11));
				var _c12 = Sqlite3.sqlite3_column_type(_pStmt, 12);
				if (_c12 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c12));
				}
				var _v12 = SelmeVel.Sqlite.ColumnString(_pStmt, 12);
				var _c13 = Sqlite3.sqlite3_column_type(_pStmt, 13);
				if (_c13 != SelmeVel.Sqlite.SQLITE_TEXT)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c13));
				}
				var _v13 = SelmeVel.Sqlite.ColumnString(_pStmt, 13);
				var _c14 = Sqlite3.sqlite3_column_type(_pStmt, 14);
				// Same nullable pattern as column 3: NULL gives a null HelpLiveInfoOrder.
				int? _v14 = null;
				if (_c14 == SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					_v14 = Sqlite3.sqlite3_column_int(_pStmt, 14);
				}
				else if (_c14 != SelmeVel.Sqlite.SQLITE_NULL)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c14));
				}
				var _c15 = Sqlite3.sqlite3_column_type(_pStmt, 15);
				long? _v15 = null;
				if (_c15 == SelmeVel.Sqlite.SQLITE_INTEGER)
				{
					// This column alone is read with sqlite3_column_int64 into a long, so values
					// outside the 32-bit range are kept whole. The other integer columns use
					// sqlite3_column_int.
					_v15 = Sqlite3.sqlite3_column_int64(_pStmt, 15);
				}
				else if (_c15 != SelmeVel.Sqlite.SQLITE_NULL)
				{
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c15));
				}
				
				// Arguments run from column 0 to column 15, in the constructor's parameter order.
				var _result = new Row(_v0, _v1, (LiveAttribute)_v2, (CardAbilityType?)_v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10, _v11, _v12, _v13, (int?)_v14, (long?)_v15);
				
				// Stepping once more must report SQLITE_DONE. A second row for the same id throws,
				// and the row already built is discarded.
				if (Sqlite3.sqlite3_step(_pStmt) != Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				
				return _result;
			}
			finally
			{
				// Runs on every exit path, including the null return for a missing row and every
				// throw, so the prepared statement is released once per call.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
		/// <summary>
		/// Lazily yields rows: nothing is prepared until the first MoveNext, and when no database
		/// is open the sequence is empty. cond is appended after the table name, and param is bound
		/// to its placeholders. For example, cond "WHERE live_info_id = ?" with param 3 selects the
		/// rows whose live_info_id is 3, and the default empty cond selects the whole table.
		/// </summary>
		public static IEnumerable<Row> Select(string cond = "", params object[] param)
		{
			var _db = SelmeVel.Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
			{
				yield break;
			}
			
			var _pStmt = IntPtr.Zero;
			var _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare (_db, "SELECT id, name, attribute, card_ability_type, live_info_id, cue_name, preview_cue_name, jacket_image_asset_path, singer, lyrics_by, music_by, arranged_by, effect_timeline_asset_path, before_live_effect_parameter_asset_path, help_live_info_order, help_live_info_display_start_at FROM m_live " + cond, out _pStmt, out _zTail);
			try
			{
				SelmeVel.Sqlite.Bind(_pStmt, param);
				for (;;)
				{
					// Each pass moves to the next row. SQLITE_DONE ends the sequence, and any
					// other non-row result throws after the rows already yielded have reached the
					// caller.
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
					if (_c0 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					}
					var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					}
					var _v1 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 1));
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _v2 = (LiveAttribute)Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					CardAbilityType? _v3 = null;
					if (_c3 == SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						_v3 = (CardAbilityType)Sqlite3.sqlite3_column_int(_pStmt, 3);
					}
					else if (_c3 != SelmeVel.Sqlite.SQLITE_NULL)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					}
					var _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
					var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
					}
					var _v5 = SelmeVel.Sqlite.ColumnString(_pStmt, 5);
					var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
					if (_c6 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c6));
					}
					var _v6 = SelmeVel.Sqlite.ColumnString(_pStmt, 6);
					var _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
					if (_c7 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c7));
					}
					var _v7 = SelmeVel.Sqlite.ColumnString(_pStmt, 7);
					var _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
					if (_c8 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c8));
					}
					var _v8 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 8));
					var _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
					if (_c9 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c9));
					}
					var _v9 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 9));
					var _c10 = Sqlite3.sqlite3_column_type(_pStmt, 10);
					if (_c10 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c10));
					}
					var _v10 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 10));
					var _c11 = Sqlite3.sqlite3_column_type(_pStmt, 11);
					if (_c11 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c11));
					}
					var _v11 = Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 11));
					var _c12 = Sqlite3.sqlite3_column_type(_pStmt, 12);
					if (_c12 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c12));
					}
					var _v12 = SelmeVel.Sqlite.ColumnString(_pStmt, 12);
					var _c13 = Sqlite3.sqlite3_column_type(_pStmt, 13);
					if (_c13 != SelmeVel.Sqlite.SQLITE_TEXT)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c13));
					}
					var _v13 = SelmeVel.Sqlite.ColumnString(_pStmt, 13);
					var _c14 = Sqlite3.sqlite3_column_type(_pStmt, 14);
					int? _v14 = null;
					if (_c14 == SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						_v14 = Sqlite3.sqlite3_column_int(_pStmt, 14);
					}
					else if (_c14 != SelmeVel.Sqlite.SQLITE_NULL)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c14));
					}
					var _c15 = Sqlite3.sqlite3_column_type(_pStmt, 15);
					long? _v15 = null;
					if (_c15 == SelmeVel.Sqlite.SQLITE_INTEGER)
					{
						_v15 = Sqlite3.sqlite3_column_int64(_pStmt, 15);
					}
					else if (_c15 != SelmeVel.Sqlite.SQLITE_NULL)
					{
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c15));
					}
					
					// Control returns to the caller here with the statement still open; the next
					// MoveNext resumes the loop and steps again.
					yield return new Row(_v0, _v1, (LiveAttribute)_v2, (CardAbilityType?)_v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10, _v11, _v12, _v13, (int?)_v14, (long?)_v15);
				}
			}
			finally
			{
				// In an iterator this finally runs when the loop reaches SQLITE_DONE, when an
				// exception is thrown, or when the enumerator is disposed early, as foreach does
				// on break.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		
	}
	
}
