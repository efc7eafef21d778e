/*
 * Reads rows of the SQLite table m_card_content_flow_restriction into immutable Row objects over
 * the shared SelmeVel.Sqlite.DefaultDb connection. Get fetches the one row keyed by flow_id, stage
 * and content_unlock_item_id; Select streams all rows matching a clause the caller writes. All
 * five columns are integers and are type-checked before being read; each statement is finalized in
 * a finally block.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi
{
	public static class CardContentFlowRestrictionMaster
	{
		/// <summary>
		/// Fields are filled in SELECT column order, so the three key columns come first, then
		/// amount and display_priority.
		/// </summary>
		public class Row
		{
			public readonly int FlowId;
			public readonly int Stage;
			public readonly int ContentUnlockItemId;
			public readonly int Amount;
			public readonly int DisplayPriority;
			public Row(int flow_id,int stage,int content_unlock_item_id,int amount,int display_priority)
			{
				FlowId = flow_id;
				Stage = stage;
				ContentUnlockItemId = content_unlock_item_id;
				Amount = amount;
				DisplayPriority = display_priority;
			}
		}


		/// WHERE flow_id = ? AND stage = ? AND content_unlock_item_id = ?
		public static Row Get(int flow_id,int stage,int content_unlock_item_id)
		{
			IntPtr _db = SelmeVel.Sqlite.DefaultDb;
			// No default connection returns null before any statement exists, matching the result
			// for a key with no row.
			if(_db == IntPtr.Zero) return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db,"SELECT flow_id, stage, content_unlock_item_id, amount, display_priority FROM m_card_content_flow_restriction WHERE flow_id = ? AND stage = ? AND content_unlock_item_id = ?",out _pStmt,out _zTail);
			try
			{
				// Placeholders 1 to 3 are bound in the order they appear in the WHERE text:
				// flow_id, stage, content_unlock_item_id.
				SelmeVel.Sqlite.BindInt(_pStmt,1,flow_id);
				SelmeVel.Sqlite.BindInt(_pStmt,2,stage);
				SelmeVel.Sqlite.BindInt(_pStmt,3,content_unlock_item_id);
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				// SQLITE_DONE on the first step means no matching row; the finally block still
				// finalizes the statement.
				if(_step == Forfeit.Sqlite3.SQLITE_DONE)
				{
					return null;
				}
				if(_step != Forfeit.Sqlite3.SQLITE_ROW)
				{
					throw new Exception("sqlite3_step error : "+_step);
				}
				// Checking the type before reading makes a NULL or text value in any column throw
				// instead of being converted to an int.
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
				if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c2);
				}
				int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
				int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
				if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c3);
				}
				int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
				int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
				if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c4);
				}
				int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
				// A second row for the same three keys throws after the first is read, so the key
				// triple must be unique.
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				if(_step2 != Forfeit.Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0,_v1,_v2,_v3,_v4);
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
			// As an iterator, the check and Prepare run at the first MoveNext rather than at the
			// call; no connection yields an empty sequence.
			if(_db == IntPtr.Zero) yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			// cond is appended straight after the table name, so it must be a complete clause such
			// as a WHERE clause; an empty or null cond selects every row.
			SelmeVel.Sqlite.Prepare(_db,"SELECT flow_id, stage, content_unlock_item_id, amount, display_priority FROM m_card_content_flow_restriction "+cond,out _pStmt,out _zTail);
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
					if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception("sqlite3_column_type error: "+_c2);
					}
					int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
					int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
					if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception("sqlite3_column_type error: "+_c3);
					}
					int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
					int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
					if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
					{
						throw new Exception("sqlite3_column_type error: "+_c4);
					}
					int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
					// The statement is finalized when stepping reaches SQLITE_DONE, when a check
					// throws, or when the enumerator is disposed early, as foreach does on break.
					yield return new Row(_v0,_v1,_v2,_v3,_v4);
				}
			}
			finally
			{
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

	}
}
