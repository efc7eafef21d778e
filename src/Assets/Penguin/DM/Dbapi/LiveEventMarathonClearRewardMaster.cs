/*
 * Reads marathon clear reward rows from m_live_event_marathon_clear_reward into immutable Row
 * objects, using the database in Sqlite.DefaultDb. Get finds the one row identified by the
 * combination of clear reward id, score rank type and display priority. Select streams the rows
 * that match a SQL tail the caller supplies, with bound parameters. Both methods check each
 * column's SQLite storage type before reading it. item_id and item_grade may be NULL and then
 * become null Nullable<int> values, while every other column must hold an integer. Each method
 * finalizes its prepared statement in a finally block.
 */
using System;
using SelmeVel;
using Forfeit;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi
{
	public static class LiveEventMarathonClearRewardMaster
	{

		                /// <summary>
		                /// The fields are readonly and filled once by the constructor, whose
		                /// parameter order mirrors the SELECT column order in both methods. ItemId
		                /// and ItemGrade are the only fields that can be null.
		                /// </summary>
		                public class Row {
                    public readonly int UniqueId;
                    public readonly int ClearRewardId;
                    public readonly LiveScoreRank Type;
                    public readonly int DisplayPriority;
                    public readonly ItemType ItemType;
                    public readonly Nullable<int> ItemId;
                    public readonly Nullable<int> ItemGrade;
                    public readonly int ItemAmount;
                    public Row (int unique_id, int clear_reward_id, LiveScoreRank type, int display_priority, ItemType item_type, Nullable<int> item_id, Nullable<int> item_grade, int item_amount) {
                        UniqueId = unique_id;
                        ClearRewardId = clear_reward_id;
                        Type = type;
                        DisplayPriority = display_priority;
                        ItemType = item_type;
                        ItemId = item_id;
                        ItemGrade = item_grade;
                        ItemAmount = item_amount;
                    }
                }

        /// <summary>
        /// Looks up a row by three keys together, not by unique_id. Returns null when no database
        /// is open or nothing matches, and throws if the three keys match more than one row.
        /// </summary>
        public static Row Get (int clear_reward_id, LiveScoreRank type, int display_priority) {
            IntPtr db = Sqlite.DefaultDb;
            if (db == IntPtr.Zero) return null;
            IntPtr pStmt = IntPtr.Zero;
            IntPtr zTail = IntPtr.Zero;

            Sqlite.Prepare (db, "SELECT unique_id, clear_reward_id, type, display_priority, item_type, item_id, item_grade, item_amount FROM m_live_event_marathon_clear_reward WHERE clear_reward_id = ? AND type = ? AND display_priority = ?", out pStmt, out zTail);
            try {
                // Parameters are bound by position to the three ? placeholders in the WHERE
                // clause: 1 for clear_reward_id, 2 for type and 3 for display_priority. Swapping
                // two of these calls would still compile but would query the wrong columns.
                Sqlite.BindInt(pStmt, 1, clear_reward_id);
                Sqlite.BindInt(pStmt, 2, ((int)type));
                Sqlite.BindInt(pStmt, 3, display_priority);
                int r = Sqlite3.sqlite3_step(pStmt);
                // No match returns null, and the finally block still finalizes the statement.
                if (r == Sqlite3.SQLITE_DONE) {
					return null;
                } else if (r != Sqlite3.SQLITE_ROW) {
                    throw new Exception(string.Format("sqlite3_step error : {0}", r));
                }

                
                        int _c0 = Sqlite3.sqlite3_column_type(pStmt, 0);
                        if (_c0 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                        }
                        int _v_unique_id = Sqlite3.sqlite3_column_int(pStmt, 0);
                    
                        int _c1 = Sqlite3.sqlite3_column_type(pStmt, 1);
                        if (_c1 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                        }
                        int _v_clear_reward_id = Sqlite3.sqlite3_column_int(pStmt, 1);
                    
                        int _c2 = Sqlite3.sqlite3_column_type(pStmt, 2);
                        if (_c2 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                        }
                        // The stored integer rank is cast to LiveScoreRank without any check that
                        // the enum defines that value.
                        LiveScoreRank _v_type = (LiveScoreRank)Sqlite3.sqlite3_column_int(pStmt, 2);
                    
                        int _c3 = Sqlite3.sqlite3_column_type(pStmt, 3);
                        if (_c3 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                        }
                        int _v_display_priority = Sqlite3.sqlite3_column_int(pStmt, 3);
                    
                        int _c4 = Sqlite3.sqlite3_column_type(pStmt, 4);
                        if (_c4 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                        }
                        ItemType _v_item_type = (ItemType)Sqlite3.sqlite3_column_int(pStmt, 4);
                    
                        // Nullable columns accept two storage types. INTEGER gives the value, NULL
                        // leaves null, and TEXT, REAL or BLOB throw. For example, an item_id
                        // stored as NULL gives ItemId == null, not the 0 that sqlite3_column_int
                        // would return.
                        int _c5 = Sqlite3.sqlite3_column_type(pStmt, 5);
                        Nullable<int> _v_item_id = null;
                        if (_c5 == Sqlite3.SQLITE_INTEGER) {
                            _v_item_id = Sqlite3.sqlite3_column_int(pStmt, 5);
                        } else if (_c5 != Sqlite3.SQLITE_NULL) {
    				        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
    			        }
                    
                        // item_grade follows the same NULL-or-INTEGER rule as item_id.
                        int _c6 = Sqlite3.sqlite3_column_type(pStmt, 6);
                        Nullable<int> _v_item_grade = null;
                        if (_c6 == Sqlite3.SQLITE_INTEGER) {
                            _v_item_grade = Sqlite3.sqlite3_column_int(pStmt, 6);
                        } else if (_c6 != Sqlite3.SQLITE_NULL) {
    				        throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
    			        }
                    
                        int _c7 = Sqlite3.sqlite3_column_type(pStmt, 7);
                        if (_c7 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
                        }
                        int _v_item_amount = Sqlite3.sqlite3_column_int(pStmt, 7);
					

                // The second step must report SQLITE_DONE. Two rows that share the same
                // clear_reward_id, type and display_priority raise the exception, so these three
                // columns together act as the lookup key.
                r = Sqlite3.sqlite3_step(pStmt);
                if (r != Sqlite3.SQLITE_DONE) {
                    throw new Exception("multiple rows are selected");
                }

                return new Row(_v_unique_id, _v_clear_reward_id, _v_type, _v_display_priority, _v_item_type, _v_item_id, _v_item_grade, _v_item_amount);
            } finally {
                Sqlite3.sqlite3_finalize (pStmt);
            }
        }

        /// <summary>
        /// Yields every row that matches cond, which is appended after the table name. For example,
        /// "WHERE clear_reward_id = ? ORDER BY display_priority" with param holding the id. The
        /// placeholders are filled in order by Sqlite.Bind. Execution, including the database
        /// check, starts only when enumeration begins.
        /// </summary>
        public static IEnumerable<Row> Select (string cond, params object[] param) {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) yield break;
            IntPtr _pStmt;
            IntPtr _zTail;

            // cond is inserted as raw SQL, so any ordering, such as by display priority, must be
            // requested there. Without ORDER BY, SQLite does not define the row order.
            Sqlite.Prepare (_db, "SELECT unique_id, clear_reward_id, type, display_priority, item_type, item_id, item_grade, item_amount FROM m_live_event_marathon_clear_reward " + cond, out _pStmt, out _zTail);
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
                            
                                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                                if (_c2 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                                }
                                LiveScoreRank _v2 = (LiveScoreRank)Sqlite3.sqlite3_column_int(_pStmt, 2);
                            
                                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                                if (_c3 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                                }
                                int _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
                            
                                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                                if (_c4 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                                }
                                ItemType _v4 = (ItemType)Sqlite3.sqlite3_column_int(_pStmt, 4);
                            
                                // Uses the same NULL-or-INTEGER handling as Get, so both methods
                                // agree on which reward rows can be read.
                                int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                                Nullable<int> _v5 = null;
                                if (_c5 == Sqlite3.SQLITE_INTEGER) {
                                    _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
                                } else if (_c5 != Sqlite3.SQLITE_NULL) {
    								throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
    							}
                            
                                int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                                Nullable<int> _v6 = null;
                                if (_c6 == Sqlite3.SQLITE_INTEGER) {
                                    _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6);
                                } else if (_c6 != Sqlite3.SQLITE_NULL) {
    								throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
    							}
                            
                                int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                                if (_c7 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
                                }
                                int _v7 = Sqlite3.sqlite3_column_int(_pStmt, 7);
						

                    // Each row becomes a fresh Row before the next step replaces the statement's
                    // current values.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
                }
            } finally {
                // Finalizes the statement when enumeration ends, throws, or is disposed early.
                Sqlite3.sqlite3_finalize (_pStmt);
            }
        }
	}
}
