/*
 * Checks and lists pairings of live ids with idol ids stored in m_live_idol_set. Get returns a row
 * only when the exact (live_id, idol_id) pair exists, so a null or non-null result works as a
 * membership test. Select streams rows for a SQL tail the caller supplies. Both methods read
 * through Sqlite.DefaultDb and finalize their statement in a finally block.
 */
using System;
using SelmeVel;
using Forfeit;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi
{
	public static class LiveIdolSetMaster
	{

		                /// <summary>
		                /// Both fields echo the stored columns. For a Get result they equal the
		                /// arguments, so the row mainly signals that the pair is present.
		                /// </summary>
		                public class Row {
                    public readonly int LiveId;
                    public readonly int IdolId;
                    public Row (int live_id, int idol_id) {
                        LiveId = live_id;
                        IdolId = idol_id;
                    }
                }

        /// <summary>
        /// Returns null when the pair is absent or no database is open. Throws if the pair is
        /// stored more than once, if a step fails, or if a column is not an integer.
        /// </summary>
        public static Row Get (int live_id, int idol_id) {
            IntPtr db = Sqlite.DefaultDb;
            if (db == IntPtr.Zero) return null;
            IntPtr pStmt = IntPtr.Zero;
            IntPtr zTail = IntPtr.Zero;

            Sqlite.Prepare (db, "SELECT live_id, idol_id FROM m_live_idol_set WHERE live_id = ? AND idol_id = ?", out pStmt, out zTail);
            try {
                // Parameter 1 binds live_id and parameter 2 binds idol_id, matching the order of
                // the placeholders in the WHERE clause.
                Sqlite.BindInt(pStmt, 1, live_id);
                Sqlite.BindInt(pStmt, 2, idol_id);
                int r = Sqlite3.sqlite3_step(pStmt);
                if (r == Sqlite3.SQLITE_DONE) {
					return null;
                } else if (r != Sqlite3.SQLITE_ROW) {
                    throw new Exception(string.Format("sqlite3_step error : {0}", r));
                }

                
                        int _c0 = Sqlite3.sqlite3_column_type(pStmt, 0);
                        if (_c0 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                        }
                        int _v_live_id = Sqlite3.sqlite3_column_int(pStmt, 0);
                    
                        int _c1 = Sqlite3.sqlite3_column_type(pStmt, 1);
                        if (_c1 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                        }
                        int _v_idol_id = Sqlite3.sqlite3_column_int(pStmt, 1);
					

                // If the pair is duplicated in the table, this second step returns another row and
                // the exception is raised.
                r = Sqlite3.sqlite3_step(pStmt);
                if (r != Sqlite3.SQLITE_DONE) {
                    throw new Exception("multiple rows are selected");
                }

                return new Row(_v_live_id, _v_idol_id);
            } finally {
                Sqlite3.sqlite3_finalize (pStmt);
            }
        }

        /// <summary>
        /// Conditions usually select by one side of the pairing. For example, cond "WHERE live_id =
        /// ?" with one live id in param lists every idol row for that live. An empty cond returns
        /// the whole table.
        /// </summary>
        public static IEnumerable<Row> Select (string cond, params object[] param) {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) yield break;
            IntPtr _pStmt;
            IntPtr _zTail;

            Sqlite.Prepare (_db, "SELECT live_id, idol_id FROM m_live_idol_set " + cond, out _pStmt, out _zTail);
            try {
                Sqlite.Bind (_pStmt, param);
                while (true) {
                    int r = Sqlite3.sqlite3_step (_pStmt);

                    if (r == Sqlite3.SQLITE_DONE) {
                        yield break;
                    } else if (r != Sqlite3.SQLITE_ROW) {
                        throw new Exception(string.Format("sqlite3_step error : {0}", r));
                    }

                                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                                if (_c0 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                                }
                                int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                            
                                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                                if (_c1 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                                }
                                int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
						

                    // A separate Row is created for each pairing before the loop steps again.
                    yield return new Row(_v0, _v1);
                }
            } finally {
                // Released when enumeration finishes, throws, or is disposed.
                Sqlite3.sqlite3_finalize (_pStmt);
            }
        }
	}
}
