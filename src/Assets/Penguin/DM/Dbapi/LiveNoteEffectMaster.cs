/*
 * Reads note effect definitions from m_live_note_effect: an integer id, an effect asset path and a
 * cue name. Get returns the row for one id or null, and Select streams rows for a SQL tail the
 * caller supplies. Both methods require both text columns to be stored as TEXT and finalize their
 * statement in a finally block. Unlike the name column in the difficulty table, both strings are
 * returned as read, without Dic.Get.
 */
using System;
using SelmeVel;
using Forfeit;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi
{
	public static class LiveNoteEffectMaster
	{

		                /// <summary>
		                /// Readonly fields assigned in the constructor, matching the SELECT order
		                /// of id, effect_asset_path and cue_name.
		                /// </summary>
		                public class Row {
                    public readonly int Id;
                    public readonly string EffectAssetPath;
                    public readonly string CueName;
                    public Row (int id, string effect_asset_path, string cue_name) {
                        Id = id;
                        EffectAssetPath = effect_asset_path;
                        CueName = cue_name;
                    }
                }

        /// <summary>
        /// Returns null when no database is open or no row has this id. Throws when the id occurs
        /// twice or a column has an unexpected storage type.
        /// </summary>
        public static Row Get (int id) {
            IntPtr db = Sqlite.DefaultDb;
            if (db == IntPtr.Zero) return null;
            IntPtr pStmt = IntPtr.Zero;
            IntPtr zTail = IntPtr.Zero;

            Sqlite.Prepare (db, "SELECT id, effect_asset_path, cue_name FROM m_live_note_effect WHERE id = ?", out pStmt, out zTail);
            try {
                Sqlite.BindInt(pStmt, 1, id);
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
                        int _v_id = Sqlite3.sqlite3_column_int(pStmt, 0);
                    
                        // Only TEXT storage is accepted, so a NULL or BLOB effect_asset_path
                        // throws instead of being read.
                        int _c1 = Sqlite3.sqlite3_column_type(pStmt, 1);
                        if (_c1 != Sqlite3.SQLITE_TEXT) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                        }
                        string _v_effect_asset_path = Sqlite.ColumnString(pStmt, 1);
                    
                        // cue_name has the same TEXT-only rule as the asset path.
                        int _c2 = Sqlite3.sqlite3_column_type(pStmt, 2);
                        if (_c2 != Sqlite3.SQLITE_TEXT) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                        }
                        string _v_cue_name = Sqlite.ColumnString(pStmt, 2);
					

                // A second row with the same id makes Get throw, so ids are expected to be unique
                // in the table.
                r = Sqlite3.sqlite3_step(pStmt);
                if (r != Sqlite3.SQLITE_DONE) {
                    throw new Exception("multiple rows are selected");
                }

                return new Row(_v_id, _v_effect_asset_path, _v_cue_name);
            } finally {
                Sqlite3.sqlite3_finalize (pStmt);
            }
        }

        /// <summary>
        /// cond is appended after the table name, with its ? placeholders filled from param. For
        /// example, "WHERE id IN (?, ?)" with two ids yields the rows for both ids, in no defined
        /// order unless ORDER BY is added.
        /// </summary>
        public static IEnumerable<Row> Select (string cond, params object[] param) {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) yield break;
            IntPtr _pStmt;
            IntPtr _zTail;

            Sqlite.Prepare (_db, "SELECT id, effect_asset_path, cue_name FROM m_live_note_effect " + cond, out _pStmt, out _zTail);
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
                                if (_c1 != Sqlite3.SQLITE_TEXT) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                                }
                                string _v1 = Sqlite.ColumnString(_pStmt, 1);
                            
                                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                                if (_c2 != Sqlite3.SQLITE_TEXT) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                                }
                                string _v2 = Sqlite.ColumnString(_pStmt, 2);
						

                    // A new Row is built from the current step's values before the loop advances.
                    yield return new Row(_v0, _v1, _v2);
                }
            } finally {
                // Finalizes the statement when enumeration ends, throws, or is disposed.
                Sqlite3.sqlite3_finalize (_pStmt);
            }
        }
	}
}
