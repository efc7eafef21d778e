/*
 * Reads rows of the SQLite table m_card_content_flow into immutable Row objects over the shared
 * SelmeVel.Sqlite.DefaultDb connection, turning content_type into the ContentType enum. Get
 * fetches the one row for an id, stage and order_no triple; Select streams all rows matching a
 * caller-written clause, finalizing its statement in a finally block as Get does.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi
{
	public static class CardContentFlowMaster
	{
		/// <summary>
		/// Constructor arguments follow the SELECT column order: id, stage, order_no, then
		/// content_type.
		/// </summary>
		public class Row
		{
			public readonly int Id;
			public readonly int Stage;
			public readonly int OrderNo;
			public readonly ContentType ContentType;
			public Row(int id,int stage,int order_no,ContentType content_type)
			{
				Id = id;
				Stage = stage;
				OrderNo = order_no;
				ContentType = content_type;
			}
		}


		/// WHERE id = ? AND stage = ? AND order_no = ?
		public static Row Get(int id,int stage,int order_no)
		{
			IntPtr _db = SelmeVel.Sqlite.DefaultDb;
			// No default connection returns null before preparing, the same result as a triple
			// with no matching row.
			if(_db == IntPtr.Zero) return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			SelmeVel.Sqlite.Prepare(_db,"SELECT id, stage, order_no, content_type FROM m_card_content_flow WHERE id = ? AND stage = ? AND order_no = ?",out _pStmt,out _zTail);
			try
			{
				SelmeVel.Sqlite.BindInt(_pStmt,1,id);
				SelmeVel.Sqlite.BindInt(_pStmt,2,stage);
				SelmeVel.Sqlite.BindInt(_pStmt,3,order_no);
				int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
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
				if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c2);
				}
				int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);
				// content_type must be a stored integer; the cast accepts any value, so a number
				// with no named ContentType member still produces a Row.
				int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
				if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
				{
					throw new Exception("sqlite3_column_type error: "+_c3);
				}
				ContentType _v3 = (ContentType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
				int _step2 = Forfeit.Sqlite3.sqlite3_step(_pStmt);
				// Reading a second row for the same triple throws, so id, stage and order_no
				// together must be unique.
				if(_step2 != Forfeit.Sqlite3.SQLITE_DONE)
				{
					throw new Exception("multiple rows are selected");
				}
				return new Row(_v0,_v1,_v2,_v3);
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
			// As an iterator, this check runs at the first MoveNext, not at the call; with no
			// connection the sequence is empty.
			if(_db == IntPtr.Zero) yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			// cond must be a whole clause, such as a WHERE clause, since it follows the table name
			// directly; an empty or null cond returns every row.
			SelmeVel.Sqlite.Prepare(_db,"SELECT id, stage, order_no, content_type FROM m_card_content_flow "+cond,out _pStmt,out _zTail);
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
					ContentType _v3 = (ContentType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);
					// The statement is finalized at SQLITE_DONE, on a thrown type error, or when
					// the enumerator is disposed early, as foreach does on break.
					yield return new Row(_v0,_v1,_v2,_v3);
				}
			}
			finally
			{
				Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
			}
		}

	}
}
