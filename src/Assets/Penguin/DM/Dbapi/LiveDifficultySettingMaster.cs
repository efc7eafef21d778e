/*
 * Reads rows of the m_live_difficulty_setting table from the SQLite database held in
 * Sqlite.DefaultDb and turns them into immutable Row objects. Get looks up one row by its
 * difficulty key. It returns null when nothing matches or when no database is open. Select streams
 * every row that matches a SQL tail the caller supplies. Both methods prepare a statement, bind
 * parameters, step through the results, check each column's storage type before reading it, and
 * finalize the statement in a finally block. The difficulty name text goes through Dic.Get before
 * it is stored, while the asset path is kept exactly as read.
 */
using System;
using SelmeVel;
using Forfeit;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi
{
	public static class LiveDifficultySettingMaster
	{

		                /// <summary>
		                /// Holds one table row. Every field is readonly and is set only by the
		                /// constructor. The constructor's parameters follow the same order as the
		                /// columns in both SELECT statements, so a column added to the query must
		                /// be added here in the same position.
		                /// </summary>
		                public class Row {
                    public readonly LiveDifficulty Difficulty;
                    public readonly string DifficultyName;
                    public readonly string SelectImageAssetPath;
                    public readonly int ButtonNum;
                    public readonly int ComboBonusActivationCycle;
                    public readonly int TensionStepIncrementAccuracyCount;
                    public readonly int TensionStepDecrementAccuracyCount;
                    public readonly int LoveUpLeaderIdolAmount;
                    public readonly int LoveUpOtherIdolAmount;
                    public Row (LiveDifficulty difficulty, string difficulty_name, string select_image_asset_path, int button_num, int combo_bonus_activation_cycle, int tension_step_increment_accuracy_count, int tension_step_decrement_accuracy_count, int love_up_leader_idol_amount, int love_up_other_idol_amount) {
                        Difficulty = difficulty;
                        DifficultyName = difficulty_name;
                        SelectImageAssetPath = select_image_asset_path;
                        ButtonNum = button_num;
                        ComboBonusActivationCycle = combo_bonus_activation_cycle;
                        TensionStepIncrementAccuracyCount = tension_step_increment_accuracy_count;
                        TensionStepDecrementAccuracyCount = tension_step_decrement_accuracy_count;
                        LoveUpLeaderIdolAmount = love_up_leader_idol_amount;
                        LoveUpOtherIdolAmount = love_up_other_idol_amount;
                    }
                }

        /// <summary>
        /// Returns the single row whose difficulty column equals the given enum value. It returns
        /// null if there is no such row or if Sqlite.DefaultDb is IntPtr.Zero. It throws on a step
        /// error, on a column with an unexpected storage type, or on a second matching row.
        /// </summary>
        public static Row Get (LiveDifficulty difficulty) {
            IntPtr db = Sqlite.DefaultDb;
            // A missing database and a missing row both return null, so callers must handle null
            // for either cause.
            if (db == IntPtr.Zero) return null;
            IntPtr pStmt = IntPtr.Zero;
            IntPtr zTail = IntPtr.Zero;

            // The query lists its nine columns by name, so the column indexes 0 to 8 read below
            // depend on this order and not on the table layout.
            Sqlite.Prepare (db, "SELECT difficulty, difficulty_name, select_image_asset_path, button_num, combo_bonus_activation_cycle, tension_step_increment_accuracy_count, tension_step_decrement_accuracy_count, love_up_leader_idol_amount, love_up_other_idol_amount FROM m_live_difficulty_setting WHERE difficulty = ?", out pStmt, out zTail);
            try {
                // SQLite parameter indexes start at 1 while column indexes start at 0. The enum is
                // bound as its underlying int, so a LiveDifficulty whose value is 2 matches rows
                // whose difficulty column holds 2.
                Sqlite.BindInt(pStmt, 1, ((int)difficulty));
                int r = Sqlite3.sqlite3_step(pStmt);
                // SQLITE_DONE on the first step means no row matched. Any result other than
                // SQLITE_ROW is an error and is reported with its numeric code. The early return
                // still passes through the finally block, so the statement is finalized.
                if (r == Sqlite3.SQLITE_DONE) {
					return null;
                } else if (r != Sqlite3.SQLITE_ROW) {
                    throw new Exception(string.Format("sqlite3_step error : {0}", r));
                }

                
                        // Each column's storage type is checked before it is read. A NULL, REAL or
                        // BLOB in an integer column therefore throws instead of being turned into
                        // a number by sqlite3_column_int, which returns 0 for NULL.
                        int _c0 = Sqlite3.sqlite3_column_type(pStmt, 0);
                        if (_c0 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                        }
                        // The cast accepts any 32-bit integer read from the column, including
                        // values for which LiveDifficulty has no named member.
                        LiveDifficulty _v_difficulty = (LiveDifficulty)Sqlite3.sqlite3_column_int(pStmt, 0);
                    
                        int _c1 = Sqlite3.sqlite3_column_type(pStmt, 1);
                        if (_c1 != Sqlite3.SQLITE_TEXT) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                        }
                        // Only the name column goes through Dic.Get. The raw text read from the
                        // database is its argument, and whatever Dic.Get returns is what
                        // DifficultyName holds.
                        string _v_difficulty_name = Dic.Get(Sqlite.ColumnString(pStmt, 1));
                    
                        int _c2 = Sqlite3.sqlite3_column_type(pStmt, 2);
                        if (_c2 != Sqlite3.SQLITE_TEXT) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                        }
                        string _v_select_image_asset_path = Sqlite.ColumnString(pStmt, 2);
                    
                        int _c3 = Sqlite3.sqlite3_column_type(pStmt, 3);
                        if (_c3 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                        }
                        int _v_button_num = Sqlite3.sqlite3_column_int(pStmt, 3);
                    
                        int _c4 = Sqlite3.sqlite3_column_type(pStmt, 4);
                        if (_c4 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                        }
                        int _v_combo_bonus_activation_cycle = Sqlite3.sqlite3_column_int(pStmt, 4);
                    
                        int _c5 = Sqlite3.sqlite3_column_type(pStmt, 5);
                        if (_c5 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
                        }
                        int _v_tension_step_increment_accuracy_count = Sqlite3.sqlite3_column_int(pStmt, 5);
                    
                        int _c6 = Sqlite3.sqlite3_column_type(pStmt, 6);
                        if (_c6 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
                        }
                        int _v_tension_step_decrement_accuracy_count = Sqlite3.sqlite3_column_int(pStmt, 6);
                    
                        int _c7 = Sqlite3.sqlite3_column_type(pStmt, 7);
                        if (_c7 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
                        }
                        int _v_love_up_leader_idol_amount = Sqlite3.sqlite3_column_int(pStmt, 7);
                    
                        int _c8 = Sqlite3.sqlite3_column_type(pStmt, 8);
                        if (_c8 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception(string.Format("sqlite3_column_type error: {0}", _c8));
                        }
                        int _v_love_up_other_idol_amount = Sqlite3.sqlite3_column_int(pStmt, 8);
					

                // A second step checks that the key matched only once. SQLITE_DONE lets the row be
                // returned, while a further row or any other result code throws. A duplicated
                // difficulty in the table therefore raises an error here instead of one copy being
                // picked.
                r = Sqlite3.sqlite3_step(pStmt);
                if (r != Sqlite3.SQLITE_DONE) {
                    throw new Exception("multiple rows are selected");
                }

                return new Row(_v_difficulty, _v_difficulty_name, _v_select_image_asset_path, _v_button_num, _v_combo_bonus_activation_cycle, _v_tension_step_increment_accuracy_count, _v_tension_step_decrement_accuracy_count, _v_love_up_leader_idol_amount, _v_love_up_other_idol_amount);
            } finally {
                // Runs on every exit from the try block, including the null return and any thrown
                // exception, so the prepared statement is released in each of those cases.
                Sqlite3.sqlite3_finalize (pStmt);
            }
        }

        /// <summary>
        /// Yields each row selected by cond, a SQL fragment appended after the FROM clause, such as
        /// "WHERE button_num = ?". Its ? placeholders are bound in order from param by Sqlite.Bind.
        /// An empty cond yields every row in whatever order SQLite returns them. Because this is an
        /// iterator, nothing runs until enumeration starts, and that includes the DefaultDb check.
        /// </summary>
        public static IEnumerable<Row> Select (string cond, params object[] param) {
            IntPtr _db = Sqlite.DefaultDb;
            // With no open database the sequence is empty rather than an error.
            if (_db == IntPtr.Zero) yield break;
            IntPtr _pStmt;
            IntPtr _zTail;

            // cond is concatenated directly after the table name and a space, so it must be a
            // valid SQL tail such as a WHERE, ORDER BY or LIMIT clause.
            Sqlite.Prepare (_db, "SELECT difficulty, difficulty_name, select_image_asset_path, button_num, combo_bonus_activation_cycle, tension_step_increment_accuracy_count, tension_step_decrement_accuracy_count, love_up_leader_idol_amount, love_up_other_idol_amount FROM m_live_difficulty_setting " + cond, out _pStmt, out _zTail);
            try {
                Sqlite.Bind (_pStmt, param);
                // Each pass steps once, and rows are produced lazily. The statement stays open
                // between yields while the caller works on a row.
                while (true) {
                    int r = Sqlite3.sqlite3_step (_pStmt);

                    // SQLITE_DONE ends the sequence normally. Any other code that is not
                    // SQLITE_ROW throws with that code.
                    if (r == Sqlite3.SQLITE_DONE) {
                        yield break;
                    } else if (r != Sqlite3.SQLITE_ROW) {
                        throw new Exception(string.Format("sqlite3_step error : {0}", r));
                    }

                                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                                if (_c0 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c0));
                                }
                                LiveDifficulty _v0 = (LiveDifficulty)Sqlite3.sqlite3_column_int(_pStmt, 0);
                            
                                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                                if (_c1 != Sqlite3.SQLITE_TEXT) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c1));
                                }
                                // The name goes through the same Dic.Get conversion as in Get, so
                                // both methods give the same DifficultyName for the same stored
                                // row.
                                string _v1 = Dic.Get(Sqlite.ColumnString(_pStmt, 1));
                            
                                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                                if (_c2 != Sqlite3.SQLITE_TEXT) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c2));
                                }
                                string _v2 = Sqlite.ColumnString(_pStmt, 2);
                            
                                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                                if (_c3 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c3));
                                }
                                int _v3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
                            
                                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                                if (_c4 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c4));
                                }
                                int _v4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
                            
                                int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                                if (_c5 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c5));
                                }
                                int _v5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
                            
                                int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                                if (_c6 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c6));
                                }
                                int _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6);
                            
                                int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                                if (_c7 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c7));
                                }
                                int _v7 = Sqlite3.sqlite3_column_int(_pStmt, 7);
                            
                                int _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
                                if (_c8 != Sqlite3.SQLITE_INTEGER) {
                                    throw new Exception(string.Format("sqlite3_column_type error: {0}", _c8));
                                }
                                int _v8 = Sqlite3.sqlite3_column_int(_pStmt, 8);
						

                    // A new Row is built for each result, so callers can keep rows after the
                    // enumeration moves on.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8);
                }
            } finally {
                // Runs when the loop ends, when a read throws, or when the enumerator is disposed,
                // which foreach does when the caller breaks out early.
                Sqlite3.sqlite3_finalize (_pStmt);
            }
        }
	}
}
