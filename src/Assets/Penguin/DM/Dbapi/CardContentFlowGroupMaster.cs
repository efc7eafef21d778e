/*
 * Reads rows of the SQLite table m_card_content_flow_group into immutable Row objects over the
 * shared SelmeVel.Sqlite.DefaultDb connection. Get fetches the one row for a flow_id and stage
 * pair; Select streams all rows matching a caller-written clause. Both walk the seven columns in
 * SELECT order, checking each storage type before reading: integer columns become int, bool or
 * int?, and text columns become strings, where name alone is passed through SelmeVel.Dic.Get. Each
 * statement is finalized in a finally block.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi
{
	public static class CardContentFlowGroupMaster
	{
		/// <summary>
		/// Fields are filled in SELECT column order; FlowAssetPath, FrameAssetPath and UseSnsCoin
		/// are the only ones that may hold null, since only those three columns accept SQL NULL.
		/// </summary>
		public class Row
		{
			public readonly int FlowId;
			public readonly int Stage;
			public readonly string Name;
			public readonly string FlowAssetPath;
			public readonly string FrameAssetPath;
			public readonly bool IsWhiteColorIcon;
			public readonly int? UseSnsCoin;
			public Row(int flow_id,int stage,string name,string flow_asset_path,string frame_asset_path,bool is_white_color_icon,int? use_sns_coin)
			{
				FlowId = flow_id;
				Stage = stage;
				Name = name;
				FlowAssetPath = flow_asset_path;
				FrameAssetPath = frame_asset_path;
				IsWhiteColorIcon = is_white_color_icon;
				UseSnsCoin = use_sns_coin;
			}
		}


		/// WHERE flow_id = ? AND stage = ?
		public static Row Get(int flow_id,int stage)
		{
			IntPtr _db = SelmeVel.Sqlite.DefaultDb;
			// No default connection returns null before any statement is prepared, just as a key
			// with no matching row does.
			if(_db == IntPtr.Zero) return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db,"SELECT flow_id, stage, name, flow_asset_path, frame_asset_path, is_white_color_icon, use_sns_coin FROM m_card_content_flow_group WHERE flow_id = ? AND stage = ?",out _pStmt,out _zTail);
			try
			{
				SelmeVel.Sqlite.BindInt(_pStmt,1,flow_id);
				SelmeVel.Sqlite.BindInt(_pStmt,2,stage);
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				// SQLITE_DONE on the first step means no row for this flow_id and stage; the
				// finally block still finalizes the statement.
				if(_step == Forfeit.Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				if(_step != Forfeit.Sqlite3.SQLITE_ROW)
				{
					throw new Exception("sqlite3_step error : "+_step);
				}
				int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
				if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c0);
				}
				int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
				int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
				if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c1);
				}
				int _v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
				int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
				// name is required: a NULL or non-text value throws, and Name receives the result
				// of SelmeVel.Dic.Get on the stored text, not the text itself.
				if(_c2 != Forfeit.Sqlite3.SQLITE_TEXT)
				{
					throw new Exception("sqlite3_column_type error: "+_c2);
				}
				string _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));
				int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
				string _v3;
				// The asset path columns turn SQL NULL into a null string and keep any text as
				// read, with no SelmeVel.Dic.Get step; other types throw.
				if(_c3 == Forfeit.Sqlite3.SQLITE_NULL)
				{
					_v3 = null;
				}
				else if(_c3 != Forfeit.Sqlite3.SQLITE_TEXT)
				{
					throw new Exception("sqlite3_column_type error: "+_c3);
				}
				else
				{
					_v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
				}
				int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
				string _v4;
				if(_c4 == Forfeit.Sqlite3.SQLITE_NULL)
				{
					_v4 = null;
				}
				else if(_c4 != Forfeit.Sqlite3.SQLITE_TEXT)
				{
					throw new Exception("sqlite3_column_type error: "+_c4);
				}
				else
				{
					_v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
				}
				int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
				if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c5);
				}
				// is_white_color_icon is stored as an integer: 0 gives false and any other value,
				// such as 1 or -1, gives true.
				bool _v5 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5) != 0);
				int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
				int? _v6;
				// use_sns_coin keeps SQL NULL apart from zero: NULL yields a null int?, while a
				// stored 0 yields 0.
				if(_c6 == Forfeit.Sqlite3.SQLITE_NULL)
				{
					_v6 = null;
				}
				else if(_c6 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c6);
				}
				else
				{
					_v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);
				}
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				// A second row for the same key throws after the first has been read, so the pair
				// must be unique in the table.
				if(_step2 != Forfeit.Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0,_v1,_v2,_v3,_v4,_v5,_v6);
			}
			finally
			{
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

		/// select
		public static IEnumerable<Row> Select(string cond,params object[] param)
		{
			IntPtr _db = SelmeVel.Sqlite.DefaultDb;
			// As an iterator, the connection check and Prepare run at the first MoveNext rather
			// than at the call; no connection gives an empty sequence.
			if(_db == IntPtr.Zero) yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			// cond is appended right after the table name, so it must be a complete clause such as
			// a WHERE clause; an empty or null cond selects every row.
			SelmeVel.Sqlite.Prepare(_db,"SELECT flow_id, stage, name, flow_asset_path, frame_asset_path, is_white_color_icon, use_sns_coin FROM m_card_content_flow_group "+cond,out _pStmt,out _zTail);
			try
			{
				SelmeVel.Sqlite.Bind(_pStmt, param);
				while(true)
				{
					int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
					if(_step == Forfeit.Sqlite3.SQLITE_DONE)
					{
						yield break;
					}
					if(_step != Forfeit.Sqlite3.SQLITE_ROW)
					{
						throw new Exception("sqlite3_step error : "+_step);
					}
					int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
					if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception("sqlite3_column_type error: "+_c0);
					}
					int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
					int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
					if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception("sqlite3_column_type error: "+_c1);
					}
					int _v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);
					int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
					if(_c2 != Forfeit.Sqlite3.SQLITE_TEXT)
					{
						throw new Exception("sqlite3_column_type error: "+_c2);
					}
					// Rows here get the same per-column rules as in Get, including the
					// SelmeVel.Dic.Get step for name and the NULL handling for the paths and
					// use_sns_coin, but no uniqueness check.
					string _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));
					int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
					string _v3;
					if(_c3 == Forfeit.Sqlite3.SQLITE_NULL)
					{
						_v3 = null;
					}
					else if(_c3 != Forfeit.Sqlite3.SQLITE_TEXT)
					{
						throw new Exception("sqlite3_column_type error: "+_c3);
					}
					else
					{
						_v3 = SelmeVel.Sqlite.ColumnString(_pStmt, 3);
					}
					int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
					string _v4;
					if(_c4 == Forfeit.Sqlite3.SQLITE_NULL)
					{
						_v4 = null;
					}
					else if(_c4 != Forfeit.Sqlite3.SQLITE_TEXT)
					{
						throw new Exception("sqlite3_column_type error: "+_c4);
					}
					else
					{
						_v4 = SelmeVel.Sqlite.ColumnString(_pStmt, 4);
					}
					int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
					if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception("sqlite3_column_type error: "+_c5);
					}
					bool _v5 = (Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5) != 0);
					int _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
					int? _v6;
					if(_c6 == Forfeit.Sqlite3.SQLITE_NULL)
					{
						_v6 = null;
					}
					else if(_c6 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception("sqlite3_column_type error: "+_c6);
					}
					else
					{
						_v6 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 6);
					}
					yield return new Row(_v0,_v1,_v2,_v3,_v4,_v5,_v6);
				}
			}
			finally
			{
				// Runs when the loop reaches SQLITE_DONE, when a column check throws, or when the
				// enumerator is disposed early, as foreach does on break.
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

	}
}
